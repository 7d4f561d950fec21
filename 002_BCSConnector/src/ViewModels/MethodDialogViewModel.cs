/*
 * Backs the dialog that edits one method of an entity. The constructor clones the method, so edits
 * are made on the copy, and it keeps the original name for the rename check. The visibility
 * properties work out from the method type which grid columns and sections apply. Identifiers
 * builds the list offered for parameter mapping, Validate checks the copy against the entity and
 * the main window's SAP connection, and UpdateFilterMapping rewrites input parameter mappings from
 * the filter descriptors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Objects;
using BCSConnector.Resources;
using ERPConnect;
using TypeCode = System.TypeCode;

namespace BCSConnector.ViewModels
{
    internal class MethodDialogViewModel : ViewModelBase
    {
        #region Private Members

        /// <summary>
        /// Built on the first read of Identifiers and reused afterwards.
        /// </summary>
        private FieldInfoCollection _identifiers;

        #endregion

        #region Public Members

        public EventHandler NewFilterCommandExecuted;
        public EventHandler EditFilterCommandExecuted;
        public EventHandler DeleteFilterCommandExecuted;

        #endregion

        #region Properties

        public ICommand NewFilterCommand { get; private set; }
        public ICommand EditFilterCommand { get; private set; }
        public ICommand DeleteFilterCommand { get; private set; }

        /// <summary>
        /// Name before editing; lets Validate accept an unchanged name that already exists on the
        /// entity.
        /// </summary>
        public string OriginalMethodName { get; private set; }

        public EntityInfo EntityInfo { get; private set; }
        public MethodInfo MethodInfo { get; private set; }
        public FilterDescriptorInfo FilterDescriptorInfo { get; set; }
        
        /// <summary>
        /// Types outside the five listed fall back to the unknown text.
        /// </summary>
        public string MethodTypeText
        {
            get
            {
                switch (MethodInfo.MethodType)
                {
                    case MethodTypes.Finder:
                        return StringTable.MethodTypeFinder;
                    case MethodTypes.SpecificFinder:
                        return StringTable.MethodTypeSpecificFinder;
                    case MethodTypes.Creator:
                        return StringTable.MethodTypeCreator;
                    case MethodTypes.Updater:
                        return StringTable.MethodTypeUpdater;
                    case MethodTypes.Deleter:
                        return StringTable.MethodTypeDeleter;
                }

                return StringTable.MethodTypeUnknown;
            }
        }

        /// <summary>
        /// Only finders show the filter column, so it and the mapping column of the input parameter
        /// grid are never visible together. Among the five method types, return parameters show for
        /// finders and specific finders, and filter parameters only for finders.
        /// </summary>
        public bool IsInputParametersGridFilterColumnVisible { get { return MethodInfo.MethodType == MethodTypes.Finder; } }
        public bool IsInputParametersGridMappingColumnVisible { get { return !IsInputParametersGridFilterColumnVisible; } }
        public bool IsReturnParameterVisible { get { return !(MethodInfo.MethodType == MethodTypes.Creator || MethodInfo.MethodType == MethodTypes.Updater || MethodInfo.MethodType == MethodTypes.Deleter); } }
        public bool IsFilterParametersVisible { get { return !(MethodInfo.MethodType == MethodTypes.SpecificFinder || MethodInfo.MethodType == MethodTypes.Creator || MethodInfo.MethodType == MethodTypes.Updater || MethodInfo.MethodType == MethodTypes.Deleter); } }
        public FieldInfoCollection Identifiers
        {
            get
            {
                // The first read fills the list. A blank entry goes at index 0 when there is at
                // least one identifier, giving a no-mapping choice, and creators and updaters also
                // get a <<ENTITY>> entry for mapping the whole entity. An updater with identifier
                // ID yields blank, ID, <<ENTITY>>, while a creator with no identifiers yields only
                // <<ENTITY>>.
                if (_identifiers == null)
                {
                    _identifiers = EntityInfo.Identifiers;
                    if (_identifiers.Count > 0)
                        _identifiers.Insert(0, new FieldInfo());
                    if (MethodInfo.MethodType == MethodTypes.Creator || MethodInfo.MethodType == MethodTypes.Updater)
                        _identifiers.Add(new FieldInfo { FieldName = "<<ENTITY>>" });
                }

                return _identifiers;
            }
        }

        #endregion

        #region Constructors

        public MethodDialogViewModel(EntityInfo entityInfo, MethodInfo methodInfo)
        {
            OriginalMethodName = methodInfo.Name;
            EntityInfo = entityInfo;
            MethodInfo = (MethodInfo)methodInfo.Clone();

            NewFilterCommand = new RelayCommand(p => RaiseEventHandler(NewFilterCommandExecuted));
            EditFilterCommand = new RelayCommand(p => RaiseEventHandler(EditFilterCommandExecuted), c => FilterDescriptorInfo != null);
            DeleteFilterCommand = new RelayCommand(p => RaiseEventHandler(DeleteFilterCommandExecuted), c => FilterDescriptorInfo != null);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns false with a message describing the failure. Checks run in order: a non-blank
        /// name, a name not used by another method when it was changed, no filter mapped to an
        /// input parameter on a Table entity, per-parameter type and ABAP checks, then the
        /// requirements of the method type.
        /// </summary>
        public bool Validate(out string message)
        {
            message = null;
            
            var methodInfo = MethodInfo;

            if (string.IsNullOrWhiteSpace(methodInfo.Name))
                message = "Method name must be defined.";
            else if (OriginalMethodName != methodInfo.Name && EntityInfo.Methods.Any(mi => mi.Name == methodInfo.Name))
                message = "Method name already exists for current entity.";
            else
            {
                if (EntityInfo.ObjectType == ObjectTypes.Table)
                {
                    if (MethodInfo.FilterDescriptors.Any(fdi => fdi.MappingType == MappingTypes.InputParameter))
                    {
                        message =
                            "Method contains filters that map to input parameters for entity of type Table.";
                        return false;
                    }
                }
                
                // ABAP value checks run only when the main window's SAP connection exists and
                // validates; its IsUnicode setting feeds them, taken as false when unset.
                var sapConnection = App.MainWindowViewModel.SAPConnection;
                bool isValidated = false;

                if (sapConnection != null)
                    isValidated = sapConnection.Validate();

                // Stops at the first parameter that fails either check. The type check skips
                // <<ENTITY>>, which stands for the whole entity, and mapping names that match no
                // entity field.
                foreach (var ip in methodInfo.InputParameters)
                {
                    if (! string.IsNullOrEmpty(ip.MappingName) && ip.MappingName != "<<ENTITY>>")
                    {
                        var fi = EntityInfo.Fields[ip.MappingName];
                        if (fi != null && ! TypeHelper.AreAssignable(ip.TypeName, fi.TypeName))
                        {
                            message = string.Format("Data type '{0}' of mapping field '{1}' cannot not be converted to be used with input parameter '{2}'.",
                                fi.TypeName, fi.FieldName, ip.Name);
                            break;
                        }
                    }

                    if (isValidated)
                    {
                        if (!ip.ValidateValueForABAPTypeCompatibility(sapConnection.IsUnicode.GetValueOrDefault(),
                            out message))
                            break;
                    }
                }

                string mappingMessage = null;

                // Removes identifiers that some input parameter maps to. Anything left means an
                // identifier is unmapped. The loop iterates over EntityInfo.Identifiers while
                // removing from unmappedIdentifiers.
                Action validateIdentifiers = () =>
                {
                    var unmappedIdentifiers = EntityInfo.Identifiers;
                    foreach (var fi in EntityInfo.Identifiers)
                    {
                        if (methodInfo.InputParameters.Any(i => i.MappingName == fi.FieldName))
                            unmappedIdentifiers.Remove(fi);
                    }

                    if (unmappedIdentifiers.Count > 0)
                        mappingMessage = "Not all input parameters are mapped to the identifiers.";

                };

                // Creators and updaters need a parameter of type Structure mapped to <<ENTITY>>.
                Action validateInputParameterForEntityItself = () =>
                {
                    if (! methodInfo.InputParameters.Any(i => i.TypeName == "Structure" && i.MappingName == "<<ENTITY>>"))
                        mappingMessage = "No input parameter mapped to the entity itself.";

                };

                // The per-type checks run only if nothing has failed so far.
                if (message == null)
                {
                    switch (methodInfo.MethodType)
                    {
                        case MethodTypes.Finder:
                            if (methodInfo.ReturnParameters.Count == 0 || methodInfo.ReturnParameter == null)
                            {
                                message = "No return parameter defined.";
                                break;
                            }

                            break;

                        // A missing return parameter is reported but does not stop the input
                        // checks, so a later message can replace it.
                        case MethodTypes.SpecificFinder:
                            if (methodInfo.ReturnParameters.Count == 0 || methodInfo.ReturnParameter == null)
                            {
                                message = "No return parameter defined.";
                            }

                            if (methodInfo.InputParameters.Count == 0)
                            {
                                message = "No input parameter defined.";
                                break;
                            }

                            validateIdentifiers();

                            break;

                        case MethodTypes.Updater:
                            if (methodInfo.InputParameters.Count == 0)
                            {
                                message = "No input parameter defined.";
                                break;
                            }

                            validateIdentifiers();
                            validateInputParameterForEntityItself();

                            break;

                        case MethodTypes.Deleter:
                            if (methodInfo.InputParameters.Count == 0)
                            {
                                message = "No input parameter defined.";
                                break;
                            }

                            validateIdentifiers();

                            break;

                         case MethodTypes.Creator:
                            if (methodInfo.InputParameters.Count == 0)
                            {
                                message = "No input parameter defined.";
                                break;
                            }

                            validateInputParameterForEntityItself();

                            break;
                    }

                    // A mapping failure takes precedence over any message set in the switch.
                    if (mappingMessage != null)
                        message = mappingMessage;
                }
            }

            return message == null;
        }

        /// <summary>
        /// Clears every non-blank input parameter mapping, then for each filter descriptor mapped
        /// to an input parameter, points that parameter at the filter by name and drops its fixed
        /// value. A filter Customer with MappingName KUNNR sets the KUNNR parameter's MappingName
        /// to Customer and its Value to null. Filters naming no existing parameter are ignored.
        /// </summary>
        public void UpdateFilterMapping()
        {
            foreach (var ip in MethodInfo.InputParameters)
            {
                if (!string.IsNullOrWhiteSpace(ip.MappingName))
                    ip.MappingName = null;
            }

            foreach (var fdi in MethodInfo.FilterDescriptors)
            {
                if (fdi.MappingType == MappingTypes.InputParameter)
                {
                    var ip = MethodInfo.InputParameters.FirstOrDefault(i => i.Name == fdi.MappingName);
                    if (ip != null)
                    {
                        ip.MappingName = fdi.Name;
                        ip.Value = null;
                    }
                }
            }
        }

        #endregion
    }
}
