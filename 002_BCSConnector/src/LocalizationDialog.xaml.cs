/*
 * Code-behind for a WPF window that edits a collection of localized display names, and optionally
 * a field's format type and title flag. Each data constructor builds a LocalizationDialogViewModel
 * as the DataContext and routes the view model's delete command back to the window, which removes
 * the grid's selected rows through the view model. Add picks a language that is not yet used, and
 * OK validates through the view model before closing with DialogResult true.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Objects;
using BCSConnector.Resources;

namespace BCSConnector
{
    public partial class LocalizationDialog : Window
    {
        #region Constructors

        /// <summary>
        /// Only loads the XAML, so DataContext stays null and ViewModel returns null. The other
        /// constructors chain here so the named controls exist before they are touched.
        /// </summary>
        public LocalizationDialog()
        {
            InitializeComponent();
        }

        internal LocalizationDialog(LocalizedDisplayNameInfoCollection localizedDisplayNames)
            : this(null, localizedDisplayNames)
        {
        }

        internal LocalizationDialog(string titleExtra, LocalizedDisplayNameInfoCollection localizedDisplayNames)
            : this()
        {
            DataContext = new ViewModels.LocalizationDialogViewModel(localizedDisplayNames);

            if (!String.IsNullOrWhiteSpace(titleExtra))
            {
                Title = String.Format("Localization Dialog - {0}", titleExtra);
            }

            // Plain assignment, so this replaces any handler the view model held rather than
            // adding another.
            ViewModel.DeleteLocalizedDisplayNameCommandExecuted = new EventHandler(OnDeleteLocalizedDisplayNameCommandExecuted);

            // Hide the tabs which should not be visible...
            FormattingTab.Visibility = Visibility.Hidden;
            OptionsTab.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Unlike the two-argument overload, this one leaves the formatting and options tabs
        /// visible and hands the field type, format type and title flag to the view model.
        /// </summary>
        internal LocalizationDialog(string fieldName, string fieldTypeName, LocalizedDisplayNameInfoCollection localizedDisplayNames, string formatType, bool setAsTitle)
            : this()
        {
            DataContext = new ViewModels.LocalizationDialogViewModel(localizedDisplayNames, fieldTypeName, formatType, setAsTitle);

            if (!String.IsNullOrWhiteSpace(fieldName))
            {
                Title = String.Format("Localization, Formatting and Options Dialog - {0}", fieldName);
            }

            ViewModel.DeleteLocalizedDisplayNameCommandExecuted = new EventHandler(OnDeleteLocalizedDisplayNameCommandExecuted);
        }

        #endregion

        #region Properties

        internal ViewModels.LocalizationDialogViewModel ViewModel
        {
            get { return (ViewModels.LocalizationDialogViewModel)DataContext; }
        }

        #endregion

        #region Event handlers

        private void OnDeleteLocalizedDisplayNameCommandExecuted(object sender, EventArgs e)
        {
            // Deletes only when the view model has a current entry and at least one grid row is
            // selected.
            if (ViewModel.LocalizedDisplayName != null && LocalizedDisplayNamesGrid.SelectedItems.Count > 0)
            {
                // ToArray snapshots the selection first, because deleting from the bound
                // collection can change SelectedItems while the loop is still running.
                foreach (var item in LocalizedDisplayNamesGrid.SelectedItems.Cast<LocalizedDisplayNameInfo>().ToArray())
                {
                    ViewModel.Delete(item);
                }
            }
        }

        #endregion

        #region GUI event handlers

        private void OnAddButtonClick(object sender, RoutedEventArgs e)
        {
            // Starts from the full language list and strikes every LCID already present, leaving
            // only unused languages. For example, if the names already cover 1033, then 1033 is
            // removed and can't be added twice.
            var languageList = new LanguageList();
            foreach (var displayName in ViewModel.LocalizedDisplayNames)
            {
                if (languageList.ContainsLCID(displayName.LCID))
                {
                    languageList.RemoveByLCID(displayName.LCID);
                }
            }

            // An empty list means every language already has a display name.
            if (languageList.Count == 0)
            {
                MessageBoxHelper.ShowError(StringTable.NoMoreLanguageLeftToAdd);
                return;
            }

            // "1031" is taken whenever it is still unused; otherwise the first remaining language
            // is used.
            LocalizedDisplayNameInfo displayNameInfo = languageList.ContainsLCID("1031")
                ? ViewModel.Add("1031")
                : ViewModel.Add(languageList[0].LCID);

            LocalizedDisplayNamesGrid.ScrollIntoView(displayNameInfo);
            // The index comes from the view model's collection, so this selects the right row only
            // while the grid shows items in that same order.
            LocalizedDisplayNamesGrid.SelectedIndex = ViewModel.LocalizedDisplayNames.IndexOf(displayNameInfo);
        }

        private void OnLocalizedDisplayNamesGridCurrentCellChanged(object sender, EventArgs e)
        {
            // Entering edit mode on every cell change lets a single click start editing.
            LocalizedDisplayNamesGrid.BeginEdit();
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            string message;
            if (!ViewModel.Validate(out message))
            {
                MessageBoxHelper.ShowError(message);
                return;
            }

            // "-" acts as the "no format" choice and is turned into null before the dialog closes.
            if (ViewModel.FormatType == "-")
            {
                ViewModel.FormatType = null;
            }

            DialogResult = true;
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion
    }
}
