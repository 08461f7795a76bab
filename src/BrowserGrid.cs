using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using Sage.AOF;
using Sage.Formatting;
using Sage.Data.MetaData;
using Sage.Messaging;
using Sage.Windows.Forms.AOF;
using Sage.Windows.Forms.EntityActions;
using Sage.Windows.Forms.CompositeControls;
using Syncfusion.Windows.Forms.Grid;
using Sage.Windows.Forms.DataMaintenanceControl.Properties;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// The Grid
    /// </summary>
    public sealed class BrowserGrid : UserControl
    {

        #region Private data

        /// <summary>
        /// Refresh grid.
        /// </summary>
        private const uint WM_REFRESH_GRID = 7577U;

        /// <summary>
        /// The task session for this grid.
        /// </summary>
        private TaskSession      _taskSession;

        /// <summary>
        /// The metadataa loader.
        /// </summary>
        private IMetaDataLoader  _metadataLoader;

        /// <summary>
        /// The collection of actions corresponding to this grid.
        /// </summary>
        private List<EntityAction> _lstEntityActions;

        /// <summary>
        /// The Grid Facilities Agent.
        /// </summary>
        private GridFacilitiesAgent _facilities;

        /// <summary>
        /// Holds information relating to functionality that 
        /// individual columns will exhibit later on, such as visibilty, availiblility etc.
        /// </summary>
        private Collection<ColumnDisplayConfiguration> _lstColConfiguration;

        /// <summary>
        /// The format for displaying mask or null if not required.
        /// </summary>
        private IStringFormatter _formatter;

        /// <summary>
        /// Whether totals are shown in the grid.
        /// </summary>
        private bool _bShowtotals;

        /// <summary>
        /// Totals row agent.
        /// </summary>
        private GridTotalsRowAgent _gridTotalsRowAgent;

        /// <summary>
        /// The click handlers registered for the generated context menu items.
        /// </summary>
        private Dictionary<MenuItem, EventHandler> _EventHandlers = new Dictionary<MenuItem, EventHandler>();

        private System.ComponentModel.IContainer components;
        private Sage.Windows.Forms.CompositeControls.SelectionGridComponent ROGridComponent;
        private Syncfusion.Windows.Forms.Grid.GridDataBoundGrid gridBrowser;
        private Syncfusion.Windows.Forms.Tools.GradientPanel pnlStatus;
        private System.Windows.Forms.Label lblStatus;
        private Sage.Windows.Forms.AOF.AgentControlExtender agentControlExtender;
        private Sage.Windows.Forms.AOF.BaseControlInitializationAgent baseCIA;

        /// <summary>
        /// event refresh
        /// </summary>
        public event EventHandler RefreshGridData;

        #endregion

        #region Public events

        /// <summary>
        /// Subscribe to this event if you want request grid information for the agents.
        /// </summary>
        public event EventHandler<SelectionGridAgentInfoEventArgs> RequestInformationForAgents;

        /// <summary>
        /// Subscribe to this event if you want to get the notifications about the actions that 
        /// have been performed on a row of the grid
        /// </summary>
        [        
        Category("Browser Grid Events"),        
        Description("Subscribe to this event to get the notifications about an action which needs to be performed")        
        ]
        public event EventHandler<EntityActionEventArgs> ActionPerformed;

        /// <summary>
        /// Subscribe to this event if you want to provide the non entity action context menus to be added
        /// to the grid.
        /// </summary>
        [        
        Category("Action Toolbar Events"),
        Description("Subscribe to this event if you want to provide the non entity action context menus to be added to the grid.")        
        ]
        public event EventHandler<ContextMenuInitializationInformationEventArgs> SetCustomContextMenus;

        /// <summary>
        /// Subscribe to this event if you want to provide the action to be performed on 
        /// per grid basis when the user presses the grid hotkey.
        /// </summary>        
        public event EventHandler<KeyEventArgs> PerformActionOnAccelerator;

        /// <summary>
        /// Subscribe to this event if you want to update the state of the actions used by this grid
        /// </summary>
        public event EventHandler UpdateActionState;

        /// <summary>
        /// When subscribed, this event will be raised to request the parent control and current control, 
        /// when the the  tab key is pressed on the grid.
        /// If the grid is directly not on the top level control but embedded inside a control inside a control
        /// and so on, users will never be able to tab out of the grid, because the way GridReadOnlyAgent handles
        /// the key down. Hence this arrangement to get the proper parent and proper control to which the tab will
        /// react to.
        /// </summary>
        [
            DescriptionAttribute("When subscribed, this event will be raised to request the parent control and current control, when the the  tab key is pressed on the grid. If the grid is directly not on the top level control but embedded inside a control inside a control and so on, users will never be able to tab out of the grid, because the way GridReadOnlyAgent handles the key down. Hence this arrangement to get the proper parent and proper control to which the tab will react to.")
        ]
        public event EventHandler<NextControlInTabOrderEventArgs> NextControlInTabOrder;

        #endregion

        #region constructor/destructor

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public BrowserGrid()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Compatibility ... Remove when old browser version is not needed.
        /// </summary>
        public void Dispose()
        {
            // now only what is necessary
            this.UnregisterEvents();
            // now call base
            base.Dispose();
        }

        #endregion

        #region methods

        /// <summary>
        /// called to initialize the grid with the given dataview.
        /// Also passes the taskSession to use for this dataview.
        /// </summary>
        /// <param name="dv">The dataview to use for the grid.</param>
        /// <param name="taskSession">The task session to use.</param>
        public void InitializeGrid(SortableDataView dv, TaskSession taskSession)
        {
            // set grid data source.
            this.gridBrowser.DataSource = dv;

            // set the taskSession for this grid.
            this._taskSession = taskSession;

            // must use row added or some other event since viewRowState.currentRow does not raise cellchanged if nothing not selected.
            dv.UnderlyingDataView.Table.RowChanged += new DataRowChangeEventHandler(Row_changed);
            dv.UnderlyingDataView.Table.TableNewRow += new DataTableNewRowEventHandler(Row_added);

            this.InitializeGrid();
        }

        private void Row_changed(object sender, DataRowChangeEventArgs e)
        {
            this.gridBrowser.Invalidate();
            this.gridBrowser.Refresh();
        }

        private void Row_added(object sender, DataTableNewRowEventArgs e)
        {
            this.gridBrowser.BeginUpdate();
            PostMessage(this.Handle, WM_REFRESH_GRID, 0, 0);
        }

        /// <summary>
        /// Override WndProc method. Handle the refresh grid message.
        /// </summary>
        /// <param name="m">The message.</param>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_REFRESH_GRID)
            {                              
                this.gridBrowser.Invalidate();
                this.gridBrowser.Refresh();
                this.gridBrowser.EndUpdate();
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Refreshes the Grid.
        /// </summary>
        public void RefreshGrid()
        {
            // repaint the grid
            this.gridBrowser.Invalidate();
            this.gridBrowser.Refresh();
            this.lblStatus.Text = Resources.TIMESTAMP + System.DateTime.Now.ToString();
        }

        /// <summary>
        /// Update context menus. Menus which are always enabled will remain 
        /// unaffected.
        /// </summary>
        /// <param name="bEnable">A flag indicating whether this context menu option needs to be enabled/disabled.</param>
        /// <param name="ea">The Entity action to which the context menu corresponds to.</param>
        public void UpdateContextMenus(Boolean bEnable, EntityAction ea)
        {
            if (_facilities == null)
                return;
            
            Collection<String> lstEntityActionColumns = ea.EntityActionColumns;
                                    
            foreach (ActionDisplayProperty actDisProp in ea.ActionDisplayProperties)
            {
                if (actDisProp.DisplayMethodType == DisplayMethodType.ContextMenu)
                {
                    if (lstEntityActionColumns != null && lstEntityActionColumns.Count > 0)
                    {
                        foreach (String columnName in lstEntityActionColumns)
                        {
                            this._facilities.SetEnabledState(columnName, actDisProp.DisplayText, bEnable, 
                                                                GridSelectionState.ColumnCellSelection);
                        }
                    }
                    else
                    {
                        _facilities.SetEnabledState(actDisProp.DisplayText, bEnable, GridSelectionState.CellSelection);
                        _facilities.SetEnabledState(actDisProp.DisplayText, bEnable, GridSelectionState.RowSelected);
                    }
                }
            }
        }

        #endregion

        #region Private properties
        
        /// <summary>
		/// Returns the GridControl.
		/// </summary>        
        [Browsable(false)] 
        public GridDataBoundGrid GridControl
        {
            get
            {
                return this.gridBrowser;
            }
        }

        /// <summary>
        /// Gets the data view for the grid.
        /// </summary>
        [Browsable(false)]
        public DataView GridDataView
        {
            get
            {
                return GridUtility.GetDataTableFromDataSource(this.gridBrowser).DefaultView;
            }
        }

        /// <summary>
        /// Gets or sets the column display configuration.
        /// </summary>        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Collection<ColumnDisplayConfiguration> ColumnConfiguration
        {
            get
            {
                return this._lstColConfiguration;
            }

            set
            {
                this._lstColConfiguration = value;
            }
        }

        /// <summary>
        /// To show totals in grid or not.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Boolean Showtotals
        {
            get
            {
                return this._bShowtotals;
            }

            set
            {
                this._bShowtotals = value;
            }
        }

        /// <summary>
        /// Gets or sets the meta data loader for this grid.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IMetaDataLoader MetaDataLoaderInstance
        {
            get
            {
                return this._metadataLoader;
            }

            set
            {
                this._metadataLoader = value;
            }
        }

        /// <summary>
        /// Gets or sets the formatting provider for this grid.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IStringFormatter StringFormatter
        {
            get
            {
                return this._formatter;
            }

            set
            {
                this._formatter = value;
            }
        }

        #endregion

        #region private methods

        private void InitializeGrid()
        {
            // register for events
            this.RegisterEvents();
            this.ROGridComponent.Activate(this._taskSession);
            this.InitializeFormatting();
            SetInitialColumnOrder();
            this.InitializeTotalsAgent();
            this.RefreshGrid();
        }

        /// <summary>
        /// Send initial column configuration to the grid components.
        /// </summary>
        private void SetInitialColumnOrder()
        {
            ArrayList colStates = new ArrayList();
            ColState cs;
            foreach (ColumnDisplayConfiguration cdc in _lstColConfiguration)
            {
                cs = new ColState();
                cs.DataName = cdc.ColumnName;
                cs.Location = cdc.InitialColumnOrder;
                cs.Width = CalculateWidth(cdc);
                if (cdc.IsControlled)
                {
                    cs.Hidden = true;
                }
                else if (!cdc.IsRequired)
                {
                    cs.Hidden = cdc.InitiallyHideColumn;                    
                }
                colStates.Add(cs);
            }

            GridState gs = new GridState();
            gs.Columns = colStates;

            this._taskSession.MessageBoard(WorkingSetScope.MessageMediator).SendMessage(new MessageTypeDescriptor(Sage.Windows.Forms.AOF.Constants.SetDefaultConfiguration).Xml, gs);
        }

        private int CalculateWidth(ColumnDisplayConfiguration cdc)
        {
            if (cdc.IsControlled)
            {
                return 0;
            }
            int width = 0;
            try
            {
                if (this._metadataLoader != null && !string.IsNullOrEmpty(cdc.DataSourceTableName) && !string.IsNullOrEmpty(cdc.DataSourceColumnName))
                {
                    IDataField df = this._metadataLoader.GetMetaDataField(cdc.DataSourceTableName + "." + cdc.DataSourceColumnName);
                    if (df != null)
                    {
                        GridStyleInfo style = this.gridBrowser.Binder.InternalColumns[cdc.ColumnName].StyleInfo;
                        Syncfusion.Drawing.IGraphicsProvider igp = this.gridBrowser.Model.GetGraphicsProvider();
                        System.Drawing.Graphics g = igp.Graphics;
                        String strSize = "";
                        String[] temp = new String[df.DefaultWidth];
                        for (int i = 0; i < df.DefaultWidth; i++)
                        {
                            temp.SetValue("i", i++);
                            if (i < df.DefaultWidth)
                            {
                                temp.SetValue("W", i);
                            }
                        }
                        strSize = String.Concat(temp);
                        float floatWidth = g.MeasureString(strSize, style.GdipFont).Width;
                        width = Convert.ToInt32(floatWidth);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (width < this.gridBrowser.Model.ColWidths[cdc.ColumnName])
                {
                    width = this.gridBrowser.Model.ColWidths[cdc.ColumnName];
                }
            }          

            return width;
        }
        

        /// <summary>
        /// Intialize the totals agent.
        /// </summary>
        private void InitializeTotalsAgent()
        {
            if (Showtotals)
            {
                _gridTotalsRowAgent = new GridTotalsRowAgent();
                _gridTotalsRowAgent.GridReference = this.gridBrowser;
                foreach (ColumnDisplayConfiguration cdc in _lstColConfiguration)
                {
                    GridCalculationBase totals = cdc.CalculationComponent as GridCalculationBase;
                    if (totals != null)
                    {
                        _gridTotalsRowAgent.ColumnWiseTotalsInfo.Add(cdc.ColumnName, totals);
                    }
                }

                _gridTotalsRowAgent.Activate(this._taskSession);
            }
        }

        private void InitializeFormatting()
        {
            this._taskSession.SetValue(baseCIA.ControlContainer, this.Controls);
            if (_formatter != null && _metadataLoader != null)
            {
                this._taskSession.SetValue(baseCIA.FormattingServiceWorkingSetId, this._formatter);
                this._taskSession.SetValue(baseCIA.MetaDataLoaderWorkingSetId, this._metadataLoader);
                InitialzeControlExtender();
                this.baseCIA.Activate(this._taskSession);
            }

            OverrideDisplayText();
        }

        /// <summary>
        /// Override the header text values read from resources.
        /// </summary>
        private void OverrideDisplayText()
        {
            foreach (ColumnDisplayConfiguration cdc in this._lstColConfiguration)
            {
                IProvideDisplayText dt = cdc.DisplayTextProvider;
                if (dt != null)
                {
                    GridBoundColumn gbc = this.gridBrowser.Binder.InternalColumns[cdc.ColumnName];
                    if (gbc != null)
                    {
                        dt.ColumnMappingName = cdc.ColumnName;
                        gbc.HeaderText = dt.GetDisplayText();
                    }
                }
            }
        }

        private void InitialzeControlExtender()
        {
            // set table names
            StringCollection sCollection = new StringCollection();
            foreach (ColumnDisplayConfiguration cdc in this._lstColConfiguration)
            {
                if (!String.IsNullOrEmpty(cdc.DataSourceTableName) && !sCollection.Contains(cdc.DataSourceTableName))
                {
                    sCollection.Add(cdc.DataSourceTableName);
                }
            }
            String[] arRet = new String[sCollection.Count];
            sCollection.CopyTo(arRet, 0);
            String strTableNames = String.Join(",", arRet);
            this.agentControlExtender.SetSourceTableName(GridControl, strTableNames);
            this._taskSession.SetValue(baseCIA.ControlExtender, this.agentControlExtender);
        }

        /// <summary>
        /// Wire up grid events.
        /// </summary>
        private void RegisterEvents()
        {
        
            this.gridBrowser.KeyDown += new KeyEventHandler(this.gridBrowser_KeyDown);

            this.ROGridComponent.RequestedInformationForAgents += OnRequestedInformationForAgents;

            // wire up gridBrowser for double clicks indicating an action
            this.gridBrowser.CellDoubleClick += new GridCellClickEventHandler(gridBrowser_CellDoubleClick);
            this.gridBrowser.CurrentCellMoved += new GridCurrentCellMovedEventHandler(gridBrowser_CurrentCellMoved);
            // raise event on selection changed
            this.gridBrowser.Model.SelectionChanged += new GridSelectionChangedEventHandler(this.Model_SelectionChanged);
        }

        private void UnregisterEvents()
        {
            if (this._taskSession != null)
            {
            this._taskSession.MessageBoard(WorkingSetScope.MessageMediator).SendMessage(new MessageTypeDescriptor(Sage.AOF.Constants.RaiseSaveforSettingsCoordinator).Xml, null);
            // Dispose() runs this before base.Dispose() runs it again; the settings are saved once.
            this._taskSession = null;
            }

            this.gridBrowser.KeyDown -= new KeyEventHandler(this.gridBrowser_KeyDown);

            // wire up gridBrowser for double clicks indicating an action
            this.gridBrowser.CellDoubleClick -= new GridCellClickEventHandler(gridBrowser_CellDoubleClick);
            this.gridBrowser.CurrentCellMoved -= new GridCurrentCellMovedEventHandler(gridBrowser_CurrentCellMoved);
            // raise event on selection changed
            this.gridBrowser.Model.SelectionChanged -= new GridSelectionChangedEventHandler(this.Model_SelectionChanged);
            if (_facilities != null)
            {
                this._facilities.Activated -= new AgentActivatedEventHandler(this.facAgent_Activated);
            }
            if (this.gridBrowser.DataSource != null && this.gridBrowser.DataSource is SortableDataView)
            {
                SortableDataView sdv = (SortableDataView)this.gridBrowser.DataSource;
                sdv.UnderlyingDataView.Table.RowChanged -= new DataRowChangeEventHandler(this.Row_changed);
                sdv.UnderlyingDataView.Table.TableNewRow -= new DataTableNewRowEventHandler(this.Row_added);
            }
        }

        /// <summary>
        /// Populate the context menu if the user has subscribed to the SetCustomContextMenus
        /// event. The function creates new context menu for each entity action. The collection
        /// of columns in the entity actions decides where the menu might be added.
        /// </summary>
        private void PopulateContextMenu()
        {
            if (_facilities != null && SetCustomContextMenus != null)
            {
                // Handle context menu for each entity action.
                List<CustomContextMenuOption> lstCustomOptions = new List<CustomContextMenuOption>();
                ContextMenuInitializationInformationEventArgs eventArgsNew = new ContextMenuInitializationInformationEventArgs(lstCustomOptions);
                this.SetCustomContextMenus(this, eventArgsNew);
                _lstEntityActions = eventArgsNew.RawEntityActionsCollection;
                this.GenerateContextMenuItems();
                CreateCustomContextMenuItems(eventArgsNew.CustomContextMenuOptions);

            }
        }

        // Add the custom context menu options to the grid with their display context.
        private void CreateCustomContextMenuItems(List<CustomContextMenuOption> lstOptions)
        {
            foreach (CustomContextMenuOption customContextMenuOption in lstOptions)
            {
                this._facilities.AddToMenu(customContextMenuOption.DisplayContext, 
                    customContextMenuOption.CustomMenuItem, customContextMenuOption.AddSeparator);
            }
        }
        
        /// <summary>
        /// Generates the grid browser context menu items, given a collection of actions.
        /// This method is called from PopulateContextMenu, so that context menus are bound to events.
        /// </summary>        
        private void GenerateContextMenuItems()
        {
            // Sort both Entity Actions and the Column Names.
            SortedDictionary<int, EntityAction> sd = EntityActionMetadataReader.GetSortedEntityActionsPerType(DisplayMethodType.ContextMenu, this._lstEntityActions);
                        
            foreach (EntityAction ea in sd.Values)
            {
                Collection<String> lstEntityActionColumns = ea.EntityActionColumns;
                foreach (ActionDisplayProperty actDisProp in ea.ActionDisplayProperties)
                {
                    if (actDisProp.DisplayMethodType == DisplayMethodType.ContextMenu)
                    {
                        // Menu Item in the context menu
                        MenuItem context = new MenuItem();
                        context.Text = actDisProp.DisplayText;
                        context.Tag = ea;

                        // Register event handler
                        EventHandler eh = new EventHandler(OnClickedMenuItem);
                        _EventHandlers[context] = eh;
                        context.Click += eh;        
                    
                        if (lstEntityActionColumns != null && lstEntityActionColumns.Count > 0)
                        {
                            foreach (String columnName in lstEntityActionColumns)
                            {
                                this._facilities.AddToMenu(columnName, GridSelectionState.CellSelection, context, actDisProp.AddSeparator, actDisProp.ParentGroup);
                            }
                        }
                        else
                        {
                            this._facilities.AddToMenu(GridSelectionState.CellSelection, context, actDisProp.AddSeparator, actDisProp.ParentGroup);
                            this._facilities.AddToMenu(GridSelectionState.RowSelected, context, actDisProp.AddSeparator, actDisProp.ParentGroup);
                        }        

                        
                    }
                }
            }                        
        }

        /// <summary>
        /// Got a chance to get the information for the agents.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The event arguments.</param>
        private void OnRequestedInformationForAgents(object sender, SelectionGridAgentInfoEventArgs args)
        {
            // call event handler.
            if (this.RequestInformationForAgents != null)
            {
                this.RequestInformationForAgents(sender, args);
            }

            // Implement the column display configurations.
            ImplementColumnDisplayConfiguration(args);

            // Get handle on the gridFacilities
            foreach (IRequireGridDataBoundGrid iRDBG in args.GridAgentCollection)
            {
                GridFacilitiesAgent facAgent = iRDBG as GridFacilitiesAgent;
                if (facAgent != null)
                {
                    facAgent.Activated += new AgentActivatedEventHandler(this.facAgent_Activated);
                }
            }
        }

        /// <summary>
        /// Register col config with appropriate components.
        /// </summary>
        /// <param name="args"></param>
        private void ImplementColumnDisplayConfiguration(AgentInfoEventArgs args)
        {
            StringCollection lstRequiredColumnNames = new StringCollection();
            StringCollection lstControlledColumnNames = new StringCollection();

            foreach (ColumnDisplayConfiguration cdc in _lstColConfiguration)
            {
                if (cdc.AvailabilityComponent != null)
                {
                    cdc.AvailabilityComponent.FieldName = cdc.ColumnName;
                    cdc.AvailabilityComponent.TableName = cdc.DataTableName;
                                                                
                    if (!cdc.AvailabilityComponent.Available())
                    {
                        cdc.IsControlled = true;
                        cdc.IsRequired = false;
                    }
                }

                if (cdc.IsRequired)
                {
                    lstRequiredColumnNames.Add(cdc.ColumnName);
                }
                else if (cdc.IsControlled)
                {
                    lstControlledColumnNames.Add(cdc.ColumnName);
                }
            }
                        
            // Send over the controlled and Required Columns information to all the child
            // components
            this._taskSession.SetValue(args.ControlColumnsName, lstControlledColumnNames);
            this._taskSession.SetValue(args.RequiredColumnsName, lstRequiredColumnNames);
        }

        private bool RaiseRowActionPerformed()
        {
            if (_lstEntityActions == null)
            {
                return false;
            }
            foreach (EntityAction ea in _lstEntityActions)
            {
                if (ea.DefaultAction)
                {
                    return PerformAction(ea);
                }
            }
            return false;
        }

        /// <summary>
        /// Handles the Enter keypress and raises the ActionPerformed Event on single entity action.
        /// It was decided that the single entity actions with IsDefault set to true, will be fired
        /// on Enter.
        /// </summary>
        private bool PerformAction(EntityAction ea)
        {
            // Fire the event for first action available - first out of all the entity actions.
            if (ea.Action.Available() && this.ActionPerformed != null)
            {
                this.ActionPerformed(this, new EntityActionEventArgs(ea));
                return true;
            }
            return false;
        }

        #endregion

        #region private handlers
        /// <summary>
        /// Gets called when the current cell in the grid moves.
        /// This in turn forces a call to the UpdateActionState event.
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="e">The event arguments.</param>
        private void gridBrowser_CurrentCellMoved(object sender, GridCurrentCellMovedEventArgs e)
        {
            // Fire the update state event.
            if (this.UpdateActionState != null)
                this.UpdateActionState(sender, new EventArgs());
        }

        /// <summary>
        /// Gets called when the selection in the grid changes.
        /// This in turn forces a call to the UpdateActionState event.
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="e">The event arguments.</param>
        private void Model_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            if (!e.Range.IsRows)
            {
                // Fire the update state event.
                if (this.UpdateActionState != null)
                {
                    this.UpdateActionState(sender, new EventArgs());                    
                }
            }
        }

        /// <summary>
        /// The leftMouseButton was double clicked in the grid
        /// Determine whether an action needs to be performed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void gridBrowser_CellDoubleClick(object sender, GridCellClickEventArgs e)
        {            
            if (e.RowIndex > 0)
            {
                e.Cancel = RaiseRowActionPerformed();
            }
        }

        private void gridBrowser_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F5:
                    if (this.RefreshGridData != null)
                    {
                        this.RefreshGridData(this, new EventArgs());
                    }

                    e.Handled = true;
                    break;
                case Keys.Enter:
                    RaiseRowActionPerformed();
                    break;
                default:

                    //raise event action can be performed when accelerator is pressed
                    if (this.PerformActionOnAccelerator != null)
                        this.PerformActionOnAccelerator(sender, e);

                    break;
            }
        }

        /// <summary>
        /// Save off grid facilities agent so we can add context menus.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void facAgent_Activated(object sender, AgentActivatedEventArgs e)
        {
            this._facilities = this._taskSession.GetValue(String.Format(Sage.Windows.Forms.AOF.Constants.GridConfiguration, this.gridBrowser.Name)) as GridFacilitiesAgent;
            this.PopulateContextMenu();
        }

        private void OnNextControlInTabOrder(object sender, NextControlInTabOrderEventArgs e)
        {
            if (NextControlInTabOrder != null)
            {
                NextControlInTabOrder(this, e);
            }
        }

        /// <summary>
        /// The eventHandler for every context menu click. This event is
        /// parameterised by the entity action set in the menu item's tag
        /// before subscribing to this event.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnClickedMenuItem(object sender, EventArgs e)
        {
            MenuItem menu = sender as MenuItem;
            if (menu != null && this.ActionPerformed != null)
            {
                EntityActionEventArgs args = new EntityActionEventArgs(menu.Tag as EntityAction);
                this.ActionPerformed(this, args);
            }
        }

        #endregion

        #region private members
    
        /// <summary>
        /// Used to post the refresh grid message to this control.
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="Msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint Msg, Int32 wParam, Int32 lParam);

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><b>true</b> if managed resources should be disposed; otherwise, <b>false</b>.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                this.UnregisterEvents();
                if (this._gridTotalsRowAgent != null)
                {
                    this._gridTotalsRowAgent.Dispose();
                }
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }
        

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle1 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle2 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle3 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridBaseStyle gridBaseStyle4 = new Syncfusion.Windows.Forms.Grid.GridBaseStyle();
            Syncfusion.Windows.Forms.Grid.GridStyleInfo gridStyleInfo5 = new Syncfusion.Windows.Forms.Grid.GridStyleInfo();
            this.ROGridComponent = new Sage.Windows.Forms.CompositeControls.SelectionGridComponent(this.components);
            this.gridBrowser = new Syncfusion.Windows.Forms.Grid.GridDataBoundGrid();
            this.pnlStatus = new Syncfusion.Windows.Forms.Tools.GradientPanel();
            this.lblStatus = new System.Windows.Forms.Label();
            this.baseCIA = new Sage.Windows.Forms.AOF.BaseControlInitializationAgent();
            this.agentControlExtender = new Sage.Windows.Forms.AOF.AgentControlExtender();
            ((System.ComponentModel.ISupportInitialize)(this.gridBrowser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlStatus)).BeginInit();
            this.pnlStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.agentControlExtender)).BeginInit();
            this.SuspendLayout();
            // 
            // ROGridComponent
            // 
            this.ROGridComponent.GridControl = this.gridBrowser;
            this.ROGridComponent.NextControlInTabOrder += new System.EventHandler<Sage.Windows.Forms.AOF.NextControlInTabOrderEventArgs>(this.OnNextControlInTabOrder);
            this.ROGridComponent.TaskSession = null;
            // 
            // gridBrowser
            // 
            this.gridBrowser.AllowDragSelectedCols = true;
            gridBaseStyle1.Name = "Row Header";
            gridBaseStyle1.StyleInfo.BaseStyle = "Header";
            gridBaseStyle1.StyleInfo.CellType = "RowHeaderCell";
            gridBaseStyle1.StyleInfo.Enabled = true;
            gridBaseStyle1.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            gridBaseStyle2.Name = "Column Header";
            gridBaseStyle2.StyleInfo.AutoSize = false;
            gridBaseStyle2.StyleInfo.BaseStyle = "Header";
            gridBaseStyle2.StyleInfo.CellType = "ColumnHeaderCell";
            gridBaseStyle2.StyleInfo.Enabled = false;
            gridBaseStyle2.StyleInfo.Font.Bold = false;
            gridBaseStyle2.StyleInfo.HorizontalAlignment = Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Left;
            gridBaseStyle2.StyleInfo.TextAlign = Syncfusion.Windows.Forms.Grid.GridTextAlign.Left;
            gridBaseStyle3.Name = "Standard";
            gridBaseStyle3.StyleInfo.CheckBoxOptions.CheckedValue = "True";
            gridBaseStyle3.StyleInfo.CheckBoxOptions.UncheckedValue = "False";
            gridBaseStyle3.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Window);
            gridBaseStyle4.Name = "Header";
            gridBaseStyle4.StyleInfo.Borders.Bottom = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridBaseStyle4.StyleInfo.Borders.Left = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridBaseStyle4.StyleInfo.Borders.Right = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridBaseStyle4.StyleInfo.Borders.Top = new Syncfusion.Windows.Forms.Grid.GridBorder(Syncfusion.Windows.Forms.Grid.GridBorderStyle.Solid);
            gridBaseStyle4.StyleInfo.CellType = "Header";
            gridBaseStyle4.StyleInfo.Font.Bold = true;
            gridBaseStyle4.StyleInfo.Interior = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Control);
            gridBaseStyle4.StyleInfo.VerticalAlignment = Syncfusion.Windows.Forms.Grid.GridVerticalAlignment.Top;
            this.gridBrowser.BaseStylesMap.AddRange(new Syncfusion.Windows.Forms.Grid.GridBaseStyle[] {
            gridBaseStyle1,
            gridBaseStyle2,
            gridBaseStyle3,
            gridBaseStyle4});
            this.agentControlExtender.SetColumnName(this.gridBrowser, null);
            this.gridBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridBrowser.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.gridBrowser.Location = new System.Drawing.Point(0, 0);
            this.agentControlExtender.SetMappingName(this.gridBrowser, null);
            this.gridBrowser.Name = "gridBrowser";
            this.gridBrowser.OptimizeInsertRemoveCells = true;
            this.gridBrowser.ShowCurrentCellBorderBehavior = Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder.PersistentSolid;
            this.gridBrowser.Size = new System.Drawing.Size(429, 350);
            this.gridBrowser.SmartSizeBox = false;
            this.gridBrowser.SortBehavior = Syncfusion.Windows.Forms.Grid.GridSortBehavior.OneClick;
            this.agentControlExtender.SetSourceTableName(this.gridBrowser, null);
            this.gridBrowser.TabIndex = 0;
            this.agentControlExtender.SetTableName(this.gridBrowser, null);
            gridStyleInfo5.Font.Bold = false;
            gridStyleInfo5.Font.Facename = "Tahoma";
            gridStyleInfo5.Font.Italic = false;
            gridStyleInfo5.Font.Size = 8.25F;
            gridStyleInfo5.Font.Strikeout = false;
            gridStyleInfo5.Font.Underline = false;
            this.gridBrowser.TableStyle = gridStyleInfo5;
            this.gridBrowser.Text = "gridDataBoundGrid1";
            this.gridBrowser.ThemesEnabled = true;
            this.gridBrowser.UseListChangedEvent = true;
            // 
            // pnlStatus
            // 
            this.pnlStatus.BackgroundColor = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Control);
            this.pnlStatus.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.pnlStatus.BorderColor = System.Drawing.Color.Black;
            this.pnlStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.agentControlExtender.SetColumnName(this.pnlStatus, null);
            this.pnlStatus.Controls.Add(this.lblStatus);
            this.pnlStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlStatus.Location = new System.Drawing.Point(0, 350);
            this.agentControlExtender.SetMappingName(this.pnlStatus, null);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(429, 17);
            this.agentControlExtender.SetSourceTableName(this.pnlStatus, null);
            this.pnlStatus.TabIndex = 1;
            this.agentControlExtender.SetTableName(this.pnlStatus, null);
            // 
            // lblStatus
            // 
            this.lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.agentControlExtender.SetColumnName(this.lblStatus, null);
            this.lblStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStatus.Location = new System.Drawing.Point(0, 0);
            this.agentControlExtender.SetMappingName(this.lblStatus, null);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(429, 17);
            this.agentControlExtender.SetSourceTableName(this.lblStatus, null);
            this.lblStatus.TabIndex = 0;
            this.agentControlExtender.SetTableName(this.lblStatus, null);
            this.lblStatus.Text = "Time Stamp goes here";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // baseCIA
            // 
            this.baseCIA.ControlContainer = "DMCControlContainer";
            this.baseCIA.ControlExtender = "DMCControlExtender";
            this.baseCIA.FormattingServiceWorkingSetId = "DMCFormattingService";
            this.baseCIA.InstanceName = "DMCBrowserBaseCIA";
            this.baseCIA.MetaDataLoaderInformationWorkingSetId = "DMCMetaDataLoaderInformation";
            this.baseCIA.MetaDataLoaderWorkingSetId = "DMCMetaDataLoader";
            // 
            // BrowserGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.agentControlExtender.SetColumnName(this, null);
            this.Controls.Add(this.gridBrowser);
            this.Controls.Add(this.pnlStatus);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.agentControlExtender.SetMappingName(this, null);
            this.Name = "BrowserGrid";
            this.Size = new System.Drawing.Size(429, 367);
            this.agentControlExtender.SetSourceTableName(this, null);
            this.agentControlExtender.SetTableName(this, null);
            ((System.ComponentModel.ISupportInitialize)(this.gridBrowser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlStatus)).EndInit();
            this.pnlStatus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.agentControlExtender)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
    }
}
