/*
 * One piece of a parsed expression: its text, made non-null at construction, and the MappingItem
 * it refers to, if any.
 */
using System.Diagnostics;

namespace WebServiceDesigner.Core
{
    [DebuggerDisplay("Text = {Text}")]
    internal class ExpressionSourceItem
    {
        public string Text { get; set; }
        public MappingItem MappingItem { get; set; }

        public ExpressionSourceItem(string text)
        {
            Text = text ?? string.Empty;
        }
    }
}
