/*
 * Fetches an SAP logon ticket from a ticket issuer URL over HTTP, using the process's default
 * credentials. IssueTicket sends the request and passes the response's Set-Cookie header to
 * TryParseCookie, which pulls out the MYSAPSSO2 value; when no ticket is found, IssueTicket throws
 * InvalidOperationException.
 */
using System;
using System.Linq;

namespace ERPConnectServices
{
    internal static class TicketIssuerHelper
    {
        /// <summary>
        /// Tries to parse a logon ticket from cookie text
        /// </summary>
        private static string TryParseCookie(String cookie)
        {
            // Null or empty input throws ArgumentException, so a response without a Set-Cookie
            // header fails here rather than with the caller's InvalidOperationException.
            if (String.IsNullOrEmpty(cookie))
                throw new ArgumentException("cannot be null or empty", "cookie");

            LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Verbose, "Parsing SAP cookie.");

            try
            {
                // The pattern matches the cookie name case-insensitively, allows spaces around '='
                // and captures letters, digits, '%' and '!' up to the first other character; for
                // "path=/; MYSAPSSO2=Ab%2Fc!; secure" the capture is "Ab%2Fc!".
                var expr = new System.Text.RegularExpressions.Regex("MYSAPSSO2\\s*=\\s*([a-z0-9%!]+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
                var match = expr.Match(cookie);
                if (match.Success)
                {
                    //found the cookie
                    var ticket = match.Groups[1].Captures[0].Value;
                    LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Verbose, "Found SAP logon ticket.");

                    return ticket;
                }
                else
                    LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Unexpected, "No SAP logon ticket found in cookie");
            }
            catch (Exception ex)
            {
                LoggingService.WriteTrace(Microsoft.SharePoint.Administration.TraceSeverity.Unexpected, "Exception while parsing SAP cookie: {0}", ex.ToString());
            }

            // Both a failed match and any exception end here with null; exceptions are logged, not
            // rethrown.
            return null;
        }

        public static string IssueTicket(string ticketIssuerUrl)
        {
            // CreateHttp throws for a URL whose scheme is not http or https; the request uses the
            // default GET method.
            var request = System.Net.WebRequest.CreateHttp(ticketIssuerUrl);
            //use default credentials for authentication of request (from AAMPool user)
            request.Credentials = System.Net.CredentialCache.DefaultCredentials;
            //request headers are taken from actual browser requests while acquiring tickets
            request.Accept = "*/*";
            request.Headers[System.Net.HttpRequestHeader.AcceptEncoding] = "gzip";
            request.Headers[System.Net.HttpRequestHeader.AcceptLanguage] = "en";
            request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64; Trident/7.0; rv:11.0) like Gecko";

            // GetResponse throws WebException for error status codes, so only successful responses
            // reach the parse; the using block disposes the response after the ticket is read.
            using (var response = request.GetResponse())
            {
                //SAP should return the logon ticket in a Set-Cookie header
                var logonTicket = TryParseCookie(response.Headers[System.Net.HttpResponseHeader.SetCookie]);

                // A null or empty ticket is turned into an exception, so callers never receive an
                // empty value.
                if(string.IsNullOrEmpty(logonTicket))
                {
                    throw new InvalidOperationException("Unable to retrieve ticket from ticket issuer");
                }

                return logonTicket;
            }
        }
    }
}
