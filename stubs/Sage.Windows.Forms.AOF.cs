// Stand-in for the host framework's grid agents (Sage.Windows.Forms.AOF) and its selection grid component
// (Sage.Windows.Forms.CompositeControls): the agents that give the data-bound grid its selection mode, column
// configuration, context menus, totals row, value formatting and Tab handling, and the grid helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Data.MetaData;
using Sage.Formatting;
using Sage.Messaging;
using Sage.Windows.Forms.AOF;
using Syncfusion.Windows.Forms.Grid;

namespace Sage.Windows.Forms.AOF
{
    public static class Constants
    {
        /// <summary>Message type of the GridState that sets the grid's initial column configuration.</summary>
        public const string SetDefaultConfiguration = "SetDefaultConfiguration";

        /// <summary>Task-session key ({0} = grid name) under which the grid's GridFacilitiesAgent is kept.</summary>
        public const string GridConfiguration = "GridConfiguration.{0}";
    }

    public enum RowSelectionModes { SelectOneRow, SelectManyRows, SelectNoRows }

    public interface ICalculation
    {
        /// <summary>Computes a total from a column's non-null values in the rows shown.</summary>
        object Calculate(IList<object> values);
    }

    /// <summary>Base of the host's column calculations shown in the totals row.</summary>
    public abstract class GridCalculationBase : ICalculation
    {
        public abstract object Calculate(IList<object> values);
    }

    public class NextControlInTabOrderEventArgs : EventArgs
    {
        public bool Handled { get; set; }

        public Control ParentControl { get; set; }

        public Control CurrentControl { get; set; }
    }

    /// <summary>An agent that works on a data-bound grid.</summary>
    public interface IRequireGridDataBoundGrid
    {
        GridDataBoundGrid GridReference { get; set; }

        void Activate(TaskSession taskSession);
    }

    public class AgentInfoEventArgs : EventArgs
    {
        public AgentInfoEventArgs()
        {
            GridAgentCollection = new List<IRequireGridDataBoundGrid>();
        }

        /// <summary>Task-session key of the StringCollection of controlled (always hidden) columns.</summary>
        public string ControlColumnsName { get; set; }

        /// <summary>Task-session key of the StringCollection of required (never hidden) columns.</summary>
        public string RequiredColumnsName { get; set; }

        /// <summary>The agents activated on the grid.</summary>
        public List<IRequireGridDataBoundGrid> GridAgentCollection { get; private set; }
    }

    public class SelectionGridAgentInfoEventArgs : AgentInfoEventArgs
    {
        public SelectionGridAgentInfoEventArgs()
        {
            RowSelectionMode = RowSelectionModes.SelectManyRows;
        }

        public RowSelectionModes RowSelectionMode { get; set; }
    }

    public class AgentActivatedEventArgs : EventArgs
    {
    }

    public delegate void AgentActivatedEventHandler(object sender, AgentActivatedEventArgs e);

    /// <summary>The state of one column: display position, width in pixels and whether hidden.</summary>
    public class ColState
    {
        public string DataName { get; set; }

        public int Location { get; set; }

        public int Width { get; set; }

        public bool Hidden { get; set; }
    }

    public class GridState
    {
        public GridState()
        {
            Columns = new ArrayList();
        }

        /// <summary>The ColStates.</summary>
        public ArrayList Columns { get; set; }
    }

    /// <summary>Helpers over a data-bound grid; row indexes are 1-based grid rows as shown.</summary>
    public static class GridUtility
    {
        public static DataTable GetDataTableFromDataSource(GridDataBoundGrid grid)
        {
            return grid.View != null ? grid.View.Table : null;
        }

        /// <summary>The selected rows, ascending.</summary>
        public static List<int> GetSelectedRows(GridDataBoundGrid grid)
        {
            List<int> rows = new List<int>();
            foreach (DataGridViewRow row in grid.InnerGrid.SelectedRows)
            {
                rows.Add(row.Index + 1);
            }
            rows.Sort();
            return rows;
        }

        /// <summary>The first selected row, or -1.</summary>
        public static int GetSelectedRow(GridDataBoundGrid grid)
        {
            List<int> rows = GetSelectedRows(grid);
            return rows.Count > 0 ? rows[0] : -1;
        }

