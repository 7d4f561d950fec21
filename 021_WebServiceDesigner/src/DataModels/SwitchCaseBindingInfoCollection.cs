/*
 * Holds switch case bindings and looks them up by ID.
 */
namespace WebServiceDesigner.DataModels
{
    class SwitchCaseBindingInfoCollection : InfoObjectCollection<SwitchCaseBindingInfo>
    {
        public SwitchCaseBindingInfo this[string id]
        {
            get
            {
                return GetItemByStringSelector(id, i => i.ID);
            }
        }
        

        public SwitchCaseBindingInfoCollection()
        {
        }
    }
}
