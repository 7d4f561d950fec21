/*
 * Holds an operation's parameters and exposes them by name and by direction. Clone deep-copies the
 * items, ToXml wraps them in one element, and Validate passes each item to the shared message
 * collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	internal class ParameterInfoCollection : InfoObjectCollection<ParameterInfo>
	{
		public new ParameterInfo this[string name]
		{
			get { return GetItemByStringSelector(name, i => i.Name); }
		}

		public ParameterInfo ReturnParameter
		{
			// Returns the first parameter with Return direction, or null when there is none.
			get { return this.Where(parameter => (parameter.Direction == ParameterDirections.Return)).FirstOrDefault(); }
		}

		/// <summary>
		/// These filters are deferred LINQ queries, so they are re-evaluated on every enumeration
		/// and reflect later additions or direction changes.
		/// </summary>
		public IEnumerable<ParameterInfo> InParameters
		{
			get { return this.Where(parameter => (parameter.Direction == ParameterDirections.Input)); }
		}

		public IEnumerable<ParameterInfo> InOutParameters
		{
			get { return this.Where(parameter => (parameter.Direction == ParameterDirections.InputOutput)); }
		}

		public IEnumerable<ParameterInfo> OutParameters
		{
			get { return this.Where(parameter => (parameter.Direction == ParameterDirections.Output)); }
		}

		public IEnumerable<ParameterInfo> ComplexInParameters
		{
			// Input parameters are split by IsPrimitiveDataType on DataType. The complex and
			// primitive input sets partition InParameters between them.
			get { return this.Where(parameter => (parameter.Direction == ParameterDirections.Input) && !parameter.DataType.IsPrimitiveDataType()); }
		}

		public IEnumerable<ParameterInfo> PrimitiveInParameters
		{
			get { return this.Where(parameter => (parameter.Direction == ParameterDirections.Input) && parameter.DataType.IsPrimitiveDataType()); }
		}

		public ParameterInfoCollection()
		{
		}

		public override object Clone()
		{
			var result = new ParameterInfoCollection();

			foreach (var item in this)
			{
				result.Add(item.Clone() as ParameterInfo);
			}

			// The change flag is copied after the adds, so the clone reports the source's change
			// state whatever Add did to it.
			result.HasChangesInternal = HasChangesInternal;

			return result;
		}

		public void ToXml(XmlTextWriter writer)
		{
			ToXml(writer, "Parameters");
		}

		public void ToXml(XmlTextWriter writer, string rootName)
		{
			// The root element is written even when the collection is empty.
			writer.WriteStartElement(rootName);
			foreach (var item in this)
			{
				item.ToXml(writer);
			}

			writer.WriteEndElement();
		}

		public void Validate(ValidationInfoCollection messages)
		{
			foreach (var parameter in this)
			{
				parameter.Validate(messages);
			}
		}
	}
}
