/*
 * Edits a function activity's mappings in two views over one cloned FunctionActivityInfo. The
 * advanced view reads the mappings filtered by direction. The standard view uses six binding
 * collections that UpdateParameterMappings rebuilds from the function's parameter lists and
 * existing mappings. UpdateInputOutputMappings writes those rows back, replacing every mapping
 * that IsMappingOf ties to a row. The commands only raise handlers, so the list editing itself
 * happens in whoever subscribes; UpdateFunction swaps in freshly read parameters, drops stale
 * mappings and rebuilds the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;
using WebServiceDesigner.Resources;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// This is the class that holds the data of the FunctionActivityDialog window: a copy of the
    /// function activity, its mappings as input and output lists (advanced view) and one binding
    /// row for each function parameter and direction (standard view).
    /// </summary>
    internal class FunctionActivityDialogViewModel : ViewModelBase
    {
        private FunctionActivityInfo _function;
        private MappingInfo _selectedInputMapping;
        private MappingInfo _selectedOutputMapping;
        private MappingBindingInfoCollection _exportMappings;
        private MappingBindingInfoCollection _importMappings;
        private MappingBindingInfoCollection _changingMappings;
        private MappingBindingInfoCollection _changingOutputMappings;
        private MappingBindingInfoCollection _tableMappings;
        private MappingBindingInfoCollection _tableOutputMappings;

        public ICommand NewInputMappingCommand { get; private set; }
        /// <summary>
        /// Each command passes its handler to RaiseEventHandler and changes nothing itself; these
        /// are public fields, so subscribers assign or add to them directly.
        /// </summary>
        public EventHandler NewInputMappingCommandExecuted;
        public ICommand EditInputMappingCommand { get; private set; }
        public EventHandler EditInputMappingCommandExecuted;
        public ICommand DeleteInputMappingCommand { get; private set; }
        public EventHandler DeleteInputMappingCommandExecuted;
        public ICommand MoveUpInputMappingCommand { get; private set; }
        public EventHandler MoveUpInputMappingCommandExecuted;
        public ICommand MoveDownInputMappingCommand { get; private set; }
        public EventHandler MoveDownInputMappingCommandExecuted;
        public ICommand NewOutputMappingCommand { get; private set; }
        public EventHandler NewOutputMappingCommandExecuted;
        public ICommand EditOutputMappingCommand { get; private set; }
        public EventHandler EditOutputMappingCommandExecuted;
        public ICommand DeleteOutputMappingCommand { get; private set; }
        public EventHandler DeleteOutputMappingCommandExecuted;
        public ICommand MoveUpOutputMappingCommand { get; private set; }
        public EventHandler MoveUpOutputMappingCommandExecuted;
        public ICommand MoveDownOutputMappingCommand { get; private set; }
        public EventHandler MoveDownOutputMappingCommandExecuted;

        public FunctionActivityInfo Function
        {
            get { return _function; }
            private set
            {
                // The two mapping lists are computed from Function, so they are raised here as
                // well; otherwise bound grids would keep showing the old function's mappings.
                SetProperty(value, ref _function, "Function");
                RaisePropertyChanged("InputMappings", "OutputMappings");
            }
        }

        /// <summary>
        /// The input mappings of the function, read anew whenever the grid refreshes.
        /// </summary>
        public IEnumerable<MappingInfo> InputMappings
        {
            // Row order is the order of Function.Mappings, which is what the move-up and move-down
            // checks compare against.
            get { return Function.Mappings.Where(m => m.Direction == MappingDirections.Input); }
        }

        public IEnumerable<MappingInfo> OutputMappings
        {
            get { return Function.Mappings.Where(m => m.Direction == MappingDirections.Output); }
        }

        public MappingInfo SelectedInputMapping
        {
            get { return _selectedInputMapping; }
            set { SetProperty(value, ref _selectedInputMapping, "SelectedInputMapping"); }
        }

        public MappingInfo SelectedOutputMapping
        {
            get { return _selectedOutputMapping; }
            set { SetProperty(value, ref _selectedOutputMapping, "SelectedOutputMapping"); }
        }

        public MappingBindingInfoCollection ExportMappings
        {
            get { return _exportMappings; }
            private set { SetProperty(value, ref _exportMappings, "ExportMappings"); }
        }

        public MappingBindingInfoCollection ImportMappings
        {
            get { return _importMappings; }
            private set { SetProperty(value, ref _importMappings, "ImportMappings"); }
        }

        public MappingBindingInfoCollection ChangingMappings
        {
            get { return _changingMappings; }
            private set { SetProperty(value, ref _changingMappings, "ChangingMappings"); }
        }

        public MappingBindingInfoCollection ChangingOutputMappings
        {
            get { return _changingOutputMappings; }
            private set { SetProperty(value, ref _changingOutputMappings, "ChangingOutputMappings"); }
        }

        public MappingBindingInfoCollection TableMappings
        {
            get { return _tableMappings; }
            private set { SetProperty(value, ref _tableMappings, "TableMappings"); }
        }

        public MappingBindingInfoCollection TableOutputMappings
        {
            get { return _tableOutputMappings; }
            private set { SetProperty(value, ref _tableOutputMappings, "TableOutputMappings"); }
        }

        private IEnumerable<MappingBindingInfo> AllParameterMappings
        {
            // Fixes the order in which rows are scanned and new mappings appended; the six
            // collections are null until UpdateParameterMappings has run, and Concat throws on a
            // null source.
            get { return ExportMappings.Concat(ImportMappings).Concat(ChangingMappings).Concat(ChangingOutputMappings).Concat(TableMappings).Concat(TableOutputMappings); }
        }

        public FunctionActivityDialogViewModel(FunctionActivityInfo function)
        {
            // The dialog works on a clone; the caller's activity changes only if it takes Function.
            Function = function.Clone() as FunctionActivityInfo;
            // An empty list leaves the selection null, which disables Edit, Delete and both Move
            // commands for that side.
            SelectedInputMapping = InputMappings.FirstOrDefault();
            SelectedOutputMapping = OutputMappings.FirstOrDefault();

            NewInputMappingCommand = new RelayCommand(c => RaiseEventHandler(NewInputMappingCommandExecuted));
            EditInputMappingCommand = new RelayCommand(c => RaiseEventHandler(EditInputMappingCommandExecuted), c => SelectedInputMapping != null);
            DeleteInputMappingCommand = new RelayCommand(c => RaiseEventHandler(DeleteInputMappingCommandExecuted), c => SelectedInputMapping != null);
            // Move up is unavailable on the first item and move down on the last, so with inputs
            // [A, B, C] selecting A allows only down, and a single mapping allows neither.
            MoveUpInputMappingCommand = new RelayCommand(c => RaiseEventHandler(MoveUpInputMappingCommandExecuted),
                                                         c => SelectedInputMapping != null && SelectedInputMapping != InputMappings.FirstOrDefault());
            MoveDownInputMappingCommand = new RelayCommand(c => RaiseEventHandler(MoveDownInputMappingCommandExecuted),
                                                           c => SelectedInputMapping != null && SelectedInputMapping != InputMappings.LastOrDefault());
            NewOutputMappingCommand = new RelayCommand(c => RaiseEventHandler(NewOutputMappingCommandExecuted));
            EditOutputMappingCommand = new RelayCommand(c => RaiseEventHandler(EditOutputMappingCommandExecuted), c => SelectedOutputMapping != null);
            DeleteOutputMappingCommand = new RelayCommand(c => RaiseEventHandler(DeleteOutputMappingCommandExecuted), c => SelectedOutputMapping != null);
            MoveUpOutputMappingCommand = new RelayCommand(c => RaiseEventHandler(MoveUpOutputMappingCommandExecuted),
                                                          c => SelectedOutputMapping != null && SelectedOutputMapping != OutputMappings.FirstOrDefault());
            MoveDownOutputMappingCommand = new RelayCommand(c => RaiseEventHandler(MoveDownOutputMappingCommandExecuted),
                                                            c => SelectedOutputMapping != null && SelectedOutputMapping != OutputMappings.LastOrDefault());

            // Runs last because the rows read Function.Mappings; before this call every binding
            // collection is null.
            UpdateParameterMappings();
        }

        /// <summary>
        /// The title must be set and every expression of the standard view must compile.
        /// </summary>
        public bool Validate(out string message)
        {
            message = null;
            // A title of spaces only fails just as a missing one does.
            if (Function.Title.IsNullOrWhiteSpace())
            {
                message = "Function title must be defined.";
                return false;
            }

            // Whatever the parameter check leaves in message, null included, is returned to the
            // caller.
            return ValidateParameterMappings(out message);
        }

        /// <summary>
        /// Checks the expressions typed for base-typed input parameters in the standard view
        /// against the operation's parameters and variables.
        /// </summary>
        public bool ValidateParameterMappings(out string message)
        {
            message = null;
            var items = new List<ExpressionItem>();
            foreach (MappingBindingInfo binding in AllParameterMappings)
            {
                // Only free text counts: rows with a chosen source, empty text, output direction
                // or a non-base data type are not checked.
                if (binding.Direction == MappingDirections.Input && binding.SelectedSource == null && !binding.Value.IsNullOrWhiteSpace()
                    && DataTypeHelper.IsBaseDataType(binding.DataType))
                {
                    items.Add(new ExpressionItem() { Name = binding.Name, Text = binding.Value, TypeName = binding.DataType });
                }
            }

            string validateMessage;
            // All collected expressions are checked in one call against the parameters and
            // variables; with no items the check is skipped and the result is success.
            if (items.Count > 0 && !ExpressionHelper.Validate(items, MappingItemHelper.GetItemCollectionForParametersAndVariables(), out validateMessage))
            {
                message = "There is at least one error within the defined parameter mappings:\n\n{0}".ReplaceWith(validateMessage);
            }

            // Success is signalled by message still being null.
            return message == null;
        }

        /// <summary>
        /// Takes the parameters of a function read anew from SAP; mappings of parameters that are
        /// gone are dropped.
        /// </summary>
        public void UpdateFunction(FunctionActivityInfo function)
        {
            function.ThrowIfNull("function");

            // Only the four parameter lists are taken from the new function; the title and the
            // dialog's own mappings stay.
            Function.Exports = function.Exports;
            Function.Imports = function.Imports;
            Function.Changings = function.Changings;
            Function.Tables = function.Tables;

            // Built from the new parameter lists, so the lookups below test against what the
            // function has now.
            MappingItemCollection parameters = MappingItemHelper.GetItemCollectionForFunction(Function);
            // Iterates a copy because mappings are removed inside the loop.
            foreach (MappingInfo mapping in Function.Mappings.ToList())
            {
                // An input mapping is tied to its parameter by Name; an output mapping is tied
                // only when its Value is a "${Function:" reference, so outputs with other or null
                // values are always kept.
                bool inputGone = mapping.Direction == MappingDirections.Input && parameters[mapping.Name] == null;
                bool outputGone = mapping.Direction == MappingDirections.Output && mapping.Value != null
                    && mapping.Value.StartsWith("${Function:") && parameters.GetByValue(mapping.Value) == null;
                if (inputGone || outputGone)
                {
                    Function.Mappings.Remove(mapping);
                }
            }

            // The previous selection may have been removed, and Mappings was changed in place
            // without a setter, so selection and lists are refreshed by hand.
            SelectedInputMapping = InputMappings.FirstOrDefault();
            SelectedOutputMapping = OutputMappings.FirstOrDefault();
            RaisePropertyChanged("InputMappings", "OutputMappings");
            // Rows are rebuilt last so they reflect both the new parameters and the pruned
            // mappings.
            UpdateParameterMappings();
        }

        /// <summary>
        /// Builds the rows of the standard view from the function's parameters and mappings.
        /// </summary>
        public void UpdateParameterMappings()
        {
            // Exports get input rows and imports output rows, while changings and tables get one
            // collection of each; each call creates new collections, so text typed into rows is
            // lost unless UpdateInputOutputMappings ran first.
            ExportMappings = CreateParameterMappings(MappingItemHelper.GetItemCollectionForFunctionExports(Function.Exports), MappingDirections.Input);
            ImportMappings = CreateParameterMappings(MappingItemHelper.GetItemCollectionForFunctionImports(Function.Imports), MappingDirections.Output);
            ChangingMappings = CreateParameterMappings(MappingItemHelper.GetItemCollectionForFunctionChangings(Function.Changings), MappingDirections.Input);
            ChangingOutputMappings = CreateParameterMappings(MappingItemHelper.GetItemCollectionForFunctionChangings(Function.Changings), MappingDirections.Output);
            TableMappings = CreateParameterMappings(MappingItemHelper.GetItemCollectionForFunctionTables(Function.Tables), MappingDirections.Input);
            TableOutputMappings = CreateParameterMappings(MappingItemHelper.GetItemCollectionForFunctionTables(Function.Tables), MappingDirections.Output);
        }

        /// <summary>
        /// Writes the rows of the standard view back as the function's mappings: the mappings of
        /// the function's parameters are replaced, the others stay.
        /// </summary>
        public void UpdateInputOutputMappings()
        {
            // Mappings that no row claims are kept as they are, for example outputs to targets
            // that are not function parameters.
            var mappings = new MappingInfoCollection();
            foreach (MappingInfo mapping in Function.Mappings)
            {
                // Every mapping matching any row is dropped here, duplicates included, and only
                // one per row is added back below.
                if (!AllParameterMappings.Any(b => IsMappingOf(mapping, b)))
                {
                    mappings.Add(mapping);
                }
            }

            // Row mappings are appended after the kept ones, so write-back can change the order
            // seen in the advanced view.
            foreach (MappingBindingInfo binding in AllParameterMappings)
            {
                MappingInfo mapping = CreateMapping(binding);
                if (mapping != null)
                {
                    // The flag is also set on a complex mapping reused unchanged from
                    // binding.Mapping.
                    mapping.CreatedByDefaultActionView = true;
                    mappings.Add(mapping);
                }
            }

            Function.Mappings = mappings;
            SelectedInputMapping = InputMappings.FirstOrDefault();
            SelectedOutputMapping = OutputMappings.FirstOrDefault();
            // Mappings was replaced without the Function setter, so the lists must be raised
            // explicitly.
            RaisePropertyChanged("InputMappings", "OutputMappings");
        }

        /// <summary>
        /// An input row maps a source (Value) to the parameter; an output row maps the parameter
        /// to a target parameter or variable (Value holds the target).
        /// </summary>
        private MappingBindingInfoCollection CreateParameterMappings(MappingItemCollection items, MappingDirections direction)
        {
            // Input rows offer parameters and variables usable as sources, output rows those
            // usable as targets.
            MappingItemCollection candidates = direction == MappingDirections.Input
                ? MappingItemHelper.GetItemCollectionForParametersAndVariablesInput()
                : MappingItemHelper.GetItemCollectionForParametersAndVariablesOutput();
            var bindings = new MappingBindingInfoCollection();

            foreach (MappingItem item in items)
            {
                // For an input row the parameter's type goes first into CanMapTo and the
                // candidate's second; for an output row the order is reversed, matching the
                // direction the data flows.
                var binding = new MappingBindingInfo()
                {
                    Name = item.Name,
                    DataType = item.DataType,
                    Direction = direction,
                    BaseItem = item,
                    Sources = new MappingItemCollection(candidates.Where(c => direction == MappingDirections.Input
                        ? DataTypeHelper.CanMapTo(item.DataType, c.DataType)
                        : DataTypeHelper.CanMapTo(c.DataType, item.DataType))),
                    SourcesComboBoxEnabled = true,
                    SourceMappingExpressionBoxEnabled = true
                };

                // Only the first matching mapping is shown; further duplicates are discarded on
                // write-back.
                MappingInfo mapping = Function.Mappings.FirstOrDefault(m => IsMappingOf(m, binding));
                if (mapping != null)
                {
                    // An output mapping's Name holds its target, so when that target is among the
                    // candidates the row shows the target's Value.
                    if (direction == MappingDirections.Output && binding.Sources[mapping.Name] != null)
                    {
                        binding.Value = binding.Sources[mapping.Name].Value;
                    }
                    else if (mapping.Value.IsNullOrWhiteSpace() && (mapping.Setters.Count > 0 || mapping.Rows.Count > 0))
                    {
                        // A mapping defined only by setters or rows has no text of its own, so a
                        // placeholder is shown instead.
                        binding.Value = StringTable.FixValueText;
                    }
                    else
                    {
                        binding.Value = mapping.Value;
                    }

                    // Complex mappings ride along on the row, and CreateMapping returns them
                    // untouched, so editing the row's text does not replace them.
                    if (!DataTypeHelper.IsBaseDataType(mapping.DataType) || mapping.Setters.Count > 0 || mapping.Rows.Count > 0)
                    {
                        binding.Mapping = mapping;
                    }
                }

                bindings.Add(binding);
            }

            return bindings;
        }

        private static bool IsMappingOf(MappingInfo mapping, MappingBindingInfo binding)
        {
            if (mapping.Direction != binding.Direction)
            {
                return false;
            }

            // Input mappings match by parameter name; output mappings match when their Value
            // equals the parameter item's Value.
            return binding.Direction == MappingDirections.Input ? mapping.Name == binding.Name : mapping.Value == binding.BaseItem.Value;
        }

        private static MappingInfo CreateMapping(MappingBindingInfo binding)
        {
            if (binding.Mapping != null)
            {
                return binding.Mapping;
            }

            // A row left empty produces no mapping, so clearing a row deletes its mapping on
            // write-back.
            if (binding.Value.IsNullOrWhiteSpace())
            {
                return null;
            }

            if (binding.Direction == MappingDirections.Input)
            {
                return new MappingInfo(MappingDirections.Input) { Name = binding.Name, DataType = binding.DataType, Value = binding.Value };
            }

            // An output row needs a selected target: its Name and DataType come from the target
            // and its Value from the parameter, and typed text without a selection yields no
            // mapping.
            MappingItem target = binding.SelectedSource;
            return target == null ? null : new MappingInfo(MappingDirections.Output) { Name = target.Name, DataType = target.DataType, Value = binding.BaseItem.Value };
        }
    }
}
