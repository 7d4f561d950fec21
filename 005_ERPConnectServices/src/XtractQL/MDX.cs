namespace ERPConnectServices.XtractQL {
	#region using directives


	#endregion

	#region Designer support

#pragma warning disable 1591

	/// <summary>The MDX query</summary>
	internal class MDX {
		/// <summary>The query</summary>
		public string Query { get; set; }
		/// <summary>The result set(s), that contain the output</summary>
		public string Into { get; set; }

		/// <summary>C'Tor</summary>
		public MDX() {
			// Both start empty rather than null so string use needs no null check.
			Query = string.Empty;
			Into = string.Empty;
		}
	}

#pragma warning restore

	#endregion

}
