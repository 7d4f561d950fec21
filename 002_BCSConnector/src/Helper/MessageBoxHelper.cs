/*
 * Wraps WPF message boxes so that every dialog carries the application title and a fixed button
 * and icon set per kind: confirm, info, warning and error. All overloads end in the three-argument
 * Show, which turns literal "\n" sequences into line breaks. ShowErrorForProgressDialog builds a
 * detailed error text from an exception, adding stack traces for BDC errors and a hint for two
 * ERPConnect messages.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Microsoft.BusinessData.Infrastructure;
using Microsoft.SharePoint.BusinessData.Administration.Client;
using BCSConnector.Resources;

namespace BCSConnector.Helper
{
    internal class MessageBoxHelper
    {
        public static bool Confirm(string format, params string[] arg)
        {
            return Confirm(string.Format(format, arg));
        }

        public static bool Confirm(string text)
        {
           // Only a Yes click returns true; No or closing the box counts as false.
           return Show(text, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        public static void Show(string text)
        {
            Show(text, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public static void Show(string format, params string[] arg)
        {
            Show(string.Format(format, arg), MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public static void ShowWarning(string text)
        {
            Show(text, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        public static void ShowWarning(string format, params string[] arg)
        {
            Show(string.Format(format, arg), MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        public static void ShowError(string text)
        {
            Show(text, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowError(string format, params string[] arg)
        {
            Show(string.Format(format, arg), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowError(Exception error)
        {
            Show(error.Message.ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowError(string text, Exception error)
        {
            // With blank text only the exception message is shown; otherwise both are merged
            // through the resource format string.
            Show((string.IsNullOrWhiteSpace(text) ? error.Message.ToString() : string.Format(StringTable.MessageBoxErrorMessageFormat, text, error.Message.ToString())), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowErrorForProgressDialog(Exception error)
        {
            if (error is DuplicateMetadataObjectException)
            {
                // Duplicate-object errors get a short message with the exception text and no stack
                // trace, then return early.
                ShowError(StringTable.DuplicateMetadataObjectExceptionMessage, error.Message);
                return;
            }

            string message = error.Message;
            string stackTrace = error.StackTrace;
            if (error is BdcException)
            {
                BdcException bdcException = error as BdcException;
                message = bdcException.Message;
                // Combines the server-side trace, the local trace and the reconstructed exception.
                // Each part becomes an empty string when BdcException.State or its
                // ReconstructException is null, so the format never sees a null.
                stackTrace = string.Format("ServerStackTrace:\n{0}\n\nStackTrace:\n{1}\n\nBdcException.State.ReconstructException:\n{2}",
                    bdcException.ServerStackTrace, bdcException.StackTrace, (bdcException.State == null) ? string.Empty : ((bdcException.State.ReconstructException == null) ? string.Empty : bdcException.State.ReconstructException.ToString()));
            }
            else if (error is ERPConnect.ERPException)
            {
                // Matches on message text, so these two ERPConnect errors get the WHERE-clause
                // hint while other ERP errors pass through unchanged.
                if (error.Message.Contains("A dynamically specified column name is unknown.")
                    || error.Message.Contains("A condition specified dynamically has an unexpected format."))
                {
                    message += " This error may be a result of an invalid WHERE clause statement for tables.";
                }
            }

            ShowError(StringTable.ProgressDialogErrorMessageFormat, message, stackTrace);
        }

        public static MessageBoxResult Show(string text, MessageBoxButton buttons, MessageBoxImage image)
        {            
            // Resource strings may hold the two characters backslash and n; they become real
            // newlines here. Null text shows an empty box instead of failing.
            return System.Windows.MessageBox.Show((text ?? string.Empty).Replace("\\n", "\n"), StringTable.ApplicationTitle, buttons, image);
        }
    }
}
