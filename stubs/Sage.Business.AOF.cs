// Stand-in for the host framework's business object framework (Sage.Business.AOF): the entity service,
// here over an XML store (a folder of DataSet files, one per connection type, plus XMLMetaData.xml) in
// place of the host's databases, and the base class of the builders that read views from XMLMetaData.xml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using Sage.AOF;

namespace Sage.Business.AOF
{
    public interface IEntityService
    {
        /// <summary>The entity's data: a registered builder's result, else the entity's table of the
        /// connection's store file, limited to the rows whose columns equal the "@Column" parameters.</summary>
        DataSet GetEntity(string entityName, string operationSet, Hashtable parameters, WorkingSet ws,
            bool readOnly, bool useLocks, bool unused1, bool unused2, string connectionType);

        /// <summary>Writes the added, changed and deleted rows of each table back into the store file it came from.</summary>
        void UpdateEntity(DataSet data);
    }

    public static class EntityServiceFactory
    {
        public static IEntityService Create(ISession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session", "No session: the host puts its ISession into the process WorkingSet under Sage.AOF.Constants.Session.");
            }
            return new XmlStoreEntityService(session.DataFolder);
        }
    }

    /// <summary>Builds an entity's data from the views of XMLMetaData.xml; registered in its EntityBuilder table.</summary>
    public abstract class XMLMetaDataBuilderBase
    {
        public abstract DataSet BuildEntityData(IEntityService entityService, string entityName, string operationSet,
            Hashtable parameters, WorkingSet sessionState, bool readOnly, bool useLocks);

        /// <summary>A copy of the named table of XMLMetaData.xml in the folder of the process session.</summary>
        protected static DataTable ReadTable(string viewName)
        {
            ISession session = new WorkingSet().GetValue(Constants.Session, WorkingSetScope.Process) as ISession;
            if (session == null)
            {
                throw new InvalidOperationException("No session in the process WorkingSet under Sage.AOF.Constants.Session.");
            }
            string path = Path.Combine(session.DataFolder, XmlStore.MetaDataFile);
            DataSet ds = XmlStore.Read(path);
            if (!ds.Tables.Contains(viewName))
            {
                throw new InvalidOperationException(string.Format("The store file '{0}' has no table '{1}'.", path, viewName));
            }
            return ds.Tables[viewName].Copy();
        }
    }

    /// <summary>The store files and the comparison of stored values.</summary>
    internal static class XmlStore
    {
        internal const string MetaDataFile = "XMLMetaData.xml";
        internal const string SourceFileProperty = "XmlStore.File";
        internal const string ConnectionTypeProperty = "XmlStore.ConnectionType";

        internal static DataSet Read(string path)
        {
            DataSet ds = new DataSet();
            if (File.Exists(path))
            {
                ds.ReadXml(path, XmlReadMode.ReadSchema);
            }
            return ds;
        }

        /// <summary>Converts a value to the given type (strings read in the invariant culture); false when it cannot.</summary>
        internal static bool TryConvert(object value, Type type, out object result)
        {
            result = null;
            if (value == null || value == DBNull.Value)
            {
                return false;
            }
            if (type.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }
            try
            {
                string text = value as string;
                result = text != null
                    ? TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text)
                    : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                return result != null;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException
                || ex is NotSupportedException || ex is ArgumentException)
            {
                return false;
            }
        }

        /// <summary>Whether the row's value in the column equals the value converted to the column's type; DBNull never equals.</summary>
        internal static bool ValueEquals(DataRow row, DataColumn column, object value)
        {
            object stored = row[column];
            object wanted;
            if (stored == DBNull.Value || !TryConvert(value, column.DataType, out wanted))
            {
                return false;
            }
            string storedText = stored as string;
            if (storedText != null)
            {
                DataTable table = column.Table;
                return string.Compare(storedText, (string)wanted, !table.CaseSensitive, table.Locale) == 0;
            }
            return stored.Equals(wanted);
        }
    }

    /// <summary>The entity service over the XML store in one folder.</summary>
    internal class XmlStoreEntityService : IEntityService
    {
        private readonly string _folder;

        public XmlStoreEntityService(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                throw new ArgumentException("The session has no data folder.", "folder");
            }
            _folder = folder;
        }

        public DataSet GetEntity(string entityName, string operationSet, Hashtable parameters, WorkingSet ws,
            bool readOnly, bool useLocks, bool unused1, bool unused2, string connectionType)
        {
            XMLMetaDataBuilderBase builder = FindBuilder(entityName, operationSet);
            if (builder != null)
            {
                return builder.BuildEntityData(this, entityName, operationSet, parameters ?? new Hashtable(), ws, readOnly, useLocks);
            }

            string path = Path.Combine(_folder, connectionType + ".xml");
            DataSet store = XmlStore.Read(path);
            if (!store.Tables.Contains(entityName))
            {
                throw new InvalidOperationException(string.Format("The store file '{0}' has no table '{1}' (operation set '{2}').", path, entityName, operationSet));
            }
            DataTable source = store.Tables[entityName];

            List<KeyValuePair<DataColumn, object>> conditions = new List<KeyValuePair<DataColumn, object>>();
            if (parameters != null)
            {
                foreach (DictionaryEntry parameter in parameters)
                {
                    string columnName = Convert.ToString(parameter.Key, CultureInfo.InvariantCulture).TrimStart('@');
                    if (!source.Columns.Contains(columnName))
                    {
                        throw new ArgumentException(string.Format("The table '{0}' of '{1}' has no column '{2}' for the parameter '{3}'.", entityName, path, columnName, parameter.Key));
                    }
                    conditions.Add(new KeyValuePair<DataColumn, object>(source.Columns[columnName], parameter.Value));
                }
            }

            DataTable result = source.Clone();
            foreach (DataRow row in source.Rows)
            {
                if (row.RowState != DataRowState.Deleted && conditions.TrueForAll(c => XmlStore.ValueEquals(row, c.Key, c.Value)))
                {
                    result.ImportRow(row);
                }
            }
            result.AcceptChanges();
            result.ExtendedProperties[XmlStore.SourceFileProperty] = path;
            result.ExtendedProperties[XmlStore.ConnectionTypeProperty] = connectionType;

            DataSet ds = new DataSet(entityName);
            ds.Tables.Add(result);
            return ds;
        }

        public void UpdateEntity(DataSet data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Dictionary<string, DataSet> stores = new Dictionary<string, DataSet>(StringComparer.OrdinalIgnoreCase);
            List<DataTable> written = new List<DataTable>();
            foreach (DataTable table in data.Tables)
            {
                DataTable changes = table.GetChanges();
                if (changes == null)
                {
                    continue;
                }
                string path = table.ExtendedProperties[XmlStore.SourceFileProperty] as string;
                if (path == null)
                {
                    throw new InvalidOperationException(string.Format("The table '{0}' did not come from the store, so its changes cannot be written.", table.TableName));
                }
                DataSet store;
                if (!stores.TryGetValue(path, out store))
                {
                    store = XmlStore.Read(path);
                    stores[path] = store;
                }
                if (!store.Tables.Contains(table.TableName))
                {
                    throw new InvalidOperationException(string.Format("The store file '{0}' has no table '{1}'.", path, table.TableName));
                }
                ApplyChanges(changes, store.Tables[table.TableName], path);
                written.Add(table);
            }
            foreach (KeyValuePair<string, DataSet> store in stores)
            {
                store.Value.AcceptChanges();
                store.Value.WriteXml(store.Key, XmlWriteMode.WriteSchema);
            }
            foreach (DataTable table in written)
            {
                table.AcceptChanges();
            }
        }

        private static void ApplyChanges(DataTable changes, DataTable target, string path)
        {
            DataColumn[] key = target.PrimaryKey;
            if (key.Length == 0)
            {
                throw new InvalidOperationException(string.Format("The table '{0}' of '{1}' has no primary key, so changed rows cannot be matched.", target.TableName, path));
            }
            foreach (DataRow row in changes.Rows)
            {
                DataRowVersion keyVersion = row.RowState == DataRowState.Added ? DataRowVersion.Current : DataRowVersion.Original;
                object[] keyValues = Array.ConvertAll(key, c => row[c.ColumnName, keyVersion]);
                DataRow stored = target.Rows.Find(keyValues);
                if (row.RowState == DataRowState.Deleted)
                {
                    if (stored != null)
                    {
                        stored.Delete();
                    }
                    continue;
                }
                if (stored == null)
                {
                    stored = target.NewRow();
                    CopyValues(row, stored);
                    target.Rows.Add(stored);
                }
                else
                {
                    CopyValues(row, stored);
                }
            }
        }

        private static void CopyValues(DataRow from, DataRow to)
        {
            foreach (DataColumn column in to.Table.Columns)
            {
                if (from.Table.Columns.Contains(column.ColumnName) && string.IsNullOrEmpty(column.Expression))
                {
                    to[column] = from[column.ColumnName];
                }
            }
        }

        private XMLMetaDataBuilderBase FindBuilder(string entityName, string operationSet)
        {
            DataSet metaData = XmlStore.Read(Path.Combine(_folder, XmlStore.MetaDataFile));
            if (!metaData.Tables.Contains("EntityBuilder"))
            {
                return null;
            }
            foreach (DataRow row in metaData.Tables["EntityBuilder"].Rows)
            {
                if (string.Equals(row["Entity"] as string, entityName, StringComparison.Ordinal)
                    && string.Equals(row["OperationSet"] as string, operationSet, StringComparison.Ordinal))
                {
                    Type type = Type.GetType((string)row["BuilderType"], true);
                    return (XMLMetaDataBuilderBase)Activator.CreateInstance(type);
                }
            }
            return null;
        }
    }
}