        public static Collection<DataRow> GetSelectedDataRowCollection(GridDataBoundGrid grid)
        {
            Collection<DataRow> rows = new Collection<DataRow>();
            foreach (int index in GetSelectedRows(grid))
            {
                DataRow row = grid.DataRowAt(index);
                if (row != null)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>The row at which the data row is shown, or 0.</summary>
        public static int GetRowIndexFromDataRow(GridDataBoundGrid grid, DataRow row)
        {
            return grid.RowIndexOf(row);
        }

        /// <summary>The data row shown at a row, or null.</summary>
        public static DataRow GetDataRowFromRowIndex(GridDataBoundGrid grid, int rowIndex)
        {
            return grid.DataRowAt(rowIndex);
        }

        /// <summary>The grid column index (1-based, in the data source's column order), or -1.</summary>
        public static int GetColumnIndex(GridDataBoundGrid grid, string columnName)
        {
            DataGridViewColumn column = grid.FindColumn(columnName);
            return column == null ? -1 : column.Index + 1;
        }

        /// <summary>Selects that row only and makes it the current row.</summary>
        public static void SelectSingleRow(GridDataBoundGrid grid, int rowIndex)
        {
            DataGridView inner = grid.InnerGrid;
            if (rowIndex < 1 || rowIndex > inner.Rows.Count)
            {
                return;
            }
            DataGridViewRow row = inner.Rows[rowIndex - 1];
            int column = inner.CurrentCell != null && inner.Columns[inner.CurrentCell.ColumnIndex].Visible
                ? inner.CurrentCell.ColumnIndex : FirstVisibleColumn(inner);
            if (column >= 0 && inner.CurrentCell != row.Cells[column])
            {
                grid.SetCurrentCell(row.Cells[column]);
            }
            // The other rows are dropped before the row is selected, so the selection never passes through empty.
            foreach (DataGridViewRow other in inner.SelectedRows)
            {
                if (other != row)
                {
                    other.Selected = false;
                }
            }
            row.Selected = true;
        }

        /// <summary>Selects every row when the grid allows many rows to be selected.</summary>
        public static void SelectAllRows(GridDataBoundGrid grid)
        {
            if (grid.InnerGrid.MultiSelect)
            {
                grid.InnerGrid.SelectAll();
            }
        }

        public static void UnselectAllRows(GridDataBoundGrid grid)
        {
            grid.InnerGrid.ClearSelection();
        }

        private static int FirstVisibleColumn(DataGridView inner)
        {
            DataGridViewColumn first = inner.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
            return first == null ? -1 : first.Index;
        }
    }

    /// <summary>The grid's context menus, by selection state and column.</summary>
    public class GridFacilitiesAgent : IRequireGridDataBoundGrid
    {
        private sealed class Entry
        {
            public MenuItem Item;
            public bool Separator;
            public string ParentGroup;
            public GridSelectionState State;
            public string Column;
        }

        private readonly List<Entry> _entries = new List<Entry>();
        private GridDataBoundGrid _grid;

        public event AgentActivatedEventHandler Activated;

        public GridDataBoundGrid GridReference
        {
            get { return _grid; }
            set
            {
                if (_grid != null)
                {
                    _grid.InnerGrid.MouseUp -= OnGridMouseUp;
                }
                _grid = value;
            }
        }

        /// <summary>Keeps itself in the task session under the grid's configuration key and raises Activated.</summary>
        public void Activate(TaskSession taskSession)
        {
            if (_grid == null)
            {
                throw new InvalidOperationException("GridReference is not set.");
            }
            _grid.InnerGrid.MouseUp -= OnGridMouseUp;
            _grid.InnerGrid.MouseUp += OnGridMouseUp;
            taskSession.SetValue(string.Format(Constants.GridConfiguration, _grid.Name), this);
            if (Activated != null)
            {
                Activated(this, new AgentActivatedEventArgs());
            }
        }

        public void AddToMenu(GridSelectionState state, MenuItem item, bool addSeparator)
        {
            AddToMenu(null, state, item, addSeparator, null);
        }

        public void AddToMenu(GridSelectionState state, MenuItem item, bool addSeparator, string parentGroup)
        {
            AddToMenu(null, state, item, addSeparator, parentGroup);
        }

        /// <summary>An item shown (after a separator when addSeparator) for that selection state, in the sub-menu
        /// parentGroup when given; with a column, only when a cell of that column is right-clicked.</summary>
        public void AddToMenu(string columnName, GridSelectionState state, MenuItem item, bool addSeparator, string parentGroup)
        {
            if (item == null)
            {
                return;
            }
            if (columnName != null && state == GridSelectionState.ColumnCellSelection)
            {
                state = GridSelectionState.CellSelection;
            }
            _entries.Add(new Entry { Item = item, Separator = addSeparator, ParentGroup = parentGroup, State = state, Column = columnName });
        }

        /// <summary>Enables or disables the items of that text added for the state (without a column).</summary>
        public void SetEnabledState(string text, bool enabled, GridSelectionState state)
        {
            foreach (Entry entry in _entries)
            {
                if (entry.Column == null && entry.State == state && entry.Item.Text == text)
                {
                    entry.Item.Enabled = enabled;
                }
            }
        }

        /// <summary>Enables or disables the items of that text added for the column.</summary>
        public void SetEnabledState(string columnName, string text, bool enabled, GridSelectionState state)
        {
            foreach (Entry entry in _entries)
            {
                if (entry.Column != null && string.Equals(entry.Column, columnName, StringComparison.OrdinalIgnoreCase)
                    && entry.Item.Text == text
                    && (state == GridSelectionState.ColumnCellSelection || entry.State == state))
                {
                    entry.Item.Enabled = enabled;
                }
            }
        }

        /// <summary>
        /// The menu for a selection state: CellSelection (or ColumnCellSelection) shows the cell items plus the items
        /// of columnName, RowSelected the row items; the NoRow items close every menu.
        /// </summary>
        public ContextMenu BuildMenu(GridSelectionState state, string columnName)
        {
            ContextMenu menu = new ContextMenu();
            bool cell = state == GridSelectionState.CellSelection || state == GridSelectionState.ColumnCellSelection;
            List<Entry> shown = new List<Entry>();
            if (cell || state == GridSelectionState.RowSelected)
            {
                GridSelectionState wanted = cell ? GridSelectionState.CellSelection : GridSelectionState.RowSelected;
                shown.AddRange(_entries.FindAll(e => e.Column == null && e.State == wanted));
                if (cell && columnName != null)
                {
                    shown.AddRange(_entries.FindAll(e => e.Column != null && e.State == wanted
                        && string.Equals(e.Column, columnName, StringComparison.OrdinalIgnoreCase)));
                }
            }
            shown.AddRange(_entries.FindAll(e => e.Column == null && e.State == GridSelectionState.NoRow));

            Dictionary<string, MenuItem> groups = new Dictionary<string, MenuItem>();
            foreach (Entry entry in shown)
            {
                // An item lives in one menu at a time: it moves into the menu built last.
                if (entry.Item.Parent != null)
                {
                    entry.Item.Parent.MenuItems.Remove(entry.Item);
                }
                Menu target = menu;
                if (!string.IsNullOrEmpty(entry.ParentGroup))
                {
                    MenuItem group;
                    if (!groups.TryGetValue(entry.ParentGroup, out group))
                    {
                        if (entry.Separator)
                        {
                            AddSeparator(menu);
                        }
                        group = new MenuItem(entry.ParentGroup);
                        groups[entry.ParentGroup] = group;
                        menu.MenuItems.Add(group);
                    }
                    else if (entry.Separator)
                    {
                        AddSeparator(group);
                    }
                    target = group;
                }
                else if (entry.Separator)
                {
                    AddSeparator(menu);
                }
                target.MenuItems.Add(entry.Item);
            }
            return menu;
        }

        private static void AddSeparator(Menu menu)
        {
            int count = menu.MenuItems.Count;
            if (count > 0 && menu.MenuItems[count - 1].Text != "-")
            {
                menu.MenuItems.Add(new MenuItem("-"));
            }
        }

        private void OnGridMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            DataGridView inner = _grid.InnerGrid;
            DataGridView.HitTestInfo hit = inner.HitTest(e.X, e.Y);
            GridSelectionState state = GridSelectionState.NoRow;
            string column = null;
            if (hit.RowIndex >= 0 && (hit.Type == DataGridViewHitTestType.Cell || hit.Type == DataGridViewHitTestType.RowHeader))
            {
                if (!inner.Rows[hit.RowIndex].Selected)
                {
                    GridUtility.SelectSingleRow(_grid, hit.RowIndex + 1);
                }
                if (hit.Type == DataGridViewHitTestType.Cell)
                {
                    state = GridSelectionState.CellSelection;
                    column = inner.Columns[hit.ColumnIndex].DataPropertyName;
                }
                else
                {
                    state = GridSelectionState.RowSelected;
                }
            }
            ContextMenu menu = BuildMenu(state, column);
            if (menu.MenuItems.Count > 0)
            {
                menu.Show(inner, new Point(e.X, e.Y));
            }
        }
    }

