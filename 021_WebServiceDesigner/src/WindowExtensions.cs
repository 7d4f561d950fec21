using System;
using System.Windows;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner
{
    /// <summary>
    /// What the windows and the drawing surface's elements do around their handlers: run an
    /// action and show an exception as an error message, size and centre a window, show help.
    /// </summary>
    internal static class WindowExtensions
    {
        /// <summary>
        /// Activity dialogs take this part of the screen's work area.
        /// </summary>
        private const double ActivityDialogWidthFactor = 0.6;
        private const double ActivityDialogHeightFactor = 0.7;

        /// <summary>
        /// Runs the action; an exception it throws is shown as an error message.
        /// </summary>
        public static void Execute(this DependencyObject element, Action action)
        {
            try
            {
                action();
            }
            catch (Exception exc)
            {
                MessageBoxHelper.ShowError(exc);
            }
        }

        /// <summary>
        /// Runs the action as Execute does, then the final action in any case.
        /// </summary>
        public static void Execute(this DependencyObject element, Action action, Action finalAction)
        {
            try
            {
                element.Execute(action);
            }
            finally
            {
                finalAction();
            }
        }

        /// <summary>
        /// Runs the action; an exception it throws goes to the error action, if one is given, and
        /// is not shown.
        /// </summary>
        public static void ExecuteAndIgnoreExceptions(this DependencyObject element, Action action, Action<Exception> error = null)
        {
            try
            {
                action();
            }
            catch (Exception exc)
            {
                if (error != null)
                {
                    error(exc);
                }
            }
        }

        /// <summary>
        /// The dialogs' Help button. The program ships no help content, so it says so.
        /// </summary>
        public static void ExecuteHelp(this Window window)
        {
            window.Execute(() => MessageBoxHelper.Show("No help is available for '{0}'.", window.Title));
        }

        /// <summary>
        /// Sizes the window to the given parts of the screen's work area and centres it there.
        /// </summary>
        public static void ResizeAndCenter(this Window window, double widthFactor, double heightFactor)
        {
            Rect workArea = SystemParameters.WorkArea;
            window.Width = workArea.Width * widthFactor;
            window.Height = workArea.Height * heightFactor;
            window.Left = workArea.Left + (workArea.Width - window.Width) / 2;
            window.Top = workArea.Top + (workArea.Height - window.Height) / 2;
        }

        public static void ResizeAndCenterActivityDialog(this Window window)
        {
            window.ResizeAndCenter(ActivityDialogWidthFactor, ActivityDialogHeightFactor);
        }
    }
}
