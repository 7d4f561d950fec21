using System;
using System.Text;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.Core
{
	/// <summary>
	/// A growing piece of generated C# code with an indent level. Lines end with "\r\n" and are
	/// indented with tabs. The Append*Open methods return an IDisposable that closes the block.
	/// </summary>
	internal class SourceCode
	{
		private const string NewLine = "\r\n";

		private readonly StringBuilder _text = new StringBuilder();
		private int _indent;

		public SourceCode()
			: this(0)
		{
		}

		public SourceCode(int indent)
		{
			_indent = indent;
		}

		public string Text
		{
			get { return _text.ToString(); }
		}

		public override string ToString()
		{
			return Text;
		}

		/// <summary>
		/// A new, empty SourceCode with the same indent level.
		/// </summary>
		public SourceCode CreateEmptyCopy()
		{
			return new SourceCode(_indent);
		}

		public SourceCode IncrementIndent()
		{
			_indent++;
			return this;
		}

		public SourceCode DecrementIndent()
		{
			if (_indent > 0) _indent--;
			return this;
		}

		public SourceCode AppendIndent()
		{
			_text.Append('\t', _indent);
			return this;
		}

		public SourceCode Append(string text)
		{
			_text.Append(text);
			return this;
		}

		public SourceCode AppendFormat(string format, params object[] args)
		{
			_text.AppendFormat(format, args);
			return this;
		}

		/// <summary>
		/// An empty line; with withIndent it holds the current indent.
		/// </summary>
		public SourceCode AppendLine(bool withIndent = false)
		{
			if (withIndent) AppendIndent();
			_text.Append(NewLine);
			return this;
		}

		/// <summary>
		/// The text as it is, without indent, and a line break.
		/// </summary>
		public SourceCode AppendLine(string text)
		{
			_text.Append(text).Append(NewLine);
			return this;
		}

		/// <summary>
		/// An indented line. The text is a format only when arguments are given, so code with
		/// braces can be written as it is.
		/// </summary>
		public SourceCode AppendLineWithIndent(string format, params object[] args)
		{
			AppendIndent();
			return AppendLine(args == null || args.Length == 0 ? format : string.Format(format, args));
		}

		/// <summary>
		/// Writes "{" and indents; disposing the result writes "}" (and an empty line when
		/// newLine is set).
		/// </summary>
		public IDisposable AppendBracketOpen(bool newLine = false)
		{
			AppendLineWithIndent("{");
			_indent++;
			return new DisposableAction(() => AppendBracketClose(newLine));
		}

		public SourceCode AppendBracketClose(bool newLine = false)
		{
			return AppendClose("}", newLine);
		}

		/// <summary>
		/// Indents; disposing the result writes the closing text on its own line.
		/// </summary>
		public IDisposable AppendOpen(string closingText, bool newLine = false)
		{
			_indent++;
			return new DisposableAction(() => AppendClose(closingText, newLine));
		}

		/// <summary>
		/// Indents a single statement (e.g. after an if without braces) until disposed.
		/// </summary>
		public IDisposable AppendOpenSingle()
		{
			_indent++;
			return new DisposableAction(() => DecrementIndent());
		}

		private SourceCode AppendClose(string closingText, bool newLine)
		{
			DecrementIndent();
			AppendLineWithIndent(closingText);
			return newLine ? AppendLine() : this;
		}

		/// <summary>
		/// Declares a local variable with its default value ("$EMPTY" gives an empty instance).
		/// </summary>
		public SourceCode AppendInitType(string name, string dataTypeName, string defaultValue)
		{
			var dataType = dataTypeName.GetDataType();
			return AppendLineWithIndent("{0} {1} = {2};", dataType.CSharpTypeName, name, SourceCodeHelper.GetDefaultValue(dataType, defaultValue));
		}

		/// <summary>
		/// Assigns the default value to an out parameter, which must be set before the method returns.
		/// </summary>
		public SourceCode AppendInitOutParameter(string name, string dataTypeName, string defaultValue)
		{
			return AppendLineWithIndent("{0} = {1};", name, SourceCodeHelper.GetDefaultValue(dataTypeName.GetDataType(), defaultValue));
		}

		/// <summary>
		/// Sets an input parameter to its default value when the caller passed null. Value types
		/// cannot be null and get no line.
		/// </summary>
		public SourceCode AppendDefaultValueIfNull(string name, string dataTypeName, string defaultValue)
		{
			var dataType = dataTypeName.GetDataType();
			if (dataType.IsNullableType())
			{
				return this;
			}
			return AppendLineWithIndent("if ({0} == null) {0} = {1};", name, SourceCodeHelper.GetDefaultValue(dataType, defaultValue));
		}

		/// <summary>
		/// OData inputs arrive as "name_" (nullable for value types); this declares "name" from it.
		/// </summary>
		public SourceCode AppendDefaultValueIfNullForOData(string name, string dataTypeName, string defaultValue)
		{
			var dataType = dataTypeName.GetDataType();
			return AppendLineWithIndent("{0} {1} = {1}_ ?? {2};", dataType.CSharpTypeName, name, SourceCodeHelper.GetDefaultValue(dataType, defaultValue));
		}

		public SourceCode RemoveEmptyLinesAtStart()
		{
			int index = 0;
			while (true)
			{
				int end = Text.IndexOf(NewLine, index, StringComparison.Ordinal);
				if (end < 0 || !string.IsNullOrWhiteSpace(Text.Substring(index, end - index))) break;
				index = end + NewLine.Length;
			}
			_text.Remove(0, index);
			return this;
		}

		/// <summary>
		/// Removes trailing empty lines until at most keep of them are left.
		/// </summary>
		public SourceCode RemoveEmptyLinesAtEnd(int keep = 0)
		{
			string text = Text;
			string trimmed = text.TrimEnd();
			int lineEnd = text.IndexOf(NewLine, trimmed.Length, StringComparison.Ordinal);
			int cut = trimmed.Length == 0 ? 0 : lineEnd < 0 ? text.Length : lineEnd + NewLine.Length;
			for (int i = 0; i < keep && cut < text.Length; i++)
			{
				int next = text.IndexOf(NewLine, cut, StringComparison.Ordinal);
				cut = next < 0 ? text.Length : next + NewLine.Length;
			}
			_text.Length = cut;
			return this;
		}
	}
}
