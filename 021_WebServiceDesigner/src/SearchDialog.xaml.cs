/*
 * Lets the user search SAP functions or tables by name, or pick from the recently used objects of
 * that type, and returns the choice as SearchResult. The constructor fills the recent-object grid
 * and the search box's item list. OnLoaded closes the dialog when App.CheckSAPConnection fails. A
 * search disables the inputs, runs the SAPHelper query inside a progress dialog and fills the
 * result grid. OK prefers a search-grid selection over a recent one and records it in the recent
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner
{
	/// <summary>
	/// Interaction logic for SearchDialog.xaml
	/// </summary>
	public partial class SearchDialog
	{
		#region [Internal Properties]

		/// <summary>
		/// Set at the end of the constructor. It decides which SAPHelper search runs and which
		/// object type the recent list uses.
		/// </summary>
		internal SearchTypes SearchType { get; set; }

		internal SearchResult SearchResult { get; set; }

		#endregion

		#region [Construction]

		internal SearchDialog(SearchTypes searchType)
		{
			this.Execute(() =>
			{
				InitializeComponent();

				List<RecentUsedObject> recentUsedObjects = null;

				// The search type picks both the recent-object list and the window title.
				switch (searchType)
				{
					case SearchTypes.Function:
						recentUsedObjects = App.MainWindowViewModel.RecentUsedObjects.GetByObjectType(ObjectTypes.Function);
						Title = "Search Function Dialog";
						break;

					case SearchTypes.Table:
						recentUsedObjects = App.MainWindowViewModel.RecentUsedObjects.GetByObjectType(ObjectTypes.Table);
						Title = "Search Table Dialog";
						break;
				}

				RecentUsedObjectsGrid.ItemsSource = recentUsedObjects;
				// The search box receives the recent names as its item source.
				SearchTextBox.ItemsSource = recentUsedObjects.Select(i => i.Name).ToList();
				// Clear is enabled only when the recent list has entries.
				ClearButton.IsEnabled = recentUsedObjects.Count > 0;

				SearchType = searchType;

				SearchTextBox.Focus();
			});
		}

		#endregion

		#region [Events]

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				if (!App.CheckSAPConnection())
				{
					// A failed connection check closes the dialog with a false result.
					DialogResult = false;
					Close();
				}
			});
		}

		private void OnSearchButtonClicked(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				if (SearchTextBox.Text.IsNullOrWhiteSpace())
				{
					MessageBoxHelper.ShowError("Please first enter the search text before pressing the button.");

					return;
				}

				// The inputs stay disabled while the search runs, and the second action passed to
				// Execute turns them back on and refocuses the search box.
				SearchTextBox.IsEnabled = false;
				SearchButton.IsEnabled = false;
				OkButton.IsEnabled = false;
				CancelButton.IsEnabled = false;

				SearchResultsGrid.ItemsSource = null;

				// Connection, text and type are copied into locals so the progress lambda does not
				// read controls or properties.
				var connection = App.CurrentSAPConnection;
				string searchText = SearchTextBox.Text;
				var searchType = SearchType;
				List<SearchResult> searchResults = null;

				var progressDialogResult = ProgressDialog.Execute(this, "Searching...", () =>
				{
					// Makes the operation a little bit longer, otherwise user don't know, 
					// what's going on, because the operation would finish too early.
					using (Timeout.Wait(700))
					{
						// Any type other than Table uses the function search.
						if (searchType == SearchTypes.Table)
						{
							searchResults = SAPHelper.SearchTables(connection, searchText);
						}
						else
						{
							searchResults = SAPHelper.SearchFunction(connection, searchText);
						}
					}
				}, ProgressDialogSettings.WithLabelOnly);

				if (progressDialogResult.OperationFailed)
				{
					// An error containing NO_FUNCTION_FOUND gets a hint about the '*' pattern, and
					// other errors get the general progress-dialog message.
					if (progressDialogResult.Error.Message.Contains("NO_FUNCTION_FOUND"))
					{
						MessageBoxHelper.ShowError("No function found for given name. You may use the '*' sign to search for name pattern.");
					}
					else
					{
						MessageBoxHelper.ShowErrorForProgressDialog(progressDialogResult.Error);
					}
				}
				else
				{
					SearchResultsGrid.ItemsSource = searchResults;

					// The first result is preselected so OK can be pressed straight away.
					if (searchResults.Count > 0)
					{
						SearchResultsGrid.SelectedIndex = 0;
					}
				}
			}, () =>
			{
				SearchTextBox.IsEnabled = true;
				SearchButton.IsEnabled = true;
				OkButton.IsEnabled = true;
				CancelButton.IsEnabled = true;
				SearchTextBox.Focus();
			});
		}

		private void OnSelectionDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			this.Execute(() =>
			{
				// Double-click raises OK's Click event, so the same selection checks apply.
				OkButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
			});
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				if (SearchResultsGrid.SelectedIndex == -1 && RecentUsedObjectsGrid.SelectedIndex == -1)
				{
					MessageBoxHelper.ShowError("Please first select the search result or the recent used object to use for further processing.");
				}
				else
				{
					// When both grids have a selection, the search result wins.
					if (SearchResultsGrid.SelectedIndex > -1)
					{
						SearchResult = SearchResultsGrid.SelectedItem as SearchResult;
					}
					else if (RecentUsedObjectsGrid.SelectedIndex > -1)
					{
						var selectedRecentUsedObject = RecentUsedObjectsGrid.SelectedItem as RecentUsedObject;
						// A recent object becomes a SearchResult carrying only its name and
						// description.
						SearchResult = new SearchResult
						{
							Name = selectedRecentUsedObject.Name,
							Description = selectedRecentUsedObject.Description
						};
					}

					AddToRecentUsedObjectList();

					DialogResult = true;
				}
			});
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				DialogResult = false;
			});
		}

		private void OnClearButtonClick(object sender, RoutedEventArgs e)
		{
			this.Execute(() =>
			{
				// Clears and saves only the entries of the current type, then empties both local
				// lists and disables Clear.
				App.MainWindowViewModel.RecentUsedObjects.ClearAndSaveSettings(SearchType == SearchTypes.Table ? ObjectTypes.Table : ObjectTypes.Function);
				
				RecentUsedObjectsGrid.ItemsSource = null;
				SearchTextBox.ItemsSource = null;
				ClearButton.IsEnabled = false;
			});
		}

		#endregion

		#region [Helpers]

		private void AddToRecentUsedObjectList()
		{
			// A null result or a blank name is not recorded, and a null description is stored as
			// an empty string.
			if (SearchResult != null && !SearchResult.Name.IsNullOrWhiteSpace())
			{
				var recentUsedObject = new RecentUsedObject
				{
					Name = SearchResult.Name,
					Description = SearchResult.Description ?? string.Empty,
					ObjectType = SearchType == SearchTypes.Table ? ObjectTypes.Table : ObjectTypes.Function
				};

				App.MainWindowViewModel.RecentUsedObjects.AddOrIgnore(recentUsedObject);
			}
		}

		#endregion
	}
}
