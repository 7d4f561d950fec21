/*
 * Edits an operation's name on a clone, or on a new operation when none is passed, and keeps the
 * original reference so a duplicate check can exclude it. Operation and OperationName go through
 * SetProperty from ViewModelBase. CatalogCommand only raises CatalogCommandExecuted for the view
 * to handle. Validate checks the name against identifier rules, the package name, one fixed
 * internal name and the other operations of the package's web service.
 */
using System;
using System.Linq;
using System.Windows.Input;

namespace WebServiceDesigner.ViewModels
{
    internal class EditOperationNameDialogViewModel : Core.ViewModelBase
    {
        #region Fields

        private DataModels.WebServiceOperationInfo _operation;

        private String _operationName;

        public EventHandler CatalogCommandExecuted;
        #endregion

        #region Properties

        public ICommand CatalogCommand { get; private set; }

        public DataModels.WebServiceOperationInfo OperationOriginal { get; private set; }

        public DataModels.WebServiceOperationInfo Operation
        {
            get
            {
                return this._operation;
            }
            set
            {
                this.SetProperty(value, ref this._operation);
            }
        }

        public String OperationName
        {
            get
            {
                return this._operationName;
            }
            set
            {
                this.SetProperty(value, ref this._operationName);
            }
        }

        public DataModels.CustomDataTypeInfoCollection RequiredCustomDataTypes { get; set; }

        #endregion

        #region Constructors
        
        public EditOperationNameDialogViewModel(DataModels.WebServiceOperationInfo operation)
        {
            // With a null argument OperationOriginal stays null, so the duplicate check compares
            // against every existing operation.
            this.Operation = operation != null ? operation.Clone() as DataModels.WebServiceOperationInfo : new DataModels.WebServiceOperationInfo();
            this.OperationOriginal = operation;
            // Starts as "NONE"; Validate does not read this property.
            this.OperationName = "NONE";
            // Starts empty; the setter is public.
            this.RequiredCustomDataTypes = new DataModels.CustomDataTypeInfoCollection();
            
            // init commands
            this.CatalogCommand = new Core.RelayCommand((p) =>
            {
                this.RaiseEventHandler(this.CatalogCommandExecuted);
            });
        }
        #endregion

        #region Methods

        public bool Validate(out string message)
        {
            message = null;
            
            // The package is used without a null check from the package-name rule onward, so
            // ObjectContext must hold one once the identifier rules pass.
            DataModels.PackageInfo package = Core.ObjectContext.Get<DataModels.PackageInfo>();

            if (this.Operation.Name.IsNullOrWhiteSpace())
            {
                message = "Operation name must be defined.";
            }
            else if (!Helpers.ConvertHelper.IsValidIdentifier(this.Operation.Name))
            {
                message = "Operation name is not a valid identifier name.";
            }
            else if (Helpers.ConvertHelper.IsReservedName(this.Operation.Name))
            {
                message = "Operation name is a reserved name.";
            }
            else if (this.Operation.Name == package.Name)
            {
                message = "Operation name cannot be the same as the package name.";
            }
            else if (this.Operation.Name == "GetServiceInfo")
            {
                // The comparison is exact and case-sensitive, so "getServiceInfo" passes this
                // rule.
                message = "Operation name is reserved for internal use.";
            }
            else
            {
                DataModels.WebServiceOperationInfoCollection operations = package.WebService.Operations;

                // Case-insensitive match; when editing, the original operation is excluded by
                // reference. Example: renaming "Load" to "LOAD" passes, but a new operation named
                // "load" fails if "Load" exists.
                if (operations != null && operations.Count > 0 && operations.Any(o => this.OperationOriginal != null ? o.Name.ToLower() == this.Operation.Name.ToLower() && o != this.OperationOriginal : o.Name.ToLower() == this.Operation.Name.ToLower()))
                {
                    message = "Operation name is already defined.";
                }
            }

            return (message == null);
        }
        #endregion
    }
}
