/*
 * Shows the rows waiting to be processed in a data grid so the user can tick the ones to keep,
 * then hands the edited list back. Once the window loads, it binds the row list held in the static
 * AdifControls.ToProcessConfig through the ItemCollectionViewSource resource. The header checkbox
 * handlers set every row's Selected flag and the AllSelected state in AdifSelectModel. Done writes
 * the list back, closes the window and raises OnMessageReceived with SELECTED text so the caller
 * can continue.
 */
using QslCreator.Adif;
using static QslCreator.Common.EventObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QslCreator.windows.AdifSelectWindow
{
  /// <summary>
  /// Interaction logic for AdifSelect.xaml
  /// </summary>
  public partial class AdifSelect : Window
  {
    AdifSelectViewModel VM;
    List<AdifRowModel> rows;
    LogEventArgs _agr;
    public event EventHandler OnMessageReceived;

    public AdifSelect(AdifControls adifControl)
    {
      InitializeComponent();
      VM = new AdifSelectViewModel();
      // Rows are read from the static shared configuration, and AllSelected starts true so the
      // header toggle shows as checked on load.
      VM.viewData.AdifRowsContainers = AdifControls.ToProcessConfig.AdifRowsContainers;
      VM.viewData.AllSelected = true;     
    }

    private void SetUpGrid()
    {
      // The grid is bound to this same list object, so ticking a row changes the shared entries in
      // place.
      rows = VM.viewData.AdifRowsContainers;

      var vwSource = (CollectionViewSource)FindResource("ItemCollectionViewSource");
      vwSource.Source = rows;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      SetUpGrid();
    }

    private void Done_Click(object sender, RoutedEventArgs e)
    {
      // The event is raised after Close, so handlers run with the window already closed.
      AdifControls.ToProcessConfig.AdifRowsContainers = rows;
      this.Close();
      _agr = new LogEventArgs
      {
        Data = "Selected",
        EventText = "SELECTED"
      };
      OnMessageReceived?.Invoke(this, _agr);
    }

    private void FieldDataGridChecked(object sender, RoutedEventArgs e)
    {
      // Ticking the header selects every row, whatever its previous state.
      foreach (AdifRowModel row in rows)
      {
        row.Selected = true;
      }
      VM.viewData.AllSelected = true;
      SetDatagridRefresh(sender);
    }

    private void FieldDataGridUnchecked(object sender, RoutedEventArgs e)
    {
      foreach (AdifRowModel Container in rows)
      {
        Container.Selected = false;
      }
      VM.viewData.AllSelected = false;
      SetDatagridRefresh(sender);
    }

    private void SetDatagridRefresh(object sender)
    {
      // Two calls are made because in a WPF DataGrid the first commits the pending cell edit and
      // the second commits the row edit. The view is then refreshed so the grid shows the changed
      // Selected values.
      QsoDataGrid.CommitEdit();
      QsoDataGrid.CommitEdit();
      CollectionViewSource.GetDefaultView(QsoDataGrid.ItemsSource).Refresh();
      (sender as CheckBox).IsChecked = VM.viewData.AllSelected;
    }

    private void QsoDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {

    }

    private void QsoDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

    }

    /// <summary>
    /// Sets the header checkbox from AllSelected each time it loads, so it starts out matching the
    /// shared state.
    /// </summary>
    private void SelToggle_Loaded(object sender, RoutedEventArgs e)
    {
      (sender as CheckBox).IsChecked = VM.viewData.AllSelected;
    }
  }

  /// <summary>
  /// Holds the row list and the all-selected flag. Each setter raises PropertyChanged, even when
  /// the new value equals the old one.
  /// </summary>
  public class AdifSelectModel : INotifyPropertyChanged
  {
    private List<AdifRowModel> adifRowsContainers { get; set; }

    public List<AdifRowModel> AdifRowsContainers
    {
      get
      {
        return this.adifRowsContainers;
      }

      set
      {
        adifRowsContainers = value;
        this.OnPropertyChanged("AdifRowsContainers");
      }
    }

    private bool allSelected;
    public bool AllSelected
    {
      get
      {
        return this.allSelected;
      }

      set
      {
        allSelected = value;
        this.OnPropertyChanged("AllSelected");
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    
    private void OnPropertyChanged(string propertyName)
    {
      if (this.PropertyChanged != null)
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
  }

  /// <summary>
  /// Wraps a single AdifSelectModel created on construction, and the window reads and writes state
  /// through viewData.
  /// </summary>
  class AdifSelectViewModel
  {
    private AdifSelectModel viewdata;

    public AdifSelectViewModel()
    {
      this.viewdata = new AdifSelectModel();
    }

    public AdifSelectModel viewData
    {
      get { return this.viewdata; }

      set { this.viewdata = value; }
    }
  }
}
