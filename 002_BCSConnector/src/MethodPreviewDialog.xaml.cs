/*
 * Shows a preview dialog that fetches live rows for an entity operation and lets the user edit the
 * default values of its filters. The constructor works on a clone of the given MethodInfo and
 * builds one label and text box per filter descriptor. Edits change only the clone until Save
 * copies changed defaults back to the original by name. The preview runs once when the window
 * loads and again on Execute after validation. Table entities are read with ReadTable and a built
 * WHERE clause, other entities by calling the named function. Both paths pass the result through
 * PrepareTable for sorting, limiting and column renaming.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Linq;
using BCSConnector.Controls;
using System.Windows.Controls;
using BCSConnector.Objects;
using ERPConnect;
using ERPConnect.Utils;
using BCSConnector.Core;
using System.Collections.Generic;
using System.ComponentModel.Design;
using BCSConnector.Helper;
using BCSConnector.Resources;

namespace BCSConnector
{
	/// <summary>
	///     Interaktionslogik für MethodPreviewDialog.xaml
	/// </summary>
	public partial class MethodPreviewDialog : Window
	{
		private EntityInfo _entityInfo;

		/// <summary>
		/// Working copy that the filter text boxes write into; it is used for validation and for
		/// running the preview.
		/// </summary>
		private MethodInfo _methodInfo;
		/// <summary>
		/// The caller's instance, which changes only in OnSaveButtonClick.
		/// </summary>
		private MethodInfo _methodInfoOriginal;

		public MethodPreviewDialog()
		{
			InitializeComponent();
		}

		internal MethodPreviewDialog(EntityInfo entityInfo, MethodInfo methodInfo) : this()
		{
			_entityInfo = entityInfo;
			_methodInfo = methodInfo.Clone() as MethodInfo;
			_methodInfoOriginal = methodInfo;

			// With no filters the selection area is hidden and no input grid is built.
			var filterCount = _methodInfo.FilterDescriptors.Count;

			var columnsValue = string.Empty;

			if (filterCount == 0)
			{
				FilterSelection.Visibility = Visibility.Hidden;
			}
			else
			{
				// The number of commas equals ceil(filterCount / 2), one per row of two filters;
				// e.g. 3 filters give 3 / 2 + 1 = 2 commas, and 4 filters give PadRight(2), also
				// 2.
				if (filterCount == 1)
				{
					columnsValue = ",";
				}
				else if (filterCount % 2 == 0)
				{
					columnsValue = ",".PadRight(Convert.ToInt32(Math.Truncate((double)(filterCount / 2))), ',');
				}
				else
				{
					columnsValue = ",".PadRight(Convert.ToInt32(Math.Truncate((double)(filterCount / 2))) + 1, ',');
				}

				var grid = new ExtendedGrid();
				// The four inputs in a row sit in columns 0, 2, 4 and 6; the odd entries are fixed
				// spacer columns between them.
				grid.Columns = ",15,,30,,15,,*";
				grid.Rows = columnsValue;

				FilterInputSV.Content = grid;

				var x = 0;
				var y = 0;

				// Layout trace: label at x=0, text box at x=2, then x becomes 4; the second filter
				// uses x=4 and x=6, after which x > 4 resets x to 0 and moves to the next row.
				for (var i = 0; i < _methodInfo.FilterDescriptors.Count; i++)
				{
					// Declared inside the loop body, so each TextChanged handler captures its own
					// descriptor.
					var fdi = _methodInfo.FilterDescriptors[i];

					var label = new TextBlock();
					label.Text = fdi.Name + ":";
					label.Width = 120;
					label.Margin = new Thickness(0, 5, 10, 5);

					Grid.SetColumn(label, x);
					Grid.SetRow(label, y);

					grid.Children.Add(label);

					x += 2;

					var textBox = new TextBox();
					// Text is set before the handler is attached, so filling in the default does
					// not enable Save.
					textBox.Text = fdi.DefaultValue;
					textBox.Tag = fdi.Name;
					textBox.Width = 160;
					textBox.Margin = new Thickness(0, 5, 0, 5);
					textBox.TextChanged += (s, e) =>
					{
						SaveButton.IsEnabled = true;
						fdi.DefaultValue = (s as TextBox).Text;
					};

					Grid.SetColumn(textBox, x);
					Grid.SetRow(textBox, y);

					grid.Children.Add(textBox);

					if (x > 4)
					{
						x = 0;
						y++;
					}
					else
					{
						x += 2;
					}
				}
			}

			Loaded += (s, e) =>
			{
				ExecutePreview();
			};
		}

		/// <summary>
		/// The grid is cleared first, so a failed preview or one that finds no rows leaves it empty
		/// rather than showing the previous rows.
		/// </summary>
		private void OnExceuteButtonClick(object sender, RoutedEventArgs e)
		{
			if (ValidateFilterDescriptors())
			{
				PreviewGrid.ItemsSource = null;
				ExecutePreview();
			}
		}

		private void OnSaveButtonClick(object sender, RoutedEventArgs e)
		{
			if (ValidateFilterDescriptors())
			{
				// Descriptors are matched by Name, and only changed values are copied; clone
				// descriptors without a match in the original are ignored.
				foreach (var fdi in _methodInfo.FilterDescriptors)
				{
					var originalFdi = _methodInfoOriginal.FilterDescriptors.FirstOrDefault(i => i.Name == fdi.Name);
					if (originalFdi != null && originalFdi.DefaultValue != fdi.DefaultValue)
					{
						originalFdi.DefaultValue = fdi.DefaultValue;
					}
				}

				// Save stays disabled until a text box changes again.
				SaveButton.IsEnabled = false;
			}
		}

		private void OnOkButtonClick(object sender, RoutedEventArgs e)
		{
			// OK so set the result to true
			DialogResult = true;
		}

		/// <summary>
		/// Collects every problem across all filters before showing any, and returns false whenever
		/// at least one error was found.
		/// </summary>
		private bool ValidateFilterDescriptors()
		{
			var errors = new ValidationInfoCollection();

			foreach (var fdi in _methodInfo.FilterDescriptors)
			{
				if (string.IsNullOrWhiteSpace(fdi.DefaultValue))
				{
					errors.AddError("Default value for filter with name '{0}' not defined.", fdi.Name);
				}
				else
				{
					if (fdi.Type == FilterTypes.Limit)
					{
						var defaultLimitValue = 0;
						// The limit must parse as an int of at least 1, so "0", "-3" or "10.5" are
						// rejected.
						if (!int.TryParse(fdi.DefaultValue, out defaultLimitValue) || defaultLimitValue < 1)
						{
							errors.AddError("Default value for filter with name '{0}' must be an integer value and greater than zero.", fdi.Name);
							continue;
						}
					}

					// Matches every FilterTypes member whose name starts with "Comparison".
					if (fdi.Type.ToString().StartsWith("Comparison"))
					{
						// Validate the comparison filter (can only be applied to int, decimal, double or string fields
						switch (ValidationHelper.ValidateComparisonFilter(fdi, _entityInfo))
						{
							// Codes 1 to 5 each add one message; any other code adds nothing. The
							// continue statements move on to the next descriptor in the foreach.
							case 1:
								errors.AddError(string.Format("Filter type (COMPARISON) for filter with name '{0}' can only be applied to fields of type System.Int32, System.Decimal, System.Double or System.String.", fdi.Name));
								continue;

							case 2:
								errors.AddError(string.Format("Filter type (COMPARISON) for filter with name '{0}' is not supported for input parameters. You may use this filter type in conjunction with the field collection.", fdi.Name));
								continue;
							case 3:
								errors.AddError(string.Format("Default value for filter with name '{0}' must be an integer value for filter type.", fdi.Name));
								continue;
							case 4:
								errors.AddError(string.Format("Default value for filter with name '{0}' must be a decimal value for filter type.", fdi.Name));
								continue;
							case 5:
								errors.AddError(string.Format("Default value for filter with name '{0}' must be a double value for filter type.", fdi.Name));
								continue;
						}
					}
				}
			}

			if (errors.Count > 0)
			{
				var messagesDialog = new MessagesDialog(errors);
				// Owned by this window, so it is shown modally over the preview.
				messagesDialog.Owner = this;
				messagesDialog.ShowDialog();
				return false;
			}

			return true; // Everything seems to be ok
		}

		private void ExecutePreview()
		{
			if (_entityInfo.ObjectType == ObjectTypes.Table)
			{
				ExecutePreviewForTable();
			}
			else
			{
				ExecutePreviewForFunction();
			}
		}

		private void ExecutePreviewForTable()
		{
			var sapConnection = App.MainWindowViewModel.SAPConnection;
			if (sapConnection != null)
			{
				// A connection that fails Validate stops the preview before the progress dialog
				// opens.
				if (!sapConnection.Validate())
				{
					MessageBoxHelper.ShowError(StringTable.SAPConnectionIsNotValid);
					return;
				}
			}

			try
			{
				var limit = 0;
				var whereValues = new List<string>();

				// Example: a Wildcard filter on NAME1 with value Ab* yields NAME1 LIKE 'Ab%';
				// single quotes in any value are doubled so it stays a quoted literal.
				foreach (var fdi in _methodInfo.FilterDescriptors)
				{
					switch (fdi.Type)
					{
						case FilterTypes.Limit:
							limit = Convert.ToInt32(fdi.DefaultValue);
							break;

						case FilterTypes.Wildcard:
							var wildcardValue = fdi.DefaultValue ?? string.Empty;
							wildcardValue = wildcardValue.Replace("*", "%");
							wildcardValue = wildcardValue.Replace("'", "''");

							whereValues.Add(string.Format("{0} LIKE '{1}'", fdi.MappingName, wildcardValue));

							break;

						case FilterTypes.ComparisonEqual:
							whereValues.Add(string.Format("{0} = '{1}'", fdi.MappingName, (fdi.DefaultValue ?? string.Empty).Replace("'", "''")));
							break;

						case FilterTypes.ComparisonLessThan:
							whereValues.Add(string.Format("{0} < '{1}'", fdi.MappingName, (fdi.DefaultValue ?? string.Empty).Replace("'", "''")));
							break;

						case FilterTypes.ComparisonLessThanOrEqual:
							whereValues.Add(string.Format("{0} <= '{1}'", fdi.MappingName, (fdi.DefaultValue ?? string.Empty).Replace("'", "''")));
							break;

						case FilterTypes.ComparisonGreaterThan:
							whereValues.Add(string.Format("{0} > '{1}'", fdi.MappingName, (fdi.DefaultValue ?? string.Empty).Replace("'", "''")));

							break;

						case FilterTypes.ComparisonGreaterThanOrEqual:
							whereValues.Add(string.Format("{0} >= '{1}'", fdi.MappingName, (fdi.DefaultValue ?? string.Empty).Replace("'", "''")));
							break;
					}
				}

				if (!string.IsNullOrWhiteSpace(_methodInfo.TableWhereClause))
				{
					// The stored where clause is appended in parentheses, joined with AND to the
					// filter terms, so an OR inside it cannot widen the filters.
					whereValues.Add("( " + _methodInfo.TableWhereClause + " )");
				}

				// With no filter terms and no stored clause this is an empty string, and no
				// WhereClause is set below.
				var whereClause = string.Join(" AND ", whereValues.ToArray());

				DataTable dt = null;
				var entity = _entityInfo;
				// The lambda runs under a progress dialog; failures inside it come back through
				// OperationFailed rather than reaching the catch below.
				var progressDialogResult = ProgressDialog.Execute(this, "Executing the entity operation preview...", () =>
				{
					// Open the connection
					var connection = new R3Connection(sapConnection.ToR3ConnectionString());
					connection.Open();
					try
					{

					// Create read table function
					var rfc = new ReadTable(connection);
					rfc.TableName = entity.ObjectName;

					// Fields are listed only when some are deselected; if every field is selected,
					// no field is added to the read.
					if (entity.Fields.Any(fi => !fi.IsSelected))
					{
						foreach (var fi in entity.Fields)
						{
							if (fi.IsSelected)
							{
								rfc.AddField(fi.FieldName);
							}
						}
					}

					if (!string.IsNullOrEmpty(whereClause))
						rfc.WhereClause = whereClause;

					// The limit is applied here as RowCount and again in PrepareTable.
					if (limit > 0)
						rfc.RowCount = limit;

					if (!string.IsNullOrEmpty(entity.CustomFunction))
					{
						rfc.SetCustomFunctionName(entity.CustomFunction);
					}

					// Execute it
					rfc.Run();
					
					dt = rfc.Result;

					// Prepare the table
					dt = PrepareTable(dt, limit, null);
					}
					finally
					{
						// Now close it
						connection.Close();
					}
				}, ProgressDialogSettings.WithLabelOnly);

				if (progressDialogResult.OperationFailed)
				{
					MessageBoxHelper.ShowErrorForProgressDialog(progressDialogResult.Error);
					return;
				}

				// An empty result shows a message and leaves the grid empty.
				if (dt != null && dt.Rows.Count == 0)
				{
					MessageBoxHelper.Show(StringTable.CouldNotFindAnyData);
					return;
				}

				if (dt != null)
					PreviewGrid.ItemsSource = dt.AsDataView();
			}
			catch (Exception ex)
			{
				MessageBoxHelper.ShowError(StringTable.CouldNotExecutePreview, ex);
			}
		}

		private void ExecutePreviewForFunction()
		{
			var sapConnection = App.MainWindowViewModel.SAPConnection;
			if (sapConnection != null)
			{
				if (!sapConnection.Validate())
				{
					MessageBoxHelper.ShowError(StringTable.SAPConnectionIsNotValid);
					return;
				}
			}

			try
			{
				DataTable dt = null;
				var method = _methodInfo;
				var progressDialogResult = ProgressDialog.Execute(this, "Executing the entity operation preview...", () =>
				{
					// Open the connection
					var connection = new R3Connection(sapConnection.ToR3ConnectionString());
					connection.Open();
					try
					{

					// Create function call
					var rfc = connection.CreateFunction(method.ObjectName);

					// Set the function input parameters
					foreach (var ipi in method.InputParameters)
					{
						// Unmapped parameters take their own Value and are skipped when it is
						// empty; mapped ones take the default of the filter descriptor whose Name
						// equals MappingName, and are not set if no such descriptor exists.
						if (string.IsNullOrWhiteSpace(ipi.MappingName))
						{
							if (!string.IsNullOrEmpty(ipi.Value))
							{
								SetFunctionParameterValue(rfc, ipi.Name, ipi.Value);
							}
						}
						else
						{
							var fdi = method.FilterDescriptors.FirstOrDefault(f => f.Name == ipi.MappingName);
							if (fdi != null)
							{
								SetFunctionParameterValue(rfc, ipi.Name, fdi.DefaultValue);
							}
						}
					}

					// Execute it
					rfc.Execute();

					// Do filtering / limiting
					var limit = 0;
					var filterExpression = new FilterExpression();
					// Filtering and limiting happen locally on the returned table, and only
					// descriptors mapped to fields count here.
					foreach (var fdi in method.FilterDescriptors.Where(f => f.MappingType == MappingTypes.Field))
					{
						switch (fdi.Type)
						{
							case FilterTypes.Limit:
								limit = Convert.ToInt32(fdi.DefaultValue);
								break;

							case FilterTypes.Wildcard:
								filterExpression.AddWildcardFilter(fdi.MappingName, fdi.DefaultValue);
								break;

							case FilterTypes.ComparisonEqual:
								filterExpression.AddComparisonFilter(fdi.MappingName, fdi.DefaultValue, "=");
								break;

							case FilterTypes.ComparisonLessThan:
								filterExpression.AddComparisonFilter(fdi.MappingName, fdi.DefaultValue, "<");
								break;

							case FilterTypes.ComparisonLessThanOrEqual:
								filterExpression.AddComparisonFilter(fdi.MappingName, fdi.DefaultValue, "<=");
								break;

							case FilterTypes.ComparisonGreaterThan:
								filterExpression.AddComparisonFilter(fdi.MappingName, fdi.DefaultValue, ">");
								break;

							case FilterTypes.ComparisonGreaterThanOrEqual:
								filterExpression.AddComparisonFilter(fdi.MappingName, fdi.DefaultValue, ">=");
								break;
						}
					}

					// Convert the result
					dt = rfc.Tables[method.ReturnParameter.Name].ToADOTable();

					// Prepare the table
					dt = PrepareTable(dt, limit, filterExpression.IsEmpty ? null : filterExpression.Value);
					}
					finally
					{
						// Now close it
						connection.Close();
					}
				}, ProgressDialogSettings.WithLabelOnly);

				if (progressDialogResult.OperationFailed)
				{
					MessageBoxHelper.ShowErrorForProgressDialog(progressDialogResult.Error);
					return;
				}

				if (dt != null && dt.Rows.Count == 0)
				{
					MessageBoxHelper.Show(StringTable.CouldNotFindAnyData);
					return;
				}

				PreviewGrid.ItemsSource = dt.AsDataView();
			}
			catch (Exception ex)
			{
				MessageBoxHelper.ShowError(StringTable.CouldNotExecutePreview, ex);
			}
		}

		/// <summary>
		/// Looks up the parameter's declared type and converts the text to the matching .NET type
		/// before assigning it.
		/// </summary>
		private void SetFunctionParameterValue(RFCFunction function, string name, string value)
		{
			var expectedType = string.Empty;
			try
			{
				// If the type cannot be determined, expectedType stays empty and the exception is
				// swallowed.
				var dotnetTypeName = TypeHelper.GetDotNetTypeName(function.Exports[name].Type.ToString());
				expectedType = TypeHelper.GetDotNetType(dotnetTypeName).ToString();
			}
			catch // Could not determine the dotnet type so we take the string value
			{
			}

			// Set the parameter
			var paramValue = GetValueOrDefault(value, expectedType);
			// A null conversion result falls back to the raw string.
			if (paramValue == null)
			{
				paramValue = value;
			}
			function.Exports[name].ParamValue = paramValue;
		}

		/// <summary>
		/// A null value is treated as an empty string, so originalType is always string.
		/// </summary>
		private object GetValueOrDefault(string value, string targetTypeName)
		{
			object returnValue = value ?? string.Empty;

			var targetType = TypeHelper.GetDotNetType(targetTypeName);
			var originalType = returnValue.GetType();

			var converter = TypeDescriptor.GetConverter(originalType);
			// When the string converter cannot produce the target type, the manual cases below
			// parse it instead; e.g. "42" with an int target returns 42, while "abc" makes
			// Convert.ToInt32 throw a FormatException.
			if (converter.CanConvertTo(targetType) == false)
			{
				if (targetType == originalType)
				{
					return returnValue; // This is not a problem :)
				}
				if (targetType == typeof(string))
				{
					return returnValue.ToString();
				}
				if (targetType == typeof(int) && originalType == typeof(string))
				{
					return Convert.ToInt32(returnValue.ToString());
				}
				if (targetType == typeof(double) && originalType == typeof(string))
				{
					return Convert.ToDouble(returnValue.ToString());
				}
				if (targetType == typeof(float) && originalType == typeof(string))
				{
					return Convert.ToDouble(returnValue.ToString());
				}
				if (targetType == typeof(decimal) && originalType == typeof(string))
				{
					return Convert.ToDecimal(returnValue.ToString());
				}

				// Reached for any target type not handled above.
				throw new ArgumentException(string.Format(StringTable.CannotConvertValueTypes, originalType.ToString(), targetTypeName));
			}

			return converter.ConvertTo(returnValue, targetType);
		}

		/// <summary>
		/// Renames each column from its FieldName to the entity field's Name when one is set, then
		/// drops columns of deselected fields. Columns without a matching field are kept, and any
		/// exception is swallowed.
		/// </summary>
		private void ChangeEntityPropertyNames(DataTable dt)
		{
			try
			{
				var propertiesToRemove = new List<string>();

				foreach (var dc in dt.Columns)
				{
					var dataColumn = (DataColumn)dc;

					var entityField = _entityInfo.Fields.FirstOrDefault(f => f.FieldName == dataColumn.ColumnName);
					if (entityField != null)
					{
						if (!string.IsNullOrWhiteSpace(entityField.Name))
						{
							dataColumn.ColumnName = entityField.Name;
						}

						if (!entityField.IsSelected)
						{
							// The renamed column name is recorded, since that is the name the
							// column has by the time the removal loop runs.
							propertiesToRemove.Add(dataColumn.ColumnName);
						}
					}
				}

				foreach (var propertyName in propertiesToRemove)
				{
					dt.Columns.Remove(propertyName);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Example: identifiers A and B give "A ASC, B ASC, ", and TrimEnd strips the trailing
		/// comma and space to leave "A ASC, B ASC"; with no identifiers the string is empty.
		/// </summary>
		private string GetIdentifierSortingString()
		{
			var sb = new StringBuilder();
			foreach (var field in _entityInfo.Identifiers)
			{
				sb.AppendFormat("{0} ASC, ", field.FieldName);
			}

			return sb.ToString().TrimEnd(", ".ToCharArray());
		}

		/// <summary>
		/// Copies only matching rows, in identifier order, into a clone of the schema, keeping at
		/// most limit rows when limit is positive; a null filterExpression selects all rows.
		/// </summary>
		private DataTable PrepareTable(DataTable dataTable, int limit, string filterExpression)
		{
			DataTable returnValue = dataTable.Clone();

			if (limit <= 0)
			{
				foreach (var dr in dataTable.Select(filterExpression, GetIdentifierSortingString()))
				{
					returnValue.ImportRow(dr);
				}
			}
			else
			{
				foreach (var dr in dataTable.Select(filterExpression, GetIdentifierSortingString()))
				{
					// The loop still visits every selected row, but after limit imports the
					// counter is at or below zero and no further rows are imported.
					if (limit-- > 0)
					{
						returnValue.ImportRow(dr);
					}
				}
			}

			ChangeEntityPropertyNames(returnValue);

			return returnValue;
		}
	}
}
