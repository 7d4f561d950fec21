/*
 * Finds the WPF DataGrid containers for rows and cells. When a container has not been generated
 * yet, the code scrolls it into view and looks it up again, and GetRow also updates the layout
 * first. Results can still be null. GetCell with two indexes gets the row through GetRow, then
 * takes the cell at the column index from that row's cells presenter.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WebServiceDesigner
{
	internal static class DataGridExtensions
	{
		public static DataGridCell GetCell(this DataGrid dataGrid, DataGridRow row, int column)
		{
			if (row != null)
			{
				var presenter = row.GetChild<DataGridCellsPresenter>();
				if (presenter == null)
				{
					dataGrid.ScrollIntoView(row, dataGrid.Columns[column]);
					presenter = row.GetChild<DataGridCellsPresenter>();
				}

				return (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
			}

			return null;
		}

		public static DataGridCell GetCell(this DataGrid dataGrid, int row, int column)
		{
			var rowContainer = dataGrid.GetRow(row);
			return dataGrid.GetCell(rowContainer, column);
		}

		public static DataGridRow GetRow(this DataGrid dataGrid, int index)
		{
			var row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
			// With virtualization, rows outside the viewport have no container, so the first
			// lookup can return null.
			if (row == null)
			{
				dataGrid.UpdateLayout();
				dataGrid.ScrollIntoView(dataGrid.Items[index]);
				row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
			}

			return row;
		}

		/// <summary>
		/// Returns null when nothing is selected or the selected row has no generated container.
		/// </summary>
		public static DataGridRow GetSelectedRow(this DataGrid dataGrid) => (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromItem(dataGrid.SelectedItem);
    }
}
