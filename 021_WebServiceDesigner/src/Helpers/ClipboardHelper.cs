using System.IO;
using System.Windows;
using System.Xml;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.Helpers
{
    /// <summary>
    /// Copies an activity of the designer to the clipboard as its XML (the form a package file
    /// keeps it in) and reads it back for pasting.
    /// </summary>
    internal static class ClipboardHelper
    {
        private const string ActivityModelFormat = "WebServiceDesigner.ActivityModel";

        public static void SetActivityModel(ActivityInfo model)
        {
            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
            {
                model.ToXml(writer);
            }

            Clipboard.SetData(ActivityModelFormat, text.ToString());
        }

        public static bool IsActivityModelAvailable()
        {
            return Clipboard.ContainsData(ActivityModelFormat);
        }

        /// <summary>
        /// Returns false when the clipboard holds no activity.
        /// </summary>
        public static bool TryGetActivityModel(out ActivityInfo model)
        {
            model = null;
            var xml = Clipboard.GetData(ActivityModelFormat) as string;
            if (xml == null)
            {
                return false;
            }

            var document = new XmlDocument { XmlResolver = null };
            document.LoadXml(xml);
            model = ActivityInfo.CreateFromXml<ActivityInfo>(document.DocumentElement);
            return model != null;
        }
    }
}
