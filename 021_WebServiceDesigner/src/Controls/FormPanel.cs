/*
 * Flow choices along each axis, with two edges and a center.
 */
namespace WebServiceDesigner.Controls
{
    #region Enums

    public enum HorizontalFlow
    {
        Left,
        Center,
        Right
    }

    public enum VerticalFlow
    {
        Top,
        Center,
        Bottom
    }

    #endregion
}
