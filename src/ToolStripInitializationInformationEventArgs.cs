using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Sage.Windows.Forms.EntityActions;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// Provides information about all actions, custom tool strip items and super tool tip when the Toolbar is initialized
    /// </summary>
    public class ToolStripInitializationInformationEventArgs : EventArgs
    {
        private List<ToolStripItem> _lstItems;
        private SuperToolTip _superToolTip;
        private List<EntityAction> _actions;

        /// <summary>
        /// Constructor
        /// </summary>
        public ToolStripInitializationInformationEventArgs()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lstCustomItems">CustomToolStripItem List</param>
        /// <param name="superToolTip">SuperToolTip</param>
        public ToolStripInitializationInformationEventArgs(List<ToolStripItem> lstCustomItems, SuperToolTip superToolTip)
            : this()
        {
            _lstItems = lstCustomItems;
            _superToolTip = superToolTip;
        }

        /// <summary>
        /// Gets Custom ToolStrip Item
        /// </summary>
        public List<ToolStripItem> CustomToolStripItems
        {
            get { return _lstItems; }
        }

        /// <summary>
        /// Gets SuperToolTip Info
        /// </summary>
        public SuperToolTip SuperToolTipInfo
        {
            get { return _superToolTip; }
        }

        /// <summary>
        /// Gets or sets the raw entity actions collection.
        /// </summary>
        /// <value>
        /// The raw entity actions collection.
        /// </value>
        internal List<EntityAction> RawEntityActionsCollection
        {
            get { return _actions; }
            set { _actions = value; }
        }
    }
}
