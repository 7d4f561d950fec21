/*
 * Collects the settings for exporting a model as a Visual Studio solution and checks them before
 * export. The constructor fills every setting from the given ModelInfo, adding a "VS2010" or
 * "VS2012" suffix, and the bound properties let the dialog edit the values. Validate then checks
 * the edited values together with the model's entity, field, method and filter parameter names.
 * Picking a folder is left to others: the command only raises an event, and nothing here sets
 * SolutionDirectory in response. The constructor dereferences modelInfo.LobSystem and its
 * Instance, so neither may be null.
 */
using System.IO;
using System.Linq;
using BCSConnector.Core;
using BCSConnector.Generator;
using BCSConnector.Helper;
using BCSConnector.Objects;

namespace BCSConnector.ViewModels
{
    internal class ExportToVisualStudioDialogViewModel : ViewModelBase
    {
        #region Commands
        /// <summary>
        /// Bound to the folder-selection control; executing it does nothing but raise
        /// SelectSolutionDirectoryCommandExecuted.
        /// </summary>
        public System.Windows.Input.ICommand SelectSolutionDirectoryCommand { get; private set; }
        #endregion

        #region Event handlers
        /// <summary>
        /// A public delegate field rather than an event, raised through RaiseEventHandler; the
        /// folder choice rests with whatever subscribes to it.
        /// </summary>
        public System.EventHandler SelectSolutionDirectoryCommandExecuted;
        #endregion

        #region Properties

        /// <summary>
        /// Model being exported; Validate uses it to check entity, field, method and filter
        /// parameter names against reserved words.
        /// </summary>
        private ModelInfo _modelInfo;

        private string _solutionName;
        public string SolutionName
        {
            get { return _solutionName; }
            // The property name is passed as a literal string, so renaming a property means
            // updating its string too.
            set { SetProperty(value, ref _solutionName, "SolutionName"); }
        }

        private string _solutionDirectory;
        public string SolutionDirectory
        {
            get { return _solutionDirectory; }
            set { SetProperty(value, ref _solutionDirectory, "SolutionDirectory"); }
        }

        private string _namespace;
        public string Namespace
        {
            get { return _namespace; }
            set { SetProperty(value, ref _namespace, "Namespace"); }
        }

        private string _modelName;
        public string ModelName
        {
            get { return _modelName; }
            set { SetProperty(value, ref _modelName, "ModelName"); }
        }

        private string _lobSystemName;
        public string LOBSystemName
        {
            get { return _lobSystemName; }
            set { SetProperty(value, ref _lobSystemName, "LOBSystemName"); }
        }

        private string _lobSystemInstanceName;
        public string LOBSystemInstanceName
        {
            get { return _lobSystemInstanceName; }
            set { SetProperty(value, ref _lobSystemInstanceName, "LOBSystemInstanceName"); }
        }

        private string _entityNamespaceAppendix;
        public string EntityNamespaceAppendix
        {
            get { return _entityNamespaceAppendix; }
            set { SetProperty(value, ref _entityNamespaceAppendix, "EntityNamespaceAppendix"); }
        }

        private string _language;
        public string Language
        {
            get { return _language; }
            set { SetProperty(value, ref _language, "Language"); }
        }

