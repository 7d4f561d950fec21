/*
 * Models a loop activity whose body is the single branch with ID "BranchLoop" and whose condition
 * is an expression string. The activity keeps its own change flag next to the branch collection's
 * flags, validates both, and round-trips through a "DoWhile" XML element that nests the branches.
 * Usage queries and code generation descend into the activities held by the branches. Generation
 * turns the condition into a C# while header through ExpressionHelper.
 */
using System.Linq;
using System.Xml;
using WebServiceDesigner.Activities;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	[ActivityVisualElement("DoWhileActivity")]
	internal class DoWhileActivityInfo: ActivityInfo
	{
		#region Fields
		private string _expression;
		private BranchInfoCollection _branches;
		#endregion

		#region Properties
		public string Expression
		{
			get { return _expression; }
			set { SetProperty(value, ref _expression, "Expression"); }
		}
		public BranchInfo BranchLoop
		{
			get { return _branches["BranchLoop"]; }
		}
		public BranchInfoCollection Branches
		{
			get { return _branches; }
			set { SetProperty(value, ref _branches, "Branches", true); }
		}

		public override bool HasChanges
		{
			// Edits inside the loop body count as changes of this activity; a null BranchLoop
			// counts as unchanged.
			get { return (base.HasChanges || ((this.BranchLoop != null) && this.BranchLoop.HasChanges)); }
		}
		#endregion

		#region Constructors
		public DoWhileActivityInfo(): base("DoWhile", "DO WHILE")
		{
			this.Branches = new BranchInfoCollection();
			this.Branches.Add(new BranchInfo() { ID = "BranchLoop" });
			// Reset last so the branch added here is not reported as a user change.
			this.SetUnchanged();
		}
		#endregion

		#region Methods
		public override void SetUnchanged()
		{
			// Branches are reset before the own flag so that HasChanges, which reads both, reports
			// false afterwards.
			this.Branches.SetUnchanged();
			this.HasChangesInternal = false;
		}
		protected override void CloneInternal(ActivityInfo activity)
		{
			(activity as DoWhileActivityInfo).Expression = this.Expression;
			(activity as DoWhileActivityInfo).Branches = this.Branches.Clone() as BranchInfoCollection;
		}

		protected override void ValidateInternal(ValidationInfoCollection messages)
		{
			var operation = ObjectContext.Get<WebServiceOperationInfo>();

			// A blank or whitespace-only condition is an error; the operation name only labels the
			// message.
			if (string.IsNullOrWhiteSpace(this.Expression))
				messages.AddError("Expression must be defined for DoWhile for operation '{0}'.", operation.Name);
			if (this.Branches != null)
				this.Branches.Validate(messages);
		}
		protected override void ToXmlInternal(XmlTextWriter writer)
		{
			writer.WriteStartElement("DoWhile");
			writer.WriteAttributeString("Expression ", this.Expression);
			this.Branches.ToXml(writer);
			writer.WriteEndElement();
		}
		protected override void UpdateFromXmlInternal(ActivityInfo activity, XmlNode node)
		{
			var doWhileActivity = activity as DoWhileActivityInfo;
			var doWhileNode = node.SelectSingleNode("DoWhile");

			doWhileActivity.Expression = doWhileNode.GetXmlAttributeValue("Expression");
			// Existing branches are cleared before loading so that the XML replaces them rather
			// than adding to them. This clears doWhileActivity's branches before it fills them.
			doWhileActivity.Branches.Clear();
			// Only Branch elements under Branches are read, and each becomes a new BranchInfo.
			foreach (XmlNode branchNode in doWhileNode.SelectNodes("Branches/Branch"))
				doWhileActivity.Branches.Add(BranchInfo.CreateFromXml(branchNode));
		}

		public override bool IsExpressionObjectUsed(string value)
		{
			// The condition is checked before the children, and the first child that uses the
			// value ends the search with true.
			if (ExpressionHelper.IsExpressionObjectUsed(this.Expression, value))
				return true;
			foreach (var branch in this.Branches)
				foreach (var activity in branch.Activities)
					if (activity.IsExpressionObjectUsed(value))
						return true;
			return false;
		}
		public override bool IsCustomDataTypePropertyDescriptorUsed(string value)
		{
			// Unlike IsExpressionObjectUsed, only the child activities are searched here; the
			// condition string is not.
			foreach (var branch in this.Branches)
				foreach (var activity in branch.Activities)
					if (activity.IsCustomDataTypePropertyDescriptorUsed(value))
						return true;
			return false;
		}
		public override void GenerateSourceCodes(SourceCode sourceCode)
		{
			// Publishes this activity in ObjectContext before the condition and the children are
			// processed.
			ObjectContext.Set(this);
			var contextExpressionObjects = MappingItemHelper.GetItemCollectionForParametersAndVariables();
			var expression = ExpressionHelper.ParseValue(this.Expression, contextExpressionObjects);
			using (sourceCode.AppendLineWithIndent("while({0})", expression).AppendBracketOpen())
			{
				// Deactivated children are left out of the generated body, and each emitted child
				// is followed by an empty line.
				var childActivities = this.BranchLoop.Activities.Where(a => a.IsActivated);
				foreach (var childActivity in childActivities)
				{
					childActivity.GenerateSourceCodes(sourceCode);
					sourceCode.AppendLine();
				}
			}
		}
		#endregion
	}
}
