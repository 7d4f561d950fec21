#region Using ...

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;

#endregion

namespace ERPConnectServices
{
    #region ERPExtensionService

    /// <summary>
    /// Immutable container holding information necessary to execute an extension service.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.vendor.example/ERPConnectServices")]
    [DebuggerDisplay("Name = {Name}, Title = {Title}, Description = {Description}")]

    public class ERPExtensionServiceInfo : ERPObject
    {

        #region Private Members ...

        // Instance members

        private string _name;
        /// <summary>
        /// Title, Description, Type and ControllerTypeName follow the same rule as Name: a null
        /// assignment is stored as an empty string.
        /// </summary>
        private string _title;
        private string _description;
        private string _type;
        private string _controllerTypeName;
        /// <summary>
        /// This is a plain reference. The Actions setter keeps the collection that is passed in, or
        /// a new empty one when given null.
        /// </summary>
        private ERPExtensionServiceActionInfoCollection _actions;

        #endregion

        #region Public Properties ...

        /// <summary>
        /// Name of extension service.
        /// Set:
        /// If null or empty, then empty is assigned.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _name; }
            // Only null is replaced. An empty string is stored unchanged, so after any assignment
            // the getter returns a non-null value.
            set { _name = value == null ? String.Empty : value; }
        }

        /// <summary>
        /// Title of extension service.
        /// Set:
        /// If null or empty, then empty is assigned.
        /// </summary>
        [DataMember]
        public string Title
        {
            get { return _title; }
            set { _title = value == null ? String.Empty : value; }
        }

