/*
 * An activity that ends the workflow. It has no settings of its own, so cloning, validation and
 * loading do nothing, and it reports no use of expression objects or custom data type descriptors.
 * Its XML body is a single empty Stop element, and it adds no generated source code.
 */
using System.Xml;
using WebServiceDesigner.Activities;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    [ActivityVisualElement("StopActivity")]
    internal class StopActivityInfo : ActivityInfo
    {
        public StopActivityInfo() : base("Stop", "STOP WORKFLOW")
        {
        }

        protected override void CloneInternal(ActivityInfo activity)
        {
        }

        protected override void ValidateInternal(ValidationInfoCollection messages)
        {
        }

        protected override void ToXmlInternal(XmlTextWriter writer)
        {
            writer.WriteStartElement("Stop");

            writer.WriteEndElement();
        }

        protected override void UpdateFromXmlInternal(ActivityInfo activity, XmlNode node)
        {
        }

        public override bool IsExpressionObjectUsed(string value)
        {
            // Always false because the activity holds no values that could refer to an expression
            // object.
            return false;
        }

        public override bool IsCustomDataTypePropertyDescriptorUsed(string value)
        {
            return false;
        }

        public override void GenerateSourceCodes(SourceCode sourceCode)
        {
        }
    }
}
