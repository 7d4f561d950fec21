/*
 * Holds one external-content entity in memory and moves it between three forms: an XML element
 * (ToXml, CreateFromXml), a Business Data Connectivity entity created in the SharePoint metadata
 * catalog (Generate), and an entity read back from that catalog (CreateFrom). Scalar settings sit
 * in fields set through SetProperty. Fields, methods and localized display names live in child
 * collections whose change flags are folded into HasChanges and reset by SetUnchanged. Generate
 * and CreateFrom share state through a DataContext: each stores this entity and the catalog object
 * being processed in the context before handing that context to MethodInfo. Generate throws on an
 * unparsable Version, which Validate reports as an error, and on an ObjectType other than Table or
 * Function.
 */
namespace BCSConnector.Objects
{
    using BCSConnector.Core;
    using BCSConnector.Helper;
    using BCSConnector.Resources;
    using Microsoft.BusinessData.Infrastructure;
    using Microsoft.SharePoint.BusinessData.Administration.Client;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Entity info class
    /// </summary>
    class EntityInfo : InfoObject
    {
        string _name;
        LocalizedDisplayNameInfoCollection _localizedDisplayNames;

        string _namespace;
        string _version;
        uint _estimatedInstanceCount;
        /// <summary>
        /// Picks the storage shape. Table and Function each get their own validation rules and
        /// their own set of catalog properties, and any other value makes Generate throw.
        /// CreateFromXml falls back to Unknown when the attribute is missing.
        /// </summary>
        ObjectTypes _objectType;
        string _objectName;
        string _parameterType;
        string _parameterName;
        string _structureName;
        bool _isCrawlable;
        /// <summary>
        /// Only has an effect for Table entities. When it is blank, Validate caps the summed length
        /// of the selected fields at 512, and a non-blank value on a Function entity is an error.
        /// </summary>
        string _customFunction;

