/*
 * Wraps the Windows Forms open-file dialog for use from a WPF window. Each property passes
 * straight through to the inner dialog, so values set before ShowDialog configure it and FileName
 * can be read after it closes. ShowDialog hands the WPF window, wrapped in WindowWrapper, to the
 * Windows Forms call as the owner.
 */
using System.Windows;
using System.Windows.Forms;

namespace BCSConnector.Core
{
    internal class OpenFileDialog
    {
        private System.Windows.Forms.OpenFileDialog _dialog;

        public string DefaultExt
        {
            get { return _dialog.DefaultExt; }
            set { _dialog.DefaultExt = value; }
        }

        public string Filter
        {
            get { return _dialog.Filter; }
            set { _dialog.Filter = value; }
        }

        public string FileName
        {
            get { return _dialog.FileName; }
            set { _dialog.FileName = value; }
        }

        public string Title
        {
            get { return _dialog.Title; }
            set { _dialog.Title = value; }
        }

        public string InitialDirectory
        {
            get { return _dialog.InitialDirectory; }
            set { _dialog.InitialDirectory = value; }
        }

        public bool AddExtension
        {
            get { return _dialog.AddExtension; }
            set { _dialog.AddExtension = value; }
        }

        public bool RestoreDirectory
        {
            get { return _dialog.RestoreDirectory; }
            set { _dialog.RestoreDirectory = value; }
        }

        public OpenFileDialog()
        {
            _dialog = new System.Windows.Forms.OpenFileDialog();
        }

        public System.Nullable<bool> ShowDialog(Window window)
        {
            // Returns true only for DialogResult.OK and false for every other result. It never
            // returns null, even though the return type is nullable like WPF's dialog convention.
            return _dialog.ShowDialog(new WindowWrapper(window)) == DialogResult.OK;
        }
    }
}
