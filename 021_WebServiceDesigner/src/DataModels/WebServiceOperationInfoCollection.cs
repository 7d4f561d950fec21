/*
 * Holds the operations of a web service, finds one by name and passes cloning, XML writing and
 * validation on to each operation in collection order.
 */
using System.Xml;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
	internal class WebServiceOperationInfoCollection : InfoObjectCollection<WebServiceOperationInfo>
	{
		#region Indexer

		public WebServiceOperationInfo this[string name]
		{
			get { return GetItemByStringSelector(name, i => i.Name); }
		}

		#endregion

		#region Constructors

		public WebServiceOperationInfoCollection() { }

		#endregion

		#region Methods

		/// <summary>
		/// Each operation is cloned one by one. The collection's own change flag is copied after
		/// the adds, so the clone ends with the source's state whatever Add did.
		/// </summary>
		public override object Clone()
		{
			var result = new WebServiceOperationInfoCollection();
			foreach (var item in this)
			{
				result.Add(item.Clone() as WebServiceOperationInfo);
			}
			result.HasChangesInternal = this.HasChangesInternal;
			return result;
		}

		public void ToXml(XmlTextWriter writer)
		{
			// The default root element is "Operations". The other overload lets callers choose the
			// name.
			ToXml(writer, "Operations");
		}

		public void ToXml(XmlTextWriter writer, string rootName)
		{
			writer.WriteStartElement(rootName);
			foreach (var operation in this)
			{
				operation.ToXml(writer);
			}
			writer.WriteEndElement();
		}

		public void Validate(ValidationInfoCollection messages)
		{
			// All operations are validated into the same message collection, and one operation's
			// errors do not stop the next.
			foreach (var operation in this)
			{
				operation.Validate(messages);
			}
		}

		#endregion
	}
}
