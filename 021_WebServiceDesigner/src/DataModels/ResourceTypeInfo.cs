/*
 * Models one custom data type exposed by the web service: its type, key and entity set names, its
 * property list, and four operations (GetAll, Create, Update, Delete). SetOperations builds
 * default operations from the type name. The constructor, Clone and CreateFromXml all start from
 * the operations the constructor makes and then overwrite them. Change tracking spans this object
 * and its operations, and SetUnchanged clears both, so it needs all four operations to be
 * non-null. ToXml and CreateFromXml round-trip the type as a ResourceType element. Validate checks
 * the names in order and stops at the first problem it finds.
 */
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    internal class ResourceTypeInfo : InfoObject
    {
        #region Fields
        private string _customDataTypeName;
        private string _dataServiceKeyName;
        private string _entitySetName;
        /// <summary>
        /// The constructor fills all four operations, so most members below use them without null
        /// checks; only HasChanges and Validate test for null.
        /// </summary>
        private WebServiceOperationInfo _getAllOperation;
        private WebServiceOperationInfo _createOperation;
        private WebServiceOperationInfo _updateOperation;
        private WebServiceOperationInfo _deleteOperation;
        #endregion  // Fields

        #region Properties
        public string CustomDataTypeName
        {
            get { return _customDataTypeName; }
            set { SetProperty(value, ref _customDataTypeName); }
        }
        public string DataServiceKeyName
        {
            get { return _dataServiceKeyName; }
            set { SetProperty(value, ref _dataServiceKeyName); }
        }
        public string EntitySetName
        {
            get { return _entitySetName; }
            set { SetProperty(value, ref _entitySetName); }
        }
        public WebServiceOperationInfo GetAllOperation
        {
            get { return _getAllOperation; }
            set { SetProperty(value, ref _getAllOperation, true); }
        }
        public WebServiceOperationInfo CreateOperation
        {
            get { return _createOperation; }
            set { SetProperty(value, ref _createOperation, true); }
        }
        public WebServiceOperationInfo UpdateOperation
        {
            get { return _updateOperation; }
            set { SetProperty(value, ref _updateOperation, true); }
        }
        public WebServiceOperationInfo DeleteOperation
        {
            get { return _deleteOperation; }
            set { SetProperty(value, ref _deleteOperation, true); }
        }
        /// <summary>
        /// True when the base class reports a change on this object itself, or when any operation
        /// that is set reports one. The first hit returns at once and skips the rest.
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                // Check the base info if has changed.
                if (base.HasChanges == true)
                    return true;

                // Check operations if has changed.
                if (GetAllOperation != null && GetAllOperation.HasChanges == true)
                    return true;

                if (CreateOperation != null && CreateOperation.HasChanges == true)
                    return true;

                if (UpdateOperation != null && UpdateOperation.HasChanges == true)
                    return true;

                if (DeleteOperation != null && DeleteOperation.HasChanges == true)
                    return true;

                return false;
            }
        }
        #endregion  // Properties

        #region Public Constructors
        /// <summary>
        /// This runs before any property is set, so SetOperations sees a null CustomDataTypeName.
        /// SetUnchanged must come after it, because it calls SetUnchanged on each operation and
        /// would throw on a null one. It also clears any change flag raised by the operation
        /// setters.
        /// </summary>
        public ResourceTypeInfo()
            : base(true)
        {
            SetOperations();
            SetUnchanged();
        }
        #endregion  // Public Constructors

        #region Public Methods
        /// <summary>
        /// Resets the four operations first and then this object's own flag. A null operation here
        /// throws a NullReferenceException.
        /// </summary>
        public override void SetUnchanged()
        {
            GetAllOperation.SetUnchanged();
            CreateOperation.SetUnchanged();
            UpdateOperation.SetUnchanged();
            DeleteOperation.SetUnchanged();

            HasChangesInternal = false;
        }
        /// <summary>
        /// Replaces all four operations and discards any edits made to the current ones. With a
        /// blank CustomDataTypeName, each operation is an empty WebServiceOperationInfo. Otherwise
        /// each gets its name and one parameter typed from CustomDataTypeName. Setting
        /// CustomDataTypeName does not call this, so a caller that changes the type name must call
        /// it afterwards.
        /// </summary>
        public void SetOperations()
        {
            if (CustomDataTypeName.IsNullOrWhiteSpace() == true)
            {
                GetAllOperation = new WebServiceOperationInfo();
                CreateOperation = new WebServiceOperationInfo();
                UpdateOperation = new WebServiceOperationInfo();
                DeleteOperation = new WebServiceOperationInfo();
            }
            else
            {
                // GetAll has only a return parameter. ReplaceWith fills the {0} placeholder, so a
                // type named Customer gives the DataType "List of Customer".
                GetAllOperation = new WebServiceOperationInfo
                {
                    Name = "GetAll",
                    Parameters =
                    {
                        new ParameterInfo
                        {
                            Name = "result",
                            DataType = "List of {0}".ReplaceWith(CustomDataTypeName),
                            Direction = ParameterDirections.Return
                        }
                    }
                };

                // Create, Update and Delete each take the entity as a single input parameter named
                // entity, typed as the bare type name.
                CreateOperation = new WebServiceOperationInfo
                {
                    Name = "Create",
                    Parameters =
                    {
                        new ParameterInfo
                        {
                            Name = "entity",
                            DataType = "{0}".ReplaceWith(CustomDataTypeName),
                            Direction = ParameterDirections.Input
                        }
                    }
                };

                UpdateOperation = new WebServiceOperationInfo
                {
                    Name = "Update",
                    Parameters =
                    {
                        new ParameterInfo
                        {
                            Name = "entity",
                            DataType = "{0}".ReplaceWith(CustomDataTypeName),
                            Direction = ParameterDirections.Input
                        }
                    }
                };

                DeleteOperation = new WebServiceOperationInfo
                {
                    Name = "Delete",
                    Parameters =
                    {
                        new ParameterInfo
                        {
                            Name = "entity",
                            DataType = "{0}".ReplaceWith(CustomDataTypeName),
                            Direction = ParameterDirections.Input
                        }
                    }
                };
            }
        }
        #endregion  // Public Methods

        #region InfoObject Implementation
        #region Clonable Members
        /// <summary>
        /// The constructor runs first, so the initializer replaces its operations with clones of
        /// this object's operations, and each of those must be non-null. Properties are cloned one
        /// by one. The change flag is copied last so that the setters run above do not decide the
        /// clone's flag.
        /// </summary>
        public override object Clone()
        {
            ResourceTypeInfo clone = new ResourceTypeInfo
            {
                CustomDataTypeName = this.CustomDataTypeName,
                DataServiceKeyName = this.DataServiceKeyName,
                EntitySetName = this.EntitySetName,
                GetAllOperation = this.GetAllOperation.Clone() as WebServiceOperationInfo,
                CreateOperation = this.CreateOperation.Clone() as WebServiceOperationInfo,
                UpdateOperation = this.UpdateOperation.Clone() as WebServiceOperationInfo,
                DeleteOperation = this.DeleteOperation.Clone() as WebServiceOperationInfo
            };

            foreach (PropertyInfo property in this.Properties)
                clone.Properties.Add(property.Clone() as PropertyInfo);

            clone.HasChangesInternal = this.HasChangesInternal;

            return clone;
        }
        #endregion  // Clonable Members

        #region IValidatable Members
        /// <summary>
        /// Stores this object in ObjectContext before checking, so validators run later can look it
        /// up. Each check returns as soon as it fails, so one call adds at most one message. For
        /// example, a blank DataServiceKeyName hides any problem with EntitySetName.
        /// </summary>
        public void Validate(ValidationInfoCollection messages)
        {
            ObjectContext.Set(this);

            if (CustomDataTypeName.IsNullOrWhiteSpace() == true)
            {
                messages.AddError("Custom data type name must be defined.");
                return;
            }

            if (DataServiceKeyName.IsNullOrWhiteSpace() == true)
            {
                messages.AddError("Data service key name must be defined.");
                return;
            }

            if (EntitySetName.IsNullOrWhiteSpace() == true)
            {
                messages.AddError("Entity set name must be defined.");
                return;
            }

            // The string comparison is ordinal and case-sensitive, so Customer as the type with
            // customer as the set passes.
            if (EntitySetName == CustomDataTypeName)
            {
                messages.AddError("Entity set name must not be the same as the custom data type name.");
                return;
            }

            if (EntitySetName.IsValidIdentifier() == false)
            {
                messages.AddError("Entity set name '{0}' is not a valid identifier name.", EntitySetName);
                return;
            }

            // This is only a warning, but it also returns, so the GetAll check below is skipped
            // for reserved names.
            if (EntitySetName.IsReservedName() == true)
            {
                messages.AddWarning("Entity set name is {0}' a reserved name in C# or/and Visual Basic.", EntitySetName);
                return;
            }

            if (GetAllOperation == null)
            {
                messages.AddWarning("At least the {0} operation must be defined.", "GetAll");
            }
        }
        #endregion // IValidatable Members

        #region IXmlSerializable Members
        /// <summary>
        /// Writes the three names as attributes, then the property list, then each operation whose
        /// Name is non-blank. The unnamed operations made by the constructor therefore produce no
        /// element. CreateFromXml reads this same layout back.
        /// </summary>
        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("ResourceType");
            writer.WriteAttributeString("CustomDataTypeName", this.CustomDataTypeName);
            writer.WriteAttributeString("DataServiceKeyName", this.DataServiceKeyName);
            writer.WriteAttributeString("EntitySetName", this.EntitySetName);

            this.Properties.ToXml(writer);

            if (GetAllOperation.Name.IsNullOrWhiteSpace() == false)
                GetAllOperation.ToXml(writer);

            if (CreateOperation.Name.IsNullOrWhiteSpace() == false)
                CreateOperation.ToXml(writer);

            if (UpdateOperation.Name.IsNullOrWhiteSpace() == false)
                UpdateOperation.ToXml(writer);

            if (DeleteOperation.Name.IsNullOrWhiteSpace() == false)
                DeleteOperation.ToXml(writer);

            writer.WriteEndElement();
        }
        /// <summary>
        /// EntitySetName falls back to the CustomDataTypeName attribute when its own attribute is
        /// absent.
        /// </summary>
        public static ResourceTypeInfo CreateFromXml(XmlNode node)
        {
            ResourceTypeInfo info = new ResourceTypeInfo
            {
                CustomDataTypeName = node.GetXmlAttributeValue("CustomDataTypeName"),
                DataServiceKeyName = node.GetXmlAttributeValue("DataServiceKeyName"),
                EntitySetName = node.GetXmlAttributeValue("EntitySetName", node.GetXmlAttributeValue("CustomDataTypeName"))
            };

            // Get the type properties.
            foreach (XmlNode propertyNode in node.SelectNodes("Properties/Property"))
                info.Properties.Add(PropertyInfo.CreateFromXml(propertyNode));

            // Get the operations.
            foreach (XmlNode operationNode in node.SelectNodes("Operation"))
            {
                // Operations are matched by name. Unknown names are dropped, and a repeated name
                // keeps the last one read. Any operation absent from the XML stays as the one the
                // constructor made.
                WebServiceOperationInfo operation = WebServiceOperationInfo.CreateFromXml(operationNode);
                switch (operation.Name)
                {
                    case "GetAll":
                        info.GetAllOperation = operation;
                        break;
                    case "Create":
                        info.CreateOperation = operation;
                        break;
                    case "Update":
                        info.UpdateOperation = operation;
                        break;
                    case "Delete":
                        info.DeleteOperation = operation;
                        break;
                }
            }

            // Set the state of the resource type and its children to unchanged.
            info.SetUnchanged();

            return info;
        }
        #endregion  // IXmlSerializable Members
        #endregion  // InfoObject Implementation
    }
}
