/*
 * Observable list of recent files that serializes to and from a RecentFileList XML element. Both
 * directions are capped at Length entries.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;

namespace WebServiceDesigner
{
	public class RecentFileList : ObservableCollection<RecentFile>
	{
		public const int Length = 10;

		public string ToXml()
		{
            using (StringWriter output = new StringWriter())
            {
                XmlTextWriter writer = new XmlTextWriter(output);
                writer.Formatting = Formatting.Indented;
                ToXml(writer);
                return output.ToString();
            }
		}

		public void ToXml(XmlTextWriter writer)
		{
            writer.WriteStartElement("RecentFileList");
            int remaining = RecentFileList.Length;
			foreach (RecentFile file in this)
			{
				// After ten entries remaining is -1 and the loop stops, so a longer in-memory list
				// is cut to ten on save.
				if (--remaining < 0)
				{
					break;
				}
				file.ToXml(writer);
			}
			writer.WriteEndElement();
		}


		public static RecentFileList CreateFromXml(string xml)
		{
            XmlDocument document = new XmlDocument();
            // With the resolver cleared, the document loads without resolving any external
            // resources it references.
            document.XmlResolver = null;
            document.LoadXml(xml);
            XmlElement documentElement = document.DocumentElement;
            RecentFileList list = new RecentFileList();
            int remaining = RecentFileList.Length;
			// Only direct RecentFile children of the root are read. The cap counts every node
			// visited, including rejected ones. For example, with 12 nodes and an empty Path on
			// the third, the eleventh node stops the loop and nine entries are kept.
			foreach (XmlNode node in documentElement.SelectNodes("RecentFile"))
			{
				if (--remaining < 0)
				{
					break;
				}
				RecentFile item = RecentFile.CreateFromXml(node);
				if (!string.IsNullOrEmpty(item.Path))
				{
					list.Add(item);
				}
			}
			return list;
		}
	}
}
