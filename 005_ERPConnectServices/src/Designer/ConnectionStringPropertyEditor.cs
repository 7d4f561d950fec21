/*
 * Edits a connection string in the property grid through a modal ConnectionDialog. EditValue
 * parses the current string into a Connection that pre-fills the dialog. When the user confirms,
 * it returns that dialog's Connection rendered back with ToString; on cancel the incoming value is
 * returned unchanged.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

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
            {
                throw new ArgumentNullException("context");
            }

            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

            // Without a Windows Forms editor service no dialog is shown and the value passes
            // through as it came.
            if (editorService == null)
            {
                return value;
            }

            ConnectionDialog dialog = new ConnectionDialog();

            // Null, empty or non-string values leave the dialog with whatever Connection it starts
            // with.
            if (value is string && !string.IsNullOrEmpty(value as string))
            {
                try
                {
                    dialog.Connection = new Connection(value as string);
                }
                catch (Exception exception)
                {
                    // Parse errors surface as an InvalidOperationException whose text embeds the
                    // inner exception's message.
                    throw new InvalidOperationException(string.Format("An error occured while processing the connection data.\n\nError:\n{0}", exception.Message));
                }
            }

            if (ShowDialog(provider, dialog) == DialogResult.OK)
            {
                return dialog.Connection.ToString();
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Showing the dialog through the designer's IUIService lets the host own it;
        /// Form.ShowDialog is used only when that service is absent.
        /// </summary>
        private DialogResult ShowDialog(IServiceProvider provider, Form form)
        {
            IUIService service = (IUIService)provider.GetService(typeof(IUIService));

            if (service == null)
            {
                return form.ShowDialog();
            }

            return service.ShowDialog(form);
        }
    }
}
