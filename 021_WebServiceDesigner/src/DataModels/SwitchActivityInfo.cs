/*
 * Models a switch activity that compares one variable against case expressions and runs the
 * activities of the branch linked to each case. Cases and branches are separate collections paired
 * by matching ID strings. ToXmlInternal renumbers both sides 1..n in case order before writing, so
 * the pairs stay linked in the saved XML. Usage checks and code generation follow the same pairing
 * and recurse into each branch's child activities.
 */
using System;
using System.Linq;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    [Activities.ActivityVisualElement("SwitchActivity")]
    class SwitchActivityInfo : ActivityInfo
    {
        private string _variable;
        /// <summary>
        /// Branches hold the child activities; each branch is found by the ID of its switch case.
        /// </summary>
        private BranchInfoCollection _branches;
        /// <summary>
        /// Cases in evaluation order; each ID names the branch that runs when its expression
        /// matches.
        /// </summary>
        private SwitchCaseInfoCollection _switchCases;

        public string Variable
        {
            get { return _variable; }
            set { SetProperty(value, ref _variable, "Variable"); }
        }

        public BranchInfoCollection Branches
        {
            get { return _branches; }
            set { SetProperty(value, ref _branches, "Branches", true); }
        }

        public SwitchCaseInfoCollection SwitchCases
        {
            get { return _switchCases; }
            set { SetProperty(value, ref _switchCases, "SwitchCases", true); }
        }


        public override bool HasChanges
        {
            get
            {
                // Includes edits inside either nested collection, not only this activity's own
                // properties.
                return base.HasChanges || (Branches != null && Branches.HasChanges) || (SwitchCases != null && SwitchCases.HasChanges);
            }
        }


        public SwitchActivityInfo()
            : base("Switch", "SWITCH CASES")
        {
            Branches = new BranchInfoCollection();
            SwitchCases = new SwitchCaseInfoCollection();
            // Both collections are created before SetUnchanged because the override below resets
            // them too.
            SetUnchanged();
        }


        public override void SetUnchanged()
        {
            // Resets the nested collections first and then this activity's own flag.
            Branches.SetUnchanged();
            SwitchCases.SetUnchanged();
            HasChangesInternal = false;
        }

        protected override void CloneInternal(ActivityInfo activity)
        {
            (activity as SwitchActivityInfo).Variable = Variable;
            (activity as SwitchActivityInfo).Branches = Branches.Clone() as BranchInfoCollection;
            (activity as SwitchActivityInfo).SwitchCases = SwitchCases.Clone() as SwitchCaseInfoCollection;
        }

        protected override void ValidateInternal(ValidationInfoCollection messages)
        {
            var operation = ObjectContext.Get<WebServiceOperationInfo>();
            if (Variable.IsNullOrWhiteSpace()) { messages.AddError("Variable must be defined for switch for operation '{0}'.", operation.Name); }
            // A switch needs at least two branches and exactly one case per branch.
            if (Branches.Count < 2) { messages.AddError("At least two branches must be defined for operation '{0}'.", operation.Name); }
            if (Branches.Count != SwitchCases.Count) { messages.AddError("Branches and SwitchCases must be of same size for operation '{0}'.", operation.Name); }
            if (Branches != null) Branches.Validate(messages);
            if (SwitchCases != null) SwitchCases.Validate(messages);
        }
        
        protected override void ToXmlInternal(XmlTextWriter writer)
        {
            writer.WriteStartElement("Switch");
            writer.WriteAttributeString("Variable ", Variable);

            int id = 1;
            // Pairs are taken before any ID changes, because Branches[c.ID] looks branches up by
            // the old ID. For cases "7" and "3" with branches "3" and "7", each pair becomes "1"
            // and then "2".
            var pairs = SwitchCases.Select(c => new { Case = c, Branch = Branches[c.ID] }).ToList();
            foreach (var pair in pairs)
            {
                string newId = (id++).ToString();
                pair.Case.ID = newId;
                // A case whose ID matches no branch is still renumbered on its own.
                if (pair.Branch != null) pair.Branch.ID = newId;
            }
            Branches.ToXml(writer);
            // SwitchCases.ToXml also numbers items 1..n in list order, which matches the IDs just
            // assigned.
            SwitchCases.ToXml(writer);
            
            writer.WriteEndElement();
        }

        protected override void UpdateFromXmlInternal(ActivityInfo activity, XmlNode node)
        {
            var switchActivity = activity as SwitchActivityInfo;
            var switchNode = node.SelectSingleNode("Switch");
            switchActivity.Variable = XmlHelper.GetXmlAttributeValue(switchNode, "Variable");

            // Both collections are cleared before loading, so reading replaces any existing
            // content.
            switchActivity.Branches.Clear();
            foreach (XmlNode branchNode in switchNode.SelectNodes("Branches/Branch"))
            {
                switchActivity.Branches.Add(BranchInfo.CreateFromXml(branchNode));
            }

            switchActivity.SwitchCases.Clear();
            foreach (XmlNode switchCaseNode in switchNode.SelectNodes("SwitchCases/SwitchCase"))
            {
                switchActivity.SwitchCases.Add(SwitchCaseInfo.CreateFromXml(switchCaseNode));
            }
        }

        public override bool IsExpressionObjectUsed(string value)
        {
            // Checks the switch variable by name, then each case expression, and then recurses
            // into every child activity of every branch, whether activated or not.
            var expressionObject = MappingItemHelper.GetItemCollectionForParametersAndVariables().GetByValue(value);
            var name = expressionObject == null ? string.Empty : expressionObject.Name;
            if (Variable == name) return true;

            foreach (SwitchCaseInfo switchCase in SwitchCases)
            {
                if (ExpressionHelper.IsExpressionObjectUsed(switchCase.Expression, value)) return true;
            }
            foreach (BranchInfo branch in Branches)
            {
                foreach (ActivityInfo activity in branch.Activities)
                {
                    if (activity.IsExpressionObjectUsed(value)) return true;
                }
            }
            return false;
        }

        public override bool IsCustomDataTypePropertyDescriptorUsed(string value)
        {
            // Only child activities are searched, because the switch has no data type properties
            // of its own.
            foreach (BranchInfo branch in Branches)
            {
                foreach (ActivityInfo activity in branch.Activities)
                {
                    if (activity.IsCustomDataTypePropertyDescriptorUsed(value)) return true;
                }
            }
            return false;
        }

        public override void GenerateSourceCodes(SourceCode sourceCode)
        {
            ObjectContext.Set(this);
            var itemCollection = MappingItemHelper.GetItemCollectionForParametersAndVariables();
            // The first case emits "if" and later cases emit "else if". For Variable "status" and
            // cases parsed as 1 and 2, this gives "if(status == 1) {...}" followed by "else
            // if(status == 2) {...}", and no cases produce no output.
            bool first = true;

            foreach (SwitchCaseInfo switchCase in SwitchCases)
            {
                string right = ExpressionHelper.ParseValue(switchCase.Expression, itemCollection);
                string prefix = "else if";
                if (first) { prefix = "if"; first = false; }

                using (sourceCode.AppendLineWithIndent("{0}({1} == {2})", prefix, Variable, right).AppendBracketOpen())
                {
                    // A case with no matching branch still emits its condition with an empty body.
                    var branch = Branches[switchCase.ID];
                    if (branch != null)
                    {
                        // Only activated child activities are emitted, each followed by a blank
                        // line.
                        foreach (ActivityInfo activity in branch.Activities.Where(a => a.IsActivated))
                        {
                            activity.GenerateSourceCodes(sourceCode);
                            sourceCode.AppendLine();
                        }
                    }
                }
            }
        }
    }
}
