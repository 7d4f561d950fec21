namespace ERPConnectServices.Designer
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// Edits the fields of a structure parameter.
    /// Only the members its callers use; the dialog's content is still to be written (issue 11).
    /// </summary>
    internal class StructureFieldDialog : Form
    {
        public string ObjectName { get; set; }

        public List<StructureFieldDefinition> StructureFields { get; set; }
    }
}
