/*
 * A property-grid drop-down for choosing "Public" or "Internal". EditValue fills a borderless
 * ListBox and preselects the current value. It then shows the list through the editor service,
 * which returns once the drop-down closes, for example when a click on the list closes it. The
 * selected item is returned, or an empty string when nothing is selected.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ERPConnectServices.Designer
{
    internal sealed class ModifierPropertyEditor : UITypeEditor
    {
        #region Fields

        private ReadOnlyCollection<string> _modifiers;
        /// <summary>
        /// Kept in a field so the click handler can close the drop-down; it is replaced on every
        /// EditValue call.
        /// </summary>
        private IWindowsFormsEditorService _editorService;

        #endregion

        #region Constructors

        public ModifierPropertyEditor()
        {
            _modifiers = new ReadOnlyCollection<string>(new string[] { "Public", "Internal" });
        }

        #endregion

        #region Methods

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (provider == null)
                throw new ArgumentNullException("provider");

            _editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (_editorService == null)
                return value;

            var modifiersListBox = new ListBox();
            modifiersListBox.BorderStyle = BorderStyle.None;
            modifiersListBox.Click += (s, e) => this._editorService.CloseDropDown();
            foreach (var modifier in _modifiers)
                modifiersListBox.Items.Add(modifier);

            // A null value is allowed here, but a non-string value throws InvalidCastException.
            var currentValue = (string)value;
            if (string.IsNullOrEmpty(currentValue))
            {
                modifiersListBox.SelectedIndex = 0;
            }
            else
            {
                // FindString matches a case-insensitive prefix, so "int" selects "Internal". No
                // match sets index -1, leaving nothing selected.
                modifiersListBox.SelectedIndex = modifiersListBox.FindString(currentValue);
            }
            // Blocks until the drop-down closes, after which SelectedIndex holds the user's
            // choice.
            _editorService.DropDownControl(modifiersListBox);

            // Any selected index returns its item, including "Public" (index 0); no selection
            // yields an empty string.
            return modifiersListBox.SelectedIndex >= 0 ? modifiersListBox.Items[modifiersListBox.SelectedIndex] as string : string.Empty;
        }

        /// <summary>
        /// DropDown makes the grid show an arrow button that calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        #endregion
    }
}
