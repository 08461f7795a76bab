// Stand-in for the host's query library (Sage.LS1.QueryBuilder): runs a browser's query through the entity
// service, limited by the chosen filter's criteria, fixed criteria and a search text, and reads the stored
// filters of a filter reference.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Sage.AOF;
using Sage.Business.AOF;

namespace Sage.LS1.QueryBuilder
{
    public enum ComparisonOperator { Equal }

    public class EntityRefreshEventArgs : EventArgs
    {
        public SortableDataView View { get; set; }
    }

    public class SearchableColumnsEventArgs : EventArgs
    {
        private readonly List<string> _columns = new List<string>();

        /// <summary>The columns the search text is looked for in; the handler adds to it.</summary>
        public List<string> Columns
        {
            get { return _columns; }
        }
    }

    /// <summary>One condition on a column: the stored text converted to the column's type (invariant culture).</summary>
    internal class Criterion
    {
        public Criterion(string columnName, ComparisonOperator op, string value)
        {
            ColumnName = columnName;
            Operator = op;
            Value = value;
        }

        public string ColumnName { get; private set; }

        public ComparisonOperator Operator { get; private set; }

        public string Value { get; private set; }

        public bool IsMetBy(DataRow row)
        {
            DataColumn column = row.Table.Columns[ColumnName];
            if (column == null)
            {
                throw new InvalidOperationException(string.Format("The criterion's column '{0}' is not in the table '{1}'.", ColumnName, row.Table.TableName));
            }
            switch (Operator)
            {
                case ComparisonOperator.Equal:
                    return XmlStore.ValueEquals(row, column, Value);
                default:
                    throw new NotSupportedException("Comparison operator " + Operator);
            }
        }
    }

    public class QueryBuilder : IDisposable
    {
        private readonly string _entitySet;
        private readonly string _entity;
        private readonly string _entityOperationSet;
        private readonly string _dataConnectionType;
        private readonly List<Criterion> _fixedCriteria = new List<Criterion>();
        private FilterReferenceDataSet.FilterRow _filter;
        private bool _disposed;

        public QueryBuilder(string entitySet, string entity, string entityOperationSet, string metaDataConnectionType, string dataConnectionType)
        {
            _entitySet = entitySet;
            _entity = entity;
            _entityOperationSet = entityOperationSet;
            MetaDataConnectionType = metaDataConnectionType;
            _dataConnectionType = dataConnectionType;
            MaxRows = int.MaxValue;
        }

        /// <summary>Raised by ExecuteQuery with the view of a fresh result table.</summary>
        public event EventHandler<EntityRefreshEventArgs> EntityRefreshed;

        /// <summary>Raised by ExecuteQuery when there is a search text, to learn the columns to search.</summary>
        public event EventHandler<SearchableColumnsEventArgs> ProvideSearchableColumns;

        public int MaxRows { get; set; }

        public string MetaDataConnectionType { get; set; }

        public TaskSession TaskSessionReference { get; set; }

        /// <summary>The name of the filter applied by AddCriteria(filterName, filter); null when none.</summary>
        public string FilterName { get; private set; }

        /// <summary>Rows must contain this text in one of the searchable columns; null or empty: no search.</summary>
        public string SearchText { get; set; }

        /// <summary>Applies the named filter's criteria, replacing the previous filter.</summary>
        public void AddCriteria(string filterName, FilterReferenceDataSet.FilterRow filter)
        {
            FilterName = filterName;
            _filter = filter;
        }

        /// <summary>Adds a criterion that stays whatever filter is chosen.</summary>
        public void AddCriteria(string dmcName, string filterReferenceName, string column, ComparisonOperator op, string value)
        {
            _fixedCriteria.Add(new Criterion(column, op, value));
        }

        public void ExecuteQuery()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("QueryBuilder", "The query builder of " + _entity + " was disposed.");
            }
            ISession session = new WorkingSet().GetValue(Constants.Session, WorkingSetScope.Process) as ISession;
            IEntityService es = EntityServiceFactory.Create(session);
            DataSet data = es.GetEntity(_entity, _entityOperationSet, new Hashtable(), new WorkingSet(), false, false, false, false, _dataConnectionType);
            if (data.Tables.Count == 0)
            {
                throw new InvalidOperationException(string.Format("The entity '{0}' ({1}) returned no table.", _entity, _entitySet));
            }
            DataTable source = data.Tables.Contains(_entity) ? data.Tables[_entity] : data.Tables[0];

            List<Criterion> criteria = new List<Criterion>(_fixedCriteria);
            if (_filter != null)
            {
                criteria.AddRange(_filter.Criteria);
            }

            List<DataColumn> searchColumns = null;
            if (!string.IsNullOrEmpty(SearchText))
            {
                SearchableColumnsEventArgs args = new SearchableColumnsEventArgs();
                if (ProvideSearchableColumns != null)
                {
                    ProvideSearchableColumns(this, args);
                }
                searchColumns = args.Columns.Where(c => source.Columns.Contains(c)).Select(c => source.Columns[c]).ToList();
            }

