using System;
using System.ComponentModel;

namespace ERPConnectServices
{
    /// <summary>
    /// Provides a TypeDescriptor for properties in a structure.
    /// </summary>
    public class ERPStructurePropertyDescriptor : PropertyDescriptor
    {
        private Type _componentType;
        private Type _propertyType;

        /// <summary>
        /// When overridden in a derived class, gets the type of the component this property is bound to.
        /// </summary>
        public override Type ComponentType
        {
            get { return _componentType; }
        }

        /// <summary>
        /// When overridden in a derived class, gets the type of the property.
        /// </summary>
        public override Type PropertyType
        {
            get { return _propertyType; }
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether this property is read-only.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// When overridden in a derived class, returns the type converter for the property.
        /// </summary>
        public override TypeConverter Converter
        {
            get { return base.Converter; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ERPStructurePropertyDescriptor"/> class with the specified name and component and property types.
        /// </summary>
        public ERPStructurePropertyDescriptor(string name, Type componentType, Type propertyType)
            : base(name, null)
        {
            _componentType = componentType;
            _propertyType = propertyType;
        }

        /// <summary>
        /// When overridden in a derived class, gets the current value of the property on a component.
        /// </summary>
        public override object GetValue(object component)
        {
            if (component == null)
                return null;

            // The lookup is by column name through the structure's indexer, so a component that is
            // not an ERPStructure throws an invalid cast.
            return ((ERPStructure)component)[Name];
        }

        /// <summary>
        /// When overridden in a derived class, sets the value of the component to a different value.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            // Writes go through the structure's type checks, so a value that cannot be converted
            // throws from the binding.
            if (component != null)
                ((ERPStructure)component)[Name] = value;
        }

        /// <summary>
        /// When overridden in a derived class, returns whether resetting an object changes its value.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return false;
        }

        /// <summary>
        /// When overridden in a derived class, resets the value for this property of the component to the default value.
        /// </summary>
        public override void ResetValue(object component)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// When overridden in a derived class, determines a value indicating whether the value of this property needs to be persisted.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
