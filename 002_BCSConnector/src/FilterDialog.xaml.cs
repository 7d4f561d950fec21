/*
 * Edits a filter descriptor for an entity method through a window. Its view model wraps the
 * descriptor together with the available field names and input parameter names. The radio button
 * and combo box handlers keep the descriptor's ParameterName in step with the chosen mapping,
 * either a field or an input parameter. A load flag stops those handlers from writing before the
 * window has loaded. On load, an empty ParameterName is filled from the existing mapping. OK
 * closes the window only after the view model's validation passes, and otherwise shows the
 * validation message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BCSConnector.Helper;
using BCSConnector.Objects;
using BCSConnector.ViewModels;
using BCSConnector.Resources;
using BCSConnector.Core;
using System;

namespace BCSConnector
{
    /// <summary>
    /// Interaction logic for FilterDialog.xaml
    /// </summary>
    public partial class FilterDialog : Window
    {
        #region Fields

        /// <summary>
        /// Set in OnLoaded; the selection handlers ignore any event that fires before it is true.
        /// </summary>
        bool _loaded = false;

        #endregion

        #region Properties

        internal FilterDialogViewModel ViewModel
        {
            get { return (FilterDialogViewModel)this.DataContext; }
        }

        #endregion

        #region Constructors

        public FilterDialog()
        {
            this.InitializeComponent();
        }

        internal FilterDialog(
            bool add,
            EntityInfo entityInfo, MethodInfo methodInfo,
            FilterDescriptorInfo filterDescriptorInfo,
            List<string> fieldNames, List<string> inputParameterNames)
            : this()
        {
            this.DataContext = new FilterDialogViewModel(add, entityInfo, methodInfo, filterDescriptorInfo, fieldNames, inputParameterNames);
        }

        #endregion

        #region Methods

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            _loaded = true;

            var filterDescriptorInfo = this.ViewModel.FilterDescriptorInfo;

            // Only a missing ParameterName is derived here, so an existing one is kept when an
            // existing filter is edited.
            if (filterDescriptorInfo != null && string.IsNullOrEmpty(filterDescriptorInfo.ParameterName))
            {
                this.UpdateParameterName(filterDescriptorInfo.MappingType, filterDescriptorInfo.MappingName);
            }
        }
        void OnLocaliseDisplayNamesButtonClick(object sender, RoutedEventArgs e)
        {
            // The button's Tag picks which name to localise. Only "FilterName" is handled, so any
            // other tag, or an empty one, does nothing.
            var tag = (sender as Button).Tag as string;

            if (!string.IsNullOrWhiteSpace(tag))
            {
                // Filter name
                if (tag == "FilterName")
                {                    
                    var dlg = new LocalizationDialog(
                        string.Format("Filter '{0}'", this.ViewModel.FilterDescriptorInfo.Name),
                        this.ViewModel.FilterDescriptorInfo.LocalizedDisplayNames);
                    dlg.Owner = this;
                    if (dlg.ShowDialog().GetValueOrDefault())
                    {
                        // A null result from the dialog is replaced with an empty collection, so
                        // the descriptor is not given null localised names.
                        this.ViewModel.FilterDescriptorInfo.LocalizedDisplayNames = dlg.ViewModel.LocalizedDisplayNames ?? new LocalizedDisplayNameInfoCollection();
                    }
                }
            }
        }

        void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            string message;
            // Validate returns the message to show when it fails, and the window then stays open.
            if (!this.ViewModel.Validate(out message))
            {
                MessageBoxHelper.ShowError(message);
                return;
            }

            this.DialogResult = true;
        }

        void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        void OnCheckBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_loaded)
            {
                var comboBox = sender as ComboBox;

                // Whichever combo box raised the event, the checked radio button decides whether
                // its value is treated as a field or as an input parameter.
                if (this.MappingTypeFieldRadionButton.IsChecked.GetValueOrDefault())
                {
                    this.UpdateParameterName(
                        MappingTypes.Field,
                        comboBox.SelectedValue.ToString());
                }
                else
                {
                    this.UpdateParameterName(
                        MappingTypes.InputParameter,
                        comboBox.SelectedValue.ToString());
                }
            }
        }

        void OnRadionButtonSelectionChanged(object sender, RoutedEventArgs e)
        {
            if (_loaded)
            {
                var radioButton = sender as RadioButton;

                // The radio buttons are told apart by name. Any name containing "Field" maps to
                // the field combo box, and any other name maps to the input parameter combo box.
                // An empty combo box leaves ParameterName unchanged.
                if (radioButton.Name.Contains("Field"))
                {
                    if (this.MappingTypeFieldComboBox.SelectedValue != null)
                    {
                        this.UpdateParameterName(
                            MappingTypes.Field,
                            this.MappingTypeFieldComboBox.SelectedValue.ToString());
                    }
                }
                else
                {
                    if (this.MappingTypeInputParameterComboBox.SelectedValue != null)
                    {
                        this.UpdateParameterName(
                            MappingTypes.InputParameter,
                            this.MappingTypeInputParameterComboBox.SelectedValue.ToString());
                    }
                }
            }
        }

        void UpdateParameterName(MappingTypes mappingType, string name)
        {
            // An input parameter name is stored as it is. A field name is used as a key into the
            // main window's current entity fields, and that field's Name is stored. For example,
            // choosing key X stores Fields[X].Name.
            if (mappingType == MappingTypes.InputParameter)
            {
                this.ViewModel.FilterDescriptorInfo.ParameterName = name;
            }
            else
            {
                this.ViewModel.FilterDescriptorInfo.ParameterName = App.MainWindowViewModel.EntityInfo.Fields[name].Name;
            }
        }

        #endregion
        }
    }
