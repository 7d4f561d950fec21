namespace WebServiceDesigner.Helpers
{
    #region Usings
    using System;
    using System.Windows;
    using WebServiceDesigner.Resources;
    #endregion

    /// <summary>
    /// WPF message boxes titled with the application title; every overload ends in the
    /// three-argument Show.
    /// </summary>
    class MessageBoxHelper
    {
        #region Methods public
        /// <summary>
        /// Confirms currently cumtom operation by showing a message box.
        /// </summary>
        /// <param name="format">A composite format string.</param>
        /// <param name="arg">An object array that contains zero or more objects to format.</param>
        /// <returns>True if the user chose Yes; otherwise false.</returns>
        public static bool Confirm(string format, params object[] arg)
        {
            // string.Format throws on a malformed format or too few arguments before any box is
            // shown.
            return Confirm(string.Format(format, arg));
        }

        /// <summary>
        /// Confirms currently cumtom operation by showing a message box.
        /// </summary>
        /// <param name="text">The text to show in the message box.</param>
        /// <returns>True if the user chose Yes; otherwise false.</returns>
        public static bool Confirm(string text)
        {
            return Show(text, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Displays a message box that has a message.
        /// </summary>
        /// <param name="text">The text to show in the message box.</param>
        public static void Show(string text)
        {
            Show(text, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// Always formats, so literal braces in a message passed with arguments must be doubled.
        /// </summary>
        public static void Show(string format, params object[] arg)
        {
            Show(string.Format(format, arg), MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public static void ShowWarning(string text)
        {
            Show(text, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowWarning(string format, params object[] arg)
        {
            Show(string.Format(format, arg), MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowError(string text)
        {
            Show(text, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowError(string format, params object[] arg)
        {
            Show(string.Format(format, arg), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowError(Exception error)
        {
            Show(string.Format(StringTable.MessageBoxErrorMessageFormat, error.Message, error.ToString()), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowError(string text, Exception error)
        {
            // With blank text only the full exception text is shown, without the message format.
            Show(text.IsNullOrWhiteSpace() ? error.ToString() : string.Format(StringTable.MessageBoxErrorMessageFormat, text, error.ToString()), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowErrorForProgressDialog(Exception error)
        {
            string message = error.Message;
            string stackTrace = string.Empty;
            // An OriginalStackTrace kept in Data takes precedence, so a rethrown error still shows
            // where it first failed.
            if (error.Data != null && error.Data.Contains("OriginalStackTrace"))
            {
                stackTrace = error.Data["OriginalStackTrace"] as string;
            }
            if (stackTrace.IsNullOrWhiteSpace())
            {
                stackTrace = error.StackTrace;
            }

            MessageBoxHelper.ShowError(StringTable.ProgressDialogErrorFormat, message, stackTrace);
        }

        /// <summary>
        /// Displays a message box that has a message and that returns a result.
        /// </summary>
        /// <param name="text">The text to show in the message box.</param>
        /// <param name="buttons">The buttons to show in the message box.</param>
        /// <param name="image">The image to display in the message box.</param>
        /// <returns>The result of the button the user pressed.</returns>
        public static MessageBoxResult Show(string text, MessageBoxButton buttons, MessageBoxImage image)
        {
            // A literal backslash-n in resource strings becomes a real line break; null text shows
            // an empty box.
            return MessageBox.Show((text ?? string.Empty).Replace("\\n", "\n"), StringTable.ApplicationTitle, buttons, image);
        }
        #endregion
    }
}
