/*
 * Holds one branch of an operation's workflow: an ID, a label and an ordered collection of
 * activities. Change tracking combines the branch's own flag with the flags of its activities.
 * CreateFromXml reads a Branch element, ToXml writes the same shape back, Clone makes a deep copy,
 * and Validate reports a missing ID before handing on to the activities. Both construction and
 * loading end in SetUnchanged, so a new or freshly read branch starts out unchanged.
 */
using System.Diagnostics;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    [DebuggerDisplay("ID = {ID}, Label = {Label}, Activities.Count = {Activities.Count}")]
    internal class BranchInfo : InfoObject
    {
        string _id;
        string _label;
        ActivityInfoCollection _activities;

        public string ID
        {
            get { return _id; }
            set { SetProperty(value, ref _id, nameof(ID)); }
        }

        public string Label
        {
            get { return _label; }
            set { SetProperty(value, ref _label, nameof(Label)); }
        }

        public ActivityInfoCollection Activities
        {
            get { return _activities; }
            set { SetProperty(value, ref _activities, nameof(Activities), true); }
        }

        public override bool HasChanges
        {
            // A branch counts as changed when its own flag is set or its activity collection
            // reports changes, so editing an activity marks the branch changed without touching
            // its own properties.
            get { return base.HasChanges || (Activities != null && Activities.HasChanges); }
        }

        public BranchInfo() : base()
        {
            // The collection must exist before SetUnchanged runs, because SetUnchanged calls
            // Activities.SetUnchanged.
            Activities = new ActivityInfoCollection();

            SetUnchanged();
        }

        public override void SetUnchanged()
        {
            Activities.SetUnchanged();

            HasChangesInternal = false;
        }

        public override object Clone()
        {
            // HasChangesInternal is assigned last in the initializer. The copy therefore takes the
            // source's flag rather than the state the preceding property setters left. Activities
            // are cloned, not shared.
            return new BranchInfo() { ID = this.ID, Label = this.Label, Activities = this.Activities.Clone() as ActivityInfoCollection, HasChangesInternal = HasChangesInternal };
        }

        public void Validate(ValidationInfoCollection messages)
        {
            // The current operation is used only for its name in error messages, and that name is
            // read only when an error is added.
            WebServiceOperationInfo operation = ObjectContext.Get<WebServiceOperationInfo>();
            
            if (ID.IsNullOrWhiteSpace())
            {
                messages.AddError("Branch ID must be defined for branch for operation '{0}'.", operation.Name);
            }

            if (Activities != null)
            {
                Activities.Validate(messages);
            }
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("Branch");

            writer.WriteAttributeString("ID", this.ID);
            writer.WriteAttributeString("Label", this.Label);

            Activities.ToXml(writer);

            writer.WriteEndElement();
        }

        public static BranchInfo CreateFromXml(XmlNode node)
        {
            BranchInfo item = new BranchInfo();

            item.ID = XmlHelper.GetXmlAttributeValue(node, "ID");
            // Label falls back to an empty string when the attribute is absent, while ID is read
            // without a fallback.
            item.Label = XmlHelper.GetXmlAttributeValue(node, "Label", string.Empty);

            foreach (XmlNode activityNode in node.SelectNodes("Activities/Activity"))
            {
                item.Activities.Add(ActivityInfo.CreateFromXml(activityNode) as ActivityInfo);
            }

            item.SetUnchanged();

            return item;
        }
    }
}
