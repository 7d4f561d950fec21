using System.Xml;
 using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
	/// <summary>
	/// Defines a list of activities.
	/// </summary>
    internal class ActivityInfoCollection : InfoObjectCollection<ActivityInfo>
	{
		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>
		/// A new cloned instance of this instance.
		/// </returns>
		public override object Clone()
		{
			var list = new ActivityInfoCollection();

			foreach (var item in this)
			{
				// Each activity is deep-copied, so edits to the clone never reach the activities
				// of the source list.
				list.Add((item.Clone() as ActivityInfo));
			}

			// Adding items may set the change flag, so the source's flag is copied after the loop.
			list.HasChangesInternal = this.HasChangesInternal;

			return list;
		}
	
		/// <summary>
		/// Writes the mappings of this instance as XML to the given <see cref="XmlTextWriter" />.
		/// </summary>
		/// <param name="writer">A <see cref="XmlTextWriter" /> which is used to write the XML output.</param>
		public virtual void ToXml(XmlTextWriter writer)
		{
            this.ToXml(writer, "Activities");
		}

        /// <summary>
        /// Writes the mappings of this instance as XML to the given <see cref="XmlTextWriter" />.
        /// </summary>
        /// <param name="writer">A <see cref="XmlTextWriter" /> which is used to write the XML output.</param>
        /// <param name="rootName">The name of the root element.</param>
        public virtual void ToXml(XmlTextWriter writer, string rootName)
        {
			// The root element is always written, even for an empty list, unlike the field and
			// import collections.
			writer.WriteStartElement(rootName);

			foreach (var activity in this)
			{
				activity.ToXml(writer);
			}

			writer.WriteEndElement();
        }

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <param name="messages">Th <see cref="ValidationInfoCollection"/> which collects all validation messages.</param>
		public virtual void Validate(ValidationInfoCollection messages)
		{
			foreach (var activity in this)
			{
				activity.Validate(messages);
			}
		}
	}
}
