namespace WebServiceDesigner.Controls
{
    #region Enums

    /// <summary>
    /// Selects whether a field label is placed beside its field or above it.
    /// </summary>
    public enum FormGridLabelPosition
    {
        Left,
        Top
    }

    public enum FormGridLabelAlignment
    {
        Left,
        Right
    }

    /// <summary>
    /// Normal, Ignore and Extra choose the spacing applied between grid rows.
    /// </summary>
    public enum FormGridSpacing
    {
        Normal,
        Ignore,
        Extra
    }

    #endregion

    /// <summary>
    /// A form of a dialog (one per parameter kind in the function activity dialog); the code
    /// shows and hides it as a whole.
    /// </summary>
    public class FormGrid : System.Windows.Controls.Grid
    {
    }
}
