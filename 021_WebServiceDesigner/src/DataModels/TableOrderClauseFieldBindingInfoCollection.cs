/*
 * Typed collection of order-clause field bindings; it adds nothing but a constructor to the
 * generic base collection.
 */
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    internal class TableOrderClauseFieldBindingInfoCollection : InfoObjectCollection<TableOrderClauseFieldBindingInfo>
    {
        #region Public Constructors
        public TableOrderClauseFieldBindingInfoCollection()
            : base()
        { }
        #endregion  // Public Constructors
    }
}
