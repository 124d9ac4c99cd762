// Stand-in for the DevExpress WPF data grid (GridControl, GridColumn, TableView) that the plug-in
// uses: a plain WPF DataGrid that shows rows, filters by column values, keeps its selection in
// bound properties and saves its column layout to XML.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.Xpf.Grid
{
    /// <summary>The grid's view settings; nothing is read from it.</summary>
    public class TableView : DependencyObject
    {
    }

    /// <summary>A grid column shown as a DataGrid text column bound to FieldName.</summary>
    public class GridColumn
    {
        private string fieldName;
        private object header;
        private int visibleIndex = -1;
        private object autoFilterValue;
        private ClauseType autoFilterCriteria = ClauseType.Contains;

        internal DataGridTextColumn Column { get; } = new DataGridTextColumn();

        internal GridControl Owner { get; set; }

        public string FieldName
        {
            get { return fieldName; }
            set
            {
                fieldName = value;
                Column.Binding = new Binding(value) { Mode = BindingMode.OneWay };
                Column.SortMemberPath = value;
                Column.Header = header ?? value;
            }
        }

        public object Header
        {
            get { return header; }
            set
            {
                header = value;
                Column.Header = value ?? fieldName;
            }
        }

        /// <summary>The width shown (NaN while the column sizes itself and is not laid out).</summary>
        public double Width
        {
            get
            {
                if (Column.ActualWidth > 0)
                {
                    return Column.ActualWidth;
                }
                return Column.Width.IsAbsolute ? Column.Width.Value : double.NaN;
            }
            set { Column.Width = double.IsNaN(value) ? DataGridLength.Auto : new DataGridLength(value); }
        }

        public bool Visible
        {
            get { return Column.Visibility == Visibility.Visible; }
            set { Column.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>The column's place among the grid's columns.</summary>
        public int VisibleIndex
        {
            get { return Owner != null ? Column.DisplayIndex : visibleIndex; }
            set
            {
                visibleIndex = value;
                Owner?.ApplyVisibleIndex(this);
            }
        }

        internal int RequestedVisibleIndex
        {
            get { return visibleIndex; }
        }

        /// <summary>Rows are shown only when their cell matches this value; empty or null shows all.</summary>
        public object AutoFilterValue
        {
            get { return autoFilterValue; }
            set
            {
                autoFilterValue = value;
                Owner?.Refilter();
            }
        }

        public ClauseType AutoFilterCriteria
        {
            get { return autoFilterCriteria; }
            set
            {
                autoFilterCriteria = value;
                Owner?.Refilter();
            }
        }

        internal bool HasFilter
        {
            get { return !string.IsNullOrEmpty(Convert.ToString(autoFilterValue, CultureInfo.CurrentCulture)); }
        }

        /// <summary>The text that the column shows for the row.</summary>
        internal string CellText(object row)
        {
            if (row == null || string.IsNullOrEmpty(fieldName))
            {
                return string.Empty;
            }
            var property = row.GetType().GetProperty(fieldName);
            object value = property?.GetValue(row);
            return Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
        }

        internal bool Matches(object row)
        {
            string text = CellText(row);
            string filter = Convert.ToString(autoFilterValue, CultureInfo.CurrentCulture);
            if (autoFilterCriteria == ClauseType.Equals)
            {
                return string.Equals(text, filter, StringComparison.Ordinal);
            }
            // Every criterion other than Equals is matched here as a case-insensitive substring of
            // the shown text, unlike DevExpress, where each ClauseType has its own test.
            return text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }

    /// <summary>The grid's columns; the string indexer finds a column by FieldName (null when none).</summary>
    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        public GridColumn this[string fieldName]
        {
            get { return this.FirstOrDefault(c => c.FieldName == fieldName); }
        }
    }

    /// <summary>
    /// A read-only grid with extended row selection over its own filtered view of ItemsSource.
    /// </summary>
    public class GridControl : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(GridControl),
                new PropertyMetadata(null, (d, e) => ((GridControl)d).OnItemsSourceChanged((IEnumerable)e.NewValue)));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(GridControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((GridControl)d).OnSelectedItemChanged(e.NewValue)));

        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register(nameof(SelectedItems), typeof(IList), typeof(GridControl),
                new PropertyMetadata(null, (d, e) => ((GridControl)d).CopySelectionToList()));

        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register(nameof(View), typeof(TableView), typeof(GridControl));

        private readonly DataGrid dataGrid;
        private ListCollectionView view;
        private int updateDepth;
        private IDisposable deferral;
        private object[] heldSelection;
        private bool syncing;

        public GridControl()
        {
            // The grid is fixed to read-only, full-row selection, unlike DevExpress, where a
            // TableView allows cell editing unless AllowEditing is turned off.
            dataGrid = new DataGrid
            {
                AutoGenerateColumns = false,
                IsReadOnly = true,
                SelectionMode = DataGridSelectionMode.Extended,
                SelectionUnit = DataGridSelectionUnit.FullRow,
                CanUserAddRows = false,
                CanUserDeleteRows = false
            };
            dataGrid.SelectionChanged += DataGrid_SelectionChanged;
            Content = dataGrid;
            Columns = new GridColumnCollection();
            Columns.CollectionChanged += Columns_CollectionChanged;
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>A bound list whose contents the grid keeps equal to its selected rows.</summary>
        public IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        public TableView View
        {
            get { return (TableView)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        public GridColumnCollection Columns { get; }

        /// <summary>Holds the grid's refreshes until the matching EndDataUpdate; calls nest.</summary>
        public void BeginDataUpdate()
        {
            if (updateDepth++ == 0)
            {
                HoldView();
            }
        }

        public void EndDataUpdate()
        {
            if (updateDepth == 0)
            {
                return;
            }
            if (--updateDepth == 0)
            {
                ReleaseView();
            }
        }

        /// <summary>Writes each column's FieldName, Width, VisibleIndex and Visible.</summary>
        public void SaveLayoutToXml(string path)
        {
            // Only these four column values are written, unlike DevExpress, whose saved layout
            // also holds sorting, grouping and filters. Here those are not kept across a save and
            // restore.
            var root = new XElement("GridLayout",
                Columns.Select(c => new XElement("Column",
                    new XAttribute("FieldName", c.FieldName ?? string.Empty),
                    new XAttribute("Width", c.Width.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("VisibleIndex", c.VisibleIndex.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("Visible", c.Visible))));
            new XDocument(root).Save(path);
        }

        /// <summary>Applies a saved layout to the columns with the same FieldName.</summary>
        public void RestoreLayoutFromXml(string path)
        {
            XDocument doc = XDocument.Load(path);
            var saved = doc.Root.Elements("Column")
                .Select(e => new
                {
                    Column = Columns[(string)e.Attribute("FieldName")],
                    Width = double.Parse((string)e.Attribute("Width"), CultureInfo.InvariantCulture),
                    VisibleIndex = int.Parse((string)e.Attribute("VisibleIndex"), CultureInfo.InvariantCulture),
                    Visible = bool.Parse((string)e.Attribute("Visible"))
                })
                .Where(s => s.Column != null)
                .OrderBy(s => s.VisibleIndex)
                .ToList();
            foreach (var s in saved)
            {
                s.Column.Width = s.Width;
                s.Column.Visible = s.Visible;
                s.Column.VisibleIndex = s.VisibleIndex;
            }
        }

        internal void Refilter()
        {
            if (view == null)
            {
                return;
            }
            view.LiveFilteringProperties.Clear();
            foreach (GridColumn column in Columns.Where(c => c.HasFilter))
            {
                view.LiveFilteringProperties.Add(column.FieldName);
            }
            // Setting the filter refreshes the view, or marks it for refresh while it is held.
            view.Filter = PassesFilter;
        }

        internal void ApplyVisibleIndex(GridColumn column)
        {
            if (!dataGrid.Columns.Contains(column.Column) || column.RequestedVisibleIndex < 0)
            {
                return;
            }
            column.Column.DisplayIndex = Math.Min(column.RequestedVisibleIndex, dataGrid.Columns.Count - 1);
        }

        private bool PassesFilter(object row)
        {
            return Columns.Where(c => c.HasFilter).All(c => c.Matches(row));
        }

        private void OnItemsSourceChanged(IEnumerable source)
        {
            bool held = updateDepth > 0;
            if (held)
            {
                ReleaseView();
            }
            view = null;
            if (source != null)
            {
                view = new ListCollectionView(source as IList ?? source.Cast<object>().ToList());
                view.IsLiveFiltering = true;
                Refilter();
            }
            dataGrid.ItemsSource = view;
            if (held)
            {
                HoldView();
            }
        }

        /// <summary>
        /// The DataGrid lets go of the view while it is held, so nothing reads the view until the
        /// deferred refresh has run; the selection is put back afterwards.
        /// </summary>
        private void HoldView()
        {
            if (view == null)
            {
                return;
            }
            heldSelection = dataGrid.SelectedItems.Cast<object>().ToArray();
            syncing = true;
            dataGrid.ItemsSource = null;
            syncing = false;
            deferral = view.DeferRefresh();
        }

        private void ReleaseView()
        {
            if (deferral == null)
            {
                return;
            }
            deferral.Dispose();
            deferral = null;
            syncing = true;
            dataGrid.ItemsSource = view;
            foreach (object item in heldSelection.Where(i => view.Contains(i)))
            {
                dataGrid.SelectedItems.Add(item);
            }
            syncing = false;
            heldSelection = null;
            CopySelectionToList();
            SetCurrentValue(SelectedItemProperty, dataGrid.SelectedItem);
        }

        private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (GridColumn column in e.OldItems)
                {
                    column.Owner = null;
                    dataGrid.Columns.Remove(column.Column);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                dataGrid.Columns.Clear();
            }
            if (e.NewItems != null)
            {
                foreach (GridColumn column in e.NewItems)
                {
                    column.Owner = this;
                    dataGrid.Columns.Add(column.Column);
                }
            }
            foreach (GridColumn column in Columns.Where(c => c.RequestedVisibleIndex >= 0).OrderBy(c => c.RequestedVisibleIndex))
            {
                ApplyVisibleIndex(column);
            }
            Refilter();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != dataGrid || syncing || updateDepth > 0)
            {
                return;
            }
            syncing = true;
            SetCurrentValue(SelectedItemProperty, dataGrid.SelectedItem);
            syncing = false;
            CopySelectionToList();
        }

        private void OnSelectedItemChanged(object item)
        {
            if (syncing || updateDepth > 0 || Equals(dataGrid.SelectedItem, item))
            {
                return;
            }
            dataGrid.SelectedItem = item;
        }

        private void CopySelectionToList()
        {
            IList list = SelectedItems;
            if (list == null || updateDepth > 0)
            {
                return;
            }
            list.Clear();
            foreach (object item in dataGrid.SelectedItems)
            {
                list.Add(item);
            }
        }
    }
}
