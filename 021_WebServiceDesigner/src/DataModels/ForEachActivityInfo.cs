/*
 * Models a loop activity that walks the collection named by Collection and copies each element
 * into the variable named by ItemVariable before running the activities of its "BranchLoop"
 * branch. It tracks changes across itself and that branch, validates both names, and round-trips
 * through a "ForEach" XML element with nested branches. It also reports whether an expression
 * object or a custom data type property descriptor is used anywhere inside it. Code generation
 * emits a C# foreach over a snapshot of the collection, followed by the activated child
 * activities.
 */
using System.Linq;
using System.Xml;
using WebServiceDesigner.Activities;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	[ActivityVisualElement("ForEachActivity")]
	internal class ForEachActivityInfo: ActivityInfo
	{
		#region Fields
		private string _collection;
		private string _itemVariable;
		private BranchInfoCollection _branches;
		#endregion

		#region Properties
		public string Collection
		{
			get { return _collection; }
			set { SetProperty(value, ref _collection, "Collection"); }
		}
		public string ItemVariable
		{
			get { return _itemVariable; }
			set { SetProperty(value, ref _itemVariable, "ItemVariable"); }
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
		public ForEachActivityInfo(): base("ForEach", "FOR EACH")
		{
			this.Branches = new BranchInfoCollection();
			this.Branches.Add(new BranchInfo() { ID = "BranchLoop" });
			// Reset last so the branch created here does not count as a user change.
			this.SetUnchanged();
		}
		#endregion

		#region Methods
		public override void SetUnchanged()
		{
			this.Branches.SetUnchanged();
			this.HasChangesInternal = false;
		}
		protected override void CloneInternal(ActivityInfo activity)
		{
			(activity as ForEachActivityInfo).Collection = this.Collection;
			(activity as ForEachActivityInfo).ItemVariable = this.ItemVariable;
			(activity as ForEachActivityInfo).Branches = this.Branches.Clone() as BranchInfoCollection;
		}

		protected override void ValidateInternal(ValidationInfoCollection messages)
		{
			var operation = ObjectContext.Get<WebServiceOperationInfo>();

			// Both names are required separately, so leaving both blank yields two errors.
			if (string.IsNullOrWhiteSpace(this.Collection))
				messages.AddError("Collection must be defined for ForEach for operation '{0}'.", operation.Name);
			if (string.IsNullOrWhiteSpace(this.ItemVariable))
				messages.AddError("ItemVariable must be defined for ForEach for operation '{0}'.", operation.Name);
			if (this.Branches != null)
				this.Branches.Validate(messages);
		}
		protected override void ToXmlInternal(XmlTextWriter writer)
		{
			writer.WriteStartElement("ForEach");
			writer.WriteAttributeString("Collection ", this.Collection);
			writer.WriteAttributeString("ItemVariable", this.ItemVariable);
			this.Branches.ToXml(writer);
			writer.WriteEndElement();
		}
		protected override void UpdateFromXmlInternal(ActivityInfo activity, XmlNode node)
		{
			var forEachActivity = activity as ForEachActivityInfo;
			var forEachNode = node.SelectSingleNode("ForEach");

			forEachActivity.Collection = forEachNode.GetXmlAttributeValue("Collection");
			forEachActivity.ItemVariable = forEachNode.GetXmlAttributeValue("ItemVariable");
			// Branches are replaced, not merged: the collection is emptied before the XML's Branch
			// elements are added.
			forEachActivity.Branches.Clear();
			foreach (XmlNode branchNode in forEachNode.SelectNodes("Branches/Branch"))
				forEachActivity.Branches.Add(BranchInfo.CreateFromXml(branchNode));
		}

		public override bool IsExpressionObjectUsed(string value)
		{
			// Collection and ItemVariable hold plain names rather than expressions, so the value
			// is first resolved to a parameter or variable and then compared by name. When nothing
			// matches, the compared name is empty.
			var mapping = MappingItemHelper.GetItemCollectionForParametersAndVariables().GetByValue(value);
			var mappingName = (mapping == null ? string.Empty : mapping.Name);
			if ((this.Collection == mappingName) || (this.ItemVariable == mappingName))
				return true;
			foreach (var branch in this.Branches)
				foreach (var activity in branch.Activities)
					if (activity.IsExpressionObjectUsed(value))
						return true;
			return false;
		}
		public override bool IsCustomDataTypePropertyDescriptorUsed(string value)
		{
			foreach (var branch in this.Branches)
				foreach (var activity in branch.Activities)
					if (activity.IsCustomDataTypePropertyDescriptorUsed(value))
						return true;
			return false;
		}
		public override void GenerateSourceCodes(SourceCode sourceCode)
		{
			ObjectContext.Set(this);
			// A fresh name per loop keeps nested or sibling loops from clashing; if GetUniqueName
			// returned fe1, the loop variable would be fe1_Item.
			var item = "{0}_Item".ReplaceWith(ObjectContext.Get<UniqueNameCollection>().GetUniqueName("fe"));
			// Iterating ToArray() walks a copy, so child activities that modify the collection do
			// not break the running enumeration.
			using (sourceCode.AppendLineWithIndent("foreach(var {0} in {1}.ToArray())", item, this.Collection).AppendBracketOpen())
			{
				// The element is assigned to ItemVariable, an existing variable, so the children
				// refer to it by that name rather than by the generated one.
				sourceCode.AppendLineWithIndent("{0} = {1};", this.ItemVariable, item);
				sourceCode.AppendLine();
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
