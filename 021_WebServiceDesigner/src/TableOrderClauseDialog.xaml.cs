namespace WebServiceDesigner
{
  using System;
  using System.Windows;
  using Core;
  using DataModels;
  using Helpers;
  using ViewModels;

  /// <content>
  /// Describes the dialog used to select table information.
  /// </content>
  public partial class TableOrderClauseDialog
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="TableOrderClauseDialog" /> class.
    /// </summary>
    /// <param name="orderClause">The order clause.</param>
    internal TableOrderClauseDialog(string orderClause)
    {
      this.InitializeComponent();
      // The view model is the DataContext; ViewModel casts it back, so the DataContext must not be
      // replaced.
      this.DataContext = new TableOrderClauseDialogViewModel(orderClause);
      // The view model only raises events for add and delete; the dialog opens the editor and
      // confirms deletion.
      this.ViewModel.NewOrderClauseFieldCommandExecuted += this.OnNewOrderClauseFieldCommandExecuted;
      this.ViewModel.DeleteOrderClauseFieldCommandExecuted += this.OnDeleteOrderClauseFieldCommandExecuted;
      this.OrderClauseFieldsGrid.Focus();
    }

    /// <summary>
    /// Gets the <see cref="TableOrderClauseDialogViewModel"/>.
    /// </summary>
    internal TableOrderClauseDialogViewModel ViewModel
    {
      get
      {
        return (TableOrderClauseDialogViewModel)this.DataContext;
      }
    }

    /// <summary>
    /// Handles the NewOrderClauseFieldCommandExecuted event of the ViewModel control.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void OnNewOrderClauseFieldCommandExecuted(object sender, EventArgs e)
    {
      this.Execute(() =>
      {
        // The current field list is stored in the object context before the new-field dialog
        // opens, so that dialog can use it.
        ObjectContext.Set(this.ViewModel.OrderClauseFields);
        var newOrderClauseFieldDialog = new NewOrderClauseFieldDialog { Owner = this };
        if (newOrderClauseFieldDialog.ShowDialog().GetValueOrDefault())
        {
          // A new field is always appended, never replaced, because replace defaults to false.
          this.UpdateOrderClauseField(newOrderClauseFieldDialog.ViewModel.OrderClauseField);
        }
        else
        {
          this.OrderClauseFieldsGrid.Focus();
        }
      });
    }

    /// <summary>
    /// Handles the DeleteOrderClauseFieldCommandExecuted event of the ViewModel control.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void OnDeleteOrderClauseFieldCommandExecuted(object sender, EventArgs e)
    {
      this.Execute(() =>
      {
        if (this.ViewModel.SelectedOrderClauseField != null)
        {
          if (!MessageBoxHelper.Confirm("Do you really want to delete the order clause field '{0}'?".ReplaceWith(this.ViewModel.SelectedOrderClauseField.Name)))
          {
            this.OrderClauseFieldsGrid.Focus();
            return;
          }

          this.ViewModel.OrderClauseFields.Remove(this.ViewModel.SelectedOrderClauseField);
          // Selection is cleared after removal so the refresh falls back to the first row, or none
          // when the list is empty.
          this.ViewModel.SelectedOrderClauseField = null;
          this.UpdateOrderClauseField();
        }
      });
    }

    /// <summary>
    /// Handles the Click event of the OkButton control.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
    private void OnOkButtonClick(object sender, RoutedEventArgs e)
    {
      this.Execute(() =>
      {
        string message;
        if (!this.ViewModel.Validate(out message))
        {
          MessageBoxHelper.ShowError(message);
          return;
        }

        // The order clause is rebuilt only after validation passes, so a cancelled or invalid edit
        // leaves it unchanged.
        this.ViewModel.UpdateOrderClause();
        this.DialogResult = true;
      });
    }

    /// <summary>
    /// Handles the Click event of the CancelButton control.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
    private void OnCancelButtonClick(object sender, RoutedEventArgs e)
    {
      this.DialogResult = false;
    }

    /// <summary>
    /// Updates the order clause field.
    /// </summary>
    /// <param name="orderClauseField">The <see cref="TableOrderClauseFieldBindingInfo" /> to update.</param>
    /// <param name="replace">if set to <c>true</c> [replace].</param>
    private void UpdateOrderClauseField(TableOrderClauseFieldBindingInfo orderClauseField, bool replace = false)
    {
      if (replace)
      {
        // Replace swaps the current selection, so SelectedOrderClauseField must be set when
        // replace is true.
        this.ViewModel.OrderClauseFields.Replace(this.ViewModel.SelectedOrderClauseField, orderClauseField);
      }
      else
      {
        this.ViewModel.OrderClauseFields.Add(orderClauseField);
      }

      this.ViewModel.SelectedOrderClauseField = orderClauseField;
      this.UpdateOrderClauseField();
    }

    /// <summary>
    /// Updates the order clause field.
    /// </summary>
    private void UpdateOrderClauseField()
    {
      // The grid items are refreshed first because the selection index is read from them below.
      this.OrderClauseFieldsGrid.Items.Refresh();
      int selectedIndex = -1;
      if (this.ViewModel.SelectedOrderClauseField != null)
      {
        selectedIndex = this.OrderClauseFieldsGrid.Items.IndexOf(this.ViewModel.SelectedOrderClauseField);
      }
      else if (this.OrderClauseFieldsGrid.Items.Count > 0)
      {
        selectedIndex = 0;
      }

      // Index -1 clears the grid selection when the list is empty.
      this.OrderClauseFieldsGrid.SelectedIndex = selectedIndex;
      this.OrderClauseFieldsGrid.Focus();
    }
  }
}
