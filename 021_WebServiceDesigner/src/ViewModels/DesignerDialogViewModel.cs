/*
 * Prepares the workflow designer dialog for one web service operation: it keeps a clone of the
 * operation and builds a fixed palette of nine activity items. Each item pairs a type identifier
 * string with a display title and an icon converted from an embedded resource by ToBitmapSource.
 * Validate performs no checks and always succeeds.
 */
using WebServiceDesigner.DataModels;
using System.Collections.Generic;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.ViewModels
{
    internal class DesignerDialogViewModel : Core.ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Clone of the passed operation; designer edits land here.
        /// </summary>
        public WebServiceOperationInfo Operation { get; private set; }

        /// <summary>
        /// Palette shown to the user; entries appear in the order they are listed in the
        /// constructor.
        /// </summary>
        public List<ActivityItem> ActivityItems { get; private set; }

        #endregion

        #region Constructors

        public DesignerDialogViewModel(WebServiceOperationInfo operation)
        {
            // The as cast yields null instead of throwing if Clone returns another type; a null
            // operation argument throws.
            this.Operation = operation.Clone() as WebServiceOperationInfo;

            this.ActivityItems = new List<ActivityItem>
            {
                new ActivityItem()
                {
                    // Type is a plain string identifier that nothing in this class checks; Title
                    // is the display text, and each icon bitmap is created again on every
                    // construction.
                    Type = "FunctionActivity",
                    Title = "Execute Function",
                    Icon = Properties.Resources.Function.ToBitmapSource()
                },
                new ActivityItem()
                {
                    Type = "TableActivity",
                    Title = "Execute Table",
                    Icon = Properties.Resources.Table.ToBitmapSource()
                },
                new ActivityItem()
                {
                    Type = "ForEachActivity",
                    Title = "For Each",
                    Icon = Properties.Resources.ForEach.ToBitmapSource()
                },
                new ActivityItem()
                {
                    Type = "DoWhileActivity",
                    Title = "Do While",
                    Icon = Properties.Resources.DoWhile.ToBitmapSource()
                },
                new ActivityItem()
                {
                    Type = "AssignmentActivity",
                    Title = "Assign Value",
                    Icon = Properties.Resources.Assignment.ToBitmapSource()
                },
                new ActivityItem()
                {
                    Type = "AddItemActivity",
                    Title = "Add Item",
                    Icon = Properties.Resources.AddItem.ToBitmapSource()
                },
                new ActivityItem()
                {
                    Type = "CodeActivity",
                    Title = "Custom Code",
                    Icon = Properties.Resources.Code.ToBitmapSource()
                },
                new ActivityItem()
                {
                    Type = "SwitchActivity",
                    Title = "Switch Cases",
                    Icon = Properties.Resources.Switch.ToBitmapSource()
                },
                new ActivityItem()
                {
                    Type = "ConditionActivity",
                    Title = "Check Condition",
                    Icon = Properties.Resources.Condition.ToBitmapSource()
                }
            };
        }
        #endregion

        #region Methods

        /// <summary>
        /// Has no rules: message stays null and the method always returns true, keeping the same
        /// Validate(out string) shape as the other dialog view models.
        /// </summary>
        public bool Validate(out string message)
        {
            message = null;

            return (message == null);
        }

        #endregion
    }
}
