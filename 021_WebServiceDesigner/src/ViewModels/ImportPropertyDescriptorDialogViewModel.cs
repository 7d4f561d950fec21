using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;

namespace WebServiceDesigner.ViewModels
{
    /// <summary>
    /// This is the class that holds the data of the ImportPropertyDescriptorDialog window.
    /// </summary>
    internal class ImportPropertyDescriptorDialogViewModel : ViewModelBase
    {
        private ObjectTypes _objectType;
        private string _functionName;
        private string _searchText;
        private List<RecentUsedObject> _recentUsedObjects;
        private PropertyDescriptorInfoCollection _propertyDescriptors;
        private PropertyDescriptorBindingInfoCollection _propertyDescriptorItems;

        /// <summary>
        /// Gets the SearchCommand
        /// </summary>
        public ICommand SearchCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the SearchCommandExecuted event.
        /// </summary>
        public EventHandler SearchCommandExecuted;

        /// <summary>
        /// Gets the ClearCommand
        /// </summary>
        public ICommand ClearCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the ClearCommandExecuted event.
        /// </summary>
        public EventHandler ClearCommandExecuted;

        /// <summary>
        /// Gets the SelectAllCommand
        /// </summary>
        public ICommand SelectAllCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the SelectAllCommandExecuted event.
        /// </summary>
        public EventHandler SelectAllCommandExecuted;

        /// <summary>
        /// Gets the DeselectAllCommand
        /// </summary>
        public ICommand DeselectAllCommand { get; private set; }

        /// <summary>
        /// Represents the handler that handles the DeselectAllCommandExecuted event.
        /// </summary>
        public EventHandler DeselectAllCommandExecuted;


        /// <summary>
        /// Gets or sets the ObjectType
        /// </summary>
        public ObjectTypes ObjectType
        {
            get
            {
                return _objectType;
            }
            set
            {
                SetProperty(value, ref _objectType, "ObjectType");
            }
        }

        /// <summary>
        /// Gets or sets the FunctionName
        /// </summary>
        public string FunctionName
        {
            get
            {
                return _functionName;
            }
            set
            {
                SetProperty(value, ref _functionName, "FunctionName");
            }
        }

        /// <summary>
        /// Gets or sets the SearchText
        /// </summary>
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                // The search text is always stored in upper case, and a null value is stored as an
                // empty string, so later comparisons against it never need a null check or case
                // folding.
                SetProperty((value ?? string.Empty).ToUpperInvariant(), ref _searchText, "SearchText");
            }
        }

        /// <summary>
        /// Gets or sets the RecentUsedObjects
        /// </summary>
        public List<RecentUsedObject> RecentUsedObjects
        {
            get
            {
                return _recentUsedObjects;
            }
            set
            {
                SetProperty(value, ref _recentUsedObjects, "RecentUsedObjects");
            }
        }

        /// <summary>
        /// Gets or sets the PropertyDescriptors
        /// </summary>
        public PropertyDescriptorInfoCollection PropertyDescriptors
        {
            get
            {
                return _propertyDescriptors;
            }
            set
            {
                SetProperty(value, ref _propertyDescriptors, "PropertyDescriptors");
            }
        }

        /// <summary>
        /// Gets or sets the PropertyDescriptorItems
        /// </summary>
        public PropertyDescriptorBindingInfoCollection PropertyDescriptorItems
        {
            get
            {
                return _propertyDescriptorItems;
            }
            set
            {
                SetProperty(value, ref _propertyDescriptorItems, "PropertyDescriptorItems");
            }
        }


        /// <summary>
        /// This is the default constructor of the ImportPropertyDescriptorDialogViewModel type to init the instance.
        /// </summary>
        public ImportPropertyDescriptorDialogViewModel()
        {
            ObjectType = ObjectTypes.Table;
            // The recent list must be filtered by the object type set just above; assigning
            // ObjectType first makes this call see Table.
            RecentUsedObjects = App.MainWindowViewModel.RecentUsedObjects.GetByObjectType(ObjectType);
            PropertyDescriptors = new PropertyDescriptorInfoCollection();

            // The handler is attached after the initial assignments, so setting ObjectType in this
            // constructor does not trigger a second lookup.
            PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
            // Each command only raises its event; the dialog window does the actual search, clear
            // or selection work, and a command with no subscriber does nothing.
            SearchCommand = new RelayCommand(c => RaiseEventHandler(SearchCommandExecuted));
            ClearCommand = new RelayCommand(c => RaiseEventHandler(ClearCommandExecuted));
            SelectAllCommand = new RelayCommand(c => RaiseEventHandler(SelectAllCommandExecuted));
            DeselectAllCommand = new RelayCommand(c => RaiseEventHandler(DeselectAllCommandExecuted));
        }


        /// <summary>
        /// Do the necessary actions if properties are changed.
        /// </summary>

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Whenever the object type changes, the recent list is reloaded so it only shows
            // objects of the new type.
            if (e.PropertyName == "ObjectType")
            {
                RecentUsedObjects = App.MainWindowViewModel.RecentUsedObjects.GetByObjectType(ObjectType);
            }
        }
    }
}
