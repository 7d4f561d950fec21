namespace ERPConnectServices.XtractQL {
	#region using directives

	using System;
	using System.Diagnostics;

	#endregion

	#region Designer support

#pragma warning disable 1591

	/// <summary>Class function module parameter from hashtable</summary>
	[DebuggerDisplay("Key = {Key}, Name = {Name}, Element = {Element}, Into = {Into}, Scalar = {Scalar}, Table = {Table}, Variable = {Variable}")]
	internal class FunctionParameter {
		/// <summary>The key</summary>
		public string Key { get; set; }
		/// <summary>The name</summary>
		public string Name { get; set; }
		/// <summary>The element</summary>
		public string Element { get; set; }
		/// <summary>The into</summary>
		public string Into { get; set; }
		/// <summary>The scalar</summary>
		public string Scalar { get; set; }
		/// <summary>The table param object from hashtable</summary>
		public object Table { get; set; }
		/// <summary>The variable</summary>
		public string Variable { get; set; }

		/// <summary>Set the Name and Element. Return false if input is not of valid format</summary>
		/// <returns>Returns false if key contains more than 1 '-'</returns>
		public bool SetNameElementCombination(string identifier) {
			// Null or empty input leaves Key, Name and Element untouched and still returns true.
			if (!string.IsNullOrEmpty(identifier)) {
				// Set the original key object
				Key = identifier;
				// dash defines the element: <name>-<element>
				string[] paramNameElement = Key.Split('-');
				// No dash - remains the same
				if (paramNameElement.Length == 1) {
					// No dash: the whole identifier is the name, and Element is cleared so an
					// earlier value does not linger.
					Name = paramNameElement[0];
					Element = null;
				// more than 1 dash is not allowed!
				} else if (paramNameElement.Length == 2) {
					// One dash splits "A-B" into Name "A" and Element "B"; a leading or trailing
					// dash gives an empty part.
					Name = paramNameElement[0];
					Element = paramNameElement[1];
				} else {
					// Two or more dashes fail, but Key was already overwritten above.
					return false;
				}
			}
			return true;
		}
	}

#pragma warning restore

	#endregion
}
