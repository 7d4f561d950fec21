/*
 * Drop-down property editor for choosing between the two ERPConnect Services target platforms,
 * SharePoint and Core. It shows them in a borderless list that closes on click and returns the
 * chosen entry.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System;

namespace ERPConnectServices.Designer
{
    internal sealed class TargetPlatformPropertyEditor : UITypeEditor
    {
        private ReadOnlyCollection<string> _targetPlatforms;
        private IWindowsFormsEditorService _editorService;

        public TargetPlatformPropertyEditor()
        {
            _targetPlatforms = new ReadOnlyCollection<string>(new string[]
             {
                 "ERPConnect Services SharePoint",
                 "ERPConnect Services Core",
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

            // Stored in a field because the click handler below uses it to close the drop-down.
            _editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            if (_editorService == null)
            {
                return value;
            }

            ListBox listBox = new ListBox();
            listBox.BorderStyle = BorderStyle.None;
            listBox.Click += (s, e) => _editorService.CloseDropDown();

            foreach (string targetPlatform in _targetPlatforms)
            {
                listBox.Items.Add(targetPlatform);
            }

            string targetPlatformValue = (string)value;

            if (string.IsNullOrEmpty(targetPlatformValue))
            {
                // An empty value preselects the first entry, the SharePoint platform, so closing
                // without a choice returns it.
                listBox.SelectedIndex = 0;
            }
            else
            {
                // FindString is a case-insensitive prefix search. A value matching neither entry
                // leaves no selection, and the editor then returns an empty string unless the user
                // picks one.
                listBox.SelectedIndex = listBox.FindString(targetPlatformValue);
            }

            // Blocks until the drop-down is closed; the selection is read only afterwards.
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
