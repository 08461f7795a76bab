// Stand-in for the host framework's filter and search controls (Sage.Windows.Forms.FilterAndSearchControls):
// a drop-down of a filter reference's stored filters and a search box, both driving a query builder.
using System;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Data.MetaData;
using Sage.Formatting;
using Sage.LS1.QueryBuilder;

namespace Sage.Windows.Forms.FilterAndSearchControls
{
    public class InitializeFilterEventArgs : EventArgs
    {
        public string FilterReferenceName { get; set; }
        public QueryBuilder QBReference { get; set; }
        public TaskSession TaskSession { get; set; }
    }

    public class ControlInitializationAgentInformationEventArgs : EventArgs
    {
        public IMetaDataLoader MetaDataLoader { get; set; }
        public IStringFormatter StringFormatter { get; set; }
        public TaskSession TaskSession { get; set; }
    }

    /// <summary>Lays out a label or text box beside a fixed-width control, centred vertically.</summary>
    internal static class RowLayout
    {
        internal static TableLayoutPanel Row(Control first, Control second, bool firstStretches)
        {
            TableLayoutPanel panel = new TableLayoutPanel();
            panel.Dock = DockStyle.Fill;
            panel.ColumnCount = 2;
            panel.RowCount = 1;
            panel.ColumnStyles.Add(firstStretches ? new ColumnStyle(SizeType.Percent, 100F) : new ColumnStyle(SizeType.AutoSize));
            panel.ColumnStyles.Add(firstStretches ? new ColumnStyle(SizeType.AutoSize) : new ColumnStyle(SizeType.Percent, 100F));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            first.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            second.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            panel.Controls.Add(first, 0, 0);
            panel.Controls.Add(second, 1, 0);
            return panel;
        }
    }

    /// <summary>A drop-down of the filter reference's filters; choosing one applies it and runs the query.</summary>
    public class FilterSelector : UserControl
    {
        private readonly Label _label = new Label();
        private readonly ComboBox _list = new ComboBox();
        private FilterReferenceDataSet.FilterReferenceRow _reference;
        private bool _loading;

        public FilterSelector()
        {
            _label.Text = "Filter:";
            _label.AutoSize = true;
            _list.DropDownStyle = ComboBoxStyle.DropDownList;
            _list.Name = "FilterList";
            _list.SelectedIndexChanged += OnFilterChosen;
            Controls.Add(RowLayout.Row(_label, _list, false));
        }

        public string ConnectionType { get; set; }

        public string FilterReferenceName { get; set; }

        public QueryBuilder QueryBuilder { get; set; }

        public IMetaDataLoader MetaDataLoader { get; set; }

        public IStringFormatter StringFormatter { get; set; }

        public TaskSession TaskSession { get; set; }

        /// <summary>The drop-down of filter names.</summary>
        public ComboBox FilterList
        {
            get { return _list; }
        }

        /// <summary>Lists the reference's filters, shows the one on the query builder and runs the query.</summary>
        public void Initialize()
        {
            if (QueryBuilder == null)
            {
                throw new InvalidOperationException("FilterSelector.Initialize needs a QueryBuilder.");
            }
            _loading = true;
            try
            {
                _list.Items.Clear();
                _reference = null;
                if (!string.IsNullOrEmpty(FilterReferenceName))
                {
                    FilterReferenceDataSet.FilterReferenceRow[] references = FilterReferenceDataSet.SelectByFilterReferenceName(FilterReferenceName, ConnectionType).FilterReference;
                    if (references.Length > 0)
                    {
                        _reference = references[0];
                        foreach (FilterReferenceDataSet.FilterRow filter in _reference.GetFilterRows())
                        {
                            _list.Items.Add(filter.Name);
                        }
                    }
                }
                _list.SelectedIndex = QueryBuilder.FilterName == null ? -1 : _list.Items.IndexOf(QueryBuilder.FilterName);
            }
            finally
            {
                _loading = false;
            }
            QueryBuilder.ExecuteQuery();
        }

        private void OnFilterChosen(object sender, EventArgs e)
        {
            string name = _list.SelectedItem as string;
            if (_loading || _reference == null || QueryBuilder == null || name == null || name == QueryBuilder.FilterName)
            {
                return;
            }
            QueryBuilder.AddCriteria(name, _reference.GetFilterRow(name));
            QueryBuilder.ExecuteQuery();
        }
    }

    /// <summary>A search box: the button or Enter runs the query limited to rows containing the text.</summary>
    public class SearchControl : UserControl
    {
        private readonly TextBox _text = new TextBox();
        private readonly Button _button = new Button();
        private QueryBuilder _queryBuilder;

        public SearchControl()
        {
            _text.Name = "SearchBox";
            _button.Name = "SearchButton";
            _button.Text = "Search";
            _button.AutoSize = true;
            _button.Click += delegate { Search(); };
            _text.KeyDown += OnSearchKeyDown;
            Controls.Add(RowLayout.Row(_text, _button, true));
        }

        public TextBox SearchBox
        {
            get { return _text; }
        }

        public Button SearchButton
        {
            get { return _button; }
        }

        public void Initialize(QueryBuilder queryBuilder)
        {
            _queryBuilder = queryBuilder;
            _text.Text = queryBuilder == null ? string.Empty : queryBuilder.SearchText ?? string.Empty;
        }

        private void OnSearchKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                Search();
            }
        }

        private void Search()
        {
            if (_queryBuilder == null)
            {
                return;
            }
            _queryBuilder.SearchText = _text.Text.Trim();
            _queryBuilder.ExecuteQuery();
        }
    }
}
