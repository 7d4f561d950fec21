using System.Windows;
using System.Windows.Forms;

namespace WebServiceDesigner.Core {
	/// <summary>
	/// Represents an open file dialog.
	/// </summary>
	internal class OpenFileDialog {
		/// <summary>
		/// Wraps the Windows Forms dialog so that a WPF window can own it. Each property passes
		/// straight through, so values set before ShowDialog take effect.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog _dialog;

		/// <summary>
		/// The default file extension.
		/// </summary>
		public string DefaultExt {
			get { return _dialog.DefaultExt; }
			set { _dialog.DefaultExt = value; }
		}
		/// <summary>
		/// File type filter.
		/// </summary>
		public string Filter {
			get { return _dialog.Filter; }
			set { _dialog.Filter = value; }
		}
		/// <summary>
		/// The file name selected.
		/// </summary>
		public string FileName {
			get { return _dialog.FileName; }
			set { _dialog.FileName = value; }
		}
		/// <summary>
		/// A caption for the dialog box.
		/// </summary>
		public string Title {
			get { return _dialog.Title; }
			set { _dialog.Title = value; }
		}
		/// <summary>
		/// The initial directory displayed by a dialog.
		/// </summary>
		public string InitialDirectory {
			get { return _dialog.InitialDirectory; }
			set { _dialog.InitialDirectory = value; }
		}
		/// <summary>
		/// Whether a file dialog automatically adds an extension to 
		/// file names if the user omits an extension.
		/// </summary>
		public bool AddExtension {
			get { return _dialog.AddExtension; }
			set { _dialog.AddExtension = value; }
		}
		/// <summary>
		/// Whether a file dialog restores the current directory before 
		/// closing.
		/// </summary>
		public bool RestoreDirectory {
			get { return _dialog.RestoreDirectory; }
			set { _dialog.RestoreDirectory = value; }
		}

		/// <summary>
		/// Construct a new instance.
		/// </summary>
		public OpenFileDialog() {
			_dialog = new System.Windows.Forms.OpenFileDialog();
		}

		/// <summary>
		/// Shows the dialog with a specified owner.
		/// </summary>
		public bool? ShowDialog(Window window) {
			// Only OK returns true. Cancel and every other result return false, so the nullable
			// result is never null.
			return (_dialog.ShowDialog(new WindowWrapper(window)) == System.Windows.Forms.DialogResult.OK);
		}
	}
}
