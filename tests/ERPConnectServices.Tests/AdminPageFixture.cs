/*
 * Serves the administration pages in-process for tests. On first use it builds a temporary site
 * folder from the test output: the two named assemblies and every referenced assembly found beside
 * them go into bin, the ADMIN and LAYOUTS template folders become _admin and _layouts, and a
 * web.config is assembled from the add entries of the webconfig XML. It then hosts that folder
 * with ApplicationHost. Every request goes through Send, which splits the path from the query and
 * hands verb, headers and body to the hosted application's Process. Get and Post wrap the reply in
 * WebPage, whose parsed form fields let Post resend the form with changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Xml.Linq;
using ERPConnectServices.WebHost;
using SiteApplication = ERPConnectServices.WebHost.Application;

namespace ERPConnectServices.Tests
{
    /// <summary>
    /// The Central Administration pages as the README serves them: one ASP.NET application for the
    /// test run, in a site folder laid out from this folder (the assemblies the server assembly and the
    /// dialog host need in bin, TEMPLATE\ADMIN as _admin, TEMPLATE\LAYOUTS as _layouts, and the web.config
    /// that SharePoint makes for a web application from the CONFIG\webconfig.*.xml entries), run through
    /// the dialog host's application. Its requests share the test's farm through ECS_FARM_FILE.
    /// </summary>
    public abstract class AdminPageFixture : FarmFixture
    {
        /// <summary>
        /// Prefix of the admin page URLs under the _admin folder that Start lays out; tests append
        /// a page name such as ServerList.aspx.
        /// </summary>
        protected const string Pages = "/_admin/ERPConnectServices/";

        /// <summary>
        /// Created on first access and then reused by every later test in the process, so the site
        /// folder is built only once.
        /// </summary>
        private static SiteApplication s_site;

        private static SiteApplication Site
        {
            get { return s_site ?? (s_site = Start()); }
        }

        private static SiteApplication Start()
        {
            // CodeBase gives the assembly's original location as a URI, so the site is built from
            // the build output folder rather than from a shadow copy.
            string output = Path.GetDirectoryName(new Uri(typeof(AdminPageFixture).Assembly.CodeBase).LocalPath);
            // A fresh GUID-named folder each run, so File.Copy, which refuses to overwrite, never
            // meets files from an earlier run.
            string site = Path.Combine(Path.GetTempPath(), "ecs-admin-site-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            // Breadth-first walk of assembly references, starting from the two named assemblies;
            // each copied assembly's references are queued in turn.
            var names = new Queue<string>(new[] { "ERPConnectServices", "ERPConnectServices.WebHost" });
            var copied = new HashSet<string>();
            while (names.Count > 0)
            {
                string name = names.Dequeue();
                // Looks for the name as a .dll first, then as an .exe, in the output folder. A
                // name with no such file yields null and is skipped, so the walk stops at
                // assemblies that are not beside the tests.
                string file = new[] { ".dll", ".exe" }.Select(extension => Path.Combine(output, name + extension)).FirstOrDefault(File.Exists);
                // copied.Add is false for a name already handled, so shared references and
                // reference cycles are neither copied twice nor walked again.
                if (file == null || !copied.Add(name))
                    continue;
                File.Copy(file, Path.Combine(site, "bin", Path.GetFileName(file)));
                // LoadFrom is used only to read reference names; versions play no part, and a file
                // is matched by its name alone.
                foreach (AssemblyName reference in Assembly.LoadFrom(file).GetReferencedAssemblies())
                    names.Enqueue(reference.Name);
            }
            // Directory.GetFiles throws if a source folder is missing, so both template folders
            // must be in the output.
            CopyFolder(Path.Combine(output, "TEMPLATE", "ADMIN"), Path.Combine(site, "_admin"));
            CopyFolder(Path.Combine(output, "TEMPLATE", "LAYOUTS"), Path.Combine(site, "_layouts"));
            // web.config is built from scratch: each add element names a slash-separated path, and
            // its child elements are placed under that path.
            var config = new XElement("configuration");
            foreach (XElement add in XDocument.Load(Path.Combine(output, "CONFIG", "webconfig.erpconnectservices.xml")).Root.Elements("add"))
            {
                XElement node = config;
                // Skip(1) drops the path's first segment, which is taken as the root element; for
                // a path a/b/c, the add's children end up in configuration/b/c, and missing levels
                // are created on the way.
                foreach (string name in add.Attribute("path").Value.Split('/').Skip(1))
                {
                    // An existing element is reused, so entries that share a path merge their
                    // children under one element.
                    if (node.Element(name) == null)
                        node.Add(new XElement(name));
                    node = node.Element(name);
                }
                // Only the add's child elements are placed, not the add element itself, and they
                // keep their order in the file.
                node.Add(add.Elements());
            }
            config.Save(Path.Combine(site, "web.config"));
            // CreateApplicationHost starts an ASP.NET application domain rooted at the site folder
            // and returns a proxy to a SiteApplication inside it. Its type must load from the
            // site's bin, which is why the WebHost assembly was copied there.
            return (SiteApplication)ApplicationHost.CreateApplicationHost(typeof(SiteApplication), "/", site);
        }

        private static void CopyFolder(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // The relative path is cut at from.Length + 1, so from must have no trailing
                // separator: for from = out\ADMIN, the file out\ADMIN\X\a.aspx goes to
                // to\X\a.aspx.
                string target = Path.Combine(to, file.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }

        protected static WebPage Get(string pathAndQuery)
        {
            // A GET still goes out with the form Content-Type and a Content-Length of 0.
            return Send("GET", pathAndQuery, new byte[0]);
        }

        /// <summary>
        /// Posts the page's form back with some fields changed, as the browser does when the control
        /// is clicked: a submit button sends its name, other controls post back through
        /// __EVENTTARGET. Controls and fields are named by the end of their names.
        /// </summary>
        protected static WebPage Post(WebPage page, string control, params string[] fieldsAndValues)
        {
            // Starts from every field the page rendered, hidden inputs included, so the postback
            // carries the page's own state.
            var form = new Dictionary<string, string>(page.Form);
            // Takes the arguments as short name and value pairs; page.Name resolves each short
            // name and throws if the page has none. An odd count throws IndexOutOfRangeException
            // at the last pair.
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
                form[page.Name(fieldsAndValues[i])] = fieldsAndValues[i + 1];
            string name = page.Name(control);
            // The pattern needs type="submit" written directly before name. A matching button is
            // posted under its full name, with the short control name as its value.
            if (Regex.IsMatch(page.Html, "<input type=\"submit\" name=\"" + Regex.Escape(name) + "\""))
                form[name] = control;
            else
                form["__EVENTTARGET"] = name;
            // Every key and value is URL-encoded, and the dictionary's order decides the field
            // order.
            string body = string.Join("&", form.Select(field => HttpUtility.UrlEncode(field.Key) + "=" + HttpUtility.UrlEncode(field.Value)));
            // Posts back to the page's own path and query.
            return Send("POST", page.PathAndQuery, Encoding.UTF8.GetBytes(body));
        }

        private static WebPage Send(string verb, string pathAndQuery, byte[] body)
        {
            // Every page request carries the form content type, and the reply body is read as
            // UTF-8.
            Response response = Send(verb, pathAndQuery, body, "Content-Type", "application/x-www-form-urlencoded");
            return new WebPage(pathAndQuery, response.Status, Encoding.UTF8.GetString(response.Body));
        }

        /// <summary>
        /// Headers are name, value pairs appended after Host and Content-Length; CorsModuleTests
        /// calls this directly to send Origin and to read raw headers.
        /// </summary>
        protected static Response Send(string verb, string pathAndQuery, byte[] body, params string[] headers)
        {
            // Splits only at the first ?; for example, /p.aspx?a=1&b=? gives /p.aspx and a=1&b=?.
            // With no ? the query is an empty string.
            string[] parts = pathAndQuery.Split(new[] { '?' }, 2);
            // Reading Site starts the hosted application on the first request.
            return Site.Process(verb, parts[0], parts.Length > 1 ? parts[1] : string.Empty,
                new[] { "Host", "127.0.0.1", "Content-Length", body.Length.ToString() }.Concat(headers).ToArray(), body);
        }

        /// <summary>
        /// A page as the browser gets it: its status, its HTML, its text and the fields of its form.
        /// </summary>
        protected sealed class WebPage
        {
            public WebPage(string pathAndQuery, int status, string html)
            {
                PathAndQuery = pathAndQuery;
                Status = status;
                Html = html;
                // Removes script and style blocks with their content, then every other tag, then
                // decodes entities and collapses whitespace runs to one space. For example,
                // <td>Orders</td><td>1.0</td> becomes " Orders 1.0 ", so assertions can match text
                // that spans elements.
                Text = Regex.Replace(HttpUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, "<(script|style).*?</\\1>", " ", RegexOptions.Singleline), "<[^>]+>", " ")), "\\s+", " ");
                Form = new Dictionary<string, string>();
                // Unnamed inputs, buttons, and unchecked radios and checkboxes are left out, as a
                // browser leaves them out. A missing type counts as text and a missing value as
                // empty, and a later input with the same name overwrites an earlier one.
                foreach (Match input in Regex.Matches(html, "<input ([^>]*)>"))
                {
                    string name = Attribute(input.Value, "name");
                    string type = Attribute(input.Value, "type") ?? "text";
                    if (name == null || type == "submit" || type == "button" || ((type == "radio" || type == "checkbox") && !input.Value.Contains("checked=\"checked\"")))
                        continue;
                    Form[name] = Attribute(input.Value, "value") ?? string.Empty;
                }
                // The pattern needs name as the first attribute of select. The value comes from
                // the selected option, or else the first option; with no options, the failed match
                // gives an empty string.
                foreach (Match select in Regex.Matches(html, "<select name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
                {
                    // Matches only when selected is written before value.
                    Match option = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                    option = option.Success ? option : Regex.Match(select.Groups[2].Value, "<option value=\"([^\"]*)\"");
                    Form[select.Groups[1].Value] = HttpUtility.HtmlDecode(option.Groups[1].Value);
                }
                foreach (Match area in Regex.Matches(html, "<textarea name=\"([^\"]+)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                    Form[area.Groups[1].Value] = HttpUtility.HtmlDecode(area.Groups[2].Value.TrimStart('\r', '\n'));
            }

            public string PathAndQuery { get; private set; }

            public int Status { get; private set; }

            public string Html { get; private set; }

            public string Text { get; private set; }

            public Dictionary<string, string> Form { get; private set; }

            /// <summary>
            /// The full name of the control or field whose name ends in $ and the given name.
            /// </summary>
            public string Name(string control)
            {
                // Takes the first name attribute that ends in $ plus the short name. OkButton
                // matches a$b$OkButton but not a$b$XOkButton, because the $ must come directly
                // before it.
                Match match = Regex.Match(Html, "name=\"([^\"]*\\$" + Regex.Escape(control) + ")\"");
                if (!match.Success)
                    throw new ArgumentException("The page has no control " + control + ".");
                return match.Groups[1].Value;
            }

            private static string Attribute(string tag, string name)
            {
                // The attribute must follow a space and be in double quotes. Its value is
                // HTML-decoded, and a missing attribute gives null, which the constructor turns
                // into a default.
                Match match = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
                return match.Success ? HttpUtility.HtmlDecode(match.Groups[1].Value) : null;
            }
        }
    }
}