            DataTable result = source.Clone();
            foreach (DataRow row in source.Rows)
            {
                if (result.Rows.Count >= MaxRows)
                {
                    break;
                }
                if (row.RowState != DataRowState.Deleted && criteria.TrueForAll(c => c.IsMetBy(row))
                    && (searchColumns == null || searchColumns.Exists(c => Contains(row[c], SearchText))))
                {
                    result.ImportRow(row);
                }
            }
            foreach (DictionaryEntry property in source.ExtendedProperties)
            {
                result.ExtendedProperties[property.Key] = property.Value;
            }
            DataSet fresh = new DataSet(data.DataSetName);
            fresh.Tables.Add(result);
            result.AcceptChanges();

            if (EntityRefreshed != null)
            {
                EntityRefreshed(this, new EntityRefreshEventArgs { View = new SortableDataView(result.DefaultView) });
            }
        }

        public void Dispose()
        {
            _disposed = true;
            EntityRefreshed = null;
            ProvideSearchableColumns = null;
        }

        private static bool Contains(object value, string text)
        {
            string shown = Convert.ToString(value, CultureInfo.CurrentCulture);
            return shown.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }
    }

    /// <summary>The filters of one filter reference, read through the entity service.</summary>
    public class FilterReferenceDataSet : DataSet
    {
        private FilterReferenceDataSet()
            : base("FilterReferenceDataSet")
        {
        }

        /// <summary>The reference rows (one per stored reference of that name).</summary>
        public FilterReferenceRow[] FilterReference
        {
            get { return Tables["FilterReference"].Rows.Cast<DataRow>().Select(r => new FilterReferenceRow(this, r)).ToArray(); }
        }

        /// <summary>Reads the reference, its filters and their criteria from the connection's store (session of the process WorkingSet).</summary>
        public static FilterReferenceDataSet SelectByFilterReferenceName(string name, string connectionType)
        {
            ISession session = new WorkingSet().GetValue(Constants.Session, WorkingSetScope.Process) as ISession;
            IEntityService es = EntityServiceFactory.Create(session);
            FilterReferenceDataSet ds = new FilterReferenceDataSet();

            ds.TakeTable(es.GetEntity("FilterReference", "SelectByName", new Hashtable { { "@Name", name } },
                new WorkingSet(), false, false, false, false, connectionType));
            DataTable filters = ds.TakeTable(es.GetEntity("Filter", "SelectByFilterReferenceName", new Hashtable { { "@FilterReferenceName", name } },
                new WorkingSet(), false, false, false, false, connectionType));
            DataTable criteria = ds.TakeTable(es.GetEntity("FilterCriteria", "SelectAll", new Hashtable(),
                new WorkingSet(), false, false, false, false, connectionType));

            HashSet<long> filterIds = new HashSet<long>(filters.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["FilterId"], CultureInfo.InvariantCulture)));
            foreach (DataRow row in criteria.Rows.Cast<DataRow>().ToList())
            {
                if (!filterIds.Contains(Convert.ToInt64(row["FilterId"], CultureInfo.InvariantCulture)))
                {
                    criteria.Rows.Remove(row);
                }
            }
            ds.AcceptChanges();
            return ds;
        }

        private DataTable TakeTable(DataSet source)
        {
            DataTable table = source.Tables[0];
            source.Tables.Remove(table);
            Tables.Add(table);
            return table;
        }

        public class FilterReferenceRow
        {
            private readonly FilterReferenceDataSet _owner;
            private readonly DataRow _row;

            internal FilterReferenceRow(FilterReferenceDataSet owner, DataRow row)
            {
                _owner = owner;
                _row = row;
            }

            public string Name
            {
                get { return (string)_row["Name"]; }
            }

            /// <summary>The named filter with its criteria; null when the reference has no such filter.</summary>
            public FilterRow GetFilterRow(string filterName)
            {
                return GetFilterRows().FirstOrDefault(f => string.Equals(f.Name, filterName, StringComparison.Ordinal));
            }

            /// <summary>The reference's filters by display order.</summary>
            internal List<FilterRow> GetFilterRows()
            {
                DataTable criteria = _owner.Tables["FilterCriteria"];
                return _owner.Tables["Filter"].Rows.Cast<DataRow>()
                    .Where(r => string.Equals(r["FilterReferenceName"] as string, Name, StringComparison.Ordinal))
                    .Select(r => new FilterRow(r, criteria))
                    .OrderBy(f => f.DisplayOrder)
                    .ToList();
            }
        }

        /// <summary>One filter: its name and criteria (all must be met; none: every row).</summary>
        public class FilterRow
        {
            internal FilterRow(DataRow filter, DataTable criteria)
            {
                Name = (string)filter["Name"];
                DisplayOrder = filter.IsNull("DisplayOrder") ? 0 : Convert.ToInt32(filter["DisplayOrder"], CultureInfo.InvariantCulture);
                long id = Convert.ToInt64(filter["FilterId"], CultureInfo.InvariantCulture);
                Criteria = criteria.Rows.Cast<DataRow>()
                    .Where(c => Convert.ToInt64(c["FilterId"], CultureInfo.InvariantCulture) == id)
                    .Select(c => new Criterion((string)c["ColumnName"],
                        (ComparisonOperator)Enum.Parse(typeof(ComparisonOperator), (string)c["Operator"], true),
                        c.IsNull("Value") ? null : (string)c["Value"]))
                    .ToList();
            }

            public string Name { get; private set; }

            internal int DisplayOrder { get; private set; }

            internal List<Criterion> Criteria { get; private set; }
        }
    }
}