        /// <summary>
        /// Description of extension service.
        /// Set:
        /// If null or empty, then empty is assigned.
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return _description; }
            set { _description = value == null ? String.Empty : value; }
        }

        /// <summary>
        /// Name of type holding URI, controller, and action of extension service.
        /// Set:
        /// If null or empty, then empty is assigned.
        /// </summary>
        [DataMember]
        public string Type
        {
            get { return _type; }
            // This is a type name stored as text. Nothing here checks that it resolves to a real
            // type.
            set { _type = value == null ? String.Empty : value; }
        }


        /// <summary>
        /// Name of controller type holding the extension service's method(s).
        /// Set:
        /// If null or empty, then empty is assigned.
        /// </summary>
        [DataMember]
        public string ControllerTypeName
        {
            get { return _controllerTypeName; }
            // The constructor that takes a name sets this to the service name. Assigning it later
            // breaks that link.
            set { _controllerTypeName = value == null ? String.Empty : value; }
        }

        /// <summary>
        /// Actions exposed by this web service.
        /// Set:
        /// If null, empty action info collection is assigned.
        /// </summary>
        [DataMember]
        public ERPExtensionServiceActionInfoCollection Actions
        {
            get { return _actions; }
            // Replacing the collection drops any handlers attached to the previous instance.
            // Callers holding the old reference keep it.
            set { _actions = value == null ? new ERPExtensionServiceActionInfoCollection() : value; }
        }

        #endregion

        #region Construction ...

        /// <summary>
        /// Initializes instance.
        /// </summary>
        public ERPExtensionServiceInfo()
        {
            // The collection is created before any property setter runs, so Actions is never null
            // after construction.
            _actions = new ERPExtensionServiceActionInfoCollection();
        }

        /// <summary>
        /// Initializes instance.
        /// ControllerTypeName is set to name.
        /// </summary>
        public ERPExtensionServiceInfo(string name, string type)
            : this()
        {
            // Name is assigned first and then copied into ControllerTypeName. A null name
            // therefore gives an empty string in both.
            Name = name;
            Type = type;
            ControllerTypeName = name;
        }

        #endregion
    }

    #endregion

    #region ERPExtensionServiceInfoCollection

    /// <summary>
    /// Collection of ERPExtensionServiceInfo objects.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.vendor.example/ERPConnectServices")]
    public class ERPExtensionServiceInfoCollection : ERPObservableCollection<ERPExtensionServiceInfo>
    {

        /// <summary>
        /// Initializes a instance.
        /// </summary>
        public ERPExtensionServiceInfoCollection()
        {
        }

        /// <summary>
        /// Initializes a instance.
        /// </summary>
        /// <param name="collection">Collection.</param>
        public ERPExtensionServiceInfoCollection(IEnumerable<ERPExtensionServiceInfo> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Provides access to contained names by their names.
        /// </summary>
        /// <param name="name">Service name.</param>
        /// <returns>Service info matching name. Throws ArgumentException if not found..</returns>
        public ERPExtensionServiceInfo this[string name]
        {

            // A null name throws ArgumentNullException here. An empty name throws the same
            // exception from IndexOf. An unknown name throws ArgumentException.
            get
            {

                // Validate.

                if (name == null)
                    throw new ArgumentNullException("name");

                // Get index. Throw, if not found.

                int index = IndexOf(name);

                // IndexOf returns the first match, so with duplicate names only the earliest entry
                // can be reached by name.
                if (index == -1)
                    throw new ArgumentException("Name is not valid.");

                // Return info.

                return this[index];

            }
        }

        /// <summary>
        /// Looks up zero-based index of service info containing name (e.g., "Start").
        /// </summary>
        /// <param name="name">Service name.</param>
        /// <returns>Zero-based element index. Returns -1 if not found.</returns>
        public int IndexOf(string name)
        {

            // Validate.

            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            // Lookup.

            for (int elementIndex = 0; elementIndex < Items.Count; elementIndex++)
                if (this[elementIndex].Name == name)
                    return elementIndex;

            // Not found. Tell caller.

            return -1;
        }
    }

    #endregion

    #region ERPExtensionInfo

    /// <summary>
    /// An extension installed on an ECS Core server: its name, its properties (the package
    /// metadata of an .espx file) and the web services it serves.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.vendor.example/ERPConnectServices")]
    [DebuggerDisplay("Name = {Name}, Properties = {Properties.Count}, Services = {Services.Count}")]
    public class ERPExtensionInfo : ERPObject
    {
        private string _name;
        private ERPExtensionPropertyInfoCollection _properties;
        private ERPExtensionServiceInfoCollection _services;

        /// <summary>
        /// Name of the extension. A null assignment is stored as an empty string.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _name; }
            set { _name = value == null ? String.Empty : value; }
        }

        /// <summary>
        /// Package metadata. Never null.
        /// </summary>
        [DataMember]
        public ERPExtensionPropertyInfoCollection Properties
        {
            get { return _properties; }
            set { _properties = value == null ? new ERPExtensionPropertyInfoCollection() : value; }
        }

        /// <summary>
        /// Web services of the extension. Never null.
        /// </summary>
        [DataMember]
        public ERPExtensionServiceInfoCollection Services
        {
            get { return _services; }
            set { _services = value == null ? new ERPExtensionServiceInfoCollection() : value; }
        }

        public ERPExtensionInfo()
        {
            _name = String.Empty;
            _properties = new ERPExtensionPropertyInfoCollection();
            _services = new ERPExtensionServiceInfoCollection();
        }

        /// <summary>
        /// The package metadata as .espx XML:
        /// &lt;ECSPackage&gt;&lt;Properties&gt;&lt;Property Name="..." Value="..." /&gt;...
        /// </summary>
        public string ToECSPackageXml()
        {
            using (var writer = new StringWriter())
            {
                using (var xml = new XmlTextWriter(writer) { Formatting = Formatting.Indented })
                {
                    xml.WriteStartElement("ECSPackage");
                    xml.WriteStartElement("Properties");
                    foreach (var property in Properties)
                    {
                        xml.WriteStartElement("Property");
                        xml.WriteAttributeString("Name", property.Name);
                        xml.WriteAttributeString("Value", property.Value);
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                return writer.ToString();
            }
        }

        /// <summary>
        /// The .espx XML as a UTF-8 stream positioned at its start.
        /// </summary>
        public Stream ToECSPackageStream()
        {
            return new MemoryStream(new UTF8Encoding(false).GetBytes(ToECSPackageXml()));
        }
    }

    /// <summary>
    /// Collection of ERPExtensionInfo objects.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.vendor.example/ERPConnectServices")]
    public class ERPExtensionInfoCollection : ERPObservableCollection<ERPExtensionInfo>
    {
    }

    #endregion

    #region ERPExtensionPropertyInfo

    /// <summary>
    /// A name and value of an extension's metadata.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.vendor.example/ERPConnectServices")]
    [DebuggerDisplay("Name = {Name}, Value = {Value}")]
    public class ERPExtensionPropertyInfo : ERPObject
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }

        public ERPExtensionPropertyInfo()
        {
        }

        public ERPExtensionPropertyInfo(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    /// <summary>
    /// Collection of ERPExtensionPropertyInfo objects.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.vendor.example/ERPConnectServices")]
    public class ERPExtensionPropertyInfoCollection : ERPObservableCollection<ERPExtensionPropertyInfo>
    {
        /// <summary>
        /// The property with the name. Throws ArgumentException if not found.
        /// </summary>
        public ERPExtensionPropertyInfo this[string name]
        {
            get
            {
                if (name == null)
                    throw new ArgumentNullException("name");

                var info = this.FirstOrDefault(p => p.Name == name);
                if (info == null)
                    throw new ArgumentException("Name is not valid.");

                return info;
            }
        }

        public void Add(string name, string value)
        {
            Add(new ERPExtensionPropertyInfo(name, value));
        }
    }

    #endregion

    #region ERPExtensionServiceActionInfo

    /// <summary>
    /// An action (operation) of an extension service.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://www.vendor.example/ERPConnectServices")]
    [DebuggerDisplay("Name = {Name}")]
    public class ERPExtensionServiceActionInfo : ERPObject
    {
        [DataMember]
        public string Name { get; set; }
    }

    #endregion
}
