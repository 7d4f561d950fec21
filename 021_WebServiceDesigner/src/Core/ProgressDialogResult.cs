using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace WebServiceDesigner.Core {
	/// <summary>
	/// Represents the results of an operation performed by the process dialog.
	/// </summary>
	internal class ProgressDialogResult {

		#region Properties

		/// <summary>
		/// The result of the operation.
		/// </summary>
		public object Result { get; private set; }
		/// <summary>
		/// Whether or not the operation was cancelled.
		/// </summary>
		public bool Cancelled { get; private set; }
		/// <summary>
		/// The error produced by the operation.
		/// </summary>
		public Exception Error { get; private set; }
		/// <summary>
		/// Any messages captured on the main thread by the operation.
		/// </summary>
		public List<string> Protocol { get; private set; }
		/// <summary>
		/// Whether or not the operation resulted in an error.
		/// </summary>
		public bool OperationFailed {
			get { return Error != null; }
		}
		#endregion Properties

		/// <summary>
		/// Exactly one outcome is recorded, and cancellation takes precedence over an error.
		/// e.Result is read only on success, because reading it after cancellation or an error
		/// throws.
		/// </summary>
		public ProgressDialogResult(RunWorkerCompletedEventArgs e) {
			if (e.Cancelled) {
				Cancelled = true;
			}
			else if (e.Error != null) {
				Error = e.Error;
			}
			else {
				Result = e.Result;
			}
		}
		public ProgressDialogResult(RunWorkerCompletedEventArgs e, List<string> protocol)
			: this(e) {
			// Protocol is never null with this constructor. The single-argument constructor leaves
			// it null.
			Protocol = (protocol == null ? new List<string>() : protocol);
		}

		/// <summary>
		/// Attempt to cast the current instance's result to the specified type.
		/// </summary>
		/// <typeparam name="T">The type to be cased to.</typeparam>
		/// <param name="typedResult">The casted result.</param>
		/// <returns>Whether or not the cast succeeded.</returns>
		public bool TryGetResult<T>(out T typedResult) {
			// A null Result returns false, even for reference types.
			if (Result is T) {
				typedResult = (T)Result;
				return true;
			}
			typedResult = default(T);
			return false;
		}
	}
}
