using System;
using System.Diagnostics;

namespace WebServiceDesigner.Core {
	/// <summary>
	/// Represents a validation result.
	/// </summary>
	[DebuggerDisplay("Type = {Type}, Message = {Message}")]
	internal class ValidationInfo {
		/// <summary>
		/// The type of validation message.
		/// </summary>
		public ValidationInfoType Type { get; set; }
		/// <summary>
		/// The message text of the result.
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// Create an instance of ValidationInfo.
		/// </summary>
		public ValidationInfo(ValidationInfoType type, string message) {
			// Neither value is checked, so a null message is stored as given.
			Type = type;
			Message = message;
		}
	}
}
