/*
 * Lets WPF code use a Windows Forms save-file dialog. Each property reads or writes the wrapped
 * dialog directly. ShowDialog shows the dialog with a WPF window as its owner and reduces the
 * outcome to a nullable bool.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace BCSConnector.Core
{
    internal class SaveFileDialog
    {
        /// <summary>
        /// Created once in the constructor and reused, so values set through the properties,
        /// including FileName after a run, carry over between ShowDialog calls.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog _dialog;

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

        public SaveFileDialog()
        {
            _dialog = new System.Windows.Forms.SaveFileDialog();
        }

        public Boolean? ShowDialog(global::System.Windows.Window window)
        {
            // WindowWrapper is passed as the owner for the WinForms ShowDialog. The result is true
            // only for DialogResult.OK and false for every other outcome, so it is never null.
            return _dialog.ShowDialog(new WindowWrapper(window)) == DialogResult.OK;
        }
    }
}
