using System;
using System.Collections.Generic;
using Sage.Windows.Forms.EntityActions;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// The initialization information data for the <see cref="DataMaintenanceControlFrame.SetCustomContextMenus"/> event.
    /// </summary>
    public class ContextMenuInitializationInformationEventArgs : EventArgs
    {
        private List<CustomContextMenuOption> _lstOptions;
        private List<EntityAction> _actions;

 
        public ContextMenuInitializationInformationEventArgs()
        {
        }

        public ContextMenuInitializationInformationEventArgs(List<CustomContextMenuOption> lstOptions)
            : this()
        {
            _lstOptions = lstOptions;
        }

        /// <summary>
        /// Gets the custom context menu options.
        /// </summary>
        /// <value>
        /// The custom context menu options.
        /// </value>
        public List<CustomContextMenuOption> CustomContextMenuOptions
        {
            get
            {
                return _lstOptions;
            }
        }

        /// <summary>
        /// Get/Set the actions
        /// </summary>
        internal List<EntityAction> RawEntityActionsCollection
        {
            get
            {
                return _actions;
            }
            set
            {
                _actions = value;
            }
        }
    }

    /// <summary>
    /// Object which represents a custom menu item that is associated with the context menu.
    /// </summary>
    public class CustomContextMenuOption
    {
        private System.Windows.Forms.MenuItem _menuItem;
        private Sage.AOF.GridSelectionState _context;
        private bool _bAddSeparator;

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomContextMenuOption()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mnuItem">MenuItem to be added.</param>
        /// <param name="context">The context of the DMC.</param>
        public CustomContextMenuOption(System.Windows.Forms.MenuItem mnuItem, Sage.AOF.GridSelectionState context)
        {
            _menuItem = mnuItem;
            _context = context;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mnuItem">MenuItem to be added.</param>
        /// <param name="context">The context of the DMC.</param>
        /// <param name="addSeparator">Whether to add a separator</param>
        public CustomContextMenuOption(System.Windows.Forms.MenuItem mnuItem, Sage.AOF.GridSelectionState context, bool addSeparator)
        {
            _menuItem = mnuItem;
            _context = context;
            _bAddSeparator = addSeparator;
        }

        /// <summary>
        /// Gets the Custom Menu Item.
        /// </summary>
        public System.Windows.Forms.MenuItem CustomMenuItem
        {
            get
            {
                return _menuItem;
            }
            set
            {
                _menuItem = value;
            }
        }

        /// <summary>
        /// Gets or sets the Grid Selection State.
        /// </summary>
        public Sage.AOF.GridSelectionState DisplayContext
        {
            get
            {
                return _context;
            }
            set
            {
                _context = value;
            }
        }

        /// <summary>
        /// Get or sets whether a separator should be added before this menu item.
        /// </summary>
        public bool AddSeparator
        {
            get
            {
                return _bAddSeparator;
            }
            set
            {
                _bAddSeparator = value;
            }
        }
    }
}
