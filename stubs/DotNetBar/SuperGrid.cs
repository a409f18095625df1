// Stand-in for the DevComponents DotNetBar control suite (not served by any registry):
// SuperGrid, a Windows Forms DataGridView with a primary grid panel of columns, rows and cells.
// Filtering is offered through a popup opened by a right click on a column header.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace DevComponents.DotNetBar.SuperGrid.Style
{
    public enum Alignment { NotSet, TopLeft }

    public class CellVisualStyle
    {
        public Alignment Alignment { get; set; }
    }

    public class CellVisualStyles
    {
        public CellVisualStyle Default { get; } = new CellVisualStyle();
    }
}

namespace DevComponents.DotNetBar.SuperGrid
{
    public enum Tbool { NotSet, True, False }

    public class GridCell
    {
        public GridCell() { }
        public GridCell(object value) { Value = value; }

        public object Value { get; set; }
        public int ColumnIndex { get; internal set; } = -1;
        public int RowIndex { get; internal set; } = -1;
        public CellVisualStyles CellStyles { get; } = new CellVisualStyles();
    }

    public class GridCellCollection : Collection<GridCell> { }

    public class GridRow
    {
        private int _height = -1;
        internal DataGridViewRow View;

        public GridRow() { }
        internal GridRow(DataGridViewRow view) { View = view; }

        public GridCellCollection Cells { get; } = new GridCellCollection();

        public int RowHeight
        {
            get { return View?.Height ?? _height; }
            set { _height = value; if (View != null) View.Height = value; }
        }

        public bool IsSelected
        {
            get { return View?.Selected ?? false; }
            set { if (View != null) View.Selected = value; }
        }
    }

    // The unbound rows of a grid panel; each added row becomes a row of the grid view.
    public class GridRowCollection : Collection<GridRow>
    {
        private readonly GridPanel _panel;
        internal GridRowCollection(GridPanel panel) { _panel = panel; }

        protected override void InsertItem(int index, GridRow row)
        {
            base.InsertItem(index, row);
            var grid = _panel.Grid;
            while (grid.ColumnCount < row.Cells.Count)
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Column" + grid.ColumnCount, SortMode = DataGridViewColumnSortMode.NotSortable });
            var view = new DataGridViewRow();
            view.CreateCells(grid, row.Cells.Select(c => c.Value is string s ? Markup.Plain(s) : c.Value).ToArray());
            view.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                row.Cells[i].ColumnIndex = i;
                if (row.Cells[i].CellStyles.Default.Alignment == Alignment.TopLeft) view.Cells[i].Style.Alignment = DataGridViewContentAlignment.TopLeft;
            }
            grid.Rows.Insert(index, view);
            row.View = grid.Rows[index];
            if (row.RowHeight > 0) row.View.Height = row.RowHeight;
            Renumber();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _panel.Grid.Rows.RemoveAt(index);
            Renumber();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _panel.Grid.Rows.Clear();
        }

