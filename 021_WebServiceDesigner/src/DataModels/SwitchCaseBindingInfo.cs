/*
 * Binds a switch case ID to a display label and an expression; the ID is set by the constructor
 * and all three fields are editable properties.
 */
using System.Diagnostics;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    [DebuggerDisplay("ID = {ID}, Label = {Label}, Expression = {Expression}")]
    class SwitchCaseBindingInfo : InfoObject
    {
        private string _id;
        private string _label;
        private string _expression;

        public string ID
        {
            get { return _id; }
            set { SetProperty(value, ref _id, "ID"); }
        }

        public string Label
        {
            get { return _label; }
            set { SetProperty(value, ref _label, "Label"); }
        }

        public string Expression
        {
            get { return _expression; }
            set { SetProperty(value, ref _expression, "Expression"); }
        }


        public SwitchCaseBindingInfo(string id)
        {
            ID = id;
        }
    }
}
