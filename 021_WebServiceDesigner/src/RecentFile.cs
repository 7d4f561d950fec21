/*
 * One recent-file entry. It is written as a RecentFile element with Name and Path attributes and
 * read back from such an element.
 */
using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner
{
	[DebuggerDisplay("Name = {Name}, Path = {Path}")]
	public class RecentFile
	{
		public string Name { get; set; }
    
    	public string Path { get; set; }

		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("RecentFile");
			writer.WriteAttributeString("Name", Name);
			writer.WriteAttributeString("Path", Path);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Missing attributes become empty strings. RecentFileList.CreateFromXml then drops entries
		/// whose Path is empty.
		/// </summary>
		public static RecentFile CreateFromXml(XmlNode node)
		{
			return new RecentFile
			       {
					   Name = XmlHelper.GetXmlAttributeValue(node, "Name", string.Empty),
					   Path = XmlHelper.GetXmlAttributeValue(node, "Path", string.Empty)
			       };
		}
	}
}
