/*
 * Holds an editable description of one method of an entity (name, object name, optional where
 * clause, method type, method instance id, input parameters, return parameters, filter descriptors
 * and localized display names) and moves it between three forms. ToXml and CreateFromXml
 * round-trip it through XML. Generate writes it into a Business Data Connectivity administration
 * catalog, and CreateFrom rebuilds it from a catalog Method; both switch on MethodType to a
 * per-type Generate or CreateFrom helper. Shared objects travel through a DataContext: callers
 * supply EntityInfo, the catalog, Entity, Model or Method, and this class adds itself and the
 * created Method before the helpers read them back. Validate checks the per-type rules, and every
 * builder ends with SetUnchanged so a new object reports no edits.
 */
namespace BCSConnector.Objects
{
    using BCSConnector.Core;
    using BCSConnector.Helper;
    using BCSConnector.Resources;
    using Microsoft.BusinessData.Infrastructure;
    using Microsoft.BusinessData.MetadataModel;
    using Microsoft.SharePoint.BusinessData.Administration.Client;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml;

    [DebuggerDisplay("Name = {Name}, ObjectName = {ObjectName}")]
    internal class MethodInfo : InfoObject
    {
        #region Private members

        private string _name;
        private LocalizedDisplayNameInfoCollection _localizedDisplayNames;
        private string _objectName;
        /// <summary>
        /// Optional; Generate stores it as a method property only when it is not blank, and
        /// CreateFromXml reads it with a null default.
        /// </summary>
        private string _tableWhereClause;
        /// <summary>
        /// Starts as Unknown in the constructor; Unknown makes MethodInstanceType, Generate and
        /// CreateFrom throw and makes Validate report an error.
        /// </summary>
        private MethodTypes _methodType;
        /// <summary>
        /// Filled from the first method instance of a catalog method in CreateFrom, or from the
        /// methodInstanceID attribute with 0 as fallback.
        /// </summary>
        private uint _methodInstanceID;
        private InputParameterInfoCollection _inputParameters;
        /// <summary>
        /// ReturnParameter has no field of its own; it chooses its result from this collection.
        /// </summary>
        private ReturnParameterInfoCollection _returnParameters;
        private FilterDescriptorInfoCollection _filterDescriptors;

        #endregion Private members

        #region Private methods - Create (XML)

        /// <summary>
        /// The entity itself is the single input: an In parameter named after the entity receives
        /// the entity's field type descriptor, and the Creator method instance is created without a
        /// return type descriptor.
        /// </summary>
        private void GenerateCreatorMethod(DataContext context)
        {
            AdministrationMetadataCatalog catalog = context.Get<AdministrationMetadataCatalog>();
            EntityInfo ei = context.Get<EntityInfo>();
            Method method = context.Get<Method>();
            Model model = context.Get<Model>();

            ProgressDialog.Current.ReportWithCancellationCheck("Generating parameter for method '{0}' for entity '{1}' of model '{2}'...", method.Name, ei.Name, model.Name);

            Parameter parameter = method.Parameters.Create(ei.Name, true, DirectionType.In);
            // CreateTypeDescriptor receives only the context and three flags, so the parameter
            // just created reaches it only through the context.
            context.Set(parameter);

            ei.Fields.CreateTypeDescriptor(context, false, true, false);

            // MethodInstanceType maps Creator to the catalog's Creator instance type; the created
            // instance then gets this method's localized display names.
            LocalizationHelper.Add(method.MethodInstances.Create(Name, true, null, MethodInstanceType, true), LocalizedDisplayNames);
        }
        #endregion

        #region Private methods - Create from (Catalog)

        /// <summary>
        /// Does no work; for a creator, CreateFrom relies on the properties, filter descriptors and
        /// method instance it has already read.
        /// </summary>
        private static void CreateFromCreatorMethod(DataContext context)
        {
        }

        #endregion Private methods - Create from (Catalog)

