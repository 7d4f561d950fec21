/*
 * Models an assignment activity: a target variable receives either one whole expression or a set
 * of per-property expressions. The single Expression and the TargetProperties collection are
 * alternatives, and each method picks one of them, whether it validates, serializes, reads back,
 * checks usage or emits C#. It reads three XML layouts: child TargetProperty nodes, a legacy
 * TargetProperty/Expression attribute pair and a plain Expression attribute. Edits inside the
 * nested collection count as changes to the activity.
 */
using System.Linq;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    [Activities.ActivityVisualElement("AssignmentActivity")]
    class AssignmentActivityInfo : ActivityInfo
    {
        private string _target;
        private string _expression;
        /// <summary>
        /// Per-property assignments; the constructor sets this to an empty collection, so the code
        /// below can read Count directly.
        /// </summary>
        private AssignmentTargetPropertyInfoCollection _targetProperties;

        public string Target
        {
            get { return _target; }
            set { SetProperty(value, ref _target, "Target"); }
        }

        public string Expression
        {
            get { return _expression; }
            set { SetProperty(value, ref _expression, "Expression"); }
        }

        public AssignmentTargetPropertyInfoCollection TargetProperties
        {
            get { return _targetProperties; }
            set { SetProperty(value, ref _targetProperties, "TargetProperties", true); }
        }


        /// <summary>
        /// Also reports edits inside TargetProperties, which the activity's own change flag does
        /// not track.
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                return base.HasChanges || (TargetProperties != null && TargetProperties.HasChanges);
            }
        }


        public AssignmentActivityInfo()
            : base("Assignment", "ASSIGN VALUE")
        {
            // The collection is created before SetUnchanged so that the new activity starts with
            // no recorded changes.
            TargetProperties = new AssignmentTargetPropertyInfoCollection();
            SetUnchanged();
        }


        protected override void CloneInternal(ActivityInfo activity)
        {
            (activity as AssignmentActivityInfo).Target = Target;
            (activity as AssignmentActivityInfo).Expression = Expression;
            (activity as AssignmentActivityInfo).TargetProperties = TargetProperties.Clone() as AssignmentTargetPropertyInfoCollection;
        }

        protected override void ValidateInternal(ValidationInfoCollection messages)
        {
            var operation = ObjectContext.Get<WebServiceOperationInfo>();
            if (Target.IsNullOrWhiteSpace()) { messages.AddError("Target must be defined for operation '{0}'.", operation.Name); }
            // Expression is required only when there are no target properties, because either one
            // is enough to produce an assignment.
            if (TargetProperties.Count == 0 && Expression.IsNullOrWhiteSpace()) { messages.AddError("Expression must be defined for operation '{0}'.", operation.Name); }
        }

        protected override void ToXmlInternal(XmlTextWriter writer)
        {
            writer.WriteStartElement("Assignment");
            writer.WriteAttributeString("Target", Target);

            // Writes the single expression when there are no target properties, and a nested
            // TargetProperties element otherwise.
            if (TargetProperties == null || TargetProperties.Count == 0)
            {
                writer.WriteAttributeString("Expression ", Expression);
            }
            else
            {
                TargetProperties.ToXml(writer);
            }
            writer.WriteEndElement();
        }

        protected override void UpdateFromXmlInternal(ActivityInfo activity, XmlNode node)
        {
            var assignmentActivity = activity as AssignmentActivityInfo;
            var assignmentNode = node.SelectSingleNode("Assignment");
            assignmentActivity.Target = XmlHelper.GetXmlAttributeValue(assignmentNode, "Target");

            // new style, now with multiple properties, supported
            foreach (XmlNode propertyTargetNode in assignmentNode.SelectNodes("TargetProperties/TargetProperty"))
            {
                // Child TargetProperty nodes are appended to whatever TargetProperties already
                // holds.
                assignmentActivity.TargetProperties.Add(AssignmentTargetPropertyInfo.CreateFromXml(propertyTargetNode));
            }

            // real old style, where property name is stored in TargetProperty attribute
            var oldTargetProperty = XmlHelper.GetXmlAttributeValue(assignmentNode, "TargetProperty", null);
            var oldExpression = XmlHelper.GetXmlAttributeValue(assignmentNode, "Expression", null);

            // Legacy layout: when both attributes exist, they become the one target property,
            // replacing any child items. Otherwise the Expression attribute, or null, becomes the
            // whole-value Expression.
            if (oldTargetProperty != null && oldExpression != null)
            {
                assignmentActivity.TargetProperties.Clear();
                assignmentActivity.TargetProperties.Add(new AssignmentTargetPropertyInfo() { Name = oldTargetProperty, Expression = oldExpression });
            }
            else
            {
                // new style, "simple" case - only one property assignment, no second ToXml-chile node
                assignmentActivity.Expression = oldExpression;
            }
        }

        /// <summary>
        /// Counts as used when value names the Target, or when the parsed expression text refers to
        /// it.
        /// </summary>
        public override bool IsExpressionObjectUsed(string value)
        {
            var expressionObject = MappingItemHelper.GetItemCollectionForParametersAndVariables().GetByValue(value);
            if (expressionObject != null && expressionObject.Name == Target) return true;

            // A non-blank Expression takes priority, and then the property expressions are not
            // searched, which matches how GenerateSourceCodes chooses its branch.
            if (!Expression.IsNullOrWhiteSpace())
                return ExpressionHelper.IsExpressionObjectUsed(Expression, value);
            else if (TargetProperties != null && TargetProperties.Count > 0)
            {
                return TargetProperties.Where(i => !i.Expression.IsNullOrWhiteSpace()).Any(i => ExpressionHelper.IsExpressionObjectUsed(i.Expression, value));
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

            // With Target "total" the whole-value form emits "total = <parsed expression>;".
            if (!Expression.IsNullOrWhiteSpace())
            {
                string right = ExpressionHelper.ParseValue(Expression, itemCollection);
                sourceCode.AppendLineWithIndent("{0} = {1};", Target, right);
            }

            else if (TargetProperties != null && TargetProperties.Count > 0)
            {
                // Per-property form: it emits a null check on Target and, within the using scope
                // of the bracket opened here, "customer.City = <value>;" for each property with a
                // non-blank expression, taking Target "customer" as an example.
                using (sourceCode.AppendLineWithIndent("if({0} != null)", Target).AppendBracketOpen())
                {
                    foreach (var propertyTarget in TargetProperties.Where(i => !i.Expression.IsNullOrWhiteSpace()))
                    {
                        string val = ExpressionHelper.ParseValue(propertyTarget.Expression, itemCollection);
                        sourceCode.AppendLineWithIndent("{0}.{1} = {2};", Target, propertyTarget.Name, val);
                    }
                }
            }
        }
    }
}