        private void Renumber()
        {
            for (int i = 0; i < Count; i++) foreach (var cell in this[i].Cells) cell.RowIndex = i;
        }
    }

    public class GridColumn
    {
        private string _display = "";
        internal readonly DataGridViewColumn View;

        internal GridColumn(GridPanel panel, DataGridViewColumn view) { GridPanel = panel; View = view; }

        public GridPanel GridPanel { get; }
        public string Name => View.Name;
        public object FilterValue { get; set; }
        /// <summary>
        /// FilterExpr, like FilterValue, is only stored here. No row is ever hidden, so a new
        /// expression changes nothing on screen. SuperGrid, by contrast, evaluates a column's
        /// filter and shows only the rows that match it.
        /// </summary>
        public string FilterExpr { get; set; }
        public Tbool ShowPanelFilterExpr { get; set; }

        // The filter shown to the user; it also becomes the header's tool tip.
        public string FilterDisplayValue
        {
            get { return _display; }
            set { _display = value ?? ""; View.ToolTipText = _display; }
        }
    }

    // The columns of the grid view, by name.
    public class GridColumnCollection
    {
        private readonly GridPanel _panel;
        private readonly Dictionary<DataGridViewColumn, GridColumn> _columns = new Dictionary<DataGridViewColumn, GridColumn>();
        internal GridColumnCollection(GridPanel panel) { _panel = panel; }

        public GridColumn this[string name] => _panel.Grid.Columns.Contains(name) ? Of(_panel.Grid.Columns[name]) : null;

        internal GridColumn Of(DataGridViewColumn view)
        {
            if (!_columns.TryGetValue(view, out var column)) _columns[view] = column = new GridColumn(_panel, view);
            return column;
        }
    }

    // The filter of a grid panel: when visible (and filtering enabled) a right click on a column
    // header opens the column's filter popup.
    public class GridFilter
    {
        public bool Visible { get; set; }
    }

    // The popup that edits a column's filter: a text box and a panel of items.
    public class FilterPopup
    {
        internal FilterPopup(Control control) { Control = control; }
        public Control Control { get; }
    }

    public class GridPanel
    {
        internal readonly SuperGridControl Grid;

        internal GridPanel(SuperGridControl grid)
        {
            Grid = grid;
            Columns = new GridColumnCollection(this);
            Rows = new GridRowCollection(this);
        }

        public GridColumnCollection Columns { get; }
        public GridRowCollection Rows { get; }
        public GridFilter Filter { get; } = new GridFilter();
        public bool EnableFiltering { get; set; }
        public bool EnableRowFiltering { get; set; }
        public bool EnableColumnFiltering { get; set; }

        public GridRow ActiveRow => Grid.CurrentRow == null ? null : RowOf(Grid.CurrentRow);

        public ReadOnlyCollection<GridRow> GetSelectedRows() =>
            Grid.SelectedRows.Cast<DataGridViewRow>().Concat(Grid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow))
                .Distinct().OrderBy(r => r.Index).Select(RowOf).ToList().AsReadOnly();

        public void SelectAll() => Grid.SelectAll();
        public void ClearAll() => Grid.ClearSelection();

        // Copies the selected cells as lines of text, values split by the separator.
        public void CopySelectedCellsToClipboard(bool includeColumnHeaders, bool includeRowHeaders, char separator, bool quoteValues, bool includeHiddenColumns)
        {
            var cells = Grid.SelectedCells.Cast<DataGridViewCell>().Where(c => includeHiddenColumns || c.OwningColumn.Visible).ToList();
            if (cells.Count == 0) return;
            var columns = cells.Select(c => c.OwningColumn).Distinct().OrderBy(c => c.DisplayIndex).ToList();
            Func<object, string> text = v => quoteValues ? "\"" + Convert.ToString(v) + "\"" : Convert.ToString(v);
            var result = new StringBuilder();
            if (includeColumnHeaders)
                result.AppendLine((includeRowHeaders ? separator.ToString() : "") + string.Join(separator.ToString(), columns.Select(c => text(c.HeaderText))));
            foreach (var row in cells.Select(c => c.OwningRow).Distinct().OrderBy(r => r.Index))
                result.AppendLine((includeRowHeaders ? (row.Index + 1) + separator.ToString() : "")
                    + string.Join(separator.ToString(), columns.Select(c => cells.Contains(row.Cells[c.Index]) ? text(row.Cells[c.Index].FormattedValue) : "")));
            Clipboard.SetText(result.ToString());
        }

        private GridRow RowOf(DataGridViewRow view) => Rows.FirstOrDefault(r => r.View == view) ?? new GridRow(view);
    }

    public class GridCellClickEventArgs : EventArgs
    {
        public GridCellClickEventArgs(GridPanel gridPanel, GridCell gridCell) { GridPanel = gridPanel; GridCell = gridCell; }
        public GridPanel GridPanel { get; }
        public GridCell GridCell { get; }
    }

    public class GridDataBindingCompleteEventArgs : EventArgs
    {
        public GridDataBindingCompleteEventArgs(GridPanel gridPanel) { GridPanel = gridPanel; }
        public GridPanel GridPanel { get; }
    }

    public class GridFilterEditValueChangedEventArgs : EventArgs
    {
        public GridFilterEditValueChangedEventArgs(GridPanel gridPanel, GridColumn gridColumn, GridFilter filterPanel,
            object oldValue, object newValue, string newDisplayValue, string newExpr)
        {
            GridPanel = gridPanel; GridColumn = gridColumn; FilterPanel = filterPanel;
            OldValue = oldValue; NewValue = newValue; NewDisplayValue = newDisplayValue; NewExpr = newExpr;
        }

        public GridPanel GridPanel { get; }
        public GridColumn GridColumn { get; }
        public GridFilter FilterPanel { get; }
        public object OldValue { get; }
        public object NewValue { get; set; }
        public string NewDisplayValue { get; set; }
        public string NewExpr { get; set; }
    }

    public class GridFilterEndEditEventArgs : EventArgs
    {
        public GridFilterEndEditEventArgs(GridPanel gridPanel, GridColumn gridColumn, GridFilter filterPanel)
        {
            GridPanel = gridPanel; GridColumn = gridColumn; FilterPanel = filterPanel;
        }

        public GridPanel GridPanel { get; }
        public GridColumn GridColumn { get; }
        public GridFilter FilterPanel { get; }
    }

    public class GridFilterPopupLoadedEventArgs : EventArgs
    {
        public GridFilterPopupLoadedEventArgs(GridPanel gridPanel, GridColumn gridColumn, FilterPopup filterPopup)
        {
            GridPanel = gridPanel; GridColumn = gridColumn; FilterPopup = filterPopup;
        }

        public GridPanel GridPanel { get; }
        public GridColumn GridColumn { get; }
        public FilterPopup FilterPopup { get; }
    }

    public class SuperGridControl : DataGridView
    {
        public SuperGridControl()
        {
            PrimaryGrid = new GridPanel(this);
            AllowUserToAddRows = false;
        }

        public GridPanel PrimaryGrid { get; }

        public new event EventHandler<GridCellClickEventArgs> CellClick;
        public new event EventHandler<GridDataBindingCompleteEventArgs> DataBindingComplete;
        public event EventHandler<GridFilterEditValueChangedEventArgs> FilterEditValueChanged;
        public event EventHandler<GridFilterEndEditEventArgs> FilterEndEdit;
        public event EventHandler<GridFilterPopupLoadedEventArgs> FilterPopupLoaded;

        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            base.OnCellClick(e);
            var value = e.RowIndex >= 0 && e.ColumnIndex >= 0 ? Rows[e.RowIndex].Cells[e.ColumnIndex].Value : null;
            // The event carries a new GridCell built from the clicked value and indexes, not the
            // cell held in the row's Cells collection. Changes made to it in a handler never reach
            // the grid. SuperGrid passes the clicked cell itself.
            CellClick?.Invoke(this, new GridCellClickEventArgs(PrimaryGrid, new GridCell(value) { ColumnIndex = e.ColumnIndex, RowIndex = e.RowIndex }));
        }

        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            base.OnDataBindingComplete(e);
            DataBindingComplete?.Invoke(this, new GridDataBindingCompleteEventArgs(PrimaryGrid));
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseClick(e);
            var panel = PrimaryGrid;
            if (e.Button == MouseButtons.Right && e.ColumnIndex >= 0 && panel.Filter.Visible && panel.EnableFiltering && panel.EnableColumnFiltering)
                ShowFilterPopup(panel.Columns.Of(Columns[e.ColumnIndex]));
        }

        // The text box edits the column's filter: Enter applies it (FilterEditValueChanged, then
        // FilterEndEdit), Escape closes. The item panel below is filled by FilterPopupLoaded.
        private void ShowFilterPopup(GridColumn column)
        {
            var box = new TextBox { Dock = DockStyle.Top, Text = column.FilterDisplayValue };
            var items = new ItemPanel { Dock = DockStyle.Fill, LayoutOrientation = eOrientation.Vertical, Height = 60 };
            var content = new Panel { Width = 200, Height = 90 };
            content.Controls.Add(items);
            content.Controls.Add(box);
            var popup = new ToolStripDropDown { Padding = Padding.Empty };
            popup.Items.Add(new ToolStripControlHost(content) { Padding = Padding.Empty, Margin = Padding.Empty });
            FilterPopupLoaded?.Invoke(this, new GridFilterPopupLoadedEventArgs(PrimaryGrid, column, new FilterPopup(items)));
            items.Refresh();
            items.ItemClick += (s, e) => popup.Close();
            box.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape) popup.Close();
                if (e.KeyCode != Keys.Enter) return;
                e.SuppressKeyPress = true;
                var old = column.FilterValue;
                var args = new GridFilterEditValueChangedEventArgs(PrimaryGrid, column, PrimaryGrid.Filter, old, box.Text, box.Text, column.FilterExpr);
                FilterEditValueChanged?.Invoke(this, args);
                column.FilterValue = args.NewValue;
                column.FilterDisplayValue = args.NewDisplayValue;
                column.FilterExpr = args.NewExpr;
                FilterEndEdit?.Invoke(this, new GridFilterEndEditEventArgs(PrimaryGrid, column, PrimaryGrid.Filter));
                popup.Close();
            };
            var header = GetCellDisplayRectangle(column.View.Index, -1, false);
            popup.Show(this, header.Left, header.Bottom);
            box.Focus();
        }
    }
}