        private bool _openDirectory;
        public bool OpenDirectory
        {
            get { return _openDirectory; }
            set { SetProperty(value, ref _openDirectory, "OpenDirectory"); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ExportToVisualStudioDialogViewModel(ModelInfo modelInfo, bool exportToVS2012)
        {
            // Suffix for several defaults: true gives "VS2012", false gives "VS2010".
            string vsExtension = exportToVS2012 ? "VS2012" : "VS2010";

            // Fields are assigned directly rather than through the setters, so no SetProperty call
            // happens while the object is built.
            this._modelInfo = modelInfo;

            // Converted because Validate rejects solution names that are not valid identifiers,
            // and the raw model name may not be one.
            this._solutionName = ConvertHelper.ConvertNameToValidIdentifier(modelInfo.Name);
            // Uses C:\Temp when that folder exists and otherwise the drive root C:\, so the
            // directory check in Validate starts out passing.
            this._solutionDirectory = Directory.Exists(@"C:\Temp") ? @"C:\Temp" : @"C:\";
            // The namespace starts equal to the converted solution name, not the raw model name.
            this._namespace = _solutionName;
            // Keeps a space before the suffix, so model "Orders" exported for VS2010 becomes
            // "Orders VS2010". Validate converts this to an identifier before checking it.
            this._modelName = modelInfo.Name + " " + vsExtension;
            this._lobSystemName = modelInfo.LobSystem.Name + " " + vsExtension;
            this._lobSystemInstanceName = modelInfo.LobSystem.Instance.Name + " " + vsExtension;
            this._entityNamespaceAppendix = vsExtension;
            // Stores the enum member name as text, so Language holds "CSharp" by default.
            this._language = CodeLanguage.CSharp.ToString();
            this._openDirectory = true;

            // The command parameter is ignored, and only the event is raised.
            this.SelectSolutionDirectoryCommand = new RelayCommand(p =>
            {
                this.RaiseEventHandler(this.SelectSolutionDirectoryCommandExecuted);
            });
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Adds one message for each failing rule. Returns true only when messages holds no errors
        /// afterwards, and that count includes errors already in the collection before the call.
        /// The checks on the dialog's own values all run and add up. The entity loop at the end
        /// stops at the first reserved field, method or filter parameter name and returns false at
        /// once.
        /// </summary>
        public bool Validate(ValidationInfoCollection messages)
        {
            // Converted once up front. The identifier and reserved-name check below judges this
            // converted form, while the blank check uses the raw text.
            string modelName = ConvertHelper.ConvertNameToValidIdentifier(this.ModelName);

            // An empty or invalid name gives one combined message. The reserved-name check runs
            // only when the name is already a valid identifier.
            if (string.IsNullOrWhiteSpace(this.SolutionName) || !ConvertHelper.IsValidIdentifier(this.SolutionName))
            {
                messages.AddError("Solution name must be defined or is not a valid identifier.");
            }
            else if (ConvertHelper.IsReservedName(this.SolutionName))
            {
                messages.AddError("Solution name is a reserved name.");
            }

            // The folder must already exist; nothing here creates it.
            if (string.IsNullOrWhiteSpace(this.SolutionDirectory) || !Directory.Exists(this.SolutionDirectory))
            {
                messages.AddError("Solution folder must be defined or directory not found.");
            }

            // Uses IsValidNamespace instead of IsValidIdentifier, then applies the same
            // reserved-name rule as the solution name.
            if (string.IsNullOrWhiteSpace(this.Namespace) || !ConvertHelper.IsValidNamespace(this.Namespace))
            {
                messages.AddError("Namespace name must be defined or is not a valid identifier.");
            }
            else if (ConvertHelper.IsReservedName(this.Namespace))
            {
                messages.AddError("Namespace name is a reserved name.");
            }

            if (string.IsNullOrWhiteSpace(this.ModelName))
            {
                messages.AddError("Model name must be defined.");
            }
            else if (!ConvertHelper.IsValidIdentifier(modelName) || ConvertHelper.IsReservedName(modelName))
            {
                messages.AddError("Converted model name '{0}' is not a valid identifier or is a reserved name.", modelName);
            }

            // The LOB system name, instance name and language are only checked for being
            // non-blank.
            if (string.IsNullOrWhiteSpace(this.LOBSystemName))
            {
                messages.AddError("LOB system name must be defined.");
            }

            if (string.IsNullOrWhiteSpace(this.LOBSystemInstanceName))
            {
                messages.AddError("LOB system instance name must be defined.");
            }

            if (string.IsNullOrWhiteSpace(this.Language))
            {
                messages.AddError("Language must be defined.");
            }

            // Entity names are checked across all entities and reported once, and validation then
            // goes on.
            if (this._modelInfo.LobSystem.Entities.Any(e => ConvertHelper.IsReservedName(e.Name)))
            {
                messages.AddError("Model contains at least one entity with a reserved name.");
            }

            // For each entity, checks its field names, then each method's name and the parameter
            // names of its filter descriptors.
            foreach (EntityInfo entityInfo in this._modelInfo.LobSystem.Entities)
            {
                if (entityInfo.Fields.Any(f => ConvertHelper.IsReservedName(f.Name)))
                {
                    messages.AddError("Model contains at least one entity field with a reserved name.");
                    // Returns at once, so later entities are not checked and only one such message
                    // is added.
                    return false;
                }

                foreach (MethodInfo method in entityInfo.Methods)
                {
                    if (ConvertHelper.IsReservedName(method.Name))
                    {
                        messages.AddError("Model contains at least one method with a reserved name.");
                        return false;
                    }

                    foreach (FilterDescriptorInfo fdi in method.FilterDescriptors)
                    {
                        if (ConvertHelper.IsReservedName(fdi.ParameterName))
                        {
                            messages.AddError("Model contains at least one method filter with a reserved parameter name.");
                            return false;
                        }
                    }
                }
            }
            return messages.Errors.Count == 0;
        }
        #endregion
    }
}