    /// <summary>A read-only row under the grid's columns with each configured column's total of the rows shown.</summary>
    public class GridTotalsRowAgent : IRequireGridDataBoundGrid, IDisposable
    {
        private readonly Dictionary<string, object> _totals = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private GridDataBoundGrid _grid;
        private DataGridView _strip;
        private DataView _view;

        public GridTotalsRowAgent()
        {
            ColumnWiseTotalsInfo = new Dictionary<string, GridCalculationBase>();
        }

        public GridDataBoundGrid GridReference
        {
            get { return _grid; }
            set { _grid = value; }
        }

        /// <summary>Column name → the calculation of its total.</summary>
        public Dictionary<string, GridCalculationBase> ColumnWiseTotalsInfo { get; private set; }

        public void Activate(TaskSession taskSession)
        {
            if (_grid == null)
            {
                throw new InvalidOperationException("GridReference is not set.");
            }
            if (_strip != null)
            {
                return;
            }
            DataGridView main = _grid.InnerGrid;
            _strip = new DataGridView();
            _strip.Name = "TotalsRow";
            _strip.Dock = DockStyle.Bottom;
            _strip.ReadOnly = true;
            _strip.AllowUserToAddRows = false;
            _strip.AllowUserToDeleteRows = false;
            _strip.AllowUserToResizeRows = false;
            _strip.AllowUserToResizeColumns = false;
            _strip.AllowUserToOrderColumns = false;
            _strip.ColumnHeadersVisible = false;
            _strip.ScrollBars = ScrollBars.None;
            _strip.TabStop = false;
            _strip.BackgroundColor = SystemColors.Control;
            _strip.DefaultCellStyle.BackColor = SystemColors.Control;
            _strip.DefaultCellStyle.SelectionBackColor = SystemColors.Control;
            _strip.DefaultCellStyle.SelectionForeColor = SystemColors.ControlText;
            _strip.Font = new Font(_grid.Font, FontStyle.Bold);
            _strip.CellFormatting += OnStripCellFormatting;
            _strip.CellPainting += OnStripCellPainting;
            _strip.SelectionChanged += OnStripSelectionChanged;
            _strip.Enter += OnStripEnter;
            BuildColumns();
            _grid.Controls.Add(_strip);

            main.ColumnWidthChanged += OnMainColumnChanged;
            main.ColumnDisplayIndexChanged += OnMainColumnChanged;
            main.ColumnStateChanged += OnMainColumnStateChanged;
            main.ColumnAdded += OnMainColumnsRebuilt;
            main.ColumnRemoved += OnMainColumnsRebuilt;
            main.RowHeadersWidthChanged += OnMainLayoutChanged;
            main.Scroll += OnMainScroll;
            main.DataSourceChanged += OnMainDataSourceChanged;
            HookView();
            Recompute();
        }

