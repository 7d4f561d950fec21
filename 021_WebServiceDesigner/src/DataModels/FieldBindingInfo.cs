/*
 * Plain data holder pairing a field name with a selected flag, and shows both in the debugger.
 */
using System.Diagnostics;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    [DebuggerDisplay("Name = {Name}, IsSelected = {IsSelected}")]
    internal class FieldBindingInfo : InfoObject
    {
        public bool IsSelected { get; set; }
        public string Name { get; set; }
    }
}
