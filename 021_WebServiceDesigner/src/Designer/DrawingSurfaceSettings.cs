/*
 * Fixed spacing constants for the drawing surface, with the horizontal space (40) twice the
 * vertical space (20).
 */
namespace WebServiceDesigner.Designer
{
    #region Using ...

    using ERPConnectServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Threading;
    using System.Windows.Media.Effects;
    using WebServiceDesigner.Activities;
    using WebServiceDesigner.DataModels;

    #endregion

    #region DrawingSurfaceSettings

    internal static class DrawingSurfaceSettings
    {
        public const double VerticalSpace = 20.0;
        public const double HorizontalSpace = 40.0;
    }

    #endregion
}
