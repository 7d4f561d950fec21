/*
 * Reads and writes a connection scope as two XML-like elements, ID and EndpointAddress.
 * GetConnectionScopeInternallySerialized writes both elements side by side.
 * DeserializeERPConnectionScopeFromSoap reads them back by running the tag-content regex once per
 * tag over the input string, so the two methods form a round trip.
 */
using System;
using System.Text.RegularExpressions;

namespace ERPConnectServices.NintexWorkflowActions.Common
{
    static class ConnectionScopeHelper
    {
        private const string SCOPE_ID_LITERAL = "ID";
        private const string SCOPE_ENDPOINTADDRESS_LITERAL = "EndpointAddress";

        public static Regex GetBetweenXmlTagRegex(string tagname)
        {
            if (string.IsNullOrEmpty(tagname))
            {
                throw new ArgumentNullException("tagname");
            }

            // Lookbehind and lookahead keep the tags themselves out of the match, and (?s) lets
            // the content span lines. The lazy .*? stops at the first closing tag, so for tagname
            // ID and input <ID>42</ID><ID>7</ID> the value is 42.
            return new Regex(string.Format(@"(?s)(?<=<{0}>).*?(?=<\/{0}>)", tagname));
        }

        public static string GetTagValueFromSoap(string tagname, string soap)
        {
            if (string.IsNullOrEmpty(tagname))
            {
                throw new ArgumentNullException("tagname");
            }
            if (string.IsNullOrEmpty(soap))
            {
                throw new ArgumentNullException("soap");
            }

            // When no element matches, Match.Value is the empty string, so a missing tag gives an
            // empty property rather than an exception.
            return GetBetweenXmlTagRegex(tagname).Match(soap).Value;
        }

        public static ERPConnectionScope DeserializeERPConnectionScopeFromSoap(string soap)
        {
            return new ERPConnectionScope()
            {
                ID = GetTagValueFromSoap(SCOPE_ID_LITERAL, soap),
                EndpointAddress = GetTagValueFromSoap(SCOPE_ENDPOINTADDRESS_LITERAL, soap)
            };
        }
        public static string GetConnectionScopeInternallySerialized(string id, string endpointAddress)
        {
            return string.Format("<{0}>{2}</{0}><{1}>{3}</{1}>", SCOPE_ID_LITERAL, SCOPE_ENDPOINTADDRESS_LITERAL, id, endpointAddress);
        }
    }
}