        /// <summary>
        /// Identifiers and HasIdentifiers are filters over this collection, and CreateFrom rebuilds
        /// it from the joined StructureFields properties.
        /// </summary>
        FieldInfoCollection _fields;
        MethodInfoCollection _methods;

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this.SetProperty(value, ref this._name);
            }
        }

        /// <summary>
        /// Gets or sets a collection of localized display names
        /// </summary>
        public LocalizedDisplayNameInfoCollection LocalizedDisplayNames
        {
            get
            {
                return this._localizedDisplayNames;
            }
            set
            {
                this.SetProperty(value, ref this._localizedDisplayNames);
            }
        }

        /// <summary>
        /// Gets the list name
        /// </summary>
        public string ListName
        {
            get
            {
                // Example: Name "Customer" gives "Customer List", while a null, empty or blank
                // name gives "Entity List".
                if (!String.IsNullOrWhiteSpace(_name))
                    return _name + " List";
                else
                    return "Entity List";
            }
        }

        /// <summary>
        /// Gets the full name
        /// </summary>
        public string FullName
        {
            get
            {
                // A null Namespace becomes empty, so Namespace null with Name "Order" yields
                // ".Order", and a null Name with Namespace "Sales" yields "Sales.". Used to label
                // validation and generation messages.
                return String.Format("{0}.{1}", this.Namespace ?? String.Empty, this.Name);
            }
        }

        /// <summary>
        /// Gets or sets the namespace
        /// </summary>
        public string Namespace
        {
            get
            {
                return this._namespace;
            }
            set
            {
                this.SetProperty(value, ref this._namespace);
            }
        }

        /// <summary>
        /// Gets or sets the version
        /// </summary>
        public string Version
        {
            get
            {
                return this._version;
            }
            set
            {
                this.SetProperty(value, ref this._version);
            }
        }

        /// <summary>
        /// Gets or sets the estimated instance count
        /// </summary>
        public uint EstimatedInstanceCount
        {
            get
            {
                return this._estimatedInstanceCount;
            }
            set
            {
                this.SetProperty(value, ref this._estimatedInstanceCount);
            }
        }

        /// <summary>
        /// Gets or sets the type of entity object
        /// </summary>
        public ObjectTypes ObjectType
        {
            get
            {
                return this._objectType;
            }
            set
            {
                this.SetProperty(value, ref this._objectType);
            }
        }

        /// <summary>
        /// Gets or sets the name of the datatable
        /// </summary>
        public string ObjectName
        {
            get
            {

                return this._objectName;
            }
            set
            {
                this.SetProperty(value, ref this._objectName);
            }
        }

        /// <summary>
        /// Gets or sets the parameter type for "by instance" access
        /// </summary>
        public string ParameterType
        {
            get
            {

                return this._parameterType;
            }
            set
            {
                this.SetProperty(value, ref this._parameterType);
            }
        }

        /// <summary>
        /// Gets or sets the name of the parameter for "by instance" access
        /// </summary>
        public string ParameterName
        {
            get
            {

                return this._parameterName;
            }
            set
            {
                this.SetProperty(value, ref this._parameterName);
            }
        }

        /// <summary>
        /// Gets or sets the name of the return structure for "by instance" access
        /// </summary>
        public string StructureName
        {
            get
            {

                return this._structureName;
            }
            set
            {
                this.SetProperty(value, ref this._structureName);
            }
        }

        /// <summary>
        /// Gets or sets that value wether the entity is crawlable or not
        /// </summary>
        public bool IsCrawlable
        {
            get
            {
                return this._isCrawlable;
            }
            set
            {
                this.SetProperty(value, ref this._isCrawlable);
            }
        }

        /// <summary>
        /// Gets or sets the custom function for "by instance" access
        /// </summary>
        public string CustomFunction
        {
            get
            {

                return this._customFunction;
            }
            set
            {
                this.SetProperty(value, ref this._customFunction);
            }
        }

        /// <summary>
        /// Gets the fields collection
        /// </summary>
        public FieldInfoCollection Fields
        {
            get
            {
                return _fields;
            }
            protected set
            {
                SetProperty(value, ref _fields, true);
            }
        }

        /// <summary>
        /// Gets a collection for fields (identifiers)
        /// </summary>
        public FieldInfoCollection Identifiers
        {
            get
            {
                // Builds a new collection on each call, so adding to or removing from the result
                // does not change Fields.
                if (this.Fields == null || this.Fields.Count == 0)
                    return new FieldInfoCollection();
                else
                    return new FieldInfoCollection(this.Fields.Where(fi => fi.IsIdentifier).ToList());
            }
        }

        /// <summary>
        /// Gets a value whether any identifier is defined or not
        /// </summary>
        public bool HasIdentifiers
        {
            get
            {
                // Gives the same answer as Identifiers.Count > 0 without building a collection. A
                // null or empty Fields gives false.
                if (this.Fields != null && this.Fields.Count > 0)
                    return this.Fields.Count(fi => fi.IsIdentifier) > 0;
                else
                    return false;
            }
        }

        /// <summary>
        /// Gets the methods collection
        /// </summary>
        public MethodInfoCollection Methods
        {
            get
            {
                return _methods;
            }
            protected set
            {
                SetProperty(value, ref _methods, true);
            }
        }

        /// <summary>
        /// Gets a value indication wether the object or its properties has been changed or not;
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                // True when any scalar property changed or any of the three child collections
                // reports changes. The null checks cover collections replaced with null through
                // the setters.
                return base.HasChanges ||
                    (Fields != null && Fields.HasChanges) ||
                    (Methods != null && Methods.HasChanges) ||
                    (LocalizedDisplayNames != null && LocalizedDisplayNames.HasChanges);
            }
        }

        /// <summary>
        /// Gets or sets the access control list
        /// </summary>
        protected IAccessControlList AccessControlList { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public EntityInfo()
        {
            // All three collections must exist before SetUnchanged, because it calls SetUnchanged
            // on each of them and a null collection would throw.
            this.LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection();
            this.Fields = new FieldInfoCollection();
            this.Methods = new MethodInfoCollection();
            // Clears whatever change flags the setters above recorded, so a new instance starts
            // with HasChanges false.
            this.SetUnchanged();
        }

        /// <summary>
        /// Changes all states to unchanged
        /// </summary>
        public override void SetUnchanged()
        {
            this.LocalizedDisplayNames.SetUnchanged();
            this.Fields.SetUnchanged();
            this.Methods.SetUnchanged();
            this.HasChangesInternal = false;
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Copies every scalar through the public setters and duplicates the child collections
            // with their own Clone. Adding to or removing from the clone's collections therefore
            // does not alter this instance's collections.
            EntityInfo clone = new EntityInfo();

            clone.Name = this.Name;
            clone.LocalizedDisplayNames = this.LocalizedDisplayNames.Clone() as LocalizedDisplayNameInfoCollection;
            clone.Namespace = this.Namespace;
            clone.Version = this.Version;
            clone.EstimatedInstanceCount = this.EstimatedInstanceCount;
            clone.ObjectType = this.ObjectType;
            clone.ObjectName = this.ObjectName;
            clone.ParameterType = this.ParameterType;
            clone.ParameterName = this.ParameterName;
            clone.ParameterType = this.ParameterType;
            clone.StructureName = this.StructureName;
            clone.IsCrawlable = this.IsCrawlable;
            clone.CustomFunction = this.CustomFunction;
            clone.Fields = this.Fields.Clone() as FieldInfoCollection;
            clone.Methods = this.Methods.Clone() as MethodInfoCollection;
            // Copied last so the clone reports the same pending-change state as the source,
            // overriding anything the setters above recorded.
            clone.HasChangesInternal = this.HasChangesInternal;

            return clone;
        }

        /// <summary>
        /// Validates the object
        /// </summary>
        /// <param name="context">Context that described the current operation</param>
        /// <param name="messages">Collection that receives the validation messages</param>
        public void Validate(DataContext context, ValidationInfoCollection messages)
        {
            // Model problems never throw here: errors and warnings are appended to messages and
            // checking continues, so one call can report many problems. Validation also edits
            // data, because extra Set as Title flags are cleared, and it writes entries into
            // context for the child validations.
            Version parsedVersion = null;

            // validate name
            if (String.IsNullOrWhiteSpace(this.Name))
                messages.AddError("Entity name is not defined.");
            else if (ConvertHelper.IsReservedName(this.Name))
                messages.AddWarning("Entity name ('{0}') is a reserved name in C# or/and Visual Basic.", this.Name);

            // validate namespace
            if (String.IsNullOrWhiteSpace(this.Namespace))
                messages.AddError("Namespace of entity '{0}' is not defined.", FullName);

            // validate version
            if (String.IsNullOrWhiteSpace(this.Version))
                messages.AddError("Version  of entity '{0}' is not defined.", FullName);
            if (!System.Version.TryParse(this.Version, out parsedVersion))
                messages.AddError("Version  of entity '{0}' is not valid.", FullName);

            // The count is unsigned, so this fires only for 0. CreateFromXml defaults a missing
            // attribute to 1000.
            if (this.EstimatedInstanceCount < 1)
                messages.AddError("Estimated instance count of entity '{0}' is not valid.", FullName);

            // validate fields
            {
                // These three checks are independent, so an empty Fields collection raises all
                // three errors.
                if (this.Fields.Count == 0)
                    messages.AddError("No fields defined for entity '{0}'.", FullName);
                if (this.Fields.Count(f => f.IsSelected) == 0)
                    messages.AddError("No fields selected for entity '{0}'.", FullName);
                if (this.Fields.Count(f => f.IsIdentifier) == 0)
                    messages.AddError("No field identifiers selected for entity '{0}'.", FullName);
               
                // is any selected field a reserved name in c# or vb ?
                if (this.Fields.Any(f => ConvertHelper.IsReservedName(f.Name)))
                    messages.AddWarning("At least one field contains a reserved name in C# or/and Visual Basic for entity '{0}'.", this.Name);

                // is more than one fields set as title ?
                if (this.Fields.Count(f => f.SetAsTitle) > 1)
                {
                    // Keeps the first field flagged as title in collection order and clears the
                    // flag on every later one. Example: if fields 2 and 5 are flagged, field 5
                    // loses the flag. Validate changes the model here, not only reports.
                    bool existing = false;
                    foreach (FieldInfo fi in this.Fields)
                    {
                        if (fi.SetAsTitle)
                        {
                            if (existing)
                                fi.SetAsTitle = false;
                            else
                                existing = true;
                        }
                    }
                    // Issued once per call, after the loop, however many extra flags were cleared.
                    messages.AddWarning("For more than one field the option 'Set as Title' is set for entity '{0}'. " +
                        "The first occurence (field) of this option is used as title.", Name);
                }
            }

            // validate localized name collection
            context.Set("LocalizedDisplayNamesErrorMessageExtra", String.Format("for entity '{0}'", Name));
            // The context entry set on the line before carries a suffix naming this entity, keyed
            // for the localized display name validation that runs here.
            this.LocalizedDisplayNames.Validate(context, messages);

            // format info
            // has an identifier field a format info
            Array.ForEach(this.Fields.Where(fi => fi.IsIdentifier && !String.IsNullOrEmpty(fi.FormatType)).ToArray(),
                    fi => messages.AddWarning("Identifier field '{0}' of entity '{1}' defines output formatting. This could cause errors with external lists in combination with the other defined operations like 'Specific Finder'. The model may also not work once it is exported to Visual Studio.", fi.FieldName, FullName));

            // object type based validation
            switch (this.ObjectType)
            {
                case ObjectTypes.Table:
                    // Both the count limit and the size limit are judged only over selected
                    // fields.
                    FieldInfo[] selectedTableFields = this.Fields.Where(fi => fi.IsSelected).ToArray();

                    // More than 300 selected fields is an error by itself, and the size check
                    // below is then skipped.
                    if (selectedTableFields.Length > 300)
                        messages.AddError("More than 300 fields ({0}) are selected for entity '{1}'. Reduce the number of selected fields.", selectedTableFields.Length.ToString(), FullName);
                    else if (String.IsNullOrWhiteSpace(this.CustomFunction))
                    {
                        // Sums FieldInfo.Length over the selected fields, and without a custom
                        // function the total must not exceed 512. Example: 20 selected fields of
                        // length 30 total 600 and raise the error, while 10 such fields total 300
                        // and pass. A non-blank CustomFunction skips the sum.
                        int size = 0;
                        Array.ForEach(selectedTableFields, fi => size += fi.Length);
                        if (size > 512)
                            messages.AddError("Too many fields are selected without defining a custom function for entity '{0}'. Reduce the number of selected fields or define a custom function.", FullName);
                    }
                    break;
                case ObjectTypes.Function:
                    // A Function entity rejects a custom function. Other types, including Unknown,
                    // get no type-specific check in this switch.
                    if (!String.IsNullOrWhiteSpace(this.CustomFunction))
                        messages.AddError("Entity '{0}' of type Function cannot contain a custom function.", FullName);
                    break;
                default:
                    break;
            }

            // validate methods
            if (this.Methods.Count == 0)
            {
                messages.AddError("No methods defined for entity '{0}'.", FullName);
            }
            else
            {
                // Both a Finder and a SpecificFinder are required, and each missing kind adds its
                // own error.
                if (!this.Methods.Any(mi => mi.MethodType == MethodTypes.Finder))
                    messages.AddError("No method of type 'Finder' defined for entity '{0}'.", FullName);
                if (!this.Methods.Any(mi => mi.MethodType == MethodTypes.SpecificFinder))
                    messages.AddError("No method of type 'SpecificFinder' defined for entity '{0}'.", FullName);
                // Stores this entity before the loop, so each MethodInfo.Validate call receives a
                // context that holds it.
                context.Set(this);

                // Collects names already reported, so each duplicated method name gives one error
                // however many copies exist.
                List<string> names = new List<string>();

                foreach (MethodInfo mi in this.Methods)
                {
                    mi.Validate(context, messages);

                    // validate if duplicate method names exists
                    if (this.Methods.Where(m => m != mi && !names.Contains(mi.Name)).Any(m => m.Name == mi.Name))
                    {
                        // Recorded before the message so that later methods with this name are
                        // filtered out. Example: with methods A, A, B, the first A finds the
                        // second, records "A" and reports it; the second A finds "A" already
                        // recorded; B has no match. The result is one error.
                        names.Add(mi.Name);
                        messages.AddError("Method '{0}' exsits more than once for entity '{1}'.", mi.Name, FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the specific method from the entity info
        /// </summary>
        /// <param name="methodInfo">Method info to delete</param>
        public void DeleteMethod(MethodInfo methodInfo)
        {
            this.Methods.Remove(methodInfo);
        }

        /// <summary>
        /// Serializes the entity object into a XmlNode
        /// </summary>
        /// <param name="writer">Xml writer</param>
        public void ToXml(XmlTextWriter writer)
        {
            // Writes one entity element with the scalars as attributes and the three child
            // collections nested inside. CreateFromXml reads the same attribute names and looks
            // for children at localizedDisplayNames/localizedDisplayName, fields/field and
            // methods/method, so the two sides must change together.
            writer.WriteStartElement("entity");

            writer.WriteAttributeString("name", this.Name);
            writer.WriteAttributeString("namespace", this.Namespace);
            writer.WriteAttributeString("version", this.Version);
            writer.WriteAttributeString("estimatedInstanceCount", this.EstimatedInstanceCount.ToString());
            // Enum and Boolean values are written as their ToString text, for example
            // ObjectTypes.Table as "Table" and true as "True".
            writer.WriteAttributeString("objectType", this.ObjectType.ToString());
            writer.WriteAttributeString("objectName", this.ObjectName);
            writer.WriteAttributeString("parameterType", this.ParameterType);
            writer.WriteAttributeString("parameterName", this.ParameterName);
            writer.WriteAttributeString("structureName", this.StructureName);
            writer.WriteAttributeString("isCrawlable", this.IsCrawlable.ToString());
            writer.WriteAttributeString("customFunction", this.CustomFunction);

            this.LocalizedDisplayNames.ToXml(writer);
            this.Fields.ToXml(writer);
            this.Methods.ToXml(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates a new instance out of Xml
        /// </summary>
        /// <param name="node">Xml node as input</param>
        /// <returns>Returns the instance of the class</returns>
        public static EntityInfo CreateFromXml(XmlNode node)
        {
            // Fills the instance through the public setters, then adds to the child collections
            // the constructor already created.
            EntityInfo entityInfo = new EntityInfo();

            entityInfo.Name = XmlHelper.GetXmlAttributeValue(node, "name");
            entityInfo.Namespace = XmlHelper.GetXmlAttributeValue(node, "namespace");
            entityInfo.Version = XmlHelper.GetXmlAttributeValue(node, "version");
            // Missing attributes fall back to defaults: 1000 for the instance count here,
            // ObjectTypes.Unknown for the object type and false for isCrawlable.
            entityInfo.EstimatedInstanceCount = XmlHelper.GetXmlAttributeValueAsUInt(node, "estimatedInstanceCount", 1000);
            entityInfo.ObjectType = XmlHelper.GetXmlAttributeValueAsEnum<ObjectTypes>(node, "objectType", ObjectTypes.Unknown);
            entityInfo.ObjectName = XmlHelper.GetXmlAttributeValue(node, "objectName");
            entityInfo.ParameterType = XmlHelper.GetXmlAttributeValue(node, "parameterType");
            entityInfo.ParameterName = XmlHelper.GetXmlAttributeValue(node, "parameterName");
            entityInfo.StructureName = XmlHelper.GetXmlAttributeValue(node, "structureName");
            entityInfo.IsCrawlable = XmlHelper.GetXmlAttributeValueAsBoolean(node, "isCrawlable", false);
            entityInfo.CustomFunction = XmlHelper.GetXmlAttributeValue(node, "customFunction");

            // localizedDisplayName
            foreach (XmlNode localizedDisplayNameNode in node.SelectNodes("localizedDisplayNames/localizedDisplayName"))
                entityInfo.LocalizedDisplayNames.Add(LocalizedDisplayNameInfo.CreateFromXml(localizedDisplayNameNode));

            // field
            foreach (XmlNode fieldNode in node.SelectNodes("fields/field"))
                entityInfo.Fields.Add(FieldInfo.CreateFromXml(fieldNode));

            // method
            foreach (XmlNode methodNode in node.SelectNodes("methods/method"))
                entityInfo.Methods.Add(MethodInfo.CreateFromXml(methodNode));

            // set unchanged
            entityInfo.SetUnchanged();

            // SetUnchanged has run just before this return, so an entity loaded from XML starts
            // with HasChanges false even though every setter and Add above ran.
            return entityInfo;
        }
        
        /// <summary>
        /// Generates the entity on the SharePoint Server
        /// </summary>
        /// <param name="context">Context that described the current operation</param>
        public void Generate(DataContext context)
        {
            // Writes to the catalog in this order: entity, access control list, localizations,
            // properties, identifiers, methods, then activation. This method does not remove
            // anything already created when a later step throws.
            if (context == null)
                throw new ArgumentNullException("context");

            // Stores this EntityInfo first. Catalog, model and LobSystem are read from the
            // context, so they must be set there before this call.
            context.Set(this);

            AdministrationMetadataCatalog catalog = context.Get<AdministrationMetadataCatalog>();
            Model model = context.Get<Model>();
            LobSystem lobSystem = context.Get<LobSystem>();

            Entity entity = null;

            // create the SharePoint entity

            try
            {
                // new Version throws on a null or malformed Version string, which is the case
                // Validate reports as an error.
                entity = Entity.Create(this.Name, this.Namespace, true, new Version(this.Version), EstimatedInstanceCount,
                    Microsoft.BusinessData.Runtime.CacheUsage.Default, lobSystem, model, catalog);
            }
            catch (DuplicateMetadataObjectException dex)
            {
                // Turns the catalog's duplicate error into a ModelException naming the clashing
                // object and this namespace. Other exceptions pass through unchanged.
                throw new ModelException("An entity with name '{0}' and namespace '{1}' already exists on the SharePoint server.", dex.DuplicateMetadataObjectName, this.Namespace);
            }            
            
            // set entity in context
            context.Set(entity);

            // add ACL
            context.SetAccessControlList(entity, this.AccessControlList);

            // add localizations
            LocalizationHelper.Add(entity, this.LocalizedDisplayNames);
            
            // add properties
            entity.AddPropertyValue("ObjectType", this.ObjectType.ToString());
            // These custom properties hold the settings CreateFrom needs to rebuild an EntityInfo,
            // so the property names here and in CreateFrom must match.
            entity.AddPropertyValue("IsCrawlable", this.IsCrawlable.ToString());

            // A Title property is written only for a crawlable entity with a field marked Set as
            // Title, and the first such field is used. Validate leaves at most one field flagged.
            if (this.IsCrawlable)
            {
                FieldInfo titleField = this.Fields.FirstOrDefault(f => f.SetAsTitle);
                if (titleField != null)
                    entity.AddPropertyValue("Title", titleField.Name);
            }

            // Only Table and Function are accepted. Any other type throws after the entity, its
            // ACL, its localizations and its first properties already exist in the catalog.
            switch (this.ObjectType)
            {
                case ObjectTypes.Table:
                    entity.AddPropertyValue("ObjectName", this.ObjectName);
                    entity.AddPropertyValue("CustomFunction", this.CustomFunction);

                    // The field list is written as one or more properties. CreateFrom reads them
                    // back as StructureFields, StructureFields2, StructureFields3 and onward,
                    // joining their values with "|".
                    foreach (var kvp in new FieldListSplitter("StructureFields", Fields).Slices)
                        entity.AddPropertyValue(kvp.Key, kvp.Value);

                    break;
                // Function entities store parameter and structure names instead of a custom
                // function. CreateFrom only accepts these three properties when ObjectType is
                // already Function.
                case ObjectTypes.Function:
                    entity.AddPropertyValue("ObjectName", this.ObjectName);
                    entity.AddPropertyValue("ParameterType", this.ParameterType);
                    entity.AddPropertyValue("ParameterName", this.ParameterName);
                    entity.AddPropertyValue("StructureName", this.StructureName);

                    foreach (var kvp in new FieldListSplitter("StructureFields", Fields).Slices)
                        entity.AddPropertyValue(kvp.Key, kvp.Value);

                    break;
                default:
                    throw new OperationCanceledException(StringTable.EntityInfoObjectTypeInvalid);
            }

            // add identifier
            foreach (FieldInfo identifier in this.Identifiers)
                entity.Identifiers.Create(identifier.Name, true, identifier.TypeName);

            // add methods
            foreach (MethodInfo methodInfo in this.Methods)
            {
                // Each MethodInfo.Generate call gets the context holding both this EntityInfo and
                // the new Entity, which were set earlier in this method.
                ProgressDialog.Current.ReportWithCancellationCheck("Generating method '{0}' for entity '{1}' of model '{2}'...", methodInfo.Name, entity.Name, model.Name);
                // Once all methods exist, the entity is activated only when entity.Validate
                // returns no items. Otherwise it stays in the catalog unactivated and no error is
                // raised.
                methodInfo.Generate(context);
            }

            // set entity as activated ?
            if (entity.Validate().Count() == 0)
                entity.Activate();
        }

        /// <summary>
        /// Loads an existing entity from given SharePoint Server
        /// </summary>
        /// <param name="context">Context that described the current operation</param>
        /// <returns>Returns an entity info instance.</returns>
        public static EntityInfo CreateFrom(DataContext context)
        {
            // Builds an EntityInfo from the Model and Entity, which must already be in the
            // context. This mirrors the properties Generate writes.
            if (context == null)
                throw new ArgumentNullException("context");

            Model model = context.Get<Model>();
            Entity entity = context.Get<Entity>();
            EntityInfo entityInfo = new EntityInfo();

            // Stored before the methods are read, so each MethodInfo.CreateFrom call gets a
            // context holding the entity being built.
            context.Set(entityInfo);

            entityInfo.Name = entity.Name;
            entityInfo.LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection(entity);
            // The server's list is cloned and kept so that a later Generate can apply it to a new
            // entity through SetAccessControlList.
            entityInfo.AccessControlList = entity.GetAccessControlList().Clone();

            entityInfo.Namespace = entity.Namespace;
            entityInfo.Version = entity.Version.ToString();
            entityInfo.EstimatedInstanceCount = entity.EstimatedInstanceCount;

            // propertyIndex names the next StructureFields property to accept. A value of 0 means
            // "StructureFields", then 2, 3, 4 stand for "StructureFields2" and onward. sb collects
            // the accepted values joined with "|".
            int propertyIndex = 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            foreach (Property item in entity.Properties)
            {
                string propertyValue;

                // This check is outside the else-if chain, so it runs on every property. The
                // ParameterType, ParameterName, StructureName and CustomFunction branches only
                // take effect if the ObjectType property came earlier in entity.Properties.
                if (item.TryGetValue<string>("ObjectType", out propertyValue))
                    entityInfo.ObjectType = TypeHelper.GetEnumValue<ObjectTypes>(propertyValue);
                if (item.TryGetValue<string>("IsCrawlable", out propertyValue))
                    entityInfo.IsCrawlable = TypeHelper.GetBooleanValue(propertyValue);
                else if (item.TryGetValue<string>("ObjectName", out propertyValue))
                    entityInfo.ObjectName = propertyValue;
                else if (item.TryGetValue<string>("ParameterType", out propertyValue) && entityInfo.ObjectType == ObjectTypes.Function)
                    entityInfo.ParameterType = propertyValue;
                else if (item.TryGetValue<string>("ParameterName", out propertyValue) && entityInfo.ObjectType == ObjectTypes.Function)
                    entityInfo.ParameterName = propertyValue;
                else if (item.TryGetValue<string>("StructureName", out propertyValue) && entityInfo.ObjectType == ObjectTypes.Function)
                    entityInfo.StructureName = propertyValue;
                else if (item.TryGetValue<string>("CustomFunction", out propertyValue) && entityInfo.ObjectType == ObjectTypes.Table)
                    entityInfo.CustomFunction = propertyValue;
                else if (item.Name.StartsWith("StructureFields"))
                {
                    // Only the next expected name is accepted. Example: properties
                    // StructureFields, StructureFields2 and StructureFields3 with values a, b and
                    // c, in that order, give "a|b|c".
                    string propertyName = "StructureFields" + (propertyIndex == 0 ? String.Empty : propertyIndex.ToString());

                    if (item.TryGetValue<string>(propertyName, out propertyValue))
                    {
                        if (sb.Length == 0)
                            sb.Append(propertyValue);
                        else
                            sb.Append("|").Append(propertyValue);

                        // Index 1 is never used: after the unnumbered first slice, the next
                        // expected name is StructureFields2.
                        if (propertyIndex == 0)
                            propertyIndex = 2;
                        else
                            propertyIndex++;

                        // Once StructureFields1000 has been read, this leaves the whole property
                        // loop, not just this branch, so no later property is examined.
                        if (propertyIndex > 1000)
                            break;
                    }
                }
            }

            // An empty builder means no StructureFields value was found and gives an empty field
            // list. Otherwise the joined text is handed to the FieldInfoCollection constructor.
            if (sb.Length == 0)
                entityInfo.Fields = new FieldInfoCollection();
            else
                entityInfo.Fields = new FieldInfoCollection(sb.ToString());

            // set identifiers
            if (entityInfo.Fields.Count > 0)
            {
                foreach (Identifier identifier in entity.Identifiers)
                {
                    // Identifiers are matched to fields by name, and a catalog identifier with no
                    // matching field is ignored.
                    FieldInfo fieldInfo = entityInfo.Fields.GetByName(identifier.Name);
                    if (fieldInfo != null)
                        fieldInfo.IsIdentifier = true;
                }
            }
            
            // read existing methods
            foreach (Microsoft.SharePoint.BusinessData.Administration.Client.Method method in entity.Methods)
            {
                // Each catalog method is put into the context before MethodInfo.CreateFrom, which
                // is called with only the context.
                ProgressDialog.Current.ReportWithCancellationCheck("Reading method '{0}' for entity '{1}' of model '{2}'...", method.Name, entity.Name, model.Name);
                context.Set(method);
                entityInfo.Methods.Add(MethodInfo.CreateFrom(context));
            }

            // Resets all change flags so the freshly loaded entity does not appear modified.
            entityInfo.SetUnchanged();

            return entityInfo;
        }
    }
}
