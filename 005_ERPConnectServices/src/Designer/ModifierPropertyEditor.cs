/*
 * Drop-down property editor that offers Public and Internal in a borderless list. The current
 * value is preselected, the editor service shows the list until an item is clicked or the
 * drop-down is dismissed, and the selected entry becomes the new value.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System;

namespace ERPConnectServices.Designer
{
    internal sealed class ModifierPropertyEditor : UITypeEditor
    {
        private ReadOnlyCollection<string> _modifiers;
        private IWindowsFormsEditorService _editorService;

        public ModifierPropertyEditor()
        {
            _modifiers = new ReadOnlyCollection<string>(new string[]
             {
                 "Public",
                 "Internal",
             });
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            // Kept in a field so the click handler can close the drop-down it opened.
            _editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            if (_editorService == null)
            {
                return value;
            }

            ListBox listBox = new ListBox();
            listBox.BorderStyle = BorderStyle.None;
            listBox.Click += (s, e) => _editorService.CloseDropDown();

            foreach (string modifier in _modifiers)
            {
                listBox.Items.Add(modifier);
            }

            string modifierValue = (string)value;

            if (string.IsNullOrEmpty(modifierValue))
            {
                listBox.SelectedIndex = 0;
            }
            else
            {
                // FindString matches by prefix, ignoring case, so internal selects Internal. Text
                // that matches no entry leaves nothing selected, and unless the user picks one the
                // editor returns an empty string.
                listBox.SelectedIndex = listBox.FindString(modifierValue);
            }

            // DropDownControl blocks until the drop-down closes, so the SelectedIndex read
            // afterwards is the user's final choice.
            _editorService.DropDownControl(listBox);

            if (listBox.SelectedIndex >= 0)
            {
                return listBox.Items[listBox.SelectedIndex] as string;
            }
            else
            {
                return string.Empty;
            }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
