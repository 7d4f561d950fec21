/*
 * Models an activity that holds free-form C# text. The text is stored as the content of a "Code"
 * XML element, scanned for referenced parameters and variables, and emitted line by line after
 * expression placeholders are resolved. Trailing blank lines are dropped before the lines are
 * emitted.
 */
using System.Collections.Generic;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    [Activities.ActivityVisualElement("CodeActivity")]
    class CodeActivityInfo : ActivityInfo
    {
        private string _text;

        public string Text
        {
            get { return _text; }
            set { SetProperty(value, ref _text, "Text"); }
        }


        public CodeActivityInfo()
            : base("Code", "CUSTOM CODE")
        {
            SetUnchanged();
        }


        protected override void CloneInternal(ActivityInfo activity)
        {
            (activity as CodeActivityInfo).Text = Text;
        }

        protected override void ValidateInternal(ValidationInfoCollection messages)
        {
            var operation = ObjectContext.Get<WebServiceOperationInfo>();
            // Custom code is required; whitespace-only text fails validation.
            if (Text.IsNullOrWhiteSpace()) { messages.AddError("Custom code must be defined for operation '{0}'.", operation.Name); }
        }

        protected override void ToXmlInternal(XmlTextWriter writer)
        {
            writer.WriteStartElement("Code");
            // The text is written as element content, which XmlTextWriter escapes, and InnerText
            // reads it back unescaped.
            writer.WriteValue(Text);
            writer.WriteEndElement();
        }

        protected override void UpdateFromXmlInternal(ActivityInfo activity, XmlNode node)
        {
            var codeActivity = activity as CodeActivityInfo;
            var codeNode = node.SelectSingleNode("Code");
            codeActivity.Text = codeNode.InnerText;
        }

        public override bool IsExpressionObjectUsed(string value)
        {
            // Null text is treated as empty, so an activity with no code references nothing.
            foreach (string itemName in ExpressionHelper.ParseExpressionObjects(Text ?? string.Empty))
            {
                if (itemName == value) { return true; }
            }
            return false;
        }

        public override bool IsCustomDataTypePropertyDescriptorUsed(string value)
        {
            return false;
        }

        public override void GenerateSourceCodes(SourceCode sourceCode)
        {
            ObjectContext.Set(this);
            var itemCollection = MappingItemHelper.GetItemCollectionForParametersAndVariables();

            if (!Text.IsNullOrWhiteSpace())
            {
                // Resolves placeholders first and then splits on newlines; any carriage returns
                // are removed from each line below.
                var codes = ExpressionHelper.ParseValue(Text, itemCollection).Split("\n".ToCharArray());
                var appendCodes = new List<string>();
                var inserted = false;
                // Walking backwards drops trailing blank lines but keeps blank lines between code
                // lines. For "a\r\n\r\nb\r\n\r\n" the parts are "a\r", "\r", "b\r", "\r" and "",
                // and appendCodes ends up as "a", "" and "b".
                for (int i = codes.Length - 1; i >= 0; i--)
                {
                    string appendCode = codes[i].Replace("\r", string.Empty);
                    if (!appendCode.IsNullOrWhiteSpace())
                    {
                        inserted = true;
                        appendCodes.Insert(0, appendCode);
                    }
                    else if (inserted)
                    {
                        // Whitespace-only lines are kept as empty strings once code has been seen
                        // below them, which also keeps leading blank lines.
                        appendCodes.Insert(0, string.Empty);
                    }
                }

                foreach (string code in appendCodes)
                {
                    sourceCode.AppendLineWithIndent(code);
                }
                sourceCode.AppendLine().RemoveEmptyLinesAtEnd(1);
            }
        }
    }
}
