/*
 * Maps file names to generated source text, checking each single entry and merging whole
 * collections.
 */
using System.Collections.Generic;

namespace WebServiceDesigner.Core {
	/// <summary>
	/// Represents a collection of file types and their contents.
	/// </summary>
	internal class SourceCodeCollection : Dictionary<string, string> {
		public new void Add(string fileName, string sourceCode) {
			fileName.ThrowIfNullOrWhiteSpace("fileName");
			sourceCode.ThrowIfNullOrWhiteSpace("sourceCode");
			
			base.Add(fileName, sourceCode);
		}
		public void Add(SourceCodeCollection sourceCodes) {
			sourceCodes.ThrowIfNull("sourceCodes");
			foreach (var item in sourceCodes) {
				// Uses base.Add, so merged entries skip the checks of Add above; a name already
				// present throws ArgumentException.
				base.Add(item.Key, item.Value);
			}
		}
	}
}
