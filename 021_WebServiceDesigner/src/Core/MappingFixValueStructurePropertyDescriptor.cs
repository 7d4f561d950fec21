/*
 * Lets a grid show each field of a fix value row as its own column, with each descriptor standing
 * for one field name. Reads and writes go through the structure's indexer by that name, and every
 * write raises ValueChanged so bound views refresh.
 */
using System;
using System.ComponentModel;

namespace WebServiceDesigner.Core
{
	/// <summary>
	/// One field of a MappingFixValueStructure as a grid column: reads and writes the structure's
	/// value of that field by name.
	/// </summary>
	internal class MappingFixValueStructurePropertyDescriptor : PropertyDescriptor
	{
		private readonly Type _componentType;
		private readonly Type _propertyType;
		private readonly bool _isReadOnly;

		public MappingFixValueStructurePropertyDescriptor(string name, Type componentType, Type propertyType, bool isReadOnly)
			: base(name, null)
		{
			_componentType = componentType;
			_propertyType = propertyType;
			_isReadOnly = isReadOnly;
		}

		public override Type ComponentType
		{
			get { return _componentType; }
		}

		public override Type PropertyType
		{
			get { return _propertyType; }
		}

		public override bool IsReadOnly
		{
			get { return _isReadOnly; }
		}

		public override object GetValue(object component)
		{
			return ((MappingFixValueStructure)component)[Name];
		}

		/// <summary>
		/// The value is stored with an "as string" cast, so any value that is not a string is
		/// stored as null.
		/// </summary>
		public override void SetValue(object component, object value)
		{
			((MappingFixValueStructure)component)[Name] = value as string;
			OnValueChanged(component, EventArgs.Empty);
		}

		public override bool CanResetValue(object component)
		{
			return !_isReadOnly;
		}

		public override void ResetValue(object component)
		{
			// Reset writes null through SetValue, so ValueChanged is raised as for any edit;
			// CanResetValue offers a reset only for columns that are not read-only.
			SetValue(component, null);
		}

		public override bool ShouldSerializeValue(object component)
		{
			return GetValue(component) != null;
		}
	}
}
