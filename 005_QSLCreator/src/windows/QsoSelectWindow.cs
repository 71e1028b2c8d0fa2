/*
 * Lets the user choose which ADIF rows get processed. On load it reads the rows from the static
 * AdifControls.ToProcessConfig and binds them through AdifRowViewModel. The buttons flip each
 * row's Selected flag, either for all rows or for the grid's highlighted rows. Done writes the
 * list back to ToProcessConfig, closes the window and raises OnMessageReceived with "SELECTED".
 * The window position is read from the persistence file at start and saved on closing.
 */
using LORVIMEX.Common.Hamradio.Windows;
using QslCreator.Adif;
using static QslCreator.Common.EventObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;


namespace QslCreator.windows
{
	public partial class QsoSelectWindow : Window
	{
		private LogEventArgs _agr;
		private List<AdifRowModel> rows;
		/// <summary>
		/// Persistence file name that WindowRestore uses to read and store the window bounds.
		/// </summary>
		const string V = "SelectWindow_Persitance.config";
		DataGrid dg;
		public event EventHandler OnMessageReceived;
		private bool AllSelected = true;
		private readonly string filename = V;
		WindowRestore winr = new WindowRestore();

		public QsoSelectWindow(AdifControls adifControls)
		{
			InitializeComponent();
			WindowStartPosition();
		}

		/// <summary>
		/// Only Left and Top are applied from the stored bounds; the size stays as the XAML defines
		/// it.
		/// </summary>
		private void WindowStartPosition()
		{
			Rect bounds = winr.Window_BoundsSave(filename);
			this.Left = bounds.Left;
			this.Top = bounds.Top;
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			winr.Window_Closing(filename, this.RestoreBounds);
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			SetUpGrid();
		}

		private void QsoDataGrid_Loaded(object sender, RoutedEventArgs e)
		{
			// Kept for SelectedOn_Click and SelectedOff_Click, which read the grid's highlighted
			// rows from it.
			dg = sender as DataGrid;
		}

		private void SetUpGrid()
		{
			rows = AdifControls.ToProcessConfig.AdifRowsContainers;
			AllSelected = IsAllSelected();
			AdifRowViewModel liste = new AdifRowViewModel();
			liste.PopulateAdifRows(rows);
			this.DataContext = liste;
		}

		/// <summary>
		/// Returns false as soon as any row is unselected; an empty list gives true.
		/// </summary>
		private bool IsAllSelected()
		{
			bool returnvalue = true;
			foreach (AdifRowModel row in rows)
			{
				if (row.Selected == false)
				{
					returnvalue = false;
				}
			}
			return returnvalue;
		}
		/// <summary>
		/// The window closes before the event fires, so subscribers react after it is gone.
		/// </summary>
		private void Done_Click(object sender, RoutedEventArgs e)
		{
			AdifControls.ToProcessConfig.AdifRowsContainers = rows;

			this.Close();

			_agr = new LogEventArgs
			{
				Data = "Selected",
				EventText = "SELECTED"
			};
			OnMessageReceived?.Invoke(this, _agr);
		}

		private void SelectAllOn_Click(object sender, RoutedEventArgs e)
		{
			foreach (AdifRowModel row in rows)
			{
				row.Selected = true;
			}
		}
		private void SelectAllOff_Click(object sender, RoutedEventArgs e)
		{
			foreach (AdifRowModel row in rows)
			{
				row.Selected = false;
			}
		}
		private void SelectedOn_Click(object sender, RoutedEventArgs e)
		{
			// SelectedItems are the rows highlighted in the grid, which is separate from each
			// row's Selected flag.
			if (dg.SelectedItems.Count > 0)
			{
				foreach (AdifRowModel row in dg.SelectedItems)
				{
					row.Selected = true;
				}
			}
		}
		private void SelectedOff_Click(object sender, RoutedEventArgs e)
		{
			if (dg.SelectedItems.Count > 0)
			{
				foreach (AdifRowModel row in dg.SelectedItems)
				{
					row.Selected = false;
				}
			}
		}

		private void Search_Click(object sender, RoutedEventArgs e)
		{
			String searchfield = SearhField.Text;
			// Needs at least two characters; shorter input is ignored and left in the box.
			if (searchfield.Length > 1)
			{
				SearchValue(searchfield);
				SearhField.Text = "";
			}
		}

		private void SearchValue(string matchValue)
		{
			// Searches only the second column, and the cast throws if that column is not a
			// DataGridTextColumn.
			var binding = ((DataGridTextColumn)QsoDataGrid.Columns[1]).Binding as System.Windows.Data.Binding;

			// Evaluates the column's binding against one item by attaching it to a throwaway
			// UserControl's Content and reading the value back.
			Func<object, System.Windows.Data.Binding, object> getBoundValue = (srcObj, bind) => {
				var uc = new UserControl() { DataContext = srcObj };
				uc.SetBinding(ContentProperty, bind);
				return uc.GetValue(ContentProperty);
			};
			foreach (var item in QsoDataGrid.Items)
			{
				// Exact, case-sensitive comparison; the first matching row is selected and
				// scrolled into view, and the search stops.
				if ((string)getBoundValue(item, binding) == matchValue)
				{
					QsoDataGrid.SelectedItem = item;
					QsoDataGrid.ScrollIntoView(item);
					return;
				}
			}
		}
	}
}
