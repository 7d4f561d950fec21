/*
 * List of expression pieces whose Replace gives every piece with exactly matching text the new
 * text, null becoming empty, and returns how many pieces changed.
 */
using System.Collections.ObjectModel;

namespace WebServiceDesigner.Core
{
    internal class ExpressionSourceItemCollection : Collection<ExpressionSourceItem>
    {
        public int Replace(string oldText, string newText)
        {
            int result = 0;
            foreach (ExpressionSourceItem item in this)
            {
                if (item.Text == oldText)
                {
                    item.Text = newText ?? string.Empty;
                    result++;
                }
            }

            return result;
        }
    }
}
