/*
 * Backs the switch dialog and edits a clone of the given SwitchActivityInfo. It offers the
 * operation's variables of primitive type. The cases live in SwitchCases, a binding collection
 * built from the clone's cases and its branch labels. The commands only raise events, with
 * enablement based on the selection and its position. UpdateSwitchCaseBindings resets the cases
 * when the switch variable changes to a different type. UpdateSwitchCases writes the bound cases
 * back into the clone's SwitchCases and Branches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.ViewModels
{
    internal class SwitchActivityDialogViewModel : ViewModelBase
    {
        #region Private Fields

        private List<string> _variables;
        private bool _isVariablesComboBoxEnabled;
        private bool _isVariableSelected;
        private SwitchCaseBindingInfoCollection _switchCases;
        private SwitchCaseBindingInfo _selectedSwitchCase;
        /// <summary>
        /// Next ID handed to a new case; CreateSwitchCaseBindings sets it to the largest ID plus
        /// one and CreateNewSwitchCase raises it by one each time.
        /// </summary>
        private int _switchCaseCount;

        #endregion

        public EventHandler NewSwitchCaseCommandExecuted;
        public EventHandler DeleteSwitchCaseCommandExecuted;
        public EventHandler MoveUpSwitchCaseCommandExecuted;
        public EventHandler MoveDownSwitchCaseCommandExecuted;

        public ICommand NewSwitchCaseCommand { get; private set; }
        public ICommand DeleteSwitchCaseCommand { get; private set; }
        public ICommand MoveUpSwitchCaseCommand { get; private set; }
        public ICommand MoveDownSwitchCaseCommand { get; private set; }

        public SwitchActivityInfo Switch { get; private set; }
        public List<string> Variables
        {
            get { return _variables; }
            set { SetProperty(value, ref _variables); }
        }
        public bool IsVariablesComboBoxEnabled
        {
            get { return _isVariablesComboBoxEnabled; }
            set { SetProperty(value, ref _isVariablesComboBoxEnabled); }
        }
        public bool IsVariableSelected
        {
            get { return _isVariableSelected; }
            set { SetProperty(value, ref _isVariableSelected); }
        }
        public SwitchCaseBindingInfoCollection SwitchCases
        {
            get { return _switchCases; }
            set { SetProperty(value, ref _switchCases); }
        }
        public SwitchCaseBindingInfo SelectedSwitchCase
        {
            get { return _selectedSwitchCase; }
            set { SetProperty(value, ref _selectedSwitchCase); }
        }

        public SwitchActivityDialogViewModel(SwitchActivityInfo switchActivity)
        {
            Switch = switchActivity.Clone() as SwitchActivityInfo;

            WebServiceOperationInfo definition = ObjectContext.Get<WebServiceOperationInfo>();
            // Only variables are offered, not parameters, and only those of primitive data type.
            Variables = definition.Variables.
                Where(p => p.DataType.IsPrimitiveDataType()).
                Select(p => p.Name).
                ToList();

            IsVariablesComboBoxEnabled = Variables.Count > 0;

            // The bindings are built before the commands, so the can-execute checks see a
            // SwitchCases collection.
            CreateSwitchCaseBindings();

            NewSwitchCaseCommand = new RelayCommand(
                (p) =>
                {
                    RaiseEventHandler(NewSwitchCaseCommandExecuted);
                });
            DeleteSwitchCaseCommand = new RelayCommand(
                (p) =>
                {
                    RaiseEventHandler(DeleteSwitchCaseCommandExecuted);
                },
                (c) =>
                {
                    return SelectedSwitchCase != null;
                });
            MoveUpSwitchCaseCommand = new RelayCommand(
                (p) =>
                {
                    RaiseEventHandler(MoveUpSwitchCaseCommandExecuted);
                },
                (c) =>
                {
                    // Example: with cases 1, 2, 3 and case 1 selected, move up is disabled and
                    // move down is enabled; with a single case both are disabled.
                    return SelectedSwitchCase != null &&
                        SwitchCases.Count() > 1 &&
                        SelectedSwitchCase != SwitchCases.FirstOrDefault();
                });
            MoveDownSwitchCaseCommand = new RelayCommand(
                (p) =>
                {
                    RaiseEventHandler(MoveDownSwitchCaseCommandExecuted);
                },
                (c) =>
                {
                    return SelectedSwitchCase != null &&
                        SwitchCases.Count() > 1 &&
                        SelectedSwitchCase != SwitchCases.LastOrDefault();
                });
        }

        /// <summary>
        /// Fixed order: title, variable, case count, cases with expressions, then the expression
        /// check; only the first failure is reported.
        /// </summary>
        public bool Validate(out string message)
        {
            message = null;

            if (Switch.Title.IsNullOrWhiteSpace())
            {
                message = "Switch title must be defined.";
            }
            else
            {
                if (Switch.Variable.IsNullOrWhiteSpace())
                {
                    message = "Switch variable must be defined.";
                }
                else
                {
                    // Two rules: at least two cases must exist, and at least two must carry an
                    // expression. Three cases with one expression fail the second.
                    if (SwitchCases.Count <= 1)
                    {
                        message = "At least two branches must be defined.";
                    }
                    else
                    {
                        if (SwitchCases.Count(i => !i.Expression.IsNullOrWhiteSpace()) <= 1)
                        {
                            message = "At least two branches must be defined with expression value.";
                        }
                        else
                        {
                            WebServiceOperationInfo definition = ObjectContext.Get<WebServiceOperationInfo>();
                            var expressions = new List<ExpressionItem>();
                            var variable = definition.Variables[Switch.Variable];
                            int count = 1;
                            // This reads the clone's stored SwitchCases, not the bound ones, so
                            // edits made in the dialog are checked only after UpdateSwitchCases
                            // has copied them across. Names take the variable name plus a running
                            // number counted over non-blank cases only, each typed with the
                            // variable's data type.
                            foreach (var item in Switch.SwitchCases)
                            {
                                if (!item.Expression.IsNullOrWhiteSpace())
                                {
                                    expressions.Add(new ExpressionItem()
                                    {
                                        Name = "{0}_{1}".ReplaceWith(Switch.Variable, count++),
                                        Text = item.Expression,
                                        TypeName = variable.DataType
                                    });
                                }
                            }

                            string details = string.Empty;
                            // When no stored case has an expression, the helper is not called and
                            // this step passes.
                            if (expressions.Count > 0 &&
                                !ExpressionHelper.Validate(expressions, MappingItemHelper.GetItemCollectionForParametersAndVariables(), out details))
                            {
                                message = "There is at least one error within the defined expression values:\n\n{0}".ReplaceWith(details);
                            }
                        }
                    }
                }
            }

            return message == null;
        }

        public void CreateSwitchCaseBindings()
        {
            var switchCaseBindings = new SwitchCaseBindingInfoCollection();
            foreach (SwitchCaseInfo item in Switch.SwitchCases)
            {
                // Cases without an ID or an expression are dropped, and a label is taken only from
                // a branch with the same ID and a non-blank label.
                if (!item.ID.IsNullOrWhiteSpace() && !item.Expression.IsNullOrWhiteSpace())
                {
                    var switchCaseBinding = new SwitchCaseBindingInfo(item.ID)
                    {
                        Expression = item.Expression
                    };

                    var branch = Switch.Branches[item.ID];
                    if (branch != null && !branch.Label.IsNullOrWhiteSpace())
                    {
                        switchCaseBinding.Label = branch.Label;
                    }

                    switchCaseBindings.Add(switchCaseBinding);
                }
            }

            // An empty result is replaced by two blank cases with IDs "1" and "2", so SwitchCases
            // is never empty here.
            SwitchCases = InitializeSwitchCasesIfEmpty(switchCaseBindings);
            // IDs must be integer text for Convert.ToInt32; for example, IDs "1" and "4" set the
            // next ID to 5.
            _switchCaseCount = SwitchCases.Max(i => Convert.ToInt32(i.ID)) + 1;
        }

        public void CreateNewSwitchCase()
        {
            // Post-increment: the current counter value becomes the new ID, and the counter then
            // moves up by one.
            SwitchCases.Add(new SwitchCaseBindingInfo(_switchCaseCount++.ToString()));
        }

        public void UpdateSwitchCaseBindings(string oldVariableName, string newVariableName)
        {
            WebServiceOperationInfo definition = ObjectContext.Get<WebServiceOperationInfo>();
            VariableInfo newVariable = definition.Variables[newVariableName];
            VariableInfo oldVariable = definition.Variables[oldVariableName];

            // A reset happens only when both names resolve to variables of different data types.
            // The cases are then replaced by two blank cases "1" and "2", losing expressions and
            // labels. The ID counter is not reset.
            if (newVariable != null && oldVariable != null && newVariable.DataType != oldVariable.DataType)
            {
                SwitchCases = InitializeSwitchCasesIfEmpty(new SwitchCaseBindingInfoCollection());
            }
        }

        public void UpdateSwitchCases()
        {
            // Starts from every existing branch ID; each ID still used by a case with an
            // expression is struck off, leaving the branches to delete.
            var removedSwitchCaseIDs = Switch.Branches.Select(b => b.ID).ToList();

            // The stored cases are rebuilt in the current bound order, which keeps any move up or
            // move down.
            Switch.SwitchCases.Clear();
            foreach (var item in SwitchCases)
            {
                if (!item.Expression.IsNullOrWhiteSpace())
                {
                    Switch.SwitchCases.Add(new SwitchCaseInfo()
                    {
                        ID = item.ID,
                        Expression = item.Expression
                    });

                    if (removedSwitchCaseIDs.Contains(item.ID))
                    {
                        removedSwitchCaseIDs.Remove(item.ID);
                    }
                }
            }

            // Branches whose case was deleted or left blank are removed.
            foreach (var id in removedSwitchCaseIDs)
            {
                var branch = Switch.Branches[id];
                if (branch != null)
                {
                    Switch.Branches.Remove(branch);
                }
            }

            // This loop runs over the bound cases with expressions only, so a blank case gets no
            // branch after the removal step.
            foreach (var item in SwitchCases)
            {
                if (item.Expression.IsNullOrWhiteSpace())
                {
                    continue;
                }

                // A kept branch gets the bound label, even if it is blank, and a case without a
                // branch gets a new one.
                var branch = Switch.Branches[item.ID];
                if (branch != null)
                {
                    branch.Label = item.Label;
                }
                else
                {
                    Switch.Branches.Add(new BranchInfo()
                    {
                        ID = item.ID,
                        Label = item.Label
                    });
                }
            }
        }

        /// <summary>
        /// Gives the dialog two blank cases to start from when none exist.
        /// </summary>
        private SwitchCaseBindingInfoCollection InitializeSwitchCasesIfEmpty(SwitchCaseBindingInfoCollection switchCases)
        {
            if (switchCases.Count == 0)
            {
                switchCases.Add(new SwitchCaseBindingInfo("1"));
                switchCases.Add(new SwitchCaseBindingInfo("2"));
            }

            return switchCases;
        }
    }
}
