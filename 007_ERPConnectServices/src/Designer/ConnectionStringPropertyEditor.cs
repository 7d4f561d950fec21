/*
 * Lets a designer property grid edit a connection string through a modal ConnectionDialog. A
 * non-empty current value is parsed into a Connection and preloaded into the dialog. When the user
 * confirms with OK, the dialog's Connection is turned back into a string. Without an
 * IWindowsFormsEditorService, or when the dialog is cancelled, the incoming value is returned
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace ERPConnectServices.Designer
{
    internal class ConnectionStringPropertyEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (provider == null)
                throw new ArgumentNullException("provider");
            // The editor service is only tested for presence here; the dialog itself is shown
            // through IUIService or the form's own ShowDialog.
            if (!(provider.GetService(typeof(IWindowsFormsEditorService)) is IWindowsFormsEditorService))
                return value;

            var dialog = new ConnectionDialog();
            #region Default Value
            if (value is string
                && !string.IsNullOrEmpty(value as string))
            {
                try
                {
                    // A null or empty value skips preloading, so the dialog opens with whatever
                    // defaults ConnectionDialog sets.
                    dialog.Connection = new Connection(value as string);
                }
                catch (Exception ex)
                {
                    // Any parse failure surfaces as InvalidOperationException carrying only the
                    // original message, and the dialog is never shown.
                    throw new InvalidOperationException(string.Format(
                        "An error occured while processing the connection data.\n\nError:\n{0}",
                        ex.Message));
                }
            }
            #endregion
            if (this.ShowDialog(provider, dialog) != System.Windows.Forms.DialogResult.OK)
                return value;

            // This runs only after OK, so the returned string always reflects the dialog's current
            // Connection.
            return dialog.Connection.ToString();
        }

        private System.Windows.Forms.DialogResult ShowDialog(IServiceProvider provider, System.Windows.Forms.Form form)
        {
            var uiInterface = (IUIService)provider.GetService(typeof(IUIService));
            // When the host offers no IUIService, the form is shown as a plain modal window
            // instead.
            return uiInterface == null ? form.ShowDialog() : uiInterface.ShowDialog(form);
        }
    }
}
