namespace WebServiceDesigner.Core {
	/// <summary>
	/// Represents an item in the result collection of the find dialog.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Name = {Name}, Description = {Description}")]
	internal class SearchResult {

		/// <summary>
		/// The name of the item that was found.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// The description of the item that was found.
		/// </summary>
		public string Description { get; set; }
	}
}
