using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
	/// <summary>
	/// Defines a list of function import parameters.
	/// </summary>
    internal class FunctionImportInfoCollection : InfoObjectCollection<FunctionImportInfo>
    {
		/// <summary>
		/// Gets the <see cref="FunctionImportInfo"/> with the specified name.
		/// </summary>
		/// <value>
		/// The <see cref="FunctionImportInfo"/> with the specified name.
		/// </value>
		public FunctionImportInfo this[string name]
		{
			get
			{
				// The import is matched by Name through the shared selector helper.
				return this.GetItemByStringSelector(name, (i) => i.Name);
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
			var list = new FunctionImportInfoCollection();

			foreach (var item in this)
			{
				list.Add((item.Clone() as FunctionImportInfo));
			}

			// The source's flag is restored after adding the clones.
			list.HasChangesInternal = this.HasChangesInternal;

			return list;
		}

		/// <summary>
		/// Writes this instance as XML to the given <see cref="XmlTextWriter" />.
		/// </summary>
		/// <param name="writer">A <see cref="XmlTextWriter" /> which is used to write the XML output.</param>
		public void ToXml(XmlTextWriter writer)
		{
            this.ToXml(writer, "Imports");
		}
        
		/// <summary>
		/// Writes this instance as XML to the given <see cref="XmlTextWriter" />.
		/// </summary>
		/// <param name="writer">A <see cref="XmlTextWriter" /> which is used to write the XML output.</param>
		/// <param name="rootName">The name of the root element.</param>
		public void ToXml(XmlTextWriter writer, string rootName)
		{
			// Nothing is written for an empty list, not even the root element.
			if(this.Count == 0)
			{
				return;
			}

            writer.WriteStartElement(rootName);

            foreach (var import in this)
            {
                import.ToXml(writer);
            }

            writer.WriteEndElement();
		}

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <param name="messages">A <see cref="ValidationInfoCollection"/> instance which collects all validation messages.</param>
		public void Validate(ValidationInfoCollection messages)
		{
			foreach (var import in this)
			{
				import.Validate(messages);
			}
		}
	}
}
