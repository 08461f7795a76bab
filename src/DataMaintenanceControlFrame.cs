/*
 * Hosts a data browser whose grid, action toolbar, filter and search header and breadcrumb bar are
 * all built from a named configuration. InitializeDMC validates the name, and ConfigureDMC then
 * builds the configuration, its entity actions and the header controls. ExecuteQuery starts the
 * query builder, and when the query builder raises EntityRefreshed, GenerateBrowserView swaps in a
 * new BrowserGrid bound to the returned view. Drill-down actions and breadcrumb clicks call
 * ConfigureDMC again with another name. The previous configuration and action list are kept in the
 * "old" fields so their event handlers can be detached and their columns read. The host supplies
 * the task session, formatter and metadata loader through events that are raised before each grid
 * is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Sage.AOF;
using Sage.LS1.QueryBuilder;
using System.Collections.ObjectModel;
using Sage.Business.AOF;
using Sage.Windows.Forms.Suite.SageBuilder;
using System.Data;
using Sage.Windows.Forms.ErrorReporting;
using Sage.UI.ExceptionManagementLibrary;
using System.Data.SqlClient;
using Sage.Windows.Forms.CompositeControls;
using Sage.Windows.Forms.AOF;
using Sage.Windows.Forms.UserInterface;
using Sage.Windows.Forms.EntityActions;
using System.Collections.Generic;
using Sage.Windows.Forms.ExceptionHandling;
using Sage.Windows.Forms.UIUtilities.UIErrorReporting.Exceptions;
using Sage.TaskExecutor;
using Sage.Windows.Forms.FilterAndSearchControls;
using Sage.LS1.MetaDataInterfaces;
using Sage.Formatting;
using Sage.Windows.Forms.SyncfusionExtensions;
using System.Diagnostics;
using Syncfusion.Windows.Forms.Grid;
using Sage.Data.MetaData;


namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// The host must subscribe to RequiredInformationToInitializeDMC for a task session and
    /// metadata loader to reach the grid, the filter control and actions, because
    /// GenerateBrowserView is the only place those fields are assigned.
    /// </summary>
    public sealed class DataMaintenanceControlFrame : UserControl
    {
        /// <summary>
        /// Members reach DMCConfiguration, the action metadata reader and the filter control only
        /// as their ToString() names, so renaming a member changes the string those components
        /// receive.
        /// </summary>
        public enum ConnectionType
        {
            CoreConnection,
            SystemConnection,
            CompanyDataFolderConnection,
            CompanyDatabaseConnection,
            UseEntityConnectionType
        }

        #region Private Member Fields
        /// <summary>
        /// Captured by the public InitializeDMC; ExecuteDrilldown compares against it to push a
        /// breadcrumb for the first view only when leaving it.
        /// </summary>
        private String _startingDmcName;
        private String _DataMaintenanceName;
        /// <summary>
        /// Set after each grid build, so while RequiredInformationToInitializeDMC is raised it
        /// still holds the name of the grid being replaced, or null on the first build.
        /// </summary>
        private String _oldDataMaintenanceName;
        private BrowserGrid _browserGrid;
        private SortableDataView _EntityView;
        private DMCConfiguration _dmcConfig;
        /// <summary>
        /// Holds the configuration replaced by the latest ConfigureDMC; ExecuteDrilldown reads its
        /// column configuration to locate source columns in the grid that is still on screen.
        /// </summary>
        private DMCConfiguration _olddmcConfig;
        private ActionsToolbar _tseActions;
        private FilterAndSearchControl _ucFilterSearch;
        /// <summary>
        /// These four flags are copied from the configuration in ConfigureDMC and drive which
        /// header and navigation controls are created or hidden.
        /// </summary>
        private bool _bFilter;
        private bool _bSearch;
        private bool _bNavigation;
        private bool _bBreadcrumbs;
        private IStringFormatter _formatter;
        private IMetaDataLoader _metadataLoader;
        /// <summary>
        /// Only changes when a host handles RequestInformationForAgents; until then it keeps the
        /// enum default, which decides which select items the context menu offers.
        /// </summary>
        private AOF.RowSelectionModes _selectionMode;
        private List<EntityAction> _lstRawEntityActions;
        /// <summary>
        /// UnregisterActionEvents walks this list, because by the time the old toolbar is disposed
        /// _lstRawEntityActions already holds the new configuration's actions.
        /// </summary>
        private List<EntityAction> _lstoldRawEntityActions;
        private TaskSession _taskSession;
        /// <summary>
        /// Id of the last action performed; OnDrillDownActionInvoked uses it to pick the matching
        /// jump, since that handler ignores its sender.
        /// </summary>
        private long _currentEar_ea_id;
        private ConnectionType _metaDataConnectionType;
        /// <summary>
        /// Filter and grid data default to the company data folder source, while the metadata
        /// source defaults to the first enum member.
        /// </summary>
        private ConnectionType _filterConnectionType = ConnectionType.CompanyDataFolderConnection;
        private ConnectionType _dataConnectionType = ConnectionType.CompanyDataFolderConnection;
#endregion

        #region Events
        [Browsable(true), Description("Event is raised when an action requires more information in order to 'Perform' the action"), Category("Data Browser Events")]
        public event EventHandler<TaskSessionEventArgs> ProvideAdditionalInformationForAction;

        /// <summary>
        /// Raised before every grid build, not only the first, so handlers may return a different
        /// task session or loader each time.
        /// </summary>
        [Browsable(true), Description("Event is raised when an action requires more information in order to 'Perform' the action"), Category("Data Browser Events")]
        public event EventHandler<DMCInitializationEventArgs> RequiredInformationToInitializeDMC;

        [Browsable(true), Description("You should Subscribe for this event if they want to add items to the toolbarthat are not part of the Entity Actions and not considered Entity Actions"), Category("Data Browser Events")]
        public event EventHandler<ToolStripInitializationInformationEventArgs> SetCustomToolStripItems;

        [Browsable(true), Description("You should subscribe to this event if you want to provide the non entity action context menus to be added to the grid."), Category("Data Browser Events")]
        public event EventHandler<ContextMenuInitializationInformationEventArgs> SetCustomContextMenus;

        [Browsable(true), Description("This will allow clients to register for any additional events (that are not already registered by DMC) on their IAction implementation and more." +
            "Sender object argument will be of type EntityAction, which has all the information related to an EntityAction" +
            "Clients registering for this event will need to cast it to EntityAction."), Category("Data Browser Events")]
        public event EventHandler<EntityActionEventArgs> RegisterAdditionalActionEvents;

        [Browsable(true), Description("Unregister any events that you registered in RegisterAdditionalEvents event"), Category("Data Browser Events")]
        public event EventHandler<EntityActionEventArgs> UnRegisterAdditionalActionEvents;

        [Browsable(true), Description("This event is raised to give clients a chance to specify some details before grid agents are activated" +
            "you will get more information on the AgentInfoEventArgs about each property on the EventArgs."), Category("Data Browser Events")]
        public event EventHandler<SelectionGridAgentInfoEventArgs> RequestInformationForAgents;

        [Browsable(true), Description("You should subscribe to this event if your Form/User control hosting the DMC control also hosts any other controls. Proper parent and control values in passed in the event will ensure that the tab keys are process properly ")]
        public event EventHandler<NextControlInTabOrderEventArgs> NextControlInTabOrder;

        /// <summary>
        /// Raised by BuildJumpCriteria; whatever the handler puts in CriteriaDisplayString replaces
        /// the generated "column value" text on the breadcrumb.
        /// </summary>
        public event EventHandler<CriteriaDisplayEventArgs> CriteriaDisplayOverride;
        #endregion

        #region Constructors
        /// <summary>
        /// Only the designer layout is created here; nothing is loaded until InitializeDMC is
        /// called.
        /// </summary>
        public DataMaintenanceControlFrame()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Setting the name does not reload anything; ConfigureDMC also assigns it when one
        /// configuration replaces another, so it always names the loaded configuration after a
        /// drill-down.
        /// </summary>
        [Browsable(true), Description("Provide name of the data maintenance task that is stored in the configuration metadata table")]
        public String DataMaintenanceName
        {
            get { return _DataMaintenanceName; }
            set
            {
                _DataMaintenanceName = value;
            }
        }

        /// <summary>
        /// Read by ConfigureDMC and GenerateEntityActions, so it must be set before InitializeDMC
        /// to take effect.
        /// </summary>
        [Browsable(true), Description("The database connection type. Tells the EntityService to retrieve meta-data from a particular database.")]
        public ConnectionType MetaDataSource
        {
            get { return _metaDataConnectionType; }
            set { _metaDataConnectionType = value; }
        }

        [Browsable(true), Description("The database connection type. Tells the Filter component to retrieve filter data from a particular database.")]
        public ConnectionType FilterConnectionType
        {
            get { return _filterConnectionType; }
            set { _filterConnectionType = value; }
        }

        [Browsable(true), Description("The database connection type. Where the data that is displayed in the grid comes from.")]
        public ConnectionType DataConnectionType
        {
            get { return _dataConnectionType; }
            set { _dataConnectionType = value; }
        }

        /// <summary>
        /// A formatter set here before the first grid build takes precedence; the one offered by
        /// RequiredInformationToInitializeDMC is used only while this is null.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IStringFormatter StringFormatter
        {
            set { _formatter = value; }
            get { return _formatter; }
        }
        #endregion

        #region Public UI Properties
        public FilterAndSearchControl TheFilterAndSearchControl
        {
            get { return this._ucFilterSearch; }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Returns false without touching any state except the starting name when the name is null
        /// or empty. On success the grid is not created here: ExecuteQuery leads the query builder
        /// to raise EntityRefreshed, which builds it.
        /// </summary>
        public bool InitializeDMC()
        {
            _startingDmcName = _DataMaintenanceName;
            Boolean b_initsucess = InitializeDMC(_DataMaintenanceName);
            if (b_initsucess)
            {
                ExecuteQuery();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing before any configuration exists. Afterwards it hands the current task
        /// session to the query builder, reruns the query, then rebinds the stored view to the grid
        /// and refreshes it.
        /// </summary>
        public void RefreshBrowserData()
        {
            if (_dmcConfig != null)
            {
                _dmcConfig.QueryBuilder.TaskSessionReference = _taskSession;
                _dmcConfig.QueryBuilder.ExecuteQuery();
                // Execute Query sets the view on the Entity Browser.
                _browserGrid.GridControl.DataSource = _EntityView;
                _browserGrid.RefreshGrid();
            }
        }
        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Only checks for a non-empty name; ConfigureDMC does all the work, and this never returns
        /// false once the name passes.
        /// </summary>
        private bool InitializeDMC(string sDmcName)
        {
            bool b_validDmcName = (sDmcName != null && sDmcName.Length > 0);
            if (b_validDmcName)
            {
                ConfigureDMC(sDmcName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Generates EntityActions for the present Data Maintenance
        /// </summary>
        /// <returns>Returns  a List of EntityActions</returns>
        private List<EntityAction> GenerateEntityActions()
        {
            // The session is read from the process-scope working set on every call, so an entity
            // service is created against whatever session is current at that moment.
            WorkingSet ws = new WorkingSet();
            ISession session = ws.GetValue(Sage.AOF.Constants.Session, WorkingSetScope.Process) as ISession;
            IEntityService ES = EntityServiceFactory.Create(session);
            // Depends on _dmcConfig having already been replaced, because the entity reference id
            // comes from the configuration being loaded.
            return EntityActionMetadataReader.GetEntityActions(ES, this._dmcConfig.EntityReferenceId, this._metaDataConnectionType.ToString());
        }

        /// <summary>
        /// Generates Browser View using the passed dataview. Also fire various events that are subscribed by the 
        /// client passing in BrowserInitialization class so that the implementation of these events can pass the information asked for.
        /// At the end of this method, call is made to dispose the BrowserGrid if it exist and then the current 
        /// Browser Grid is set to what we just created.
        /// </summary>
        /// <param name="dv"></param>
        private void GenerateBrowserView(SortableDataView dv)
        {
            // The cursor is restored in the finally block, so a failure in the host event or in
            // grid initialization does not leave the wait cursor showing.
            Cursor sav = this.Cursor;
            try
            {
                if (RequiredInformationToInitializeDMC != null)
                {
                    DMCInitializationEventArgs requestDataEventArgs = new DMCInitializationEventArgs(this._oldDataMaintenanceName, this._DataMaintenanceName);
                    RequiredInformationToInitializeDMC(this, requestDataEventArgs);
                    // The task session is overwritten unconditionally with whatever the handler
                    // left in the arguments, which may be null.
                    _taskSession = requestDataEventArgs.TaskSession;
                    if (_formatter == null)
                    {
                        _formatter = requestDataEventArgs.StringFormatter;
                    }
                    _metadataLoader = requestDataEventArgs.MetaDataLoaderInstance;
                    // The filter control re-requests its agent information through
                    // ucFilterSearch_CIAInformationRequested, which hands out the loader, session
                    // and formatter just assigned above.
                    if (_ucFilterSearch != null) _ucFilterSearch.SetCIAInformation();
                }

                this.Cursor = Cursors.WaitCursor;
                BrowserGrid bg = new BrowserGrid();
                bg.Dock = DockStyle.Fill;
                bg.Showtotals = this._dmcConfig.ShowCalculations;
                // Column display settings are derived from the table behind the new view, so
                // columns that exist only in this result still get a configuration.
                bg.ColumnConfiguration = this._dmcConfig.GetDynamicColumnDisplayConfigurationCollection(dv.UnderlyingDataView.Table);
                bg.MetaDataLoaderInstance = this._metadataLoader;
                bg.StringFormatter = this._formatter;
                // Handlers are attached before InitializeGrid, so events the grid raises while
                // initializing, such as agent or context-menu requests, already reach this
                // control.
                RegisterGridEvents(bg);
                bg.InitializeGrid(dv, _taskSession);
                // The new grid is added before DisposeGrid runs, and DisposeGrid acts on
                // _browserGrid, which still points at the old grid; assigning _browserGrid first
                // would dispose the grid just created.
                pnlDataView.Controls.Add(bg);
                DisposeGrid();
                _oldDataMaintenanceName = _DataMaintenanceName;
                _browserGrid = bg;
                _EntityView = dv;
                // Runs after _browserGrid is assigned so the availability check sees the new
                // grid's initial selection rather than returning early.
                OnUpdateActionState(this, new EventArgs());
                _browserGrid.Select();
            }
            finally
            {
                this.Cursor = sav;
            }
        }

        /// <summary>
        /// During creation of DMC we have an option to supply the strings which needsto be replaced at runtime
        /// by the Sfeval before displaying. This function takes care of that.
        /// </summary>
        private void ReplaceCustomStringTokens()
        {
            // Rewrites five display strings of every display property in place. On the first
            // configuration this runs before any grid build, so only a formatter set through the
            // StringFormatter property is available at that point.
            foreach (EntityAction ea in _lstRawEntityActions)
            {
                foreach (ActionDisplayProperty adp in ea.ActionDisplayProperties)
                {
                    adp.DisplayText = StringFormatHelper.ReplaceCustomTokens(adp.DisplayText, this._formatter);
                    adp.ToolTipBody = StringFormatHelper.ReplaceCustomTokens(adp.ToolTipBody, this._formatter);
                    adp.ToolTipHeader = StringFormatHelper.ReplaceCustomTokens(adp.ToolTipHeader, this._formatter);
                    adp.ToolTipFooter = StringFormatHelper.ReplaceCustomTokens(adp.ToolTipFooter, this._formatter);
                    adp.ParentGroup = StringFormatHelper.ReplaceCustomTokens(adp.ParentGroup, this._formatter);
                }
            }
        }

        /// <summary>
        /// Detaches handlers, removes and disposes the old grid but leaves the field pointing at
        /// it; GenerateBrowserView reassigns it immediately after.
        /// </summary>
        private void DisposeGrid()
        {
            if (_browserGrid != null)
            {
                UnregisterGridEvents();
                pnlDataView.Controls.Remove(_browserGrid);
                _browserGrid.Dispose();
            }
        }

        /// <summary>
        /// Also detaches every action-level handler from the previous action list, so the old
        /// actions stop calling back into this control.
        /// </summary>
        private void DisposeActionToolbar()
        {
            if (_tseActions != null)
            {
                UnregisterActionEvents();
                UnregisterActionToolbarEvents();
                pnlActions.Controls.Remove(_tseActions);
                _tseActions.Dispose();
            }
        }

        /// <summary>
        /// Same pattern as DisposeGrid: the field still refers to the old control until
        /// CreateFilterAndSearchControls assigns the new one.
        /// </summary>
        private void DisposeFilterControls()
        {
            if (_ucFilterSearch != null)
            {
                UnregisterFilterAndSearchEvents();
                pnlFilterSearch.Controls.Remove(_ucFilterSearch);
                _ucFilterSearch.Dispose();
            }
        }

        /// <summary>
        /// Event Trigger when the grid fires the event to display the contextmenus if it needs to. We are passing in the 
        /// context menus of the EntityActions. We also let the client know so that they can add any additional context menus.
        /// We then pass in any of the client provided context menues and then the remaining entities which are not visible 
        /// on the grid that the data is browsing. The visible EntityActions are taken care of by grid and hence we dont need 
        /// to pass them.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSetCustomContextMenus(object sender, ContextMenuInitializationInformationEventArgs e)
        {
            // The host handler runs first, then the raw action list is assigned, overwriting any
            // collection the host set, and the Refresh item is appended after the host's own
            // items.
            if (SetCustomContextMenus != null)
            {
                SetCustomContextMenus(this, e);
            }

            e.RawEntityActionsCollection = _lstRawEntityActions;

            MenuItem mi = new MenuItem(Properties.Resources.RefreshButtonText, new EventHandler(OnRefreshClicked), Shortcut.F5);
            e.CustomContextMenuOptions.Add(new CustomContextMenuOption(mi, GridSelectionState.NoRow, true));

            // Select All is offered in the one-row, many-row and no-row modes; Select None is
            // added only when many rows can be selected.
            if (_selectionMode == AOF.RowSelectionModes.SelectOneRow || _selectionMode == AOF.RowSelectionModes.SelectManyRows || _selectionMode == AOF.RowSelectionModes.SelectNoRows)
            {
                MenuItem miSelectAll = new MenuItem(Properties.Resources.SelectAllText, new EventHandler(OnSelectAll), Shortcut.CtrlA);
                e.CustomContextMenuOptions.Add(new CustomContextMenuOption(miSelectAll, GridSelectionState.NoRow, true));                
            }

            if (_selectionMode == AOF.RowSelectionModes.SelectManyRows)
            {
                MenuItem miSelectNone = new MenuItem(Properties.Resources.SelectNoneText, new EventHandler(OnSelectNone));
                e.CustomContextMenuOptions.Add(new CustomContextMenuOption(miSelectNone, GridSelectionState.NoRow, false));
            }
        }

        /// <summary>
        /// Update the respective state of the EntityActions. This event is fired by the grid which does not know about
        /// EntityActions. This is an implementation detail of DMC. Since the grid owns the contextmenus, grid asks the 
        /// DMC window to update the actions state.
        /// Actions displayed on the toolbar are updated by the toolbar, all others through the grid's context menus.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUpdateActionState(object sender, EventArgs e)
        {
            // The grid may ask for an update before any grid has been stored; with no grid there
            // are no selections to evaluate.
            if (_browserGrid == null)
            {
                return;
            }

            // Multi-select means more than one selected row; a null list counts as no selection.
            bool bMultiSelect = false;
            List<int> lstSelectedRows = GridUtility.GetSelectedRows(_browserGrid.GridControl);
            
            if (lstSelectedRows != null && lstSelectedRows.Count > 1)
            {
                bMultiSelect = true;
            }

            // Actions that do not require a selection are skipped and never updated here. For
            // example, with two rows selected, an action that requires a selection but does not
            // allow multiple selection is marked unavailable without calling Available().
            bool bIsAvailable = true;
            foreach (EntityAction raw in _lstRawEntityActions)
            {
                if (raw.SelectionRequired)
                {
                    if (bMultiSelect && !raw.MultipleSelection)
                    {
                        bIsAvailable = false;
                    }
                    else
                    {
                        bIsAvailable = raw.Action.Available();
                    }

                    // An action may have several display properties, so the same action can be
                    // updated both on the toolbar and in the grid menus.
                    foreach (ActionDisplayProperty adp in raw.ActionDisplayProperties)
                    {
                        if (adp.DisplayMethodType == DisplayMethodType.ActionToolbar)
                        {
                            _tseActions.UpdateUI(bIsAvailable, raw);
                        }
                        else
                        {
                            _browserGrid.UpdateContextMenus(bIsAvailable, raw);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function is here to provide enhance the DMC by providing the functionality of replacing the currently
        /// active DMC with new DMC. Since the constructor only takes the DMC's we allow passing of new DMC's when user clicks something
        /// which requires Replacing the current DMC with new one. 
        /// Current design is centered for EntityBrowser inception but could be used to provide similar functionality for
        /// any of the DMC platforms that is yet to be developed.
        /// We cache some of the old information in case we need it later. Also, we create a new configuration, register for the
        /// events and other miscellaneous activities. This should display us a new pretty DMC window.
        /// </summary>
        /// <param name="sDmcName"></param>
        private void ConfigureDMC(String sDmcName)
        {
            //Cache the configuration
            if (_dmcConfig != null)
            {
                _olddmcConfig = this._dmcConfig;
            }

            //Cache the Raw entitiy actions.
            if (_lstRawEntityActions != null)
            {
                _lstoldRawEntityActions = this._lstRawEntityActions;
            }

            this._dmcConfig = new DMCConfiguration(sDmcName, _metaDataConnectionType.ToString(), _filterConnectionType.ToString(), _dataConnectionType.ToString());
            _bNavigation = this._dmcConfig.ShowNavigation;
            _bBreadcrumbs = this._dmcConfig.ShowBreadCrumbs;
            _bFilter = this._dmcConfig.ShowFilter;
            _bSearch = this._dmcConfig.ShowSearch;

            // Uses the configuration assigned just above, and the token replacement that follows
            // works on this new list.
            _lstRawEntityActions = GenerateEntityActions();
            ReplaceCustomStringTokens();

            RegisterQBEvents();
            InitializeHeaderControls();

            this.RegisterEntityActionEvents();

            if (String.IsNullOrEmpty(this._dmcConfig.WindowTitle))
            {
                this.lblTitle.Visible = false;
            }
            else
            {
                lblTitle.Text = this._dmcConfig.WindowTitle;
                lblTitle.Visible = true;
            }

            // _olddmcConfig is never cleared, so from the second configuration onward this block
            // runs on every replacement.
            if (_olddmcConfig != null)
            {
                // Setting the name here makes later AddCriteria calls and _oldDataMaintenanceName
                // use the destination configuration's name.
                this.DataMaintenanceName = sDmcName;
                this.UnregisterQBEvents();
                _olddmcConfig.Dispose();
            }
        }
        /// <summary>
        /// The toolbar is always rebuilt, whereas the filter and navigation areas depend on the
        /// flags just copied from the configuration.
        /// </summary>
        private void InitializeHeaderControls()
        {
            CreateActionsToolbar();
            CreateFilterAndSearchControls();
            ShowHideNavigationControls();
        }

        private void CreateActionsToolbar()
        {
            ActionsToolbar actionsToolBar = new ActionsToolbar();
            actionsToolBar.Dock = System.Windows.Forms.DockStyle.Fill;
            actionsToolBar.Name = "tseActions";
            actionsToolBar.TabIndex = 4;
            // Subscribed before CreateUIElementsFromActions, so while it builds, the toolbar can
            // obtain the raw actions and the custom items, including Refresh, through
            // OnSetCustomToolStripItems.
            actionsToolBar.SetCustomToolStripItems += new EventHandler<ToolStripInitializationInformationEventArgs>(OnSetCustomToolStripItems);
            actionsToolBar.CreateUIElementsFromActions();
            RegisterActionToolbarEvents(actionsToolBar);
            pnlActions.Controls.Add(actionsToolBar);
            // Like the grid swap, the new toolbar is added before the old one in _tseActions is
            // disposed, and only then is the field reassigned.
            DisposeActionToolbar();
            _tseActions = actionsToolBar;
        }

        private void CreateFilterAndSearchControls()
        {
            // When the configuration shows neither filter nor search, the panel is hidden and no
            // new control is built.
            if (!(_bFilter || _bSearch))
            {
                pnlFilterSearch.Visible = false;
                return;
            }
            FilterAndSearchControl ucFilterSearch = new FilterAndSearchControl();
            ucFilterSearch.BackColor = System.Drawing.Color.Transparent;
            ucFilterSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            ucFilterSearch.Name = "ucFilterSearch";
            ucFilterSearch.TabIndex = 1;
            RegisterFilterAndSearchEvents(ucFilterSearch);

            ucFilterSearch.ShowFilter = _bFilter;
            ucFilterSearch.ShowSearch = _bSearch;

            pnlFilterSearch.Controls.Add(ucFilterSearch);
            DisposeFilterControls();
            _ucFilterSearch = ucFilterSearch;
        }

        private void ShowHideNavigationControls()
        {
            // The navigation panel is hidden only when both breadcrumbs and buttons are off;
            // otherwise each flag is forwarded separately.
            if (!(_bNavigation || _bBreadcrumbs))
            {
                this.pnlNavigation.Visible = false;
                return;
            }
            uNavigation.ShowBreadCrumbs = _bBreadcrumbs;
            uNavigation.ShowNavigationButtons = _bNavigation;
            pnlNavigation.Visible = true;
        }

        /// <summary>
        /// The Refresh button is appended after any host items and shares OnRefreshClicked with the
        /// F5 context-menu item and the grid's RefreshGridData event.
        /// </summary>
        private void CreateRefreshButton(ToolStripInitializationInformationEventArgs e)
        {
            ToolStripButton tsb = new ToolStripButton();
            tsb.Name = "RefreshGrid";
            tsb.Text = Properties.Resources.RefreshButtonText;

            tsb.AutoToolTip = false;
            tsb.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            tsb.TextImageRelation = TextImageRelation.ImageBeforeText;
            tsb.Image = Properties.Resources.Refresh;
            e.CustomToolStripItems.Add(tsb);
            // add event
            tsb.Click += new EventHandler(OnRefreshClicked);
        }

        #region Register and Unregister Events
        private void RegisterGridEvents(BrowserGrid grid)
        {
            grid.RequestInformationForAgents += new EventHandler<SelectionGridAgentInfoEventArgs>(OnRequestInformationForAgents);
            grid.RefreshGridData += new EventHandler(OnRefreshClicked);
            grid.ActionPerformed += new EventHandler<EntityActionEventArgs>(OnActionPerformed);
            grid.SetCustomContextMenus += new EventHandler<ContextMenuInitializationInformationEventArgs>(OnSetCustomContextMenus);
            grid.UpdateActionState += new EventHandler(OnUpdateActionState);
            grid.PerformActionOnAccelerator += new EventHandler<KeyEventArgs>(OnPerformActionOnAccelerator);
            grid.NextControlInTabOrder += new EventHandler<NextControlInTabOrderEventArgs>(OnNextControlInTabOrder);
        }

        /// <summary>
        /// Removal with new delegate instances works because delegate equality compares target and
        /// method, not the instance.
        /// </summary>
        private void UnregisterGridEvents()
        {
            _browserGrid.RequestInformationForAgents -= new EventHandler<SelectionGridAgentInfoEventArgs>(OnRequestInformationForAgents);
            _browserGrid.RefreshGridData -= new EventHandler(OnRefreshClicked);
            _browserGrid.ActionPerformed -= new EventHandler<EntityActionEventArgs>(OnActionPerformed);
            _browserGrid.SetCustomContextMenus -= new EventHandler<ContextMenuInitializationInformationEventArgs>(OnSetCustomContextMenus);
            _browserGrid.UpdateActionState -= new EventHandler(OnUpdateActionState);
        }

        private void RegisterQBEvents()
        {
            _dmcConfig.QueryBuilder.EntityRefreshed += new EventHandler<EntityRefreshEventArgs>(QueryBuilder_EntityRefreshed);
            _dmcConfig.QueryBuilder.ProvideSearchableColumns += new EventHandler<SearchableColumnsEventArgs>(OnProvideSearchableColumns);
        }

        /// <summary>
        /// Called only from ConfigureDMC after the new configuration's handlers are attached, so it
        /// detaches from the configuration being replaced.
        /// </summary>
        private void UnregisterQBEvents()
        {
            _olddmcConfig.QueryBuilder.EntityRefreshed -= new EventHandler<EntityRefreshEventArgs>(QueryBuilder_EntityRefreshed);
            _olddmcConfig.QueryBuilder.ProvideSearchableColumns -= new EventHandler<SearchableColumnsEventArgs>(OnProvideSearchableColumns);
        }

        private void RegisterActionToolbarEvents(ActionsToolbar tseActions)
        {
            tseActions.ActionPerformed += new EventHandler<EntityActionEventArgs>(OnActionPerformed);
        }

        private void UnregisterActionToolbarEvents()
        {
            _tseActions.ActionPerformed -= new EventHandler<EntityActionEventArgs>(OnActionPerformed);
        }

        /// <summary>
        /// Each action is probed for three optional interfaces and receives handlers only for those
        /// it implements. The host's RegisterAdditionalActionEvents is raised once per action after
        /// the built-in handlers are attached.
        /// </summary>
        private void RegisterEntityActionEvents()
        {
            IActionEvents ionActionEvents;
            IActionDataEvents ionActionDataEvents;
            INotifyDrillDownAction ionNotifyDrillDownAction;
            foreach (EntityAction ea in _lstRawEntityActions)
            {
                //Register for IActionEvents
                ionActionEvents = ea.Action as IActionEvents;
                if (ionActionEvents != null)
                {
                    ionActionEvents.UpdateData += new EventHandler(OnUpdateData);
                    ionActionEvents.InformationRequiredForAction += new EventHandler<Sage.Windows.Forms.EntityActions.ActionEventArgs>(OnInformationRequiredForAction);
                    ionActionEvents.InformationRequiredtoCheckActionAvailability += new EventHandler<Sage.Windows.Forms.EntityActions.ActionEventArgs>(OnInformationRequiredtoCheckActionAvailability);
                }

                //Register for IActionDataEvents
                ionActionDataEvents = ea.Action as IActionDataEvents;
                if (ionActionDataEvents != null)
                {
                    ionActionDataEvents.RowSelectionChanged += new EventHandler<RowSelectionChangeEventArgs>(OnRowSelectionChanged);
                    ionActionDataEvents.QueryRowPosition += new EventHandler<QueryRowPositionEventArgs>(OnQueryRowPosition);
                    ionActionDataEvents.RefreshData += new EventHandler(OnRefreshData);
                }

                //Register for DrillDown Events.
                ionNotifyDrillDownAction = ea.Action as INotifyDrillDownAction;

                if (ionNotifyDrillDownAction != null)
                {
                    ionNotifyDrillDownAction.DrillDownActionInvoked += new EventHandler(OnDrillDownActionInvoked);
                }

                if (RegisterAdditionalActionEvents != null)
                {
                    RegisterAdditionalActionEvents(this, new EntityActionEventArgs(ea));
                }
            }
        }

        /// <summary>
        /// Mirrors RegisterEntityActionEvents over the previous configuration's actions and gives
        /// the host a matching UnRegisterAdditionalActionEvents call for each one.
        /// </summary>
        private void UnregisterActionEvents()
        {
            IActionEvents ionActionEvents;
            IActionDataEvents ionActionDataEvents;
            INotifyDrillDownAction ionNotifyDrillDownAction;
            foreach (EntityAction ea in _lstoldRawEntityActions)
            {
                //Unregister for IActionEvents
                ionActionEvents = ea.Action as IActionEvents;
                if (ionActionEvents != null)
                {
                    ionActionEvents.UpdateData -= new EventHandler(OnUpdateData);
                    ionActionEvents.InformationRequiredForAction -= new EventHandler<Sage.Windows.Forms.EntityActions.ActionEventArgs>(OnInformationRequiredForAction);
                    ionActionEvents.InformationRequiredtoCheckActionAvailability -= new EventHandler<Sage.Windows.Forms.EntityActions.ActionEventArgs>(OnInformationRequiredtoCheckActionAvailability);
                }

                //Unregister for IActionDataEvents
                ionActionDataEvents = ea.Action as IActionDataEvents;
                if (ionActionDataEvents != null)
                {
                    ionActionDataEvents.RowSelectionChanged -= new EventHandler<RowSelectionChangeEventArgs>(OnRowSelectionChanged);
                    ionActionDataEvents.QueryRowPosition -= new EventHandler<QueryRowPositionEventArgs>(OnQueryRowPosition);
                    ionActionDataEvents.RefreshData -= new EventHandler(OnRefreshData);
                }

                //UnRegister for DrillDown Events.
                ionNotifyDrillDownAction = ea.Action as INotifyDrillDownAction;

                if (ionNotifyDrillDownAction != null)
                {
                    ionNotifyDrillDownAction.DrillDownActionInvoked -= new EventHandler(OnDrillDownActionInvoked);
                }

                if (UnRegisterAdditionalActionEvents != null)
                {
                    UnRegisterAdditionalActionEvents(this, new EntityActionEventArgs(ea));
                }
            }
        }

        private void RegisterFilterAndSearchEvents(FilterAndSearchControl ucFilterSearch)
        {
            ucFilterSearch.InitializationInformationRequested += new EventHandler<InitializeFilterEventArgs>(ucFilterSearch_InitializationInformationRequested);
            ucFilterSearch.CIAInformationRequested += new EventHandler<ControlInitializationAgentInformationEventArgs>(ucFilterSearch_CIAInformationRequested);
        }

        private void UnregisterFilterAndSearchEvents()
        {
            _ucFilterSearch.InitializationInformationRequested -= new EventHandler<InitializeFilterEventArgs>(ucFilterSearch_InitializationInformationRequested);
            _ucFilterSearch.CIAInformationRequested -= new EventHandler<ControlInitializationAgentInformationEventArgs>(ucFilterSearch_CIAInformationRequested);
        }
        #endregion

        #region Query Builder Events Handlers
        /// <summary>
        /// Before replacing an existing grid, posts a message of the type named by the
        /// RaiseSaveforSettingsCoordinator constant to the task-session message board; the first
        /// load, with no grid yet, skips it.
        /// </summary>
        private void QueryBuilder_EntityRefreshed(object sender, EntityRefreshEventArgs e)
        {
            if ((_taskSession != null) && _browserGrid != null)
            {
                _taskSession.MessageBoard(WorkingSetScope.TaskSession).SendMessage(new Sage.Messaging.MessageTypeDescriptor(Sage.AOF.Constants.RaiseSaveforSettingsCoordinator).Xml, null);
            }
            GenerateBrowserView(e.View);
        }

        /// <summary>
        /// Offers only visible bound columns by mapping name, so columns hidden in the grid are not
        /// searchable; this needs a grid to exist.
        /// </summary>
        private void OnProvideSearchableColumns(object sender, SearchableColumnsEventArgs e)
        {
            foreach (GridBoundColumn col in _browserGrid.GridControl.Binder.InternalColumns)
            {
                if (!_browserGrid.GridControl.Model.Cols.Hidden[col.MappingName])
                {
                    e.Columns.Add(col.MappingName);
                }
            }
        }
        #endregion

        #region FilterAndSearchControl
        /// <summary>
        /// The filter control is given the current configuration's query builder, so criteria it
        /// adds apply to the query that ExecuteQuery starts.
        /// </summary>
        private void ucFilterSearch_InitializationInformationRequested(object sender, InitializeFilterEventArgs e)
        {
            e.QBReference = _dmcConfig.QueryBuilder;
            e.FilterReferenceName = _dmcConfig.FilterReferenceName;
            e.TaskSession = _taskSession;
        }

        void ucFilterSearch_CIAInformationRequested(object sender, ControlInitializationAgentInformationEventArgs e)
        {
            e.MetaDataLoader = _metadataLoader;
            e.TaskSession = _taskSession;
            e.StringFormatter = _formatter;
        }

        #endregion

        #region EntityAction Events Handlers
        /// <summary>
        /// Availability is checked again at perform time. The id is stored before Perform so that a
        /// drill-down raised during Perform finds the action that triggered it.
        /// </summary>
        private void OnActionPerformed(object sender, EntityActionEventArgs e)
        {
            if ((e.CurrentEntityAction != null) && (e.CurrentEntityAction.Action.Available()))
            {
                _currentEar_ea_id = e.CurrentEntityAction.EAREntityActionId;
                e.CurrentEntityAction.Action.Perform();
            }
        }

        /// <summary>
        /// Handles key presses from this control and the navigation bar. A display property is
        /// considered when no modifier is held or when its shortcut shares a modifier bit with the
        /// pressed ones. The pressed modifiers are then masked off and the remaining key name is
        /// compared case-insensitively with KeyCode.
        /// </summary>
        void OnPerformActionOnAccelerator(object sender, KeyEventArgs e)
        {
            foreach (EntityAction ea in  _lstRawEntityActions)
            {
                foreach (ActionDisplayProperty adp in ea.ActionDisplayProperties)
                {
                    if (String.Compare(e.Modifiers.ToString(), Keys.None.ToString(), true) == 0 || (adp.ShortcutKey & e.Modifiers) > 0)
                    {
                        // Example: shortcut Ctrl+D pressed as Ctrl+D leaves D, which matches
                        // KeyCode D. Plain D with no modifiers leaves "D, Control", which does not
                        // match, so that action is skipped.
                        Keys key = adp.ShortcutKey & (~e.Modifiers);
                        if (String.Compare(key.ToString(), e.KeyCode.ToString(), true) == 0)
                        {
                            EntityActionEventArgs ear = new EntityActionEventArgs(ea);
                            OnActionPerformed(sender, ear);
                            e.Handled = true;
                            // The first matching display property in list order wins, and the
                            // outer loop also stops once Handled is set.
                            break;
                        }
                    }
                }

                if (e.Handled == true) break;
            }
        }

        /// <summary>
        /// The host gets the first chance to choose the next control; if it leaves Handled false,
        /// focus targets the grid inside this frame.
        /// </summary>
        private void OnNextControlInTabOrder(object sender, NextControlInTabOrderEventArgs e)
        {
            if (NextControlInTabOrder != null)
            {
                NextControlInTabOrder(this, e);
            }

            if (e.Handled == false)
            {
                e.ParentControl = this;
                e.CurrentControl = _browserGrid;
                e.Handled = true;
            }
        }

        private void OnRefreshData(object sender, EventArgs e)
        {
            RefreshBrowserData();
        }

        /// <summary>
        /// Grid rows are 1-based, with RowCount as the last data row. An index of 0 or below,
        /// meaning not found or the header, reports Unknown. With RowCount 5, row 1 is First, row 5
        /// is Last and row 3 is Middle. An index above RowCount leaves PositionInformation
        /// unchanged.
        /// </summary>
        private void OnQueryRowPosition(object sender, QueryRowPositionEventArgs e)
        {
            int current_row = GridUtility.GetRowIndexFromDataRow(this._browserGrid.GridControl, e.DataRowofInterest);
            if (current_row <= 0)
            {
                e.PositionInformation = Sage.Windows.Forms.EntityActions.DataRowPosition.Unknown;
                return;
            }

            int row_count = this._browserGrid.GridControl.Model.RowCount;

            if (current_row == 1)
            {
                if (row_count == current_row)
                {
                    e.PositionInformation = Sage.Windows.Forms.EntityActions.DataRowPosition.OnlyRow;
                }
                else
                {
                    e.PositionInformation = Sage.Windows.Forms.EntityActions.DataRowPosition.FirstRow;
                }
            }
            else 
            {
                if (row_count == current_row)
                {
                    e.PositionInformation = Sage.Windows.Forms.EntityActions.DataRowPosition.LastRow;
                }
                else if (row_count > current_row)
                {
                    e.PositionInformation = Sage.Windows.Forms.EntityActions.DataRowPosition.MiddleRow;
                }
            }
        }

        /// <summary>
        /// An empty grid cancels the move. Otherwise the current selection is cleared, the target
        /// row is computed and clamped, and the data row at that index is returned and selected.
        /// </summary>
        private void OnRowSelectionChanged(object sender, RowSelectionChangeEventArgs e)
        {
            int row_count = this._browserGrid.GridControl.Model.RowCount;

            if (row_count <= 0)
            {
                e.Cancel = true;
                return;
            }

            int current_row = GridUtility.GetRowIndexFromDataRow(this._browserGrid.GridControl, e.CurrentRow);

            _browserGrid.GridControl.Selections.Clear();
            switch(e.RowNavigationDirection)
            {
                case NavigationDirection.ResetStartPosition:
                    current_row = 1;
                    break;
                // Example: at row 2 of 5, Previous gives row 1; reaching the top rewrites the
                // direction to ResetStartPosition so the caller knows the start was reached.
                case NavigationDirection.Previous:
                    current_row--;
                    if (current_row <= 1)
                    {
                        e.RowNavigationDirection = NavigationDirection.ResetStartPosition;
                        current_row = 1;
                    }
                    break;
                // Example: at row 4 of 5, Next gives row 5, which hits RowCount, so the direction
                // becomes ResetEndPosition and the row is clamped to 5.
                case NavigationDirection.Next:
                    current_row++;
                    if (current_row >= row_count)
                    {
                        e.RowNavigationDirection = NavigationDirection.ResetEndPosition;
                        current_row = row_count;
                    }
                    break;
                case NavigationDirection.ResetEndPosition:
                    current_row = row_count;
                    break;
            }

            e.CurrentRow = GridUtility.GetDataRowFromRowIndex(this._browserGrid.GridControl, current_row);
            GridUtility.SelectSingleRow(this._browserGrid.GridControl, current_row);
        }

        /// <summary>
        /// The loop does not stop at the first match, so if several jumps share the id the last one
        /// wins; if none match, ExecuteDrilldown receives null and does nothing.
        /// </summary>
        private void OnDrillDownActionInvoked(object sender, EventArgs e)
        {
            DMCJump currentJump = null;
            Collection<DMCJump> jumpCollection = _dmcConfig.DrillDownCollection;
            foreach (DMCJump jump in jumpCollection)
            {
                if (jump.EAREntityActionId == _currentEar_ea_id)
                {
                    currentJump = jump;
                }
            }

            ExecuteDrilldown(currentJump);
        }

        /// <summary>
        /// Sends the whole DataSet behind the grid's table to the entity service, using the
        /// process-scope session as GenerateEntityActions does.
        /// </summary>
        private void OnUpdateData(object sender, EventArgs e)
        {
            Sage.AOF.WorkingSet WS = new Sage.AOF.WorkingSet();
            Sage.AOF.ISession session = WS.GetValue(Sage.AOF.Constants.Session, Sage.AOF.WorkingSetScope.Process) as Sage.AOF.ISession;
            IEntityService EnS = EntityServiceFactory.Create(session);
            EnS.UpdateEntity(GridUtility.GetDataTableFromDataSource(_browserGrid.GridControl).DataSet);
        }

        /// <summary>
        /// Actions receive the grid view and the selected data rows, never columns. When the host
        /// subscribes, it can swap the task session, seeded with the current one, before the action
        /// sees it; the action, not this frame, is passed as the sender.
        /// </summary>
        private void OnInformationRequiredForAction(object sender, Sage.Windows.Forms.EntityActions.ActionEventArgs e)
        {
            e.DataView = _browserGrid.GridDataView;
            e.SelectedRows = GridUtility.GetSelectedDataRowCollection(_browserGrid.GridControl);
            e.SelectedColumns = null;
            if (ProvideAdditionalInformationForAction != null)
            {
                TaskSessionEventArgs tse = new TaskSessionEventArgs(_taskSession);
                ProvideAdditionalInformationForAction(sender, tse);
                e.TaskSession = tse.TaskSession;
            }
            else
            {
                e.TaskSession = _taskSession;
            }
        }

        /// <summary>
        /// Same as OnInformationRequiredForAction except that no data view is supplied, because
        /// availability is judged from the selection alone.
        /// </summary>
        private void OnInformationRequiredtoCheckActionAvailability(object sender, Sage.Windows.Forms.EntityActions.ActionEventArgs e)
        {
            e.SelectedRows = GridUtility.GetSelectedDataRowCollection(_browserGrid.GridControl);
            e.SelectedColumns = null;
            if (ProvideAdditionalInformationForAction != null)
            {
                TaskSessionEventArgs tse = new TaskSessionEventArgs(_taskSession);
                ProvideAdditionalInformationForAction(sender, tse);
                e.TaskSession = tse.TaskSession;
            }
            else
            {
                e.TaskSession = _taskSession;
            }
        }
        #endregion

        #region Grid Toolbar Events Handlers
        private void OnRefreshClicked(object sender, EventArgs e)
        {
            RefreshBrowserData();
        }

        private void OnSelectAll(object sender, EventArgs e)
        {
            GridUtility.SelectAllRows(this._browserGrid.GridControl);
        }

        private void OnSelectNone(object sender, EventArgs e)
        {
            GridUtility.UnselectAllRows(this._browserGrid.GridControl);
        }
        #endregion

        #region DMC Events Handlers
        /// <summary>
        /// Host items are added first, then the Refresh button, and finally the raw actions are
        /// handed to the toolbar.
        /// </summary>
        private void OnSetCustomToolStripItems(object sender, ToolStripInitializationInformationEventArgs e)
        {
            if (SetCustomToolStripItems != null)
            {
                SetCustomToolStripItems(sender, e);
            }
            CreateRefreshButton(e);
            e.RawEntityActionsCollection = _lstRawEntityActions;
        }

        /// <summary>
        /// The selection mode is recorded only when a host answers; without a subscriber the grid
        /// keeps whatever defaults the arguments carried, and this control's mode is unchanged.
        /// </summary>
        private void OnRequestInformationForAgents(object sender, SelectionGridAgentInfoEventArgs e)
        {
            if (RequestInformationForAgents != null)
            {
                RequestInformationForAgents(sender, e);
                _selectionMode = e.RowSelectionMode;
            }
        }
        #endregion

        #region Navigation Control Event Handler

        /// <summary>
        /// Clicking a breadcrumb reloads the jump's destination and reapplies the criteria values
        /// BuildJumpCriteria stored on it, skipping empty ones. No new breadcrumb is pushed, and
        /// objects that are not jumps are ignored.
        /// </summary>
        private void uNavigation_NavigationObjectChanged(object sender, Sage.Windows.Forms.SyncfusionExtensions.NavigationEventArgs e)
        {
            NavigationObject currentObject = e.NavigatedToObject as NavigationObject;
            if (currentObject != null)
            {
                DMCJump currentJump = currentObject.ReferenceObject as DMCJump;
                if (currentJump != null)
                {
                    InitializeDMC(currentJump.DestinationDMCName);
                    foreach (DMCJumpCriteriaColumn criteriaFilter in currentJump.CriteriaColumnsCollection)
                    {
                        if (!String.IsNullOrEmpty(criteriaFilter.CriteriaValue))
                        {
                            _dmcConfig.QueryBuilder.AddCriteria(DataMaintenanceName, _dmcConfig.FilterReferenceName, criteriaFilter.DestinationCriteriaColumn, ComparisonOperator.Equal, criteriaFilter.CriteriaValue);
                        }
                    }

                    ExecuteQuery();

                }
            }
        }

        /// <summary>
        /// On the first drill-down from the starting view, a breadcrumb for that view is pushed
        /// without criteria so the user can return. The destination is then loaded; its criteria
        /// are read from the grid still on screen using the now-previous configuration's columns,
        /// and its breadcrumb is pushed before the query runs.
        /// </summary>
        private void ExecuteDrilldown(DMCJump currentJump)
        {
            if (currentJump != null)
            {
                if (_DataMaintenanceName == _startingDmcName)
                {
                    DMCJump dj = new DMCJump();
                    dj.DestinationDMCName = _DataMaintenanceName;
                    BuildJumpCriteria(dj, false, _dmcConfig.ColumnDisplayConfigurationCollection);
                }
                InitializeDMC(currentJump.DestinationDMCName);
                BuildJumpCriteria(currentJump, true, _olddmcConfig.ColumnDisplayConfigurationCollection);

                ExecuteQuery();
            }
        }

        /// <summary>
        /// When the configuration shows a filter, the query is not run here; this method only
        /// initializes the filter control with the filter connection type.
        /// </summary>
        private void ExecuteQuery()
        {
            if (_dmcConfig != null)
            {
                _dmcConfig.QueryBuilder.TaskSessionReference = _taskSession;
            }
            if (_ucFilterSearch != null)
            {
                _ucFilterSearch.InitializeFilterAndSearch(_filterConnectionType.ToString());
            }
            if (!_dmcConfig.ShowFilter)
            {
                _dmcConfig.QueryBuilder.ExecuteQuery();
            }
        }

        /// <summary>
        /// When we drilldown we have to build the criteria needed to pass to the new DMC and then show those 
        /// criterias on the bar. This is a little complicated as the criteria and the column names that you might want
        /// to show are different.
        /// So for example, on Inventory Browser we provide the user with a Drilldown to Inventory ledger with the static
        /// DMC, but we pass in the criteria for the location, warehouse and the item based on the columns of the parent DMC.
        /// 
        /// Additionally we need to change what is shown on the breadcrumb bar because if we load a different DMC then we should be
        /// displaying the column names from the newly loaded DMC and not from the previous one. So we are retrieving the column names 
        /// from the columnDisplayConfigurationCollection and then create a string having both column names and values so that the 
        /// breadcrumbs control can display this string when new dmc is loaded. Now if the user goes back/forth using the new 
        /// bread crumb control then this dmc is loaded without building the criteria again, but when this new dmc is loaded
        /// it builds the breadcrumb string again so we should be all set (hopefully!)
        /// </summary>
        /// <param name="currentJump"></param>
        private void BuildJumpCriteria(DMCJump currentJump, bool bBuildCriteria, Collection<ColumnDisplayConfiguration> cdcCollection)
        {
            // The display text starts from the title currently in lblTitle, which, after
            // InitializeDMC in a drill-down, is the destination configuration's title.
            NavigationObject no = new NavigationObject();
            no.DisplayText = lblTitle.Text;
            no.ReferenceObject = currentJump;

            if (currentJump != null)
            {
                if (currentJump.CriteriaColumnsCollection.Count > 0)
                {
                    // Criteria are built only when the jump has criteria columns and a grid row is
                    // selected; otherwise the breadcrumb carries just the title.
                    int selected_row = GridUtility.GetSelectedRow(_browserGrid.GridControl);
                    if (selected_row > -1)
                    {
                        string criteriaToDisplay = null;
                        Dictionary<string, string> criteriaCollection = new Dictionary<string, string>();
                        foreach (DMCJumpCriteriaColumn dcc in currentJump.CriteriaColumnsCollection)
                        {
                            foreach (ColumnDisplayConfiguration cdc in cdcCollection)
                            {
                                // The jump names a source column by configuration name; the
                                // matching configuration yields the grid column name used to find
                                // the cell index.
                                if (cdc.ColumnDisplayConfigurationName == dcc.SourceCriteriaColumn)
                                {
                                    int columnIndex = GridUtility.GetColumnIndex(_browserGrid.GridControl, cdc.ColumnName);
                                    object columnValue = _browserGrid.GridControl[selected_row, columnIndex].CellValue;
                                    // Stored on the jump so uNavigation_NavigationObjectChanged
                                    // can reapply the same value when this breadcrumb is clicked
                                    // later.
                                    dcc.CriteriaValue = columnValue.ToString();
                                    if (bBuildCriteria)
                                    {
                                        // Adds an equality criterion to the new configuration's
                                        // query builder. Two criteria columns with the same
                                        // destination would make Dictionary.Add throw an
                                        // ArgumentException.
                                        _dmcConfig.QueryBuilder.AddCriteria(DataMaintenanceName, _dmcConfig.FilterReferenceName, dcc.DestinationCriteriaColumn, ComparisonOperator.Equal, dcc.CriteriaValue);
                                        criteriaCollection.Add(dcc.DestinationCriteriaColumn, dcc.CriteriaValue);
                                    }
                                    // Row 0 holds the column header. For example, headers "Item"
                                    // and "Warehouse" with values A100 and W1 build "Item
                                    // A100,Warehouse W1," across two matches.
                                    criteriaToDisplay = criteriaToDisplay + _browserGrid.GridControl[0, columnIndex].CellValue.ToString() + " " + dcc.CriteriaValue;

                                    if (String.IsNullOrEmpty(criteriaToDisplay))
                                    {
                                        break;
                                    }

                                    criteriaToDisplay = criteriaToDisplay + ",";
                                    // Stops at the first matching column configuration for this
                                    // criteria column.
                                    break;
                                }
                            }
                        }

                        if (!String.IsNullOrEmpty(criteriaToDisplay))
                        {
                            // Drops the trailing comma, turning "Item A100,Warehouse W1," into
                            // "Item A100,Warehouse W1".
                            criteriaToDisplay = criteriaToDisplay.Remove(criteriaToDisplay.Length - 1);// replace the last , with empty space..
                            if (CriteriaDisplayOverride != null)
                            {
                                CriteriaDisplayEventArgs args = new CriteriaDisplayEventArgs();
                                // When bBuildCriteria is false the dictionary is empty, yet the
                                // override is still raised with the destination name.
                                args.CriteriaCollection = criteriaCollection;
                                args.CurrentDmcName = currentJump.DestinationDMCName;
                                CriteriaDisplayOverride(this, args);
                                criteriaToDisplay = args.CriteriaDisplayString;
                            }
                            // For example, a title of "Ledger" gives the breadcrumb text "Ledger
                            // for: Item A100,Warehouse W1".
                            no.DisplayText = no.DisplayText + " for: " + criteriaToDisplay;
                        }
                    }

                }
            }

            // The breadcrumb is keyed by the destination configuration name and carries the jump,
            // so clicking it returns the jump to the navigation handler.
            uNavigation.AddNavigationObject(currentJump.DestinationDMCName, no);
        }

        #endregion  
     
        /// <summary>
        /// Only designer components and the current configuration are disposed explicitly; the
        /// grid, toolbar and filter control are children of panels and are disposed with them by
        /// base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && _dmcConfig != null)
            {
                _dmcConfig.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlDataView;
        private Syncfusion.Windows.Forms.Tools.GradientPanel pnlMain;
        private System.Windows.Forms.Label lblTitle;
        private Syncfusion.Windows.Forms.Tools.GradientPanel pnlHeader;
        private Syncfusion.Windows.Forms.Tools.GradientPanel pnlBrowser;
        private System.Windows.Forms.Panel pnlDMP;
        private System.Windows.Forms.Panel pnlRightBuffer;
        private System.Windows.Forms.Panel pnlLeftBuffer;
        private System.Windows.Forms.Panel pnlActions;
        private System.Windows.Forms.Panel pnlFilterSearch;
        private System.Windows.Forms.Panel pnlNavigation;
        private NavigationAndBreadcrumbControl uNavigation;

        /// <summary>
        /// The layout places a header, with the title on the left and the filter area filling the
        /// rest, above a body that holds the breadcrumb bar on top and a browser panel with the
        /// actions strip above the grid panel. Six-pixel buffers sit on each side. KeyDown on both
        /// the frame and the navigation bar is routed to the accelerator handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlDataView = new System.Windows.Forms.Panel();
            this.pnlMain = new Syncfusion.Windows.Forms.Tools.GradientPanel();
            this.pnlDMP = new System.Windows.Forms.Panel();
            this.pnlBrowser = new Syncfusion.Windows.Forms.Tools.GradientPanel();
            this.pnlActions = new System.Windows.Forms.Panel();
            this.pnlNavigation = new System.Windows.Forms.Panel();
            this.uNavigation = new NavigationAndBreadcrumbControl();
            this.pnlHeader = new Syncfusion.Windows.Forms.Tools.GradientPanel();
            this.pnlFilterSearch = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlRightBuffer = new System.Windows.Forms.Panel();
            this.pnlLeftBuffer = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pnlMain)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.pnlDMP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBrowser)).BeginInit();
            this.pnlBrowser.SuspendLayout();
            this.pnlNavigation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlHeader)).BeginInit();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlDataView
            // 
            this.pnlDataView.BackColor = System.Drawing.SystemColors.Window;
            this.pnlDataView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDataView.Location = new System.Drawing.Point(0, 27);
            this.pnlDataView.Name = "pnlDataView";
            this.pnlDataView.Size = new System.Drawing.Size(636, 387);
            this.pnlDataView.TabIndex = 4;
            // 
            // pnlMain
            // 
            this.pnlMain.BackgroundColor = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Empty);
            this.pnlMain.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.pnlMain.BorderColor = System.Drawing.Color.Black;
            this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pnlMain.Controls.Add(this.pnlDMP);
            this.pnlMain.Controls.Add(this.pnlHeader);
            this.pnlMain.Controls.Add(this.pnlRightBuffer);
            this.pnlMain.Controls.Add(this.pnlLeftBuffer);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(648, 479);
            this.pnlMain.TabIndex = 13;
            // 
            // pnlDMP
            // 
            this.pnlDMP.BackColor = System.Drawing.Color.Transparent;
            this.pnlDMP.Controls.Add(this.pnlBrowser);
            this.pnlDMP.Controls.Add(this.pnlNavigation);
            this.pnlDMP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDMP.Location = new System.Drawing.Point(6, 35);
            this.pnlDMP.Name = "pnlDMP";
            this.pnlDMP.Size = new System.Drawing.Size(636, 444);
            this.pnlDMP.TabIndex = 12;
            // 
            // pnlBrowser
            // 
            this.pnlBrowser.BackgroundColor = new Syncfusion.Drawing.BrushInfo();
            this.pnlBrowser.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.pnlBrowser.BorderColor = System.Drawing.Color.Black;
            this.pnlBrowser.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pnlBrowser.Controls.Add(this.pnlDataView);
            this.pnlBrowser.Controls.Add(this.pnlActions);
            this.pnlBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBrowser.Location = new System.Drawing.Point(0, 30);
            this.pnlBrowser.Name = "pnlBrowser";
            this.pnlBrowser.Size = new System.Drawing.Size(636, 414);
            this.pnlBrowser.TabIndex = 1;
            // 
            // pnlActions
            // 
            this.pnlActions.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlActions.Location = new System.Drawing.Point(0, 0);
            this.pnlActions.Name = "pnlActions";
            this.pnlActions.Size = new System.Drawing.Size(636, 27);
            this.pnlActions.TabIndex = 13;
            // 
            // pnlNavigation
            // 
            this.pnlNavigation.BackColor = System.Drawing.Color.Transparent;
            this.pnlNavigation.Controls.Add(this.uNavigation);
            this.pnlNavigation.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlNavigation.Location = new System.Drawing.Point(0, 0);
            this.pnlNavigation.Name = "pnlNavigation";
            this.pnlNavigation.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.pnlNavigation.Size = new System.Drawing.Size(636, 30);
            this.pnlNavigation.TabIndex = 15;
            // 
            // uNavigation
            // 
            this.uNavigation.AutoSize = true;
            this.uNavigation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.uNavigation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uNavigation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uNavigation.Location = new System.Drawing.Point(0, 5);
            this.uNavigation.Name = "uNavigation";
            this.uNavigation.ShowBreadCrumbs = true;
            this.uNavigation.ShowNavigationButtons = true;
            this.uNavigation.Size = new System.Drawing.Size(636, 20);
            this.uNavigation.TabIndex = 0;
            this.uNavigation.TabStop = false;
            this.uNavigation.NavigationObjectChanged += new System.EventHandler<Sage.Windows.Forms.SyncfusionExtensions.NavigationEventArgs>(this.uNavigation_NavigationObjectChanged);
            this.uNavigation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPerformActionOnAccelerator);
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = System.Drawing.Color.Transparent;
            this.pnlHeader.BackgroundColor = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Transparent);
            this.pnlHeader.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.pnlHeader.BorderColor = System.Drawing.Color.Black;
            this.pnlHeader.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pnlHeader.Controls.Add(this.pnlFilterSearch);
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(6, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(636, 35);
            this.pnlHeader.TabIndex = 0;
            // 
            // pnlFilterSearch
            // 
            this.pnlFilterSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFilterSearch.Location = new System.Drawing.Point(87, 0);
            this.pnlFilterSearch.Name = "pnlFilterSearch";
            this.pnlFilterSearch.Size = new System.Drawing.Size(549, 35);
            this.pnlFilterSearch.TabIndex = 11;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoEllipsis = true;
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lblTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Padding = new System.Windows.Forms.Padding(0, 7, 40, 0);
            this.lblTitle.Size = new System.Drawing.Size(87, 26);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "Title";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlRightBuffer
            // 
            this.pnlRightBuffer.BackColor = System.Drawing.Color.Transparent;
            this.pnlRightBuffer.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlRightBuffer.Location = new System.Drawing.Point(642, 0);
            this.pnlRightBuffer.Name = "pnlRightBuffer";
            this.pnlRightBuffer.Size = new System.Drawing.Size(6, 479);
            this.pnlRightBuffer.TabIndex = 14;
            // 
            // pnlLeftBuffer
            // 
            this.pnlLeftBuffer.BackColor = System.Drawing.Color.Transparent;
            this.pnlLeftBuffer.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeftBuffer.Location = new System.Drawing.Point(0, 0);
            this.pnlLeftBuffer.Name = "pnlLeftBuffer";
            this.pnlLeftBuffer.Size = new System.Drawing.Size(6, 479);
            this.pnlLeftBuffer.TabIndex = 13;
            // 
            // DataMaintenanceControlFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlMain);
            this.Name = "DataMaintenanceControlFrame";
            this.Size = new System.Drawing.Size(648, 479);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPerformActionOnAccelerator);
            ((System.ComponentModel.ISupportInitialize)(this.pnlMain)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.pnlDMP.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlBrowser)).EndInit();
            this.pnlBrowser.ResumeLayout(false);
            this.pnlNavigation.ResumeLayout(false);
            this.pnlNavigation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlHeader)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

    }
}
