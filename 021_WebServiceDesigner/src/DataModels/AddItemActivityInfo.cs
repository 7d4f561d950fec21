/*
 * Models an activity that adds a value held in one variable to a collection held in another, for
 * the visual designer. It keeps two names, checks that both are set, round-trips them through an
 * "AddItem" XML element and emits a guarded C# Add statement. Both names are used as written, as
 * identifiers in the generated code.
 */
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    /// <summary>
    /// Attaches the "AddItemActivity" visual element to this model.
    /// </summary>
    [Activities.ActivityVisualElement("AddItemActivity")]
    class AddItemActivityInfo : ActivityInfo
    {
        private string _collection;
        private string _itemVariable;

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


        public AddItemActivityInfo()
            : base("AddItem", "ADD ITEM")
        {
            // Marks the new instance unchanged so that a fresh activity reports no edits.
            SetUnchanged();
        }


        protected override void CloneInternal(ActivityInfo activity)
        {
            (activity as AddItemActivityInfo).Collection = Collection;
            (activity as AddItemActivityInfo).ItemVariable = ItemVariable;
        }

        protected override void ValidateInternal(ValidationInfoCollection messages)
        {
            var operation = ObjectContext.Get<WebServiceOperationInfo>();
            // Needs the current WebServiceOperationInfo in ObjectContext, whose name goes into
            // each error message.
            if (Collection.IsNullOrWhiteSpace()) { messages.AddError("Collection must be defined for operation '{0}'.", operation.Name); }
            if (ItemVariable.IsNullOrWhiteSpace()) { messages.AddError("ItemVariable must be defined for operation '{0}'.", operation.Name); }
        }

        protected override void ToXmlInternal(XmlTextWriter writer)
        {
            writer.WriteStartElement("AddItem");
            writer.WriteAttributeString("Collection ", Collection);
            writer.WriteAttributeString("ItemVariable", ItemVariable);
            writer.WriteEndElement();
        }

        protected override void UpdateFromXmlInternal(ActivityInfo activity, XmlNode node)
        {
            var addItemActivity = activity as AddItemActivityInfo;
            // The two names are read from the "AddItem" child element that ToXmlInternal writes.
            var addItemNode = node.SelectSingleNode("AddItem");
            addItemActivity.Collection = XmlHelper.GetXmlAttributeValue(addItemNode, "Collection");
            addItemActivity.ItemVariable = XmlHelper.GetXmlAttributeValue(addItemNode, "ItemVariable");
        }

        public override bool IsExpressionObjectUsed(string value)
        {
            // Looks up value among parameters and variables and compares that item's name with
            // both fields; if nothing matches, name is empty and only an empty Collection or
            // ItemVariable would count as a use.
            var expressionObject = MappingItemHelper.GetItemCollectionForParametersAndVariables().GetByValue(value);
            var name = expressionObject == null ? string.Empty : expressionObject.Name;
            return Collection == name || ItemVariable == name;
        }

        public override bool IsCustomDataTypePropertyDescriptorUsed(string value)
        {
            return false;
        }

        public override void GenerateSourceCodes(SourceCode sourceCode)
        {
            // Registers this activity in ObjectContext before emitting code, as the other
            // activities here also do.
            ObjectContext.Set(this);
            // For Collection "orders" and ItemVariable "order" this emits "if(orders != null &&
            // order != null && !orders.Contains(order))" and then a tab-indented
            // "orders.Add(order);", so duplicates and nulls are never added.
            sourceCode.AppendLineWithIndent("if({0} != null && {1} != null && !{0}.Contains({1}))", Collection, ItemVariable);
            sourceCode.AppendLineWithIndent("\t{0}.Add({1});", Collection, ItemVariable);
        }
    }
}
