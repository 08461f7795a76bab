/*
 * Hosts a filter selector and a search box side by side and initializes them from information the
 * parent supplies through events. InitializeFilterAndSearch applies ShowFilter and ShowSearch as
 * visibility. It then raises InitializationInformationRequested to get the filter reference name
 * and the query builder that both child controls share. SetCIAInformation separately raises
 * CIAInformationRequested to hand the filter its metadata loader, string formatter and task
 * session. A resize handler keeps the search box at half the control's width.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Sage.AOF;
using Sage.Data.MetaData;
using Sage.LS1.QueryBuilder;
using Sage.Formatting;
using Sage.Windows.Forms.FilterAndSearchControls;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    public sealed partial class FilterAndSearchControl : UserControl
    {
        public event EventHandler<InitializeFilterEventArgs> InitializationInformationRequested;

        [Description("Information request for the ControlInitializationAgent")]
        public event EventHandler<ControlInitializationAgentInformationEventArgs> CIAInformationRequested;

        #region fields

        private bool _bFilter = true;
        private bool _bSearch = true;

        #endregion

        #region accessors

        /// <summary>
        /// This is only a stored flag: changing it after InitializeFilterAndSearch has no effect on
        /// visibility until that method runs again.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowFilter
        {
            get { return _bFilter; }
            set { _bFilter = value; }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowSearch
        {
            get { return _bSearch; }
            set { _bSearch = value; }
        }

        public FilterSelector FilterSelector
        {
            get { return ctrlFilter; }
        }

        public SearchControl SearchControl
        {
            get { return ctrlSearch; }
        }

        #endregion

        #region constructors

        public FilterAndSearchControl()
        {
            InitializeComponent();
        }

        #endregion

        #region public methods

        public void InitializeFilterAndSearch( string connectionType )
        {
            ctrlFilter.Visible = ShowFilter;
            ctrlSearch.Visible = ShowSearch;

            // With no subscriber the children are only shown or hidden, and neither is
            // initialized.
            if (InitializationInformationRequested != null)
            {
                InitializeFilterEventArgs args = new InitializeFilterEventArgs();
                InitializationInformationRequested(this, args);
                if (ShowFilter)
                {
                    // The connection type, reference name and query builder are assigned before
                    // Initialize is called, so the filter has them in place when it initializes.
                    ctrlFilter.ConnectionType = connectionType;
                    ctrlFilter.FilterReferenceName = args.FilterReferenceName;
                    ctrlFilter.QueryBuilder = args.QBReference;
                    ctrlFilter.Initialize();
                }
                // The search control receives the same query builder as the filter.
                if (ShowSearch) { ctrlSearch.Initialize(args.QBReference); }
            }
        }

        public void SetCIAInformation()
        {
            // Nothing is passed on when the filter is hidden or when no one subscribes.
            if ((this.ShowFilter) && (CIAInformationRequested != null))
            {
                ControlInitializationAgentInformationEventArgs args = new ControlInitializationAgentInformationEventArgs();
                CIAInformationRequested(this, args);
                ctrlFilter.MetaDataLoader = args.MetaDataLoader;
                ctrlFilter.StringFormatter = args.StringFormatter;
                ctrlFilter.TaskSession = args.TaskSession;
            }
        }

        #endregion

        #region private methods

        private void AdjustSize(object sender, EventArgs e)
        {
            // Integer division: a 535-pixel-wide control gives the search box 267 pixels, and the
            // filter, docked to fill, takes the remaining 268.
            if (this.ShowSearch) { ctrlSearch.Width = this.Width / 2; }
        }

        #endregion
    }
}
