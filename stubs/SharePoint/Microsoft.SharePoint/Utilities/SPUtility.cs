// Stand-in for SharePoint's utilities. The SharePoint root folder (the "hive") is the folder that
// ECS_SHAREPOINT_ROOT names, else the folder of the running program. Localized strings
// "$Resources:File,Key" are read from the resources "File.resources" embedded in a loaded assembly.
// The error and access denied pages are written into the current response, which they end.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Web;

namespace Microsoft.SharePoint.Utilities
{
    public static class SPUtility
    {
        public static string GetCurrentGenericSetupPath(string subFolder)
        {
            string root = Environment.GetEnvironmentVariable("ECS_SHAREPOINT_ROOT") ?? AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(root, (subFolder ?? string.Empty).Replace('\\', Path.DirectorySeparatorChar));
        }

        public static string GetGenericSetupPath(string subFolder)
        {
            return GetCurrentGenericSetupPath(subFolder);
        }

        /// <summary>
        /// Ends the current request with SharePoint's error page showing the message.
        /// </summary>
        public static void TransferToErrorPage(string message)
        {
            EndWithPage(500, "Error", message);
        }

        /// <summary>
        /// Ends the current request with the access denied page.
        /// </summary>
        public static void HandleAccessDenied(Exception exception)
        {
            EndWithPage(403, "Access denied", exception.Message);
        }

        private static void EndWithPage(int status, string title, string message)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.StatusCode = status;
            response.Write("<html><head><title>" + title + "</title></head><body><h1>" + title + "</h1><p id=\"ErrorMessage\">"
                + HttpUtility.HtmlEncode(message) + "</p></body></html>");
            response.End();
        }

        /// <summary>
        /// The text of "$Resources:File,Key" (File defaults to defaultResourceFile) in the culture of
        /// the given LCID; a source that names no resource is returned as it is.
        /// </summary>
        public static string GetLocalizedString(string source, string defaultResourceFile, uint language)
        {
            const string prefix = "$Resources:";
            if (source == null || !source.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                return source;
            string[] parts = source.Substring(prefix.Length).Split(new[] { ',' }, 2);
            string file = parts.Length == 2 ? parts[0] : defaultResourceFile;
            string key = parts[parts.Length - 1];
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && a.GetManifestResourceNames().Contains(file + ".resources"));
            if (assembly == null)
                return source;
            string text = new ResourceManager(file, assembly).GetString(key, new System.Globalization.CultureInfo((int)language));
            return text ?? source;
        }
    }

    public static class SPHttpUtility
    {
        public static string HtmlEncode(string html)
        {
            return HttpUtility.HtmlEncode(html);
        }
    }

    public static class SPEncode
    {
        public static string HtmlEncode(string keyword)
        {
            return HttpUtility.HtmlEncode(keyword);
        }

        public static string ScriptEncode(string scriptText)
        {
            return HttpUtility.JavaScriptStringEncode(scriptText);
        }
    }

    /// <summary>
    /// A monitor whose value the developer dashboard shows for a request.
    /// </summary>
    public interface ISPScopedPerformanceMonitor : IDisposable
    {
        string Name { get; }

        string Description { get; }

        object Value { get; }

        bool ValueIsExcessive { get; }

        string RenderValueForLog();

        string RenderValueForWeb();
    }
}