        /// <summary>The last computed total of the column, or null.</summary>
        public object GetTotal(string columnName)
        {
            object total;
            return columnName != null && _totals.TryGetValue(columnName, out total) ? total : null;
        }

        public void Dispose()
        {
            if (_strip == null)
            {
                return;
            }
            DataGridView main = _grid.InnerGrid;
            main.ColumnWidthChanged -= OnMainColumnChanged;
            main.ColumnDisplayIndexChanged -= OnMainColumnChanged;
            main.ColumnStateChanged -= OnMainColumnStateChanged;
            main.ColumnAdded -= OnMainColumnsRebuilt;
            main.ColumnRemoved -= OnMainColumnsRebuilt;
            main.RowHeadersWidthChanged -= OnMainLayoutChanged;
            main.Scroll -= OnMainScroll;
            main.DataSourceChanged -= OnMainDataSourceChanged;
            if (_view != null)
            {
                _view.ListChanged -= OnViewListChanged;
                _view = null;
            }
            _grid.Controls.Remove(_strip);
            _strip.Dispose();
            _strip = null;
        }

        private void HookView()
        {
            if (_view != null)
            {
                _view.ListChanged -= OnViewListChanged;
            }
            _view = _grid.View;
            if (_view != null)
            {
                _view.ListChanged += OnViewListChanged;
            }
        }