        #region Public members

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetProperty(value, ref _name, "Name");
            }
        }

        public LocalizedDisplayNameInfoCollection LocalizedDisplayNames
        {
            get
            {
                return _localizedDisplayNames;
            }
            set
            {
                SetProperty(value, ref _localizedDisplayNames, "LocalizedDisplayNames");
            }
        }

        public string ObjectName
        {
            get
            {
                return _objectName;
            }
            set
            {
                SetProperty(value, ref _objectName, "ObjectName");
            }
        }

        public string TableWhereClause
        {
            get
            {
                return _tableWhereClause;
            }
            set
            {
                SetProperty(value, ref _tableWhereClause, "TableWhereClause");
            }
        }

        public MethodTypes MethodType
        {
            get
            {
                return _methodType;
            }
            set
            {
                SetProperty(value, ref _methodType, "MethodType");
            }
        }

        /// <summary>
        /// Maps the editable MethodTypes value to the catalog's MethodInstanceType. Every Generate
        /// helper calls it when creating the method instance, so it must only be read after
        /// MethodType holds one of the five supported values.
        /// </summary>
        public MethodInstanceType MethodInstanceType
        {
            get
            {
                switch (MethodType)
                {
                    case BCSConnector.Objects.MethodTypes.Finder:
                        return MethodInstanceType.Finder;

                    case BCSConnector.Objects.MethodTypes.SpecificFinder:
                        return MethodInstanceType.SpecificFinder;

                    case BCSConnector.Objects.MethodTypes.Creator:
                        return MethodInstanceType.Creator;

                    case BCSConnector.Objects.MethodTypes.Updater:
                        return MethodInstanceType.Updater;

                    case BCSConnector.Objects.MethodTypes.Deleter:
                        return MethodInstanceType.Deleter;

                    default:
                        // Reached for Unknown, the value every new MethodInfo starts with, so
                        // reading this before MethodType is set aborts with
                        // OperationCanceledException.
                        throw new OperationCanceledException("Method type is not valid");
                }
            }
        }

        public uint MethodInstanceID
        {
            get
            {
                return _methodInstanceID;
            }
            set
            {
                SetProperty(value, ref _methodInstanceID, "MethodInstanceID");
            }
        }

        public InputParameterInfoCollection InputParameters
        {
            get
            {
                return _inputParameters;
            }
            set
            {
                SetProperty(value, ref _inputParameters, "InputParameters", true);
            }
        }

        /// <summary>
        /// Derived value with no backing field: the getter picks from ReturnParameters, and the
        /// setter only marks the given object as selected.
        /// </summary>
        public ReturnParameterInfo ReturnParameter
        {
            get
            {
                ReturnParameterInfo returnParameter = null;

                // A null or empty collection yields null, which ToXml and Generate treat as having
                // no return parameter.
                if (_returnParameters != null && _returnParameters.Count > 0)
                {
                    // The first item flagged IsSelected wins. Example: [A, B(selected),
                    // C(selected)] gives B.
                    returnParameter = _returnParameters.Where(i => i.IsSelected == true).FirstOrDefault();

                    // When nothing is flagged, the first item stands in. Example: [A, B] with no
                    // selection gives A.
                    if (returnParameter == null)
                        returnParameter = _returnParameters[0];
                }

                return returnParameter;
            }
            set
            {
                // The value is not added to ReturnParameters and other items keep their IsSelected
                // flags, so the getter returns it only if it is already an item of the collection
                // and no earlier item is selected.
                if (value != null)
                    value.IsSelected = true;

                // Raised even for null, which changes nothing but still notifies listeners.
                RaisePropertyChanged("ReturnParameter");
            }
        }

        public ReturnParameterInfoCollection ReturnParameters
        {
            get
            {
                return _returnParameters;
            }
            set
            {
                SetProperty(value, ref _returnParameters, "ReturnParameters", true);
            }
        }

        public FilterDescriptorInfoCollection FilterDescriptors
        {
            get
            {
                return _filterDescriptors;
            }
            set
            {
                SetProperty(value, ref _filterDescriptors, "FilterDescriptors", true);
            }
        }

        /// <summary>
        /// Reports changes made to this object's own properties or inside any of its four
        /// collections; a null collection counts as unchanged.
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                if (base.HasChanges) return true;
                if (InputParameters != null && InputParameters.HasChanges) return true;
                if (ReturnParameters != null && ReturnParameters.HasChanges) return true;
                if (FilterDescriptors != null && FilterDescriptors.HasChanges) return true;
                if (LocalizedDisplayNames != null && LocalizedDisplayNames.HasChanges) return true;

                return false;
            }
        }

        /// <summary>
        /// Set only in CreateFrom, from a clone of the catalog method's list, and handed to the
        /// catalog again in Generate. Clone, ToXml and CreateFromXml do not carry it, so on those
        /// objects it stays null.
        /// </summary>
        protected IAccessControlList AccessControlList { get; set; }

        #endregion Public members

        #region Constructor

        /// <summary>
        /// Creates every collection up front, so the other members dereference them without null
        /// checks. It then clears the change flags raised by these first assignments.
        /// </summary>
        public MethodInfo()
        {
            LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection();

            MethodType = MethodTypes.Unknown;

            InputParameters = new InputParameterInfoCollection();
            ReturnParameters = new ReturnParameterInfoCollection();
            FilterDescriptors = new FilterDescriptorInfoCollection();

            SetUnchanged();
        }

        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Dereferences all four collections, so a null assigned through any collection setter
        /// makes this throw.
        /// </summary>
        public override void SetUnchanged()
        {
            LocalizedDisplayNames.SetUnchanged();

            InputParameters.SetUnchanged();
            ReturnParameters.SetUnchanged();
            FilterDescriptors.SetUnchanged();

            HasChangesInternal = false;
        }

        /// <summary>
        /// Collections are copied through their own Clone methods. HasChangesInternal is assigned
        /// last in the initializer, so the copy's change flag matches the source and overrides
        /// whatever the setters recorded.
        /// </summary>
        public override object Clone()
        {
            return new MethodInfo()
            {
                Name = Name,

                LocalizedDisplayNames = LocalizedDisplayNames.Clone() as LocalizedDisplayNameInfoCollection,

                ObjectName = ObjectName,
                TableWhereClause = TableWhereClause,

                MethodType = MethodType,
                MethodInstanceID = MethodInstanceID,

                InputParameters = InputParameters.Clone() as InputParameterInfoCollection,
                ReturnParameters = ReturnParameters.Clone() as ReturnParameterInfoCollection,
                FilterDescriptors = FilterDescriptors.Clone() as FilterDescriptorInfoCollection,

                HasChangesInternal = HasChangesInternal
            };
        }

        /// <summary>
        /// Adds errors and warnings to messages instead of throwing. It requires an EntityInfo in
        /// the context, and it places a message suffix and this MethodInfo in the context for the
        /// child validators.
        /// </summary>
        public void Validate(DataContext context, ValidationInfoCollection messages)
        {
            EntityInfo ei = context.Get<EntityInfo>();

            //
            // Check if the method name is defined
            //
            if (string.IsNullOrWhiteSpace(Name))
            {
                messages.AddError("Method name is not defined for entity '{0}'.", ei.FullName);
            }
            else if (ConvertHelper.IsReservedName(Name))
            {
                messages.AddWarning("Method name ('{0}') is a reserved name in C# or/and Visual Basic for entity '{1}'.", Name, ei.FullName);
            }

            // Check localized displaynames
            context.Set("LocalizedDisplayNamesErrorMessageExtra", string.Format("for method '{0}' of entity '{1}'", Name, ei.FullName));
            // The key and phrase set just above are the only way this call receives the method and
            // entity names for its messages.
            LocalizedDisplayNames.Validate(context, messages);

            //
            // Check if the filter descriptors are valid
            //
            context.Set(this);

            // Each filter first validates itself; then repeated filter names and repeated
            // parameter names are reported.
            if (FilterDescriptors.Count > 0)
            {
                foreach (FilterDescriptorInfo fdi in FilterDescriptors)
                {
                    fdi.Validate(context, messages);
                }

                List<string> names = new List<string>();
                List<string> parameterNames = new List<string>();

                foreach (FilterDescriptorInfo fdi in FilterDescriptors)
                {
                    // The names list makes each duplicated name produce a single error. Example:
                    // names [a, a, b]: the first a finds the second and records "a"; for the
                    // second a the whole Where is empty because "a" is already recorded; b has no
                    // match. The result is one error.
                    if (FilterDescriptors.Where(f => f != fdi && !names.Contains(fdi.Name)).Any(f => f.Name == fdi.Name))
                    {
                        names.Add(fdi.Name);
                        messages.AddError("Filter name exsits more than once for method '{0}' of entity '{1}'.", Name, ei.FullName);
                    }

                    // Applies the same one-error-per-duplicate rule to ParameterName values.
                    if (FilterDescriptors.Where(f => f != fdi && !parameterNames.Contains(fdi.ParameterName)).Any(f => f.ParameterName == fdi.ParameterName))
                    {
                        parameterNames.Add(fdi.ParameterName);
                        messages.AddError("Filter parameter name exsits more than once for method '{0}' of entity '{1}'.", Name, ei.FullName);
                    }
                }
            }

            // An identifier counts as covered when some input parameter's MappingName equals its
            // FieldName. Any identifier left uncovered yields a single error for the method.
            Action checkIdentifiers = delegate
            {
                // Check if all identifiers are defined
                FieldInfoCollection identifiers = ei.Identifiers;
                foreach (FieldInfo fi in ei.Identifiers)
                {
                    if (InputParameters.Any(i => i.MappingName == fi.FieldName))
                    {
                        identifiers.Remove(fi);
                    }
                }

                if (identifiers.Count > 0)
                {
                    messages.AddError("Not all input parameters are mapped to the identifiers for method '{0}' of entity '{1}'.", Name, ei.FullName);
                }
            };

            // Requires an input parameter whose TypeName is exactly "Structure" and whose
            // MappingName is the exact marker "<<ENTITY>>"; the comparisons are case-sensitive
            // string equality.
            Action checkMappedToEntity = delegate
            {
                // Check if an input parameter is mapped to the entity
                if (!InputParameters.Any(i => i.TypeName == "Structure" && i.MappingName == "<<ENTITY>>"))
                {
                    messages.AddError("No input parameter mapped to the entity itself for method '{0}' of entity '{1}'.", Name, ei.FullName);
                }
            };

            //
            // Check info for various types
            //
            switch (MethodType)
            {
                // Finder: a return parameter is required, and a missing Limit filter only raises a
                // warning.
                case MethodTypes.Finder:

                    // Check detail fields

                    if (ReturnParameters.Count == 0 || ReturnParameter == null)
                    {
                        messages.AddError("No return parameter defined for method '{0}' of entity '{1}'.", Name, ei.FullName);
                    }

                    // Check filters
                    if (FilterDescriptors.Count == 0 || !FilterDescriptors.Any(f => f.Type == FilterTypes.Limit))
                    {
                        // A warning, not an error, unlike the other checks in this switch.
                        messages.AddWarning("The method '{0}' of entity '{1}' should define a limit filter.", Name, ei.FullName);
                    } 
                    break;

                // SpecificFinder: needs a return parameter and at least one input, and every
                // identifier must be mapped.
                case MethodTypes.SpecificFinder:

                    // Check return fields
                    if (ReturnParameters.Count == 0 || ReturnParameter == null)
                    {
                        messages.AddError("No return parameter defined for method '{0}' of entity '{1}'.", Name, ei.FullName);
                    }

                    if (InputParameters.Count == 0)
                    {
                        messages.AddError("No input parameter defined for method '{0}' of entity '{1}'.", Name, ei.FullName);
                    }
                    else
                    {
                        // The identifier check runs only when inputs exist, so an empty input list
                        // yields exactly one error rather than two.
                        checkIdentifiers();
                    }
                    break;

                // Updater: the inputs must cover all identifiers and also carry the whole entity.
                case MethodTypes.Updater:

                    if (InputParameters.Count == 0)
                    {
                        messages.AddError("No input parameter defined for method '{0}' of entity '{1}'.", Name, ei.FullName);
                    }
                    else
                    {
                        checkIdentifiers();
                        checkMappedToEntity();
                    }
                    break;

                // Deleter: the inputs only need to cover the identifiers.
                case MethodTypes.Deleter:

                    if (InputParameters.Count == 0)
                    {
                        messages.AddError("No input parameter defined for method '{0}' of entity '{1}'.", Name, ei.FullName);
                    }
                    else
                    {
                        checkIdentifiers();
                    }
                    break;

                // Creator: there are no identifiers to check, only the input mapped to the whole
                // entity.
                case MethodTypes.Creator:

                    if (InputParameters.Count == 0)
                    {
                        messages.AddError("No input parameter defined for method '{0}' of entity '{1}'.", Name, ei.FullName);
                    }
                    else
                    {
                        checkMappedToEntity();
                    }
                    break;

                // Covers Unknown, which is what CreateFromXml yields when the methodType attribute
                // gives no usable value.
                default:
                    messages.AddError("Method type is not valid for method '{0}' of entity '{1}'.", Name, ei.FullName);
                    break;
            }
        }

        /// <summary>
        /// Writes a single method element whose attribute and child names match what CreateFromXml
        /// reads.
        /// </summary>
        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("method");

            // Create element attributes

            writer.WriteAttributeString("name", Name);
            writer.WriteAttributeString("objectName", ObjectName);
            writer.WriteAttributeString("tableWhereClause", TableWhereClause);

            writer.WriteAttributeString("methodType", MethodType.ToString());
            writer.WriteAttributeString("methodInstanceID", MethodInstanceID.ToString());

            // Create element contents

            LocalizedDisplayNames.ToXml(writer);

            // The chosen return parameter is written once on its own, before the collections; the
            // ReturnParameters collection is written in full further down.
            if (ReturnParameter != null)
            {
                ReturnParameter.ToXml(writer);
            }

            InputParameters.ToXml(writer);
            ReturnParameters.ToXml(writer);
            FilterDescriptors.ToXml(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds a MethodInfo from a method element, passing Unknown and 0 as fallbacks for the
        /// type and the instance id.
        /// </summary>
        public static MethodInfo CreateFromXml(XmlNode node)
        {
            MethodInfo method = new MethodInfo();

            method.Name = XmlHelper.GetXmlAttributeValue(node, "name");
            method.ObjectName = XmlHelper.GetXmlAttributeValue(node, "objectName");
            // TableWhereClause is the only text attribute read with an explicit null default,
            // matching its optional use in Generate.
            method.TableWhereClause = XmlHelper.GetXmlAttributeValue(node, "tableWhereClause", null);

            method.MethodType = XmlHelper.GetXmlAttributeValueAsEnum<MethodTypes>(node, "methodType", MethodTypes.Unknown);
            method.MethodInstanceID = XmlHelper.GetXmlAttributeValueAsUInt(node, "methodInstanceID", 0);

            foreach (XmlNode subNode in node.SelectNodes("localizedDisplayNames/localizedDisplayName"))
            {
                method.LocalizedDisplayNames.Add(LocalizedDisplayNameInfo.CreateFromXml(subNode));
            }

            // ObjectId
            foreach (XmlNode subNode in node.SelectNodes("returnParameter"))
            {
                method.ReturnParameter = ReturnParameterInfo.CreateFromXml(subNode);
                break;
            }

            // Each collection starts empty from the constructor, so the items read here are the
            // whole content.
            foreach (XmlNode subNode in node.SelectNodes("inputParameters/inputParameter"))
            {
                method.InputParameters.Add(InputParameterInfo.CreateFromXml(subNode));
            }

            foreach (XmlNode subNode in node.SelectNodes("returnParameters/returnParameter"))
            {
                method.ReturnParameters.Add(ReturnParameterInfo.CreateFromXml(subNode));
            }

            foreach (XmlNode subNode in node.SelectNodes("filterDescriptors/filterDescriptor"))
            {
                method.FilterDescriptors.Add(FilterDescriptorInfo.CreateFromXml(subNode));
            }

            // Clears the change flags raised by the setter and collection calls above, so a
            // freshly loaded method reports no edits.
            method.SetUnchanged();

            return method;
        }

        /// <summary>
        /// Requires an Entity and the objects used by the per-type helpers in the context. The
        /// method and its custom properties are created in the catalog before the switch, so an
        /// Unknown type throws after they already exist.
        /// </summary>
        public void Generate(DataContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // The deleter and specific finder helpers read this instance back from the context.
            context.Set(this);

            // Create the method

            Method method = context.Get<Entity>().Methods.Create(Name, true, false, Name);
            // Every per-type helper gets the created Method through context.Get<Method>, so this
            // must precede the switch.
            context.Set(method);

            context.SetAccessControlList(method, AccessControlList);

            // Set other default properties
            LocalizationHelper.Add(method, LocalizedDisplayNames);

            // Add custom properties

            method.Properties.Add("ObjectName", ObjectName);

            // The string form of the collection is what CreateFrom passes to the
            // InputParameterInfoCollection constructor to rebuild it.
            method.Properties.Add("InputParameters", InputParameters.ToString());

            // Stored as encoded selected name, "|", collection text; CreateFrom splits on '|' and
            // needs exactly two parts. Example: selected "Id" with collection text T gives
            // Encode("Id") + "|" + T. With no selection, an empty string is stored, which splits
            // into one part and reads back as no return parameters.
            method.Properties.Add("ReturnParameters",
                (ReturnParameter == null ? string.Empty : ConvertHelper.Encode(ReturnParameter.Name) + "|" + ReturnParameters.ToString()));

            // Omitted when blank, so CreateFrom leaves TableWhereClause null for such methods.
            if (!string.IsNullOrWhiteSpace(TableWhereClause))
            {
                method.Properties.Add("TableWhereClause", TableWhereClause);
            }

            switch (MethodType)
            {
                case MethodTypes.Finder:
                    GenerateFinderMethod(context);
                    break;

                case MethodTypes.SpecificFinder:
                    GenerateSpecificFinderMethod(context);
                    break;

                case MethodTypes.Creator:
                    GenerateCreatorMethod(context);
                    break;

                case MethodTypes.Updater:
                    GenerateUpdaterMethod(context);
                    break;

                case MethodTypes.Deleter:
                    GenerateDeleterMethod(context);
                    break;

                default:
                    throw new OperationCanceledException("Method type is not valid");
            }
        }

        /// <summary>
        /// Rebuilds a MethodInfo from the catalog Method and EntityInfo held in the context. It
        /// registers the new instance in the context first, so CreateFromFinderMethod can complete
        /// the filter descriptors loaded here.
        /// </summary>
        public static MethodInfo CreateFrom(DataContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            EntityInfo ei = context.Get<EntityInfo>();
            Method method = context.Get<Method>();

            MethodInfo mi = new MethodInfo();
            context.Set(mi);

            mi.Name = method.Name;
            // Keeps a copy of the catalog method's access control list, which Generate applies
            // again.
            mi.AccessControlList = method.GetAccessControlList().Clone();

            // Define defaults
            mi.LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection(method);

            // Each property is matched against the custom property names Generate writes, and the
            // first name that matches decides the branch.
            foreach (Property property in method.Properties)
            {
                string value;

                if (property.TryGetValue<string>("ObjectName", out value))
                {
                    mi.ObjectName = value;
                }
                else if (property.TryGetValue<string>("TableWhereClause", out value))
                {
                    mi.TableWhereClause = value;
                }
                else if (property.TryGetValue<string>("InputParameters", out value))
                {
                    // Replaces the empty collection from the constructor with one parsed from the
                    // stored text.
                    mi.InputParameters = new InputParameterInfoCollection(value);
                }
                else if (property.TryGetValue<string>("ReturnParameters", out value))
                {
                    string[] pvs = value.Split('|');

                    // Any value that does not split into exactly two parts, including an empty
                    // one, resets to an empty collection with no selection.
                    if (pvs.Length != 2)
                    {
                        mi.ReturnParameter = null;
                        mi.ReturnParameters = new ReturnParameterInfoCollection();
                    }
                    else
                    {
                        mi.ReturnParameters = new ReturnParameterInfoCollection(pvs[1]);
                        // The decoded first part picks the selected item by name from the
                        // collection just rebuilt from the second part.
                        mi.ReturnParameter = mi.ReturnParameters[ConvertHelper.Decode(pvs[0])];
                    }
                }
            }

            // Each catalog filter descriptor is put in the context because
            // FilterDescriptorInfo.CreateFrom receives only the context. This must run before
            // CreateFromFinderMethod, which looks these infos up by name.
            foreach (FilterDescriptor fd in method.FilterDescriptors)
            {
                context.Set(fd);
                mi.FilterDescriptors.Add(FilterDescriptorInfo.CreateFrom(context));
            }

            // Check method instance for type
            foreach (MethodInstance mii in method.MethodInstances)
            {
                // Only the first method instance is used, because of the break below. A method
                // with no instances, or an instance type outside the five handled cases, leaves
                // MethodType as Unknown, and the switch further down then throws.
                mi.MethodInstanceID = mii.Id;

                switch (mii.MethodInstanceType)
                {
                    case MethodInstanceType.Finder:
                        mi.MethodType = MethodTypes.Finder;
                        break;

                    case MethodInstanceType.SpecificFinder:
                        mi.MethodType = MethodTypes.SpecificFinder;
                        break;

                    case MethodInstanceType.Creator:
                        mi.MethodType = MethodTypes.Creator;
                        break;

                    case MethodInstanceType.Updater:
                        mi.MethodType = MethodTypes.Updater;
                        break;

                    case MethodInstanceType.Deleter:
                        mi.MethodType = MethodTypes.Deleter;
                        break;

                    default:
                        break;
                }

                break;
            }

            switch (mi.MethodType)
            {
                case MethodTypes.Finder:
                    CreateFromFinderMethod(context);
                    break;

                case MethodTypes.SpecificFinder:
                    CreateFromSpecificFinderMethod(context);
                    break;

                case MethodTypes.Creator:
                    CreateFromCreatorMethod(context);
                    break;

                case MethodTypes.Updater:
                    CreateFromUpdaterMethod(context);
                    break;

                case MethodTypes.Deleter:
                    CreateFromDeleterMethod(context);
                    break;

                default:
                    // Also reached when the catalog method has no method instance at all.
                    throw new ModelException(StringTable.MethodInfoMethodIsInvalid);
            }

            // Clears the change flags raised by the assignments above, so a freshly read method
            // reports no edits.
            mi.SetUnchanged();
            return mi;
        }
        #endregion

        #region Private methods - Create (XML)

        /// <summary>
        /// For every entity identifier, creates one In parameter linked to that identifier, typed
        /// by the field and named by the input parameter mapped to it. The Deleter instance has no
        /// return type descriptor.
        /// </summary>
        private void GenerateDeleterMethod(DataContext context)
        {
            AdministrationMetadataCatalog catalog = context.Get<AdministrationMetadataCatalog>();
            EntityInfo ei = context.Get<EntityInfo>();
            MethodInfo mi = context.Get<MethodInfo>();
            Method method = context.Get<Method>();

            foreach (FieldInfo fi in ei.Identifiers)
            {
                // The mapping rule matches Validate's identifier check, but here an unmapped
                // identifier throws instead of being reported.
                InputParameterInfo ip = mi.InputParameters.FirstOrDefault(ipi => ipi.MappingName == fi.FieldName);
                if (ip == null)
                {
                    throw new ModelException("Identifier with name '{0}' is not mapped with any input parameter.", fi.Name);
                }

                // Links the parameter's type descriptor to the identifier of this entity in the
                // catalog.
                IdentifierReference ir = new IdentifierReference(fi.Name, new EntityReference(ei.Namespace, ei.Name, catalog), catalog);

                Parameter parameter = method.Parameters.Create(fi.Name, true, DirectionType.In);
                parameter.CreateRootTypeDescriptor(ip.Name, true, fi.TypeName, ip.Name, ir, null, TypeDescriptorFlags.UseInFilter, null, catalog);
            }

            LocalizationHelper.Add(method.MethodInstances.Create(Name, true, null, MethodInstanceType, true), LocalizedDisplayNames);
        }

        #endregion Private methods - Create (XML)

        #region Private methods - Create from (Catalog)

        private static void CreateFromDeleterMethod(DataContext context)
        {
        }

        #endregion Private methods - Create from (Catalog)

        #region Private methods - Create (XML)

        /// <summary>
        /// Builds one filter descriptor and one In parameter per filter, then the return parameter
        /// and the Finder instance. Default values are collected first and applied last, because
        /// SetDefaultValue needs the id of the method instance created near the end.
        /// </summary>
        private void GenerateFinderMethod(DataContext context)
        {
            AdministrationMetadataCatalog catalog = context.Get<AdministrationMetadataCatalog>();
            EntityInfo ei = context.Get<EntityInfo>();
            Method method = context.Get<Method>();

            // Create filters and parameters

            Dictionary<TypeDescriptor, object> defaults = new Dictionary<TypeDescriptor, object>();

            foreach (FilterDescriptorInfo fdi in FilterDescriptors)
            {
                // The filter descriptor is created without a method instance; it is tied to the
                // parameter through its root type descriptor below.
                FilterDescriptor fd = method.FilterDescriptors.Create(fdi.Name, true, FilterHelper.ConvertToFilterType(fdi.Type), null);

                // Comparison filters are recognised by their FilterTypes member name beginning
                // with "Comparison", and that full name is stored as the Operator property.
                bool  isComparison = fdi.Type.ToString().StartsWith("Comparison");
  
                if (isComparison)
                {
                    fd.AddPropertyValue("Operator", fdi.Type.ToString());
                }

                LocalizationHelper.Add(fd, fdi.LocalizedDisplayNames);

                Parameter parameter = method.Parameters.Create(fdi.ParameterName, true, DirectionType.In);

                // MappingType and DefaultValue are stored as parameter properties so
                // CreateFromFinderMethod can restore them.
                parameter.Properties.Add("MappingType", fdi.MappingType.ToString());
                parameter.Properties.Add("DefaultValue", fdi.DefaultValue);

                // The type comes from the entity field when the filter maps to a field, and
                // otherwise from the named input parameter.
                if (fdi.MappingType == MappingTypes.Field)
                {
                    FieldInfo fi = ei.Fields[fdi.MappingName];

                    string typeName = fi.TypeName;
                    object value = fdi.DefaultValue;

                    // A Limit filter is always Int32 whatever the mapped type. Example:
                    // DefaultValue "100" gives 100, while "abc", an empty string or null gives
                    // 500.
                    if (fdi.Type == FilterTypes.Limit)
                    {
                        typeName = typeof(int).ToString();
                        value = (int.TryParse(fdi.DefaultValue, out int v) ? v : 500);
                    }
                    else if (isComparison)
                    {
                        // Other filter types keep the mapped type name and the raw string default.
                        ConvertFilterDefaultValueToTargetType(fdi, fi.Name, ref typeName, ref value);
                    }
    
                    // The type descriptor is named after MappingName and linked to the filter
                    // descriptor; its pending default is kept for the loop at the end.
                    defaults.Add(parameter.CreateRootTypeDescriptor(fdi.MappingName, true, typeName, fdi.MappingName, null, fd, TypeDescriptorFlags.UseInFilter, null, catalog), value);
                }
                else
                {
                    InputParameterInfo ip = InputParameters[fdi.MappingName];

                    string typeName = ip.TypeName;
                    object value = fdi.DefaultValue;

                    if (fdi.Type == FilterTypes.Limit)
                    {
                        typeName = typeof(int).ToString();
                        value = (int.TryParse(fdi.DefaultValue, out int v) ? v : 500);
                    }
                    else if (isComparison)
                    {
                        ConvertFilterDefaultValueToTargetType(fdi, ip.Name, ref typeName, ref value);
                    }

                    defaults.Add(parameter.CreateRootTypeDescriptor(fdi.MappingName, true, typeName, fdi.MappingName, null, fd, TypeDescriptorFlags.UseInFilter, null, catalog), value);
                }
            }

            // Create parameter for return values
            Parameter p = method.Parameters.Create(ei.ListName, true, DirectionType.Return);
            // The return parameter is named after the entity's ListName and placed in the context
            // for CreateTypeDescriptor, which receives only the context.
            context.Set(p);

            // Create method instance
            TypeDescriptor returnTypeDescriptor = ei.Fields.CreateTypeDescriptor(context, true, false, false);

            MethodInstance mi = method.MethodInstances.Create(Name, true, returnTypeDescriptor, MethodInstanceType, true);

            // Set method instance properties
            if (ei.IsCrawlable)
            {
                // Added with empty values only for crawlable entities.
                mi.AddPropertyEmptyValue("RootFinder");

                mi.AddPropertyEmptyValue("UseClientCachingForSearch");
            }

            LocalizationHelper.Add(mi, LocalizedDisplayNames);

            // Set defaults for filter when Method Instance does exist.
            foreach (KeyValuePair<TypeDescriptor, object> item in defaults)
            {
                TypeDescriptor td = item.Key;

                object defaultValue = item.Value;

                // A blank string default is skipped, and so is null, while any non-string value
                // such as the Limit fallback 500 is applied.
                if (defaultValue is string && !string.IsNullOrWhiteSpace((string)defaultValue))
                {
                    td.SetDefaultValue(mi.Id, defaultValue);
                }
                else if (defaultValue != null)
                {
                    td.SetDefaultValue(mi.Id, defaultValue);
                }
            }
        }

        #endregion Private methods - Create (XML)

        #region Private methods - Create from (Catalog)

        /// <summary>
        /// Finishes the filter descriptors loaded by CreateFrom, using the MethodInfo it placed in
        /// the context. Each In parameter must have a root type descriptor linked to a filter
        /// descriptor whose name exists in mi.FilterDescriptors, as GenerateFinderMethod creates
        /// them; the return parameter is skipped.
        /// </summary>
        private static void CreateFromFinderMethod(DataContext context)
        {
            EntityInfo ei = context.Get<EntityInfo>();
            MethodInfo mi = context.Get<MethodInfo>();
            Method method = context.Get<Method>();

            // Check all input parameters

            foreach (Parameter p in method.Parameters)
            {
                if (p.Direction == DirectionType.In)
                {
                    TypeDescriptor td = p.RootTypeDescriptor;

                    FilterDescriptorInfo fdi = mi.FilterDescriptors[td.FilterDescriptor.Name];

                    // The mapping name comes back from the type descriptor's name and the
                    // parameter name from the parameter, mirroring how GenerateFinderMethod named
                    // them.
                    fdi.MappingName = td.Name;
                    fdi.ParameterName = p.Name;

                    foreach (Property property in p.Properties)
                    {
                        string value;

                        // The default is restored from the DefaultValue property string, not from
                        // the type descriptor's default value.
                        if (property.TryGetValue<string>("DefaultValue", out value))
                        {
                            fdi.DefaultValue = value;
                        }
                        else if (property.TryGetValue<string>("MappingType", out value))
                        {
                            fdi.MappingType = TypeHelper.GetEnumValue<MappingTypes>(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a comparison filter's string default into a typed value and replaces typeName with
        /// the canonical .NET name; both results flow back through the ref parameters.
        /// </summary>
        private void ConvertFilterDefaultValueToTargetType(FilterDescriptorInfo fdi, string name, ref string typeName, ref object defaultValue)
        {
            Type type = TypeHelper.GetDotNetType(typeName);

            // Numbers parse with the current culture. Example: a Decimal field with DefaultValue
            // "12.5" gives typeName "System.Decimal" and value 12.5m under a culture that uses '.'
            // as the decimal separator.
            if (type.FullName == typeof(int).FullName)
            {
                typeName = typeof(int).ToString();

                if (int.TryParse(fdi.DefaultValue, out int v))
                {
                    defaultValue = v;
                }
                else
                {
                    // An empty or null default on a numeric field also ends here, because TryParse
                    // returns false for it.
                    throw new ModelException("Couldn't convert default value for field with name '{0}' into value of type System.Int32.", name);
                }
            }
            else if (type.FullName == typeof(decimal).FullName)
            {
                typeName = typeof(decimal).ToString();

                if (decimal.TryParse(fdi.DefaultValue, out var v))
                {
                    defaultValue = v;
                }
                else
                {
                    throw new ModelException("Couldn't convert default value for field with name '{0}' into value of type System.Decimal.", name);
                }
            }
            else if (type.FullName == typeof(double).FullName)
            {
                typeName = typeof(double).ToString();

                if (double.TryParse(fdi.DefaultValue, out var v))
                {
                    defaultValue = v;
                }
                else
                {
                    throw new ModelException("Couldn't convert default value for field with name '{0}' into value of type System.Double.", name);
                }
            }
            else if (type.FullName == typeof(string).FullName)
            {
                // Strings keep the raw default unchanged, which may be empty or null.
                typeName = typeof(string).ToString();
                defaultValue = fdi.DefaultValue;
            }
            else
            {
                // Any type other than Int32, Decimal, Double and String stops generation with this
                // exception.
                throw new ModelException("Field with name '{0}' is not of type System.Int32, System.Decimal or System.Double.", name);
            }
        }

        #endregion Private methods - Create from (Catalog)

        #region Private methods - Create (XML)

        /// <summary>
        /// Creates one In parameter for each identifier, as the deleter does. It then adds a return
        /// parameter named after the entity (the finder uses ListName) whose entity type descriptor
        /// becomes the instance's return type.
        /// </summary>
        private void GenerateSpecificFinderMethod(DataContext context)
        {
            AdministrationMetadataCatalog catalog = context.Get<AdministrationMetadataCatalog>();
            EntityInfo ei = context.Get<EntityInfo>();
            MethodInfo mi = context.Get<MethodInfo>();
            Method method = context.Get<Method>();

            foreach (FieldInfo fi in ei.Identifiers)
            {
                InputParameterInfo ip = mi.InputParameters.FirstOrDefault(ipi => ipi.MappingName == fi.FieldName);
                if (ip == null)
                {
                    throw new ModelException("Identifier with name '{0}' is not mapped with any input parameter.", fi.Name);
                }

                IdentifierReference ir = new IdentifierReference(fi.Name, new EntityReference(ei.Namespace, ei.Name, catalog), catalog);

                Parameter p = method.Parameters.Create(fi.Name, true, DirectionType.In);
                p.CreateRootTypeDescriptor(ip.Name, true, fi.TypeName, ip.Name, ir, null, TypeDescriptorFlags.UseInFilter, null, catalog);
            }

            Parameter parameter = method.Parameters.Create(ei.Name, true, DirectionType.Return);
            context.Set(parameter);
            // Reads the return parameter from the context set just above.
            TypeDescriptor returnType = ei.Fields.CreateTypeDescriptor(context, false, false, false);

            // Create defaults
            LocalizationHelper.Add(method.MethodInstances.Create(Name, true, returnType, MethodInstanceType, true), LocalizedDisplayNames);
        }

        #endregion Private methods - Create (XML)

        #region Private methods - Create from (Catalog)

        /// <summary>
        /// Reads nothing back and only checks the shape: at least one In and one Return parameter;
        /// parameters with other directions are ignored.
        /// </summary>
        private static void CreateFromSpecificFinderMethod(DataContext context)
        {
            EntityInfo ei = context.Get<EntityInfo>();
            MethodInfo mi = context.Get<MethodInfo>();
            Method method = context.Get<Method>();

            // Counts are only compared against zero, so several inputs or several return
            // parameters are accepted.
            int inputs = 0;
            int outputs = 0;

            // Check all input parameters

            foreach (Parameter p in method.Parameters)
            {
                if (p.Direction == DirectionType.In)
                {
                    inputs++;
                }
                else if (p.Direction == DirectionType.Return)
                {
                    outputs++;
                }
            }

            if (inputs == 0) throw new ModelException("No input parameters found for SpecificFinder operation of method '{0}' of entity '{1}'", method.Name, ei.Name);
            if (outputs == 0) throw new ModelException("No return parameter found for SpecificFinder operation of method '{0}' of entity '{1}'", method.Name, ei.Name);
        }

        #endregion Private methods - Create from (Catalog)

        #region Private methods - Create (XML)

        /// <summary>
        /// Builds an In parameter for the whole entity, then one In parameter per identifier, and
        /// the Updater instance without a return type descriptor. Unlike the deleter and specific
        /// finder, it does not look up InputParameters, so unmapped identifiers do not throw here.
        /// </summary>
        private void GenerateUpdaterMethod(DataContext context)
        {
            AdministrationMetadataCatalog catalog = context.Get<AdministrationMetadataCatalog>();
            EntityInfo ei = context.Get<EntityInfo>();
            Method method = context.Get<Method>();

            Parameter parameter = null;

            parameter = method.Parameters.Create(ei.Name, true, DirectionType.In);
            // The entity parameter is the one left in the context; the identifier parameters below
            // are not placed there.
            context.Set(parameter);
            ei.Fields.CreateTypeDescriptor(context, false, false, true);

            foreach (FieldInfo fi in ei.Identifiers)
            {
                IdentifierReference ir = new IdentifierReference(fi.Name, new EntityReference(ei.Namespace, ei.Name, catalog), catalog);

                parameter = method.Parameters.Create(fi.Name, true, DirectionType.In);
                // The descriptor is named after the identifier with the field name as its fourth
                // argument, and it adds UpdateOnlyIfNotNull to the filter flag used by the other
                // helpers.
                parameter.CreateRootTypeDescriptor(fi.Name, true, fi.TypeName, fi.FieldName, ir, null, TypeDescriptorFlags.UseInFilter | TypeDescriptorFlags.UpdateOnlyIfNotNull, null, catalog);
            }

            LocalizationHelper.Add(method.MethodInstances.Create(Name, true, null, MethodInstanceType, true), LocalizedDisplayNames);
        }

        #endregion Private methods - Create (XML)

        #region Private methods - Create from (Catalog)

        /// <summary>
        /// Does no work; for an updater, CreateFrom relies on what it has already read.
        /// </summary>
        private static void CreateFromUpdaterMethod(DataContext context)
        {
        }
        #endregion
    }        
}
