using System.Xml;
using BCSConnector.Helper;
using BCSConnector.Resources;

namespace BCSConnector.Objects
{
	/// <summary>
	/// Describes a localized display name object.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("LCID = {LCID}, DisplayName = {DisplayName}")]
	internal class LocalizedDisplayNameInfo : InfoObject
	{
		#region members

		/// <summary>
		/// The LCID is kept as text exactly as it is read from or written to the XML.
		/// </summary>
		private string _lcid;

		private string _displayName;

		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the LCID.
		/// </summary>
		/// <value>The LCID.</value>
		public string LCID
		{
			get { return _lcid; }
			set
			{
				this.SetProperty(value, ref _lcid);
			}
		}

		/// <summary>
		/// Gets or sets the display name.
		/// </summary>
		/// <value>The display name.</value>
		public string DisplayName
		{
			get { return _displayName; }
			set
			{
				this.SetProperty(value, ref _displayName);
			}
		}

		#endregion

		#region instance methods

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// The change flag is copied last so the initializers above cannot leave the clone
			// marked as changed.
			return new LocalizedDisplayNameInfo
			{
				LCID = LCID,
				DisplayName = DisplayName,
				HasChangesInternal = HasChangesInternal
			};
		}

		/// <summary>
		/// Add object properties to xml writer.
		/// </summary>
		/// <param name="writer">Xml writer.</param>
		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("localizedDisplayName");
			// Both attributes are written as they stand, and CreateFromXml reads them back under
			// the same names.
			writer.WriteAttributeString("lcid", LCID);
			writer.WriteAttributeString("displayName", DisplayName);
			writer.WriteEndElement();
		}

		#endregion

		#region static methods

		/// <summary>
		/// Creates a new LocalizedDisplayNameInfo object from xml node.
		/// </summary>
		/// <param name="node">Xml node.</param>
		/// <returns></returns>
		public static LocalizedDisplayNameInfo CreateFromXml(XmlNode node)
		{
			var info = new LocalizedDisplayNameInfo();
			info.LCID = XmlHelper.GetXmlAttributeValue(node, "lcid");
			info.DisplayName = XmlHelper.GetXmlAttributeValue(node, "displayName");
			// The setters flag a change, so a freshly loaded name is reset to unchanged.
			info.SetUnchanged();
			return info;
		}

		#endregion
	}
}