        private void BuildColumns()
        {
            DataGridView main = _grid.InnerGrid;
            _strip.Rows.Clear();
            _strip.Columns.Clear();
            foreach (DataGridViewColumn column in main.Columns)
            {
                DataGridViewTextBoxColumn total = new DataGridViewTextBoxColumn();
                total.Name = column.DataPropertyName;
                total.SortMode = DataGridViewColumnSortMode.NotSortable;
                _strip.Columns.Add(total);
            }
            if (_strip.Columns.Count > 0)
            {
                _strip.Rows.Add();
            }
            _strip.Height = _strip.RowTemplate.Height + 3;
            SyncColumns();
        }

        /// <summary>Gives the strip the main grid's row header width and its columns' widths, order and visibility.</summary>
        private void SyncColumns()
        {
            DataGridView main = _grid.InnerGrid;
            if (_strip.Columns.Count != main.Columns.Count)
            {
                return;
            }
            _strip.RowHeadersVisible = main.RowHeadersVisible;
            _strip.RowHeadersWidth = main.RowHeadersWidth;
            List<DataGridViewColumn> order = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn column in main.Columns)
            {
                DataGridViewColumn total = _strip.Columns[column.Index];
                total.Width = column.Width;
                total.Visible = column.Visible;
                order.Add(column);
            }
            order.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
            GridDataBoundGrid.SetDisplayOrder(_strip, order.ConvertAll(c => _strip.Columns[c.Index]));
            SyncScroll();
        }

        private void SyncScroll()
        {
            try
            {
                _strip.HorizontalScrollingOffset = _grid.InnerGrid.HorizontalScrollingOffset;
            }
            catch (ArgumentException)
            {
                // The strip cannot scroll that far (it has no room to scroll): leave it.
            }
        }

        /// <summary>Computes each configured column's total from its non-null values in the rows shown.</summary>
        private void Recompute()
        {
            _totals.Clear();
            DataTable table = _view != null ? _view.Table : null;
            foreach (KeyValuePair<string, GridCalculationBase> pair in ColumnWiseTotalsInfo)
            {
                if (table == null || pair.Value == null || !table.Columns.Contains(pair.Key))
                {
                    continue;
                }
                List<object> values = new List<object>();
                foreach (DataRowView row in _view)
                {
                    object value = row[pair.Key];
                    if (value != null && value != DBNull.Value)
                    {
                        values.Add(value);
                    }
                }
                _totals[pair.Key] = pair.Value.Calculate(values);
            }
            if (_strip != null && _strip.Rows.Count > 0)
            {
                foreach (DataGridViewColumn column in _strip.Columns)
                {
                    _strip.Rows[0].Cells[column.Index].Value = GetTotal(column.Name);
                }
            }
        }

