/*
 * Splits an expression into plain-text pieces and ${...} placeholder pieces, linking each
 * placeholder to the MappingItem found by its text. Parse clears and refills the item list that
 * ReplaceByName, RemoveByName and Create then work on. With no edits in between, Create gives back
 * exactly the parsed text.
 */
using System.Text;

namespace WebServiceDesigner.Core
{
    internal class ExpressionSource
    {
        private string _text;
        private MappingItemCollection _objects;
        private ExpressionSourceItemCollection _items;

        public string Text
        {
            get { return _text; }
        }

        public ExpressionSourceItemCollection Items
        {
            get { return _items; }
        }

        public ExpressionSource(MappingItemCollection objects)
        {
            _objects = objects.GetOrThrowIfNull(nameof(objects));
            _items = new ExpressionSourceItemCollection();
        }

        public ExpressionSource Parse(string text)
        {
            // Null parses as empty and gives no items; clearing first keeps repeated parses from
            // piling up items.
            _text = text ?? string.Empty;
            _items.Clear();

            // level counts open ${ markers, so ${a${b}} stays one piece and only the brace that
            // brings level back to zero ends it; a } at level zero is plain text.
            int level = 0;
            StringBuilder stringBuilder = new StringBuilder();
            // The NUL sentinel makes text[i + 1] readable at the last real character; the loop
            // stops before the sentinel, so it never reaches a piece.
            text = _text + "\0";
            for (int i = 0; i < text.Length - 1; i++)
            {
                if (text[i] == '$' && text[i + 1] == '{')
                {
                    // Text gathered so far is flushed only outside a placeholder: for "a${x}b" the
                    // pieces are "a", "${x}" and "b".
                    if (stringBuilder.Length > 0 && level == 0)
                    {
                        Items.Add(new ExpressionSourceItem(stringBuilder.ToString()));
                        stringBuilder.Clear();
                    }

                    level++;
                    stringBuilder.Append("${");
                    i++;
                }
                else if (text[i] == '}' && level > 0)
                {
                    stringBuilder.Append("}");
                    if (--level == 0)
                    {
                        ExpressionSourceItem item = new ExpressionSourceItem(stringBuilder.ToString());
                        // The lookup key is the whole placeholder text, braces included.
                        item.MappingItem = _objects.GetByValue(item.Text);
                        Items.Add(item);
                        stringBuilder.Clear();
                    }
                }
                else
                {
                    stringBuilder.Append(text[i]);
                }
            }

            // Leftover text becomes a plain piece; an unclosed placeholder such as "${x" ends up
            // here with no MappingItem.
            if (stringBuilder.Length > 0)
            {
                Items.Add(new ExpressionSourceItem(stringBuilder.ToString()));
            }

            return this;
        }

        public ExpressionSource ReplaceByName(string name, MappingItem mappingItem)
        {
            foreach (ExpressionSourceItem item in Items)
            {
                if (item.MappingItem != null && item.MappingItem.Name == name)
                {
                    // Matched pieces take the new item as well as its Value, so later calls find
                    // them under its name; mappingItem must be non-null if any piece matches.
                    item.Text = mappingItem.Value;
                    item.MappingItem = mappingItem;
                }
            }

            return this;
        }

        public ExpressionSource RemoveByName(string name)
        {
            // Matches are collected first because removing from Items while enumerating it would
            // throw InvalidOperationException.
            ExpressionSourceItemCollection removedItems = new ExpressionSourceItemCollection();
            foreach (ExpressionSourceItem item in Items)
            {
                if (item.MappingItem != null && item.MappingItem.Name == name)
                {
                    removedItems.Add(item);
                }
            }

            foreach (ExpressionSourceItem item in removedItems)
            {
                Items.Remove(item);
            }

            return this;
        }

        public string Create()
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (ExpressionSourceItem item in Items)
            {
                stringBuilder.Append(item.Text);
            }

            return stringBuilder.ToString();
        }
    }
}
