using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// A property-grid drop-down for choosing one of two target platform names. EditValue fills a
    /// borderless ListBox and preselects the current value. It then shows the list through the
    /// editor service, which returns once the drop-down closes, for example when a click on the
    /// list closes it. The selected item is returned, or an empty string when nothing is selected.
    /// </summary>
    internal sealed class TargetPlatformPropertyEditor : UITypeEditor
    {
        #region Fields

        private ReadOnlyCollection<string> _targetPlatforms;
        /// <summary>
        /// Kept in a field so the click handler can close the drop-down; it is replaced on every
        /// EditValue call.
        /// </summary>
        private IWindowsFormsEditorService _editorService;

        #endregion

        #region Constructors

        public TargetPlatformPropertyEditor()
        {
            _targetPlatforms = new ReadOnlyCollection<string>(new string[] { "ERPConnect Services SharePoint", "ERPConnect Services Core" });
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

            var targetPlatformsListBox = new ListBox();
            targetPlatformsListBox.BorderStyle = BorderStyle.None;
            targetPlatformsListBox.Click += (s, e) => this._editorService.CloseDropDown();
            foreach (var targetPlatform in _targetPlatforms)
                targetPlatformsListBox.Items.Add(targetPlatform);

            // A null value is allowed here, but a non-string value throws InvalidCastException.
            var currentValue = (string)value;
            if (string.IsNullOrEmpty(currentValue))
            {
                targetPlatformsListBox.SelectedIndex = 0;
            }
            else
            {
                // FindString matches a case-insensitive prefix. The shared "ERPConnect Services "
                // start resolves to the first entry, and no match leaves index -1.
                targetPlatformsListBox.SelectedIndex = targetPlatformsListBox.FindString(currentValue);
            }
            // Blocks until the drop-down closes, after which SelectedIndex holds the user's
            // choice.
            _editorService.DropDownControl(targetPlatformsListBox);

            // Any selected index returns its item; no selection yields an empty string.
            return targetPlatformsListBox.SelectedIndex >= 0 ? targetPlatformsListBox.Items[targetPlatformsListBox.SelectedIndex] as string : string.Empty;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        #endregion
    }
}