        private void OnStripCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.Value == null || e.ColumnIndex < 0)
            {
                return;
            }
            GridBoundColumn bound = _grid.Binder.InternalColumns[_strip.Columns[e.ColumnIndex].Name];
            if (bound != null && bound.ValueFormatter != null)
            {
                try
                {
                    e.Value = bound.ValueFormatter(e.Value);
                    e.FormattingApplied = true;
                }
                catch (Exception)
                {
                    // The total is not of the column's type (e.g. a count): shown as it is.
                }
            }
        }

        private void OnStripCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // The row header stays blank: the strip has no current row to mark.
            if (e.ColumnIndex < 0 && e.RowIndex >= 0)
            {
                e.PaintBackground(e.ClipBounds, false);
                e.Handled = true;
            }
        }

        private void OnStripSelectionChanged(object sender, EventArgs e)
        {
            _strip.ClearSelection();
        }

        private void OnStripEnter(object sender, EventArgs e)
        {
            _grid.InnerGrid.Focus();
        }

        private void OnMainColumnChanged(object sender, DataGridViewColumnEventArgs e)
        {
            SyncColumns();
        }

        private void OnMainColumnStateChanged(object sender, DataGridViewColumnStateChangedEventArgs e)
        {
            SyncColumns();
        }

        private void OnMainColumnsRebuilt(object sender, DataGridViewColumnEventArgs e)
        {
            BuildColumns();
            Recompute();
        }

        private void OnMainLayoutChanged(object sender, EventArgs e)
        {
            SyncColumns();
        }

        private void OnMainScroll(object sender, ScrollEventArgs e)
        {
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                SyncScroll();
            }
        }

        private void OnMainDataSourceChanged(object sender, EventArgs e)
        {
            HookView();
            Recompute();
        }

        private void OnViewListChanged(object sender, ListChangedEventArgs e)
        {
            Recompute();
        }
    }

    /// <summary>Formats the grid's columns through the host's formatter, by the field metadata of the grid's source tables.</summary>
    public class BaseControlInitializationAgent
    {
        /// <summary>Task-session key of the Control.ControlCollection that holds the grid.</summary>
        public string ControlContainer { get; set; }

        /// <summary>Task-session key of the AgentControlExtender.</summary>
        public string ControlExtender { get; set; }

        /// <summary>Task-session key of the IStringFormatter.</summary>
        public string FormattingServiceWorkingSetId { get; set; }

        public string InstanceName { get; set; }

        public string MetaDataLoaderInformationWorkingSetId { get; set; }

        /// <summary>Task-session key of the IMetaDataLoader.</summary>
        public string MetaDataLoaderWorkingSetId { get; set; }

        public void Activate(TaskSession taskSession)
        {
            Control.ControlCollection controls = Value(taskSession, ControlContainer) as Control.ControlCollection;
            AgentControlExtender extender = Value(taskSession, ControlExtender) as AgentControlExtender;
            IStringFormatter formatter = Value(taskSession, FormattingServiceWorkingSetId) as IStringFormatter;
            IMetaDataLoader loader = Value(taskSession, MetaDataLoaderWorkingSetId) as IMetaDataLoader;
            if (controls == null || extender == null || formatter == null || loader == null)
            {
                return;
            }
            foreach (Control control in controls)
            {
                FormatGrids(control, extender, formatter, loader);
            }
        }

        private static object Value(TaskSession taskSession, string key)
        {
            return key == null ? null : taskSession.GetValue(key);
        }

        private static void FormatGrids(Control control, AgentControlExtender extender, IStringFormatter formatter, IMetaDataLoader loader)
        {
            GridDataBoundGrid grid = control as GridDataBoundGrid;
            if (grid == null)
            {
                foreach (Control child in control.Controls)
                {
                    FormatGrids(child, extender, formatter, loader);
                }
                return;
            }
            string sources = extender.GetSourceTableName(grid);
            if (string.IsNullOrEmpty(sources))
            {
                return;
            }
            string[] tables = sources.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (GridBoundColumn column in grid.Binder.InternalColumns)
            {
                foreach (string table in tables)
                {
                    IDataField field = loader.GetMetaDataField(table.Trim() + "." + column.MappingName);
                    if (field != null)
                    {
                        column.ValueFormatter = value => formatter.FormatValue(field, value);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>Gives each control the names that tell the agents what it shows.</summary>
    [ProvideProperty("ColumnName", typeof(Control))]
    [ProvideProperty("MappingName", typeof(Control))]
    [ProvideProperty("SourceTableName", typeof(Control))]
    [ProvideProperty("TableName", typeof(Control))]
    public class AgentControlExtender : Component, IExtenderProvider, ISupportInitialize
    {
        private sealed class Names
        {
            public string ColumnName;
            public string MappingName;
            public string SourceTableName;
            public string TableName;
        }

        private readonly Dictionary<Control, Names> _names = new Dictionary<Control, Names>();

        public bool CanExtend(object extendee)
        {
            return extendee is Control;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void SetColumnName(Control control, string value) { Of(control, true).ColumnName = value; }

        public void SetMappingName(Control control, string value) { Of(control, true).MappingName = value; }

        /// <summary>The comma-separated names of the tables the control's data comes from.</summary>
        public string GetSourceTableName(Control control) { return Of(control, false).SourceTableName; }

        public void SetSourceTableName(Control control, string value) { Of(control, true).SourceTableName = value; }

        public void SetTableName(Control control, string value) { Of(control, true).TableName = value; }

        private Names Of(Control control, bool create)
        {
            Names names;
            if (control != null && _names.TryGetValue(control, out names))
            {
                return names;
            }
            names = new Names();
            if (create && control != null)
            {
                _names[control] = names;
            }
            return names;
        }
    }
}

namespace Sage.Windows.Forms.CompositeControls
{
    /// <summary>
    /// Sets up a read-only selection grid: asks for the agents' information, applies the row selection mode and the
    /// column configuration sent as SetDefaultConfiguration, activates the agents, and lets Tab leave the grid.
    /// </summary>
    public class SelectionGridComponent : Component
    {
        private GridDataBoundGrid _grid;
        private TaskSession _boardSession;
        private string _controlColumnsName;
        private string _requiredColumnsName;
        private RowSelectionModes _mode = RowSelectionModes.SelectManyRows;

        public SelectionGridComponent(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        public event EventHandler<NextControlInTabOrderEventArgs> NextControlInTabOrder;

        public event EventHandler<SelectionGridAgentInfoEventArgs> RequestedInformationForAgents;

        public GridDataBoundGrid GridControl
        {
            get { return _grid; }
            set
            {
                Unhook();
                _grid = value;
            }
        }

        public TaskSession TaskSession { get; set; }

        public void Activate(TaskSession taskSession)
        {
            if (_grid == null)
            {
                throw new InvalidOperationException("GridControl is not set.");
            }
            Unhook();
            TaskSession = taskSession;

            SelectionGridAgentInfoEventArgs args = new SelectionGridAgentInfoEventArgs();
            args.ControlColumnsName = _grid.Name + ".ControlColumns";
            args.RequiredColumnsName = _grid.Name + ".RequiredColumns";
            args.GridAgentCollection.Add(new GridFacilitiesAgent());
            if (RequestedInformationForAgents != null)
            {
                RequestedInformationForAgents(this, args);
            }
            _controlColumnsName = args.ControlColumnsName;
            _requiredColumnsName = args.RequiredColumnsName;

            ApplySelectionMode(args.RowSelectionMode);

            _boardSession = taskSession;
            _boardSession.MessageBoard(WorkingSetScope.MessageMediator).Subscribe(new MessageTypeDescriptor(Sage.Windows.Forms.AOF.Constants.SetDefaultConfiguration).Xml, OnSetDefaultConfiguration);
            _grid.KeyDown += OnGridKeyDown;

            foreach (IRequireGridDataBoundGrid agent in args.GridAgentCollection)
            {
                agent.GridReference = _grid;
                agent.Activate(taskSession);
            }
        }

        /// <summary>Applies a GridState: order (Location), width and visibility of each column named; controlled
        /// columns always hidden, required ones never.</summary>
        private void ApplyGridState(GridState state)
        {
            if (_grid == null || state == null || state.Columns == null)
            {
                return;
            }
            StringCollection controlled = TaskSession != null && _controlColumnsName != null ? TaskSession.GetValue(_controlColumnsName) as StringCollection : null;
            StringCollection required = TaskSession != null && _requiredColumnsName != null ? TaskSession.GetValue(_requiredColumnsName) as StringCollection : null;
            DataGridView inner = _grid.InnerGrid;
            Dictionary<DataGridViewColumn, ColState> states = new Dictionary<DataGridViewColumn, ColState>();
            foreach (object item in state.Columns)
            {
                ColState cs = item as ColState;
                DataGridViewColumn column = cs != null ? _grid.FindColumn(cs.DataName) : null;
                if (column != null)
                {
                    states[column] = cs;
                }
            }
            _grid.BeginUpdate();
            try
            {
                // The display slots of the configured columns are refilled in Location order; others keep theirs.
                List<DataGridViewColumn> display = new List<DataGridViewColumn>();
                foreach (DataGridViewColumn column in inner.Columns)
                {
                    display.Add(column);
                }
                display.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
                List<DataGridViewColumn> configured = display.FindAll(c => states.ContainsKey(c));
                List<DataGridViewColumn> byLocation = new List<DataGridViewColumn>(configured);
                byLocation.Sort((a, b) =>
                {
                    int c = states[a].Location.CompareTo(states[b].Location);
                    return c != 0 ? c : a.DisplayIndex.CompareTo(b.DisplayIndex);
                });
                int next = 0;
                for (int i = 0; i < display.Count; i++)
                {
                    if (states.ContainsKey(display[i]))
                    {
                        display[i] = byLocation[next++];
                    }
                }
                GridDataBoundGrid.SetDisplayOrder(inner, display);

                foreach (KeyValuePair<DataGridViewColumn, ColState> pair in states)
                {
                    string name = pair.Key.DataPropertyName;
                    if (pair.Value.Width > 0)
                    {
                        _grid.Model.ColWidths[name] = pair.Value.Width;
                    }
                    bool hidden = pair.Value.Hidden;
                    if (Contains(controlled, name))
                    {
                        hidden = true;
                    }
                    else if (Contains(required, name))
                    {
                        hidden = false;
                    }
                    _grid.Model.Cols.Hidden[name] = hidden;
                }
            }
            finally
            {
                _grid.EndUpdate();
            }
        }

        /// <summary>Moves the focus to the next (or previous) focusable control after current in parent's tab order, wrapping.</summary>
        internal static bool MoveFocus(Control parent, Control current, bool forward)
        {
            List<Control> order = new List<Control>();
            int mark = -1;
            Walk(parent, current, order, ref mark);
            int count = order.Count;
            if (count == 0)
            {
                return false;
            }
            int start = mark >= 0 ? mark : (forward ? -1 : count);
            for (int step = 1; step <= count; step++)
            {
                int i = forward ? start + step : start - step;
                i = ((i % count) + count) % count;
                Control candidate = order[i];
                if (candidate != null && candidate != current)
                {
                    return candidate.Focus() || candidate.ContainsFocus;
                }
            }
            return false;
        }

        private static void Walk(Control parent, Control current, List<Control> order, ref int mark)
        {
            List<Control> children = new List<Control>();
            foreach (Control child in parent.Controls)
            {
                children.Add(child);
            }
            // Tab order: TabIndex, then the order in the Controls collection (stable).
            List<Control> sorted = new List<Control>(children);
            sorted.Sort((a, b) =>
            {
                int c = a.TabIndex.CompareTo(b.TabIndex);
                return c != 0 ? c : children.IndexOf(a).CompareTo(children.IndexOf(b));
            });
            foreach (Control child in sorted)
            {
                if (child == current)
                {
                    mark = order.Count;
                    order.Add(null);
                }
                else if (IsTabTarget(child))
                {
                    order.Add(child);
                }
                else if (child.Visible && child.Enabled)
                {
                    Walk(child, current, order, ref mark);
                }
            }
        }

        private static bool IsTabTarget(Control control)
        {
            return control.Visible && control.Enabled && control.TabStop && control.CanSelect && !(control is ContainerControl);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Unhook();
            }
            base.Dispose(disposing);
        }

        private static bool Contains(StringCollection names, string name)
        {
            if (names == null)
            {
                return false;
            }
            foreach (string n in names)
            {
                if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private void ApplySelectionMode(RowSelectionModes mode)
        {
            _mode = mode;
            DataGridView inner = _grid.InnerGrid;
            inner.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            inner.MultiSelect = mode == RowSelectionModes.SelectManyRows;
            inner.SelectionChanged -= OnInnerSelectionChanged;
            if (mode == RowSelectionModes.SelectNoRows)
            {
                inner.SelectionChanged += OnInnerSelectionChanged;
                inner.ClearSelection();
            }
            else if (mode == RowSelectionModes.SelectOneRow && inner.SelectedRows.Count > 1)
            {
                GridUtility.SelectSingleRow(_grid, GridUtility.GetSelectedRow(_grid));
            }
        }

        private void OnInnerSelectionChanged(object sender, EventArgs e)
        {
            if (_mode == RowSelectionModes.SelectNoRows && _grid.InnerGrid.SelectedRows.Count > 0)
            {
                _grid.InnerGrid.ClearSelection();
            }
        }

        private void OnSetDefaultConfiguration(object message)
        {
            ApplyGridState(message as GridState);
        }

        private void OnGridKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Tab || e.Control || e.Alt || e.Handled)
            {
                return;
            }
            NextControlInTabOrderEventArgs args = new NextControlInTabOrderEventArgs();
            if (NextControlInTabOrder != null)
            {
                NextControlInTabOrder(this, args);
            }
            if (args.Handled && args.ParentControl != null)
            {
                MoveFocus(args.ParentControl, args.CurrentControl ?? _grid, !e.Shift);
            }
            e.Handled = true;
        }

        private void Unhook()
        {
            if (_boardSession != null)
            {
                _boardSession.MessageBoard(WorkingSetScope.MessageMediator).Unsubscribe(new MessageTypeDescriptor(Sage.Windows.Forms.AOF.Constants.SetDefaultConfiguration).Xml, OnSetDefaultConfiguration);
                _boardSession = null;
            }
            if (_grid != null)
            {
                _grid.KeyDown -= OnGridKeyDown;
                _grid.InnerGrid.SelectionChanged -= OnInnerSelectionChanged;
            }
        }
    }
}
