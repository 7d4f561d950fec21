/*
 * Holds a cloned collection of custom data types for a list dialog and leaves the real add, edit,
 * copy and delete work to the view. Each command only raises its matching EventHandler field, so
 * the view must assign handlers before the commands are used. Edit, copy and delete are enabled
 * only while SelectedCustomDataType is set. Validate then rejects the whole collection if any name
 * appears more than once.
 */
using WebServiceDesigner.DataModels;
using System;
using System.Windows.Input;

namespace WebServiceDesigner.ViewModels
{
    internal class CustomDataTypesDialogViewModel : Core.ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Public delegate fields rather than events, so outside code can assign them directly;
        /// RaiseEventHandler from ViewModelBase invokes whichever handler is attached.
        /// </summary>
        public EventHandler NewCustomDataTypeCommandExecuted;

        public EventHandler EditCustomDataTypeCommandExecuted;

        public EventHandler CopyCustomDataTypeCommandExecuted;

        public EventHandler DeleteCustomDataTypeCommandExecuted;

        #endregion

        #region Properties

        public ICommand NewCustomDataTypeCommand { get; private set; }

        public ICommand EditCustomDataTypeCommand { get; private set; }

        public ICommand CopyCustomDataTypeCommand { get; private set; }

        public ICommand DeleteCustomDataTypeCommand { get; private set; }

        /// <summary>
        /// Bound to the list selection; the can-execute checks of the edit, copy and delete
        /// commands read it.
        /// </summary>
        public CustomDataTypeInfo SelectedCustomDataType { get; set; }

        public CustomDataTypeInfoCollection CustomDataTypes { get; private set; }

        #endregion

        #region Constructors

        public CustomDataTypesDialogViewModel(CustomDataTypeInfoCollection customDataTypes)
        {
            // The dialog works on the object returned by Clone, not on the argument; a null
            // argument throws here, and the cast assumes Clone returns this collection type.
            this.CustomDataTypes = (CustomDataTypeInfoCollection)customDataTypes.Clone();
            
            // init commands
            this.NewCustomDataTypeCommand = new Core.RelayCommand((p) =>
            {
                this.RaiseEventHandler(this.NewCustomDataTypeCommandExecuted);
            });
            
            this.EditCustomDataTypeCommand = new Core.RelayCommand((p) =>
            {
                this.RaiseEventHandler(this.EditCustomDataTypeCommandExecuted);
            },
            (c) =>
            {
                // The same null check guards copy and delete below, so all three disable together
                // when nothing is selected.
                return (this.SelectedCustomDataType != null);
            });
            
            this.CopyCustomDataTypeCommand = new Core.RelayCommand((p) =>
            {
                this.RaiseEventHandler(this.CopyCustomDataTypeCommandExecuted);
            },
            (c) =>
            {
                return (this.SelectedCustomDataType != null);
            });
            
            this.DeleteCustomDataTypeCommand = new Core.RelayCommand((p) =>
            {
                this.RaiseEventHandler(this.DeleteCustomDataTypeCommandExecuted);
            },
            (c) =>
            {
                return (this.SelectedCustomDataType != null);
            });
        }
        #endregion

        #region Methods
        
        /// <summary>
        /// Returns true only when message stays null. Names are compared through the selector
        /// passed to DuplicatesFound, so two entries named "Order" set the message and return
        /// false.
        /// </summary>
        public bool Validate(out string message)
        {
            message = null;

            // check if duplicates exists
            if (this.CustomDataTypes.DuplicatesFound((CustomDataTypeInfo customDataType) => { return customDataType.Name; }))
            {
                message = "At least one custom data type is defined more than once.";
            }   
            
            return (message == null);
        }

        #endregion
    }
}
