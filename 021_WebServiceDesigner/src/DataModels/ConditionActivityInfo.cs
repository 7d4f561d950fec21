using System.Linq;
using System.Xml;
using WebServiceDesigner.Activities;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	/// <summary>
	/// Defines an activity, which checks for a condition (if...else...).
	/// </summary>
	[ActivityVisualElement("ConditionActivity")]
	internal class ConditionActivityInfo : ActivityInfo
	{
		/// <summary>
		/// The expression is a string that is parsed only at code generation, through
		/// ExpressionHelper.ParseValue.
		/// </summary>
		private string _expression;
		/// <summary>
		/// Only "Left" selects the left branch as the true path. Any other value, including
		/// "Right", makes the right branch the true path.
		/// </summary>
		private string _trueBranchID;
		private BranchInfoCollection _branches;

		/// <summary>
		/// Gets or sets the expression which should be checked by this instance.
		/// </summary>
		/// <value>
		/// The expression which should be checked by this instance.
		/// </value>
		public string Expression
		{
			get { return _expression; }
			set { this.SetProperty(value, ref _expression, "Expression"); }
		}

		/// <summary>
		/// Gets or set the ID of the <see cref="BranchInfo"/> instance which should be invoked, when the expression returns <c>true</c>.
		/// </summary>
		/// <value>
		/// The string ID of the <see cref="BranchInfo"/> instance which should be invoked, when the expression returns <c>true</c>.
		/// </value>
		public string TrueBranchID
		{
			get { return _trueBranchID; }
			set { this.SetProperty(value, ref _trueBranchID, "TrueBranchID"); }
		}

		/// <summary>
		/// Gets the left branch of this instance.
		/// </summary>
		/// <value>
		/// The left branch of this instance.
		/// </value>
		public BranchInfo BranchLeft
		{
			// Both branch getters depend on branches with the IDs "Left" and "Right". The
			// constructor creates them, and loading XML replaces them with whatever the
			// Branches/Branch nodes contain.
			get { return _branches["Left"]; }
		}

		/// <summary>
		/// Gets the right branch of this instance.
		/// </summary>
		/// <value>
		/// The right branch of this instance.
		/// </value>
		public BranchInfo BranchRight
		{
			get { return _branches["Right"]; }
		}

		/// <summary>
		/// Gets or sets the branches of this instance.
		/// </summary>
		/// <value>
		/// The branches of this instance.
		/// </value>
		public BranchInfoCollection Branches
		{
			get { return _branches; }
			set { this.SetProperty(value, ref _branches, "Branches", true); }
		}

		public override bool HasChanges
		{
			get
			{
				// The branches must be checked as well as this object, because edits inside a
				// branch do not set this object's own flag.
				return base.HasChanges ||
					   BranchLeft != null && BranchLeft.HasChanges ||
					   BranchRight != null && BranchRight.HasChanges;
			}
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ConditionActivityInfo"/> type.
		/// </summary>
		public ConditionActivityInfo()
			: base("Condition", "CHECK CONDITION")
		{
			// The left branch is the default true path. Both branches are added before
			// SetUnchanged, so a new condition starts out unchanged.
			this.TrueBranchID = "Left";
			this.Branches = new BranchInfoCollection();
			this.Branches.Add(new BranchInfo { ID = "Left" });
			this.Branches.Add(new BranchInfo { ID = "Right" });
			this.SetUnchanged();
		}

		/// <summary>
		/// Clears the <see cref="InfoObject.HasChanges" /> flag for this instance.
		/// </summary>
		public override void SetUnchanged()
		{
			this.Branches.SetUnchanged();
			this.HasChangesInternal = false;
		}

		/// <summary>
		/// Clone's the internal elements to the given data member instance.
		/// </summary>
		/// <param name="activity">The activity which should get the additional information.</param>
		protected override void CloneInternal(ActivityInfo activity)
		{
			(activity as ConditionActivityInfo).Expression = this.Expression;
			(activity as ConditionActivityInfo).TrueBranchID = this.TrueBranchID;
			(activity as ConditionActivityInfo).Branches = this.Branches.Clone() as BranchInfoCollection;
		}

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <param name="messages">A <see cref="ValidationInfoCollection"/> instance which collects all validation messages.</param>
		protected override void ValidateInternal(ValidationInfoCollection messages)
		{
			var operation = ObjectContext.Get<WebServiceOperationInfo>();

			if (this.Expression.IsNullOrWhiteSpace())
			{
				messages.AddError("Expression must be defined for condition for operation '{0}'.", operation.Name);
			}

			if (this.TrueBranchID.IsNullOrWhiteSpace())
			{
				messages.AddError("TrueBranchID must be defined for condition for operation '{0}'.", operation.Name);
			}

			if (this.Branches != null)
			{
				this.Branches.Validate(messages);
			}
		}

		/// <summary>
		/// Writes this instance as XML to the given <see cref="XmlTextWriter" />.
		/// </summary>
		/// <param name="writer">A <see cref="XmlTextWriter" /> which is used to write the XML output.</param>
		protected override void ToXmlInternal(XmlTextWriter writer)
		{
			writer.WriteStartElement("Condition");

			// The attribute name written here carries a trailing space, so the file holds
			// 'Expression ="..."'. XML allows space before '=', so the loader still reads it as
			// "Expression".
			writer.WriteAttributeString("Expression ", this.Expression);
			writer.WriteAttributeString("TrueBranchID", this.TrueBranchID);
			this.Branches.ToXml(writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Updates the given activity with information from the given XML node.
		/// </summary>
		/// <param name="activity">The <see cref="ActivityInfo" /> instance that should be updated with the infomation from the given XML node.</param>
		/// <param name="node">A <see cref="XmlNode" /> instance with the XML information.</param>
		protected override void UpdateFromXmlInternal(ActivityInfo activity, XmlNode node)
		{
			var conditionActivity = activity as ConditionActivityInfo;
			// A node without a Condition child makes conditionNode null, and the attribute reads
			// below throw.
			var conditionNode = node.SelectSingleNode("Condition");

			conditionActivity.Expression = conditionNode.GetXmlAttributeValue("Expression");
			conditionActivity.TrueBranchID = conditionNode.GetXmlAttributeValue("TrueBranchID");

			// The default Left and Right branches are removed before the saved ones are added.
			// Otherwise each load would duplicate them.
			conditionActivity.Branches.Clear();

			foreach (XmlNode branchNode in conditionNode.SelectNodes("Branches/Branch"))
			{
				conditionActivity.Branches.Add(BranchInfo.CreateFromXml(branchNode));
			}
		}

		/// <summary>
		/// Checks whether the given value is used within this <see cref="ActivityInfo" /> instance.
		/// </summary>
		/// <param name="value">A <see cref="string" /> value which is proved, whether it is used within this instance.</param>
		/// <returns>
		/// 	<c>true</c> if the given value is used within this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool IsExpressionObjectUsed(string value)
		{
			// The result is true when the object appears in the condition itself or in any
			// activity nested in either branch, searched recursively.
			if (ExpressionHelper.IsExpressionObjectUsed(this.Expression, value))
			{
				return true;
			}

			foreach (BranchInfo branch in this.Branches)
			{
				foreach (ActivityInfo activity in branch.Activities)
				{
					if (activity.IsExpressionObjectUsed(value))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Check whether a custom data type is used within this mapping.
		/// </summary>
		/// <param name="value">The custom data type which should be checked.</param>
		/// <returns>
		/// 	<c>true</c>, when the given custom data type is used; otherwise <c>false</c>.
		/// </returns>
		public override bool IsCustomDataTypePropertyDescriptorUsed(string value)
		{
			foreach (BranchInfo branch in this.Branches)
			{
				foreach (ActivityInfo activity in branch.Activities)
				{
					if (activity.IsCustomDataTypePropertyDescriptorUsed(value))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Generates source code for this instance.
		/// </summary>
		/// <param name="sourceCode">An <see cref="SourceCode" /> instance which is used to generate the source code.</param>
		public override void GenerateSourceCodes(SourceCode sourceCode)
		{
			// This registers this condition as the current context object, so that helpers called
			// during generation can read it.
			ObjectContext.Set(this);

			var mappings = MappingItemHelper.GetItemCollectionForParametersAndVariables();
			var expression = ExpressionHelper.ParseValue(this.Expression, mappings);

			using (sourceCode.AppendLineWithIndent("if({0})", expression).AppendBracketOpen(true))
			{
				// Only activated activities produce code. A branch with no active activities
				// produces an empty block.
				foreach (ActivityInfo activity in (this.TrueBranchID == "Left" ? this.BranchLeft.Activities : this.BranchRight.Activities).Where((a) => a.IsActivated))
				{
					activity.GenerateSourceCodes(sourceCode);
					sourceCode.AppendLine(false);
				}
			}
			// An else block is always emitted, even when it is empty.
			using (sourceCode.AppendLineWithIndent("else").AppendBracketOpen(true))
			{
				foreach (ActivityInfo activity in (this.TrueBranchID == "Left" ? this.BranchRight.Activities : this.BranchLeft.Activities).Where((a) => a.IsActivated))
				{
					activity.GenerateSourceCodes(sourceCode);
					sourceCode.AppendLine(false);
				}
			}
		}
	}
}
