using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
	/// <summary>
	/// Defines a list of additional fields.
	/// </summary>
    internal class FieldInfoCollection : InfoObjectCollection<FieldInfo>
	{
		/// <summary>
		/// Gets the <see cref="FieldInfo"/> with the specified name.
		/// </summary>
		/// <value>
		/// The <see cref="FieldInfo"/> with the specified name.
		/// </value>
		public FieldInfo this[string name]
		{
			get
			{
				// The lookup goes through the shared string selector on Name. Its rules for
				// duplicates and case are set by that helper.
				return this.GetItemByStringSelector(name, i => i.Name);
			}
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>
		/// A new cloned instance of this instance.
		/// </returns>
		public override object Clone()
		{
			var list = new FieldInfoCollection();

			foreach (var item in this)
			{
				list.Add((item.Clone() as FieldInfo));
			}

			// The flag is copied after the Add calls, which may mark the list as changed.
			list.HasChangesInternal = this.HasChangesInternal;

			return list;
		}

		/// <summary>
		/// Writes this instance as XML to the given <see cref="XmlTextWriter" />.
		/// </summary>
		/// <param name="writer">A <see cref="XmlTextWriter" /> which is used to write the XML output.</param>
		public void ToXml(XmlTextWriter writer)
		{
            this.ToXml(writer, "Fields");
		}
        
		/// <summary>
		/// Writes this instance as XML to the given <see cref="XmlTextWriter" />.
		/// </summary>
		/// <param name="writer">A <see cref="XmlTextWriter" /> which is used to write the XML output.</param>
		/// <param name="rootName">The name of the root element.</param>
		public void ToXml(XmlTextWriter writer, string rootName)
		{
			// An empty list writes no element at all. The loader then finds no nodes, and the list
			// stays empty.
			if(this.Count == 0)
			{
				return;
			}

            writer.WriteStartElement(rootName);

            foreach (var field in this)
            {
                field.ToXml(writer);
            }

            writer.WriteEndElement();
		}

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <param name="messages">A <see cref="ValidationInfoCollection"/> instance which collects all validation messages.</param>
		public void Validate(ValidationInfoCollection messages)
		{
			foreach (var field in this)
			{
				field.Validate(messages);
			}
		}
	}
}
