/*
 * Plain data holder for one order-clause field, its name and sorting text, both shown in the
 * debugger.
 */
using System.Diagnostics;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    [DebuggerDisplay("Name = {Name}, Sorting = {Sorting}")]
    internal class TableOrderClauseFieldBindingInfo : InfoObject
    {
        public string Name { get; set; }
        public string Sorting { get; set; }
    }
}
