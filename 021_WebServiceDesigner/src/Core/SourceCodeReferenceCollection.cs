using System.Collections.Generic;
using System.Text;

namespace WebServiceDesigner.Core
{
	/// <summary>
	/// The namespaces a generated file imports, in the order they were added, each once.
	/// </summary>
	internal class SourceCodeReferenceCollection : List<string>
	{
		public new void Add(string @namespace)
		{
			@namespace.ThrowIfNullOrWhiteSpace("namespace");
			if (!Contains(@namespace))
			{
				base.Add(@namespace);
			}
		}

		/// <summary>
		/// One "using X;" line per namespace, without a line break after the last one.
		/// </summary>
		public string Text
		{
			get
			{
				var text = new StringBuilder();
				foreach (var @namespace in this)
				{
					if (text.Length > 0) text.Append("\r\n");
					text.AppendFormat("using {0};", @namespace);
				}
				return text.ToString();
			}
		}
	}
}
