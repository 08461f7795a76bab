using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using Sage.Business.AOF;
using Sage.AOF;
using Sage.LS1.QueryBuilder;
using Sage.Windows.Forms.AOF;
using System.Linq;
using Sage.Activation;
using Sage.Configuration;
using Sage.Windows.Forms.EntityActions;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// Specifies development time configurations that define what the DMC should look like at runtime.
    /// </summary>
    public class DMCConfiguration: IDisposable
    {
        private long _DMCId = -1L;
        /// <summary>
        /// UniqueId for a DMCConfiguration record in the database.
        /// </summary>
        public long DmcId
        {
            get 
            { 
                return _DMCId;
            }
        }

        private string _Name = string.Empty;
        /// <summary>
        /// Name of the DMC.
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
        }

        private bool _ShowBreadCrumbs = true;
        /// <summary>
        /// Indicates whether user should have ability choose to show breadcrumds.
        /// </summary>
        public bool ShowBreadCrumbs
        {
            get
            {
                return _ShowBreadCrumbs;
            }
        }

        private bool _ShowNavigation = true;
        /// <summary>
        /// Indicates whether user should have ability and choose to show navigation.
        /// </summary>
        public bool ShowNavigation
        {
            get
            {
                return _ShowNavigation;
            }
        }

        private bool _ShowFilter = true;
        /// <summary>
        /// Indicates whether user should have ability and choose to show Filter.
        /// </summary>
        public bool ShowFilter
        {
            get
            {
                return _ShowFilter;
            }
        }

        private bool _ShowSearch = true;
        /// <summary>
        /// Indicates whether user should have ability and choose to show search.
        /// </summary>
        public bool ShowSearch
        {
            get
            {
                return _ShowSearch;
            }
        }

        private bool _ShowCalculations = true;
        /// <summary>
        /// Indicates whether user should have ability and choose to show calculations.
        /// </summary>
        public bool ShowCalculations
        {
            get
            {
                return _ShowCalculations;
            }
        }

        private string _WindowTitle; 
        /// <summary>
        /// Title of the DMC.
        /// </summary>
        public string WindowTitle
        {
            get
            {
                return _WindowTitle;
            }
        }

        private int _MaxRows = int.MaxValue;
        /// <summary>
        /// Specifies the Maximum Rows to be returned.
        /// </summary>
        public int MaxRows
        {
            get
            {
                return _MaxRows;
            }
        }

        private long _EntityActionReferenceId;
        /// <summary>
        /// EntityActionReferenceId to which this DMC belongs.
        /// </summary>
        public long EntityReferenceId
        {
            get
            {
                return _EntityActionReferenceId;
            }
        }

        private QueryBuilder _queryBuilder;
        /// <summary>
        /// QueryBuilder object which contains information related to the default Filters.
        /// </summary>
        public QueryBuilder QueryBuilder
        {
            get
            {
                return _queryBuilder;
            }
        }

        private string _FilterReferenceName;
        /// <summary>
        /// Filter Reference Name
        /// </summary>
        public string FilterReferenceName
        {
            get
            {
                return _FilterReferenceName;
            }
        }

        private string _FilterDisplayName;
        /// <summary>
        /// Display Name of Filter
        /// </summary>
        public string FilterDisplayName
        {
            get
            {
                return _FilterDisplayName;
            }
        }

        /// <summary>
        /// Display information about the colunns.
        /// </summary>
        private Collection<ColumnDisplayConfiguration> _lstColumnConfig = new Collection<ColumnDisplayConfiguration>();
        public Collection<ColumnDisplayConfiguration> ColumnDisplayConfigurationCollection
        {
            get
            {
                return _lstColumnConfig;
            }
        }

        /// <summary>
        /// Get the columns to display including the dynamic columns based upon the data viewed.
        /// </summary>
        /// <param name="table">List of columns created depends upon the given table.</param>
        /// <returns>Collection of ColumnDisplayConfiguration.</returns>
        public Collection<ColumnDisplayConfiguration> GetDynamicColumnDisplayConfigurationCollection(DataTable table)
        {
            Collection<ColumnDisplayConfiguration> columnCollection = new Collection<ColumnDisplayConfiguration>(_lstColumnConfig.ToList());

            if (table != null)
            {
                foreach (DataColumn column in table.Columns)
                {
                    if (column.ExtendedProperties.Contains("ColumnDisplayConfiguration"))
                    {
                        columnCollection.Add((ColumnDisplayConfiguration)column.ExtendedProperties["ColumnDisplayConfiguration"]);
                    }
                }
            }
            return columnCollection;
        }

        private Collection<DMCJump> _dmcJumps;
        /// <summary>
        /// List of DMCJump objects configurated for this DMC
        /// </summary>
        public Collection<DMCJump> DrillDownCollection
        {
            get
            {
                if (_dmcJumps == null)
                {
                    _dmcJumps = JumpMetadataReader.GetDMCJumpCollection(_es, Name, _metaDataConnectionType);
                }
                return _dmcJumps;
            }
        }

        private IEntityService _es;
        private string _metaDataConnectionType;
        private string _filterConnectionType;
        private string _dataConnectionType;

        #region Constructor

        /// <summary>
        /// Builds a Configuration from a database row.
        /// </summary>
        /// <param name="name">The Name off the configuration.</param>
        /// <param name="metaDataConnectionType">The MetaData Connection Type.</param>
        /// <param name="filterConnectionType">The Filter Connection Type</param>
        /// <param name="dataConnectionType">The Data Connection Type.</param>
        public DMCConfiguration(string name, string metaDataConnectionType, string filterConnectionType, string dataConnectionType)
        {
            _metaDataConnectionType = metaDataConnectionType;
            _filterConnectionType = filterConnectionType;
            _dataConnectionType = dataConnectionType;

            WorkingSet ws = new WorkingSet();
            ISession session = ws.GetValue(Sage.AOF.Constants.Session, WorkingSetScope.Process) as ISession;
            _es = EntityServiceFactory.Create(session);

            PopulateDMCConfigurationInformation(_es, name);
            PopulateColumnDisplayConfiguration(_es);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Get the column display configurations based upon the MetaData Settings.
        /// </summary>
        /// <param name="es">The Entity Service.</param>
        private void PopulateColumnDisplayConfiguration(IEntityService es)
        {
            Hashtable searchParameters = new Hashtable();
            searchParameters.Add("@DMCId", _DMCId);

            DataSet lns = es.GetEntity("ColumnDisplayConfiguration", "ColumnDisplayConfigurationByDMCId", searchParameters, new Sage.AOF.WorkingSet(), false, false, false, false, _metaDataConnectionType);
            DataTable dt = lns.Tables[0];

            
            foreach (DataRow dr in dt.Rows)
            {
                ColumnDisplayConfiguration cdc = new ColumnDisplayConfiguration();
                cdc.ColumnDisplayConfigurationName = (string)dr["Name"];

                if (dr["DataTableName"] != DBNull.Value)
                {
                    cdc.DataTableName = (string)dr["DataTableName"];
                }

                if (dr["DataRowColumnName"] != DBNull.Value)
                {
                    cdc.ColumnName = (string)dr["DataRowColumnName"];
                }

                cdc.IsRequired = (bool)dr["RequiredColumn"];
                cdc.IsControlled = (bool)dr["ControlColumn"];
                cdc.InitiallyHideColumn = (bool)dr["HideInitially"];

                if (dr["DataSourceTableName"] != DBNull.Value)
                {
                    cdc.DataSourceTableName = (string)dr["DataSourceTableName"];
                }

                if (dr["DataSourceColumnName"] != DBNull.Value)
                {
                    cdc.DataSourceColumnName = (string)dr["DataSourceColumnName"];
                }

                if ((dr["CalculationCompAssembly"] != DBNull.Value) && (dr["CalculationCompLocation"] != DBNull.Value) && (dr["CalculationCompType"] != DBNull.Value))
                {
                    string assemblyName = (string)dr["CalculationCompAssembly"];
                    string codeBaseLocation = (string)dr["CalculationCompLocation"];       
                    string typeName = (string)dr["CalculationCompType"];

                    ICalculation calculationComponent = TypeFactory.CreateDotNetComponent(assemblyName, typeName, PathRegistrar.ResolveUrl(codeBaseLocation)) as ICalculation;

                    cdc.CalculationComponent = calculationComponent;
                }

                if ((dr["AvailabilityCompAssembly"] != DBNull.Value) && (dr["AvailabilityCompLocation"] != DBNull.Value) && (dr["AvailabilityCompType"] != DBNull.Value))
                {
                    string assemblyName = (string)dr["AvailabilityCompAssembly"];
                    string codeBaseLocation = (string)dr["AvailabilityCompLocation"];
                    string typeName = (string)dr["AvailabilityCompType"];

                    Sage.Business.Shared.IFieldAvailable availabilityComponent = TypeFactory.CreateDotNetComponent(assemblyName, typeName, PathRegistrar.ResolveUrl(codeBaseLocation)) as Sage.Business.Shared.IFieldAvailable;

                    cdc.AvailabilityComponent = availabilityComponent;
                }

                if ((dr["DisplayTextProviderCompAssembly"] != DBNull.Value) && (dr["DisplayTextProviderCompLocation"] != DBNull.Value) && (dr["DisplayTextProviderCompType"] != DBNull.Value))
                {
                    string assemblyName = (string)dr["DisplayTextProviderCompAssembly"];
                    string codeBaseLocation = (string)dr["DisplayTextProviderCompLocation"];
                    string typeName = (string)dr["DisplayTextProviderCompType"];

                    IProvideDisplayText provider = TypeFactory.CreateDotNetComponent(assemblyName, typeName, PathRegistrar.ResolveUrl(codeBaseLocation)) as IProvideDisplayText;

                    cdc.DisplayTextProvider = provider;
                }

                cdc.InitialColumnOrder = (int)dr["InitialColumnOrder"];

                _lstColumnConfig.Add(cdc);
            }
        }

        /// <summary>
        /// Build the DMCConfiguration and QueryBuilder based upon the MetaData.
        /// </summary>
        /// <param name="es">Entity Service</param>
        /// <param name="name">The Name of the DMCConfiguration.</param>
        private void PopulateDMCConfigurationInformation(IEntityService es, string name)
        {
            Hashtable searchParameters = new Hashtable();
            searchParameters.Add("@Name", name);

            DataSet lns = es.GetEntity("DMCConfiguration", "GetByName", searchParameters, new Sage.AOF.WorkingSet(), false, false, false, false, _metaDataConnectionType);
            DataTable dt = lns.Tables[0];
            DataRow r = dt.Rows[0];

            _DMCId = (long)r["DMCId"];
            _Name = (string)r["Name"];
            _ShowBreadCrumbs = (bool)r["ShowBreadCrumbs"];
            _ShowNavigation = (bool)r["ShowNavigation"];
            _ShowFilter = (bool)r["ShowFilter"];
            _ShowSearch = (bool)r["ShowSearch"];
            _ShowCalculations = (bool)r["ShowCalculations"];
            _EntityActionReferenceId = (long)r["EntityActionReferenceId"];
            
            if (!r.IsNull("WindowTitle"))
            {
                _WindowTitle = (string)r["WindowTitle"];
            }

            if(r.Table.Columns.Contains("FilterReferenceName") && !r.IsNull("FilterReferenceName"))
	        {
                _FilterReferenceName = (string)r["FilterReferenceName"];
	        }
	        if(r.Table.Columns.Contains("FilterName") && !r.IsNull("FilterName"))
	        {
                _FilterDisplayName = (string)r["FilterName"];
            }

            if (r.Table.Columns.Contains("MaxRows") && !r.IsNull("MaxRows"))
            {
                _MaxRows = (int)r["MaxRows"];
            }

            string entitySet = (string)r["EntitySet"];
            string entity = (string)r["Entity"];
            string entityopset = (string)r["EntityOperationSet"];
         
            _queryBuilder = new QueryBuilder(entitySet, entity, entityopset, _metaDataConnectionType, _dataConnectionType);

            _queryBuilder.MaxRows = _MaxRows;

            _queryBuilder.MetaDataConnectionType = _metaDataConnectionType;

            InitializeFilters();
        }

        private void InitializeFilters()
        {
            //Initialize the default filter for the DMC.
            if (!(string.IsNullOrEmpty(FilterReferenceName) || string.IsNullOrEmpty(FilterDisplayName)))
            {
                FilterReferenceDataSet.FilterReferenceRow row = FilterReferenceDataSet.SelectByFilterReferenceName(FilterReferenceName, _filterConnectionType).FilterReference[0];

                if (!(string.IsNullOrEmpty(FilterDisplayName)))
                {
                    _queryBuilder.AddCriteria(FilterDisplayName, row.GetFilterRow(FilterDisplayName));
                }
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Flag the query builder for release.
            _queryBuilder.Dispose();
        }        

        #endregion
    }
}
