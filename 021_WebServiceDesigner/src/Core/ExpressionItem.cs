namespace WebServiceDesigner.Core
{
	/// <summary>
	/// An expression to validate: its name, result type and text.
	/// </summary>
	internal class ExpressionItem
	{
		public string Name { get; set; }
		public string TypeName { get; set; }
		public string Text { get; set; }
	}
}
