// Stand-in for the grid vendor's data-bound grid: a control that shows a DataView through a DataGridView it
// hosts, with the vendor's row and column numbering (row 0 and column 0 are the headers), bound columns, a
// model (hidden columns, widths, row count, selection events) and the style objects its designer code sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Sage.AOF;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    public enum GridHorizontalAlignment { Left, Center, Right }

    public enum GridVerticalAlignment { Top, Middle, Bottom }

    public enum GridTextAlign { Default, Left, Right }

    public enum GridBorderStyle { None, Solid, Dotted, Dashed }

    public enum GridShowCurrentCellBorder { HideAlways, AlwaysVisible, PersistentSolid }

    /// <summary>How a click on a column header sorts: not at all, on one click or on a double click.</summary>
    public enum GridSortBehavior { None, OneClick, DoubleClick }

    /// <summary>
    /// A border here carries only its line style. Syncfusion's GridBorder also has a color and a
    /// weight, and the grid draws it.
    /// </summary>
    public class GridBorder
    {
        public GridBorder(GridBorderStyle style)
        {
            Style = style;
        }

        public GridBorderStyle Style { get; private set; }
    }

    public class GridBordersInfo
    {
        public GridBorder Top { get; set; }

        public GridBorder Bottom { get; set; }

        public GridBorder Left { get; set; }

        public GridBorder Right { get; set; }
    }

    public class GridCheckBoxCellInfo
    {
        public string CheckedValue { get; set; }

        public string UncheckedValue { get; set; }
    }

    /// <summary>Font settings; those not set are taken from the font they apply to.</summary>
    public class GridFontInfo
    {
        private bool? _bold, _italic, _strikeout, _underline;
        private string _facename;
        private float? _size;
        private Font _cached, _cachedBase;

        public bool Bold { get { return _bold ?? false; } set { _bold = value; _cached = null; } }

        public bool Italic { get { return _italic ?? false; } set { _italic = value; _cached = null; } }

        public bool Strikeout { get { return _strikeout ?? false; } set { _strikeout = value; _cached = null; } }

        public bool Underline { get { return _underline ?? false; } set { _underline = value; _cached = null; } }

        public string Facename { get { return _facename; } set { _facename = value; _cached = null; } }

        public float Size { get { return _size ?? 0f; } set { _size = value; _cached = null; } }

        internal bool IsEmpty
        {
            get { return _bold == null && _italic == null && _strikeout == null && _underline == null && _facename == null && _size == null; }
        }

        /// <summary>The font these settings make of the given font.</summary>
        internal Font ToFont(Font baseFont)
        {
            if (IsEmpty)
            {
                return baseFont;
            }
            if (_cached != null && ReferenceEquals(_cachedBase, baseFont))
            {
                return _cached;
            }
            FontStyle style = baseFont.Style;
            style = Apply(style, FontStyle.Bold, _bold);
            style = Apply(style, FontStyle.Italic, _italic);
            style = Apply(style, FontStyle.Strikeout, _strikeout);
            style = Apply(style, FontStyle.Underline, _underline);
            _cached = new Font(_facename ?? baseFont.FontFamily.Name, _size ?? baseFont.SizeInPoints, style, GraphicsUnit.Point);
            _cachedBase = baseFont;
            return _cached;
        }

        private static FontStyle Apply(FontStyle style, FontStyle flag, bool? on)
        {
            if (on == null)
            {
                return style;
            }
            return on.Value ? style | flag : style & ~flag;
        }
    }

    /// <summary>The look of a cell, a column or the table; for a cell it also carries the cell's value.</summary>
    public class GridStyleInfo
    {
        public GridStyleInfo()
        {
            Enabled = true;
            Font = new GridFontInfo();
            Borders = new GridBordersInfo();
            CheckBoxOptions = new GridCheckBoxCellInfo();
        }

        /// <summary>
        /// The base style's name is only stored here, and nothing in this stub reads it, so a named
        /// style's settings never reach the cell. In Syncfusion, a style takes any value it leaves
        /// unset from its base style.
        /// </summary>
        public string BaseStyle { get; set; }

        /// <summary>
        /// The cell type, alignment, text alignment, interior brush, borders and check-box values
        /// set on a style are kept but never handed to the inner DataGridView, so they change
        /// nothing on screen. In Syncfusion, these settings drive how the cell is drawn and edited.
        /// Only the font settings take effect here, through the table style and GdipFont.
        /// </summary>
        public string CellType { get; set; }

        public bool Enabled { get; set; }

        public bool AutoSize { get; set; }

        public GridHorizontalAlignment HorizontalAlignment { get; set; }

        public GridVerticalAlignment VerticalAlignment { get; set; }

        public GridTextAlign TextAlign { get; set; }

        public BrushInfo Interior { get; set; }

        public GridBordersInfo Borders { get; private set; }

        public GridCheckBoxCellInfo CheckBoxOptions { get; private set; }

        public GridFontInfo Font { get; private set; }

        public object CellValue { get; set; }

        /// <summary>The font the Font settings make of the font this style applies to.</summary>
        public Font GdipFont
        {
            get { return Font.ToFont(BaseFont ?? Control.DefaultFont); }
        }

        internal Font BaseFont { get; set; }
    }

    public class GridBaseStyle
    {
        public GridBaseStyle()
        {
            StyleInfo = new GridStyleInfo();
        }

        public string Name { get; set; }

        public GridStyleInfo StyleInfo { get; private set; }
    }

    /// <summary>The named base styles of a grid.</summary>
    public class GridBaseStylesMap : IEnumerable<GridBaseStyle>
    {
        private readonly List<GridBaseStyle> _styles = new List<GridBaseStyle>();

        public GridBaseStyle this[string name]
        {
            get { return _styles.Find(s => s.Name == name); }
        }

        public void Add(GridBaseStyle style)
        {
            _styles.RemoveAll(s => s.Name == style.Name);
            _styles.Add(style);
        }

        public void AddRange(GridBaseStyle[] styles)
        {
            foreach (GridBaseStyle style in styles)
            {
                Add(style);
            }
        }

        public IEnumerator<GridBaseStyle> GetEnumerator()
        {
            return _styles.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A range of the grid: nothing, whole rows (Top..Bottom, 1-based), or the whole table.</summary>
    public class GridRangeInfo
    {
        /// <summary>
        /// This stub knows only three kinds of range: none, whole rows, or the whole table.
        /// Syncfusion's GridRangeInfo also describes single cells, blocks of cells and columns. A
        /// selection of cells or columns therefore cannot be expressed here, and the grid reports
        /// whole rows only.
        /// </summary>
        private enum Kind { Empty, Rows, Table }

        private readonly Kind _kind;

        private GridRangeInfo(Kind kind, int top, int bottom)
        {
            _kind = kind;
            Top = top;
            Bottom = bottom;
        }

        public static GridRangeInfo Empty
        {
            get { return new GridRangeInfo(Kind.Empty, 0, 0); }
        }

        public static GridRangeInfo Table()
        {
            return new GridRangeInfo(Kind.Table, 0, 0);
        }

        public static GridRangeInfo Rows(int top, int bottom)
        {
            return new GridRangeInfo(Kind.Rows, top, bottom);
        }

        public bool IsEmpty { get { return _kind == Kind.Empty; } }

        public bool IsRows { get { return _kind == Kind.Rows; } }

        public int Top { get; private set; }

        public int Bottom { get; private set; }
    }

    public class GridSelectionChangedEventArgs : EventArgs
    {
        public GridSelectionChangedEventArgs(GridRangeInfo range)
        {
            Range = range;
        }

        public GridRangeInfo Range { get; private set; }
    }

    public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);

    public class GridCellClickEventArgs : CancelEventArgs
    {
        public GridCellClickEventArgs(int rowIndex, int colIndex, MouseButtons button)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
            MouseButton = button;
        }

        public int RowIndex { get; private set; }

        public int ColIndex { get; private set; }

        public MouseButtons MouseButton { get; private set; }
    }

    public delegate void GridCellClickEventHandler(object sender, GridCellClickEventArgs e);

    /// <summary>
    /// The event data here carries nothing, so a handler must ask the grid itself where the current
    /// cell now is.
    /// </summary>
    public class GridCurrentCellMovedEventArgs : EventArgs
    {
    }

    public delegate void GridCurrentCellMovedEventHandler(object sender, GridCurrentCellMovedEventArgs e);

    /// <summary>A column bound to a column of the data source.</summary>
    public class GridBoundColumn
    {
        private readonly GridDataBoundGrid _grid;
        private readonly GridStyleInfo _style = new GridStyleInfo();
        private string _headerText;
        private Func<object, string> _formatter;

        internal GridBoundColumn(GridDataBoundGrid grid, string mappingName)
        {
            _grid = grid;
            MappingName = mappingName;
        }

        public string MappingName { get; private set; }

        public string HeaderText
        {
            get
            {
                DataGridViewColumn column = _grid.FindColumn(MappingName);
                return column != null ? column.HeaderText : _headerText;
            }
            set
            {
                _headerText = value;
                HeaderTextSet = true;
                DataGridViewColumn column = _grid.FindColumn(MappingName);
                if (column != null)
                {
                    column.HeaderText = value;
                }
            }
        }

        public GridStyleInfo StyleInfo
        {
            get
            {
                DataGridViewColumn column = _grid.FindColumn(MappingName);
                _style.BaseFont = (column != null ? column.DefaultCellStyle.Font : null) ?? _grid.InnerGrid.DefaultCellStyle.Font ?? _grid.Font;
                return _style;
            }
        }

        /// <summary>Turns each non-null value of the column into the text shown; null shows the values as they are.</summary>
        public Func<object, string> ValueFormatter
        {
            get { return _formatter; }
            set
            {
                _formatter = value;
                DataGridViewColumn column = _grid.FindColumn(MappingName);
                if (column != null)
                {
                    _grid.InnerGrid.InvalidateColumn(column.Index);
                }
            }
        }

        internal bool HeaderTextSet { get; private set; }
    }

    /// <summary>The bound columns, in the order of the data source's columns.</summary>
    public class GridBoundColumnsCollection : IEnumerable<GridBoundColumn>
    {
        private readonly List<GridBoundColumn> _columns = new List<GridBoundColumn>();

        /// <summary>The column of that mapping name (case-insensitive), or null.</summary>
        public GridBoundColumn this[string mappingName]
        {
            get { return _columns.Find(c => string.Equals(c.MappingName, mappingName, StringComparison.OrdinalIgnoreCase)); }
        }

        public int Count
        {
            get { return _columns.Count; }
        }

        internal List<GridBoundColumn> Items
        {
            get { return _columns; }
        }

        public IEnumerator<GridBoundColumn> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class GridBinder
    {
        internal GridBinder()
        {
            InternalColumns = new GridBoundColumnsCollection();
        }

        public GridBoundColumnsCollection InternalColumns { get; private set; }
    }

    /// <summary>Column visibility by mapping name.</summary>
    public class GridColHidden
    {
        private readonly GridDataBoundGrid _grid;

        internal GridColHidden(GridDataBoundGrid grid)
        {
            _grid = grid;
        }

        /// <summary>Whether the column is hidden; a column the grid does not have counts as hidden.</summary>
        public bool this[string name]
        {
            get
            {
                DataGridViewColumn column = _grid.FindColumn(name);
                return column == null || !column.Visible;
            }
            set
            {
                DataGridViewColumn column = _grid.FindColumn(name);
                if (column != null)
                {
                    column.Visible = !value;
                }
            }
        }
    }

    public class GridModelColsInfo
    {
        internal GridModelColsInfo(GridDataBoundGrid grid)
        {
            Hidden = new GridColHidden(grid);
        }

        public GridColHidden Hidden { get; private set; }
    }

    /// <summary>Column widths in pixels by mapping name.</summary>
    public class GridColWidths
    {
        private readonly GridDataBoundGrid _grid;

        internal GridColWidths(GridDataBoundGrid grid)
        {
            _grid = grid;
        }

        /// <summary>The column's width; 0 for a column the grid does not have.</summary>
        public int this[string name]
        {
            get
            {
                DataGridViewColumn column = _grid.FindColumn(name);
                return column == null ? 0 : column.Width;
            }
            set
            {
                DataGridViewColumn column = _grid.FindColumn(name);
                if (column != null)
                {
                    column.Width = Math.Max(column.MinimumWidth, value);
                }
            }
        }
    }

    internal sealed class ControlGraphicsProvider : IGraphicsProvider, IDisposable
    {
        private readonly Control _control;
        private Graphics _graphics;

        public ControlGraphicsProvider(Control control)
        {
            _control = control;
        }

        public Graphics Graphics
        {
            get { return _graphics ?? (_graphics = _control.CreateGraphics()); }
        }

        public void Dispose()
        {
            if (_graphics != null)
            {
                _graphics.Dispose();
                _graphics = null;
            }
        }
    }

    public class GridModel
    {
        private readonly GridDataBoundGrid _grid;
        private readonly ControlGraphicsProvider _graphics;

        internal GridModel(GridDataBoundGrid grid)
        {
            _grid = grid;
            _graphics = new ControlGraphicsProvider(grid);
            Cols = new GridModelColsInfo(grid);
            ColWidths = new GridColWidths(grid);
        }

        public event GridSelectionChangedEventHandler SelectionChanged;

        public GridModelColsInfo Cols { get; private set; }

        public GridColWidths ColWidths { get; private set; }

        /// <summary>The number of data rows (the header row not counted).</summary>
        public int RowCount
        {
            get { return _grid.InnerGrid.Rows.Count; }
        }

        public IGraphicsProvider GetGraphicsProvider()
        {
            return _graphics;
        }

        internal void RaiseSelectionChanged(GridRangeInfo range)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new GridSelectionChangedEventArgs(range));
            }
        }

        internal void ReleaseGraphics()
        {
            _graphics.Dispose();
        }
    }

    public class GridSelections
    {
        private readonly GridDataBoundGrid _grid;

        internal GridSelections(GridDataBoundGrid grid)
        {
            _grid = grid;
        }

        public void Clear()
        {
            _grid.InnerGrid.ClearSelection();
        }
    }

    /// <summary>
    /// The data-bound grid. Rows: 0 is the header row, 1..Model.RowCount the data rows as shown (sorted).
    /// Columns: 0 is the row header, 1..N the bound columns in the data source's order (InnerGrid column Index + 1).
    /// </summary>
    public class GridDataBoundGrid : Control, ISupportInitialize
    {
        private readonly InnerDataGridView _inner;
        private object _dataSource;
        private DataView _view;
        private int _updateDepth;
        private GridSortBehavior _sortBehavior = GridSortBehavior.OneClick;
        private GridStyleInfo _tableStyle = new GridStyleInfo();
        private string _sortColumn;
        private ListSortDirection _sortDirection;

        public GridDataBoundGrid()
        {
            // Its own binding context: the grid binds even before it is placed on a form.
            BindingContext = new BindingContext();
            _inner = new InnerDataGridView(this);
            _inner.Name = "InnerGrid";
            _inner.Dock = DockStyle.Fill;
            _inner.AutoGenerateColumns = false;
            _inner.ReadOnly = true;
            _inner.AllowUserToAddRows = false;
            _inner.AllowUserToDeleteRows = false;
            _inner.AllowUserToResizeRows = false;
            _inner.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _inner.MultiSelect = true;
            _inner.BackgroundColor = SystemColors.Window;
            _inner.CellFormatting += OnCellFormatting;
            _inner.CellPainting += OnCellPainting;
            _inner.ColumnHeaderMouseClick += OnColumnHeaderMouseClick;
            _inner.ColumnHeaderMouseDoubleClick += OnColumnHeaderMouseDoubleClick;
            _inner.CellDoubleClick += OnInnerCellDoubleClick;
            _inner.CurrentCellChanged += OnInnerCurrentCellChanged;
            _inner.SelectionChanged += OnInnerSelectionChanged;
            Controls.Add(_inner);
            Binder = new GridBinder();
            Model = new GridModel(this);
            Selections = new GridSelections(this);
            BaseStylesMap = new GridBaseStylesMap();
        }

        public event GridCellClickEventHandler CellDoubleClick;

        public event GridCurrentCellMovedEventHandler CurrentCellMoved;

        /// <summary>The DataGridView that shows the data.</summary>
        public DataGridView InnerGrid
        {
            get { return _inner; }
        }

        /// <summary>A SortableDataView, a DataView or a DataTable.</summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                if (ReferenceEquals(value, _dataSource))
                {
                    return;
                }
                DataView view = ViewOf(value);
                _dataSource = value;
                if (!ReferenceEquals(view, _view))
                {
                    Bind(view);
                }
            }
        }

        public GridBinder Binder { get; private set; }

        public GridModel Model { get; private set; }

        public GridSelections Selections { get; private set; }

        /// <summary>Row 0: the header text of the column; data rows: the cell's value.</summary>
        public GridStyleInfo this[int rowIndex, int colIndex]
        {
            get
            {
                GridStyleInfo style = new GridStyleInfo();
                style.BaseFont = Font;
                if (colIndex >= 1 && colIndex <= _inner.Columns.Count)
                {
                    DataGridViewColumn column = _inner.Columns[colIndex - 1];
                    if (rowIndex == 0)
                    {
                        style.CellValue = column.HeaderText;
                    }
                    else
                    {
                        DataRow row = DataRowAt(rowIndex);
                        if (row != null)
                        {
                            style.CellValue = row[column.DataPropertyName];
                        }
                    }
                }
                return style;
            }
        }

        public bool AllowDragSelectedCols
        {
            get { return _inner.AllowUserToOrderColumns; }
            set { _inner.AllowUserToOrderColumns = value; }
        }

        public GridBaseStylesMap BaseStylesMap { get; private set; }

        /// <summary>
        /// OptimizeInsertRemoveCells, ShowCurrentCellBorderBehavior, SmartSizeBox, ThemesEnabled
        /// and UseListChangedEvent are only stored in this stub and change nothing. In Syncfusion,
        /// they affect how the grid draws or follows changes to its data. ThemesEnabled, for
        /// instance, draws headers and scroll bars in the visual style of the system.
        /// </summary>
        public bool OptimizeInsertRemoveCells { get; set; }

        public GridShowCurrentCellBorder ShowCurrentCellBorderBehavior { get; set; }

        public bool SmartSizeBox { get; set; }

        public GridSortBehavior SortBehavior
        {
            get { return _sortBehavior; }
            set { _sortBehavior = value; }
        }

        /// <summary>The style of the whole table; its font settings apply to the cells.</summary>
        public GridStyleInfo TableStyle
        {
            get { return _tableStyle; }
            set
            {
                _tableStyle = value ?? new GridStyleInfo();
                ApplyTableStyle();
            }
        }

        public bool ThemesEnabled { get; set; }

        public bool UseListChangedEvent { get; set; }

        internal DataView View
        {
            get { return _view; }
        }

        /// <summary>
        /// Initialization here only suspends and resumes layout. Settings made between BeginInit
        /// and EndInit take effect as soon as they are set.
        /// </summary>
        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(false);
        }

        public void BeginUpdate()
        {
            if (_updateDepth++ == 0)
            {
                _inner.SuspendLayout();
            }
        }

        public void EndUpdate()
        {
            if (_updateDepth > 0 && --_updateDepth == 0)
            {
                _inner.ResumeLayout();
                _inner.Invalidate();
            }
        }

        /// <summary>Shows the grid's columns in that order (all of them, each once).</summary>
        internal static void SetDisplayOrder(DataGridView grid, IList<DataGridViewColumn> order)
        {
            // DataGridViews differ: some move a column to the display index set, others store the index, re-sort
            // the columns (ties by Index) and accept an index past the end. The first way is tried, then the second.
            for (int i = 0; i < order.Count; i++)
            {
                order[i].DisplayIndex = i;
            }
            if (InDisplayOrder(order))
            {
                return;
            }
            foreach (DataGridViewColumn column in order)
            {
                column.DisplayIndex = grid.Columns.Count;
            }
        }

        private static bool InDisplayOrder(IList<DataGridViewColumn> order)
        {
            for (int i = 0; i < order.Count; i++)
            {
                if (order[i].DisplayIndex != i)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Makes the cell current.</summary>
        internal void SetCurrentCell(DataGridViewCell cell)
        {
            try
            {
                _inner.CurrentCell = cell;
            }
            catch (ArgumentOutOfRangeException)
            {
                // Some DataGridViews fail to scroll the new current cell into view when no data row fits in the
                // grid; the cell has become current all the same.
                if (_inner.CurrentCell != cell)
                {
                    throw;
                }
            }
        }

        internal DataGridViewColumn FindColumn(string name)
        {
            if (name == null)
            {
                return null;
            }
            foreach (DataGridViewColumn column in _inner.Columns)
            {
                if (string.Equals(column.DataPropertyName, name, StringComparison.OrdinalIgnoreCase))
                {
                    return column;
                }
            }
            return null;
        }

        /// <summary>The data row shown at a 1-based row index, or null.</summary>
        internal DataRow DataRowAt(int rowIndex)
        {
            if (_view == null || rowIndex < 1 || rowIndex > _inner.Rows.Count || rowIndex > _view.Count)
            {
                return null;
            }
            return _view[rowIndex - 1].Row;
        }

        /// <summary>The 1-based row index at which a data row is shown, or 0.</summary>
        internal int RowIndexOf(DataRow row)
        {
            if (_view == null || row == null)
            {
                return 0;
            }
            int count = Math.Min(_view.Count, _inner.Rows.Count);
            for (int i = 0; i < count; i++)
            {
                if (ReferenceEquals(_view[i].Row, row))
                {
                    return i + 1;
                }
            }
            return 0;
        }

        internal void RaiseKeyDown(KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        protected override Size DefaultSize
        {
            get { return new Size(240, 150); }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (_inner.CanFocus)
            {
                _inner.Focus();
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            ApplyTableStyle();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Model.ReleaseGraphics();
            }
            base.Dispose(disposing);
        }

        private static DataView ViewOf(object source)
        {
            if (source == null)
            {
                return null;
            }
            SortableDataView sortable = source as SortableDataView;
            if (sortable != null)
            {
                return sortable.UnderlyingDataView;
            }
            DataView view = source as DataView;
            if (view != null)
            {
                return view;
            }
            DataTable table = source as DataTable;
            if (table != null)
            {
                return table.DefaultView;
            }
            // This stub accepts only a SortableDataView, a DataView or a DataTable. Any other
            // source throws, and the grid's binding and DataSource stay as they were. Syncfusion's
            // data-bound grid also binds other lists, such as an IList or an IBindingList.
            throw new ArgumentException("The grid binds a SortableDataView, a DataView or a DataTable.", "value");
        }

        private void ApplyTableStyle()
        {
            _tableStyle.BaseFont = Font;
            _inner.DefaultCellStyle.Font = _tableStyle.Font.IsEmpty ? null : _tableStyle.GdipFont;
        }

        /// <summary>Makes one column per column of the view's table; columns of the same name keep their state.</summary>
        private void Bind(DataView view)
        {
            Dictionary<string, DataGridViewColumn> old = new Dictionary<string, DataGridViewColumn>(StringComparer.OrdinalIgnoreCase);
            foreach (DataGridViewColumn column in _inner.Columns)
            {
                old[column.DataPropertyName] = column;
            }
            List<GridBoundColumn> oldBound = new List<GridBoundColumn>(Binder.InternalColumns.Items);
            _inner.DataSource = null;
            _inner.Columns.Clear();
            Binder.InternalColumns.Items.Clear();
            _view = view;
            _sortColumn = null;
            if (view == null || view.Table == null)
            {
                return;
            }
            List<DataGridViewColumn> kept = new List<DataGridViewColumn>();
            List<DataGridViewColumn> added = new List<DataGridViewColumn>();
            Dictionary<DataGridViewColumn, int> oldOrder = new Dictionary<DataGridViewColumn, int>();
            foreach (DataColumn dataColumn in view.Table.Columns)
            {
                GridBoundColumn bound = oldBound.Find(b => string.Equals(b.MappingName, dataColumn.ColumnName, StringComparison.OrdinalIgnoreCase))
                    ?? new GridBoundColumn(this, dataColumn.ColumnName);
                DataGridViewColumn column = dataColumn.DataType == typeof(bool)
                    ? (DataGridViewColumn)new DataGridViewCheckBoxColumn()
                    : new DataGridViewTextBoxColumn();
                column.Name = dataColumn.ColumnName;
                column.DataPropertyName = dataColumn.ColumnName;
                column.ValueType = dataColumn.DataType;
                column.HeaderText = bound.HeaderTextSet ? bound.HeaderText : dataColumn.Caption;
                column.SortMode = DataGridViewColumnSortMode.Programmatic;
                DataGridViewColumn previous;
                if (old.TryGetValue(dataColumn.ColumnName, out previous))
                {
                    column.Width = previous.Width;
                    column.Visible = previous.Visible;
                    kept.Add(column);
                    oldOrder[column] = previous.DisplayIndex;
                }
                else
                {
                    added.Add(column);
                }
                _inner.Columns.Add(column);
                Binder.InternalColumns.Items.Add(bound);
            }
            // Columns known before keep their display order; new ones follow.
            kept.Sort((a, b) => oldOrder[a].CompareTo(oldOrder[b]));
            kept.AddRange(added);
            SetDisplayOrder(_inner, kept);
            _inner.DataSource = view;
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.ColumnIndex >= Binder.InternalColumns.Count || e.Value == null || e.Value == DBNull.Value)
            {
                return;
            }
            GridBoundColumn bound = Binder.InternalColumns.Items[e.ColumnIndex];
            if (bound.ValueFormatter != null && !(_inner.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn))
            {
                e.Value = bound.ValueFormatter(e.Value);
                e.FormattingApplied = true;
            }
        }

        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Some DataGridViews take '&' in a cell's text as a mnemonic prefix and hide it: such texts are drawn here.
            string text = e.FormattedValue as string;
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || text == null || text.IndexOf('&') < 0)
            {
                return;
            }
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            DataGridViewContentAlignment align = e.CellStyle.Alignment;
            if (align == DataGridViewContentAlignment.TopRight || align == DataGridViewContentAlignment.MiddleRight || align == DataGridViewContentAlignment.BottomRight)
            {
                flags |= TextFormatFlags.Right;
            }
            else if (align == DataGridViewContentAlignment.TopCenter || align == DataGridViewContentAlignment.MiddleCenter || align == DataGridViewContentAlignment.BottomCenter)
            {
                flags |= TextFormatFlags.HorizontalCenter;
            }
            Rectangle bounds = e.CellBounds;
            bounds.Inflate(-2, 0);
            TextRenderer.DrawText(e.Graphics, text, e.CellStyle.Font ?? Font, bounds, selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor, flags);
            e.Handled = true;
        }

        private void OnColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && _sortBehavior == GridSortBehavior.OneClick)
            {
                SortBy(_inner.Columns[e.ColumnIndex]);
            }
        }

        private void OnColumnHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && _sortBehavior == GridSortBehavior.DoubleClick)
            {
                SortBy(_inner.Columns[e.ColumnIndex]);
            }
        }

        /// <summary>Sorts the view by the column (ascending, then descending on the next click); the selection stays on the same data rows.</summary>
        internal void SortBy(DataGridViewColumn column)
        {
            if (_view == null || column == null)
            {
                return;
            }
            ListSortDirection direction = ListSortDirection.Ascending;
            if (string.Equals(_sortColumn, column.DataPropertyName, StringComparison.Ordinal) && _sortDirection == ListSortDirection.Ascending)
            {
                direction = ListSortDirection.Descending;
            }
            List<DataRow> selected = new List<DataRow>();
            foreach (DataGridViewRow row in _inner.SelectedRows)
            {
                selected.Add(DataRowAt(row.Index + 1));
            }
            DataRow current = _inner.CurrentCell != null ? DataRowAt(_inner.CurrentCell.RowIndex + 1) : null;
            int currentColumn = _inner.CurrentCell != null ? _inner.CurrentCell.ColumnIndex : -1;

            // Sorting is done by setting the DataView's Sort string. The column name is bracketed,
            // and any ']' in it is escaped with a backslash, so a name with spaces still parses.
            // For example, a column named Due Date sorts as "[Due Date] ASC", and then as "[Due
            // Date] DESC" on the next click.
            _view.Sort = "[" + column.DataPropertyName.Replace("]", "\\]") + "]" + (direction == ListSortDirection.Ascending ? " ASC" : " DESC");
            _sortColumn = column.DataPropertyName;
            _sortDirection = direction;
            foreach (DataGridViewColumn c in _inner.Columns)
            {
                c.HeaderCell.SortGlyphDirection = SortOrder.None;
            }
            column.HeaderCell.SortGlyphDirection = direction == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;

            int currentIndex = RowIndexOf(current);
            if (currentIndex > 0 && currentColumn >= 0 && _inner.Columns[currentColumn].Visible)
            {
                SetCurrentCell(_inner.Rows[currentIndex - 1].Cells[currentColumn]);
            }
            _inner.ClearSelection();
            foreach (DataRow row in selected)
            {
                int index = RowIndexOf(row);
                if (index > 0)
                {
                    _inner.Rows[index - 1].Selected = true;
                }
            }
        }

        private void OnInnerCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (CellDoubleClick != null)
            {
                // The DataGridView's double-click event names no mouse button, so this stub always
                // reports the left button. Indexes are shifted by one, so a double-click on a
                // column header arrives as row 0. Syncfusion reports the button actually used.
                CellDoubleClick(this, new GridCellClickEventArgs(e.RowIndex + 1, e.ColumnIndex + 1, MouseButtons.Left));
            }
        }

        private void OnInnerCurrentCellChanged(object sender, EventArgs e)
        {
            // The inner grid changes the current cell before it selects the new row: the move is told once both are done.
            if (IsHandleCreated)
            {
                BeginInvoke((MethodInvoker)RaiseCurrentCellMoved);
            }
            else
            {
                RaiseCurrentCellMoved();
            }
        }

        private void RaiseCurrentCellMoved()
        {
            if (CurrentCellMoved != null && !IsDisposed)
            {
                CurrentCellMoved(this, new GridCurrentCellMovedEventArgs());
            }
        }

        private void OnInnerSelectionChanged(object sender, EventArgs e)
        {
            int count = _inner.SelectedRows.Count;
            GridRangeInfo range;
            if (count == 0)
            {
                range = GridRangeInfo.Empty;
            }
            else if (count == _inner.Rows.Count)
            {
                range = GridRangeInfo.Table();
            }
            else
            {
                // The range spans from the first to the last selected row, even if rows between
                // them are not selected. For example, selecting rows 2 and 5 of ten reports
                // Rows(2, 5). All rows selected reports the table, and no rows reports an empty
                // range.
                int top = int.MaxValue, bottom = 0;
                foreach (DataGridViewRow row in _inner.SelectedRows)
                {
                    top = Math.Min(top, row.Index + 1);
                    bottom = Math.Max(bottom, row.Index + 1);
                }
                range = GridRangeInfo.Rows(top, bottom);
            }
            Model.RaiseSelectionChanged(range);
        }
    }

    /// <summary>
    /// The DataGridView inside the grid: every key pressed reaches the grid's KeyDown first; when a handler sets
    /// Handled the key does nothing more. Enter and Tab do nothing in the DataGridView itself.
    /// </summary>
    internal sealed class InnerDataGridView : DataGridView
    {
        private readonly GridDataBoundGrid _owner;

        // The key data ProcessDialogKey already passed on, so that OnKeyDown does not pass it again.
        private Keys _forwarded = Keys.None;

        public InnerDataGridView(GridDataBoundGrid owner)
        {
            _owner = owner;
        }

        private static bool IsOwnKey(Keys keyData)
        {
            Keys code = keyData & Keys.KeyCode;
            // Enter and Tab are swallowed here after the grid's KeyDown has seen them, so they
            // never move the current cell. In Syncfusion, these keys normally move to another
            // cell.
            return code == Keys.Enter || code == Keys.Tab;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            KeyEventArgs e = new KeyEventArgs(keyData);
            _owner.RaiseKeyDown(e);
            if (e.Handled || IsOwnKey(keyData))
            {
                _forwarded = Keys.None;
                return true;
            }
            // The key is remembered before the DataGridView processes it, because that processing
            // may raise OnKeyDown for the same key. Without this, the grid's KeyDown handlers
            // would see the same key press twice.
            _forwarded = keyData;
            if (base.ProcessDialogKey(keyData))
            {
                _forwarded = Keys.None;
                return true;
            }
            return false;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            bool already = _forwarded == e.KeyData;
            _forwarded = Keys.None;
            if (!already)
            {
                _owner.RaiseKeyDown(e);
                if (e.Handled)
                {
                    return;
                }
            }
            if (IsOwnKey(e.KeyData))
            {
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            _forwarded = Keys.None;
            base.OnKeyUp(e);
        }
    }
}
