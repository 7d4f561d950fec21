/*
 * Shows OK-only message boxes titled with StringTable.ApplicationTitle, either as information or
 * as an error; every public overload goes through the private Show.
 */
namespace ERPConnectServices
{
    using System;
    using System.Windows;

    /// <summary>
    /// Message boxes titled with the support tool's name.
    /// </summary>
    internal static class MessageBoxHelper
    {
        public static void Show(string text)
        {
            Show(text, MessageBoxImage.Information);
        }

        public static void ShowError(string text)
        {
            Show(text, MessageBoxImage.Error);
        }

        /// <summary>
        /// Shows only the exception's Message, without its type or stack trace.
        /// </summary>
        public static void ShowError(Exception error)
        {
            Show(error.Message, MessageBoxImage.Error);
        }

        private static void Show(string text, MessageBoxImage image)
        {
            // Shows a null text as an empty message.
            MessageBox.Show(text ?? string.Empty, StringTable.ApplicationTitle, MessageBoxButton.OK, image);
        }
    }
}
