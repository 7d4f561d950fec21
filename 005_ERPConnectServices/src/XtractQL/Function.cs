namespace ERPConnectServices.XtractQL {

	#region using directives

	using System.Collections;

	#endregion

	#region Designer support

#pragma warning disable 1591

	/// <summary>Class function module</summary>
	internal class Function {

		/// <summary>The name - Execute input</summary>
		public string Name { get; set; }

		/// <summary>Parameters - export</summary>
		public Hashtable Exports { get; set; }

		/// <summary>Parameters - import</summary>
		public Hashtable Imports { get; set; }

		/// <summary>Tables</summary>
		public Hashtable Tables { get; set; }

		/// <summary>C'Tor</summary>
		public Function() {
			// Only Name gets a default; Exports, Imports and Tables stay null until assigned, so
			// callers must check before enumerating them.
			Name = string.Empty;
		}

	}

#pragma warning restore

	#endregion

}
