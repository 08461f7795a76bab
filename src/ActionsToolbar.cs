/*
 * Builds a toolbar from entity actions and from tool strip items the caller supplies, and reports
 * clicks on the action items. CreateUIElementsFromActions raises SetCustomToolStripItems so a
 * subscriber can fill the custom item list and set the raw entity actions. GenerateUI then adds
 * the toolbar actions in sorted order, followed by the custom items. Each action button or menu
 * item is mapped to its EntityAction in _referenceTable, which UpdateUI uses to enable items and
 * ActionButtonClick searches to raise ActionPerformed. Click delegates are kept in _EventHandlers
 * so Dispose can detach them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Sage.Windows.Forms.EntityActions;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// The actions tool bar.
    /// </summary>
    public sealed partial class ActionsToolbar : UserControl
    {
        /// <summary>
        /// Actions handed back by the SetCustomToolStripItems subscriber; GenerateToolStripButtons
        /// sorts and filters these for the toolbar.
        /// </summary>
        private List<EntityAction> _lstRawEntityActions;

        /// <summary>
        /// Backing field for CustomToolStripItems, created on first read.
        /// </summary>
        private List<ToolStripItem> _lstCustomToolItems;

        /// <summary>
        /// Maps each action to the single leaf item (button or drop-down menu item) built for it;
        /// group drop-down buttons are never entered.
        /// </summary>
        private Dictionary<EntityAction, ToolStripItem> _referenceTable;

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ActionsToolbar()
        {
            _referenceTable = new Dictionary<EntityAction, ToolStripItem>();
            InitializeComponent();
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Event for reporting action buttons which are clicked.
        /// </summary>
        [Category("Action Toolbar Events"),
        Description("Subscribe to this event if you want to know when an action toolbar button is clicked")]
        public event EventHandler<EntityActionEventArgs> ActionPerformed;

        /// <summary>
        /// Event for setting non-entity action buttons.
        /// </summary>
        [Category("Action Toolbar Events"),
        Description("Subscribe to this event if you want to provide the non entity action buttons to be placed on toolbar.")]
        public event EventHandler<ToolStripInitializationInformationEventArgs> SetCustomToolStripItems;

        #endregion Events

        #region Private Properties

        /// <summary>
        /// Contains all the custom tool strip items that will be added.
        /// </summary>
        private List<ToolStripItem> CustomToolStripItems
        {
            get
            {
                if (_lstCustomToolItems == null)
                {
                    _lstCustomToolItems = new List<ToolStripItem>();
                }

                return _lstCustomToolItems;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes tool strip items.
        /// </summary>
        public void CreateUIElementsFromActions()
        {
            // Nothing is built when no one subscribes, because the raw actions reach this control
            // only through the internal RawEntityActionsCollection setter on the event args.
            if (this.SetCustomToolStripItems != null)
            {
                // The same list instance goes into the event args, so the subscriber adds its
                // custom items to it directly.
                CustomToolStripItems.Clear();
                ToolStripInitializationInformationEventArgs eInformation = new ToolStripInitializationInformationEventArgs(CustomToolStripItems, this.superToolTip);
                SetCustomToolStripItems(this, eInformation);

                _lstRawEntityActions = eInformation.RawEntityActionsCollection;
                _lstCustomToolItems = eInformation.CustomToolStripItems;
                GenerateUI();
            }
        }

        /// <summary>
        /// This enables/disables control button after user has selected one or more row.
        /// </summary>
        /// <param name="bEnable">Button enabled or not.</param>
        /// <param name="ea">EntityAction associated with a button.</param>
        public void UpdateUI(bool bEnable, EntityAction ea)
        {
            // Actions without a toolbar item, and group drop-down buttons, are ignored; a null
            // action makes ContainsKey throw ArgumentNullException.
            if (_referenceTable.ContainsKey(ea))
            {
                _referenceTable[ea].Enabled = bEnable;
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Generate tool strip items.
        /// </summary>
        private void GenerateToolStripButtons()
        {
            // The int keys give display order, and the values are visited in ascending key order
            // because SortedDictionary enumerates by key.
            SortedDictionary<int, EntityAction> sortedActions = EntityActionMetadataReader.GetSortedEntityActionsPerType(DisplayMethodType.ActionToolbar, _lstRawEntityActions);

            foreach (EntityAction entAction in sortedActions.Values)
            {
                foreach (ActionDisplayProperty adp in entAction.ActionDisplayProperties)
                {
                    if (adp.DisplayMethodType == DisplayMethodType.ActionToolbar)
                    {
                        CreateToolStripItems(adp, entAction);
                        // Only the first ActionToolbar display property of an action is used, so
                        // each action yields at most one toolbar item.
                        break;
                    }
                }
            }
        }

        private void CreateToolStripItems(ActionDisplayProperty adp, EntityAction ea)
        {
            // A null or empty ParentGroup means a top-level button; any other value puts the
            // action inside a drop-down named after the group.
            if (adp.ParentGroup == null || adp.ParentGroup.Length <= 0)
            {
                CreateActionButton(adp, ea);
                return;
            }

            CreateParentButton(adp, ea);
        }

        private void CreateParentButton(ActionDisplayProperty adp, EntityAction ea)
        {
            ToolStripDropDownButton parentButton = null;
            // Only top-level items are searched, and drop-down buttons are matched by Name, so
            // actions sharing a ParentGroup value share one drop-down.
            foreach (ToolStripItem btn in this.tseCommands.Items)
            {
                ToolStripDropDownButton traversedButton = btn as ToolStripDropDownButton;
                if (traversedButton != null && traversedButton.Name == adp.ParentGroup)
                {
                    parentButton = traversedButton;
                    break;
                }
            }

            if (parentButton == null)
            {
                parentButton = new ToolStripDropDownButton();
                // The group button takes its image and display style from the first action that
                // names the group; later actions in that group do not change it.
                AssignGeneralProperties(adp, ea, parentButton, true);
                this.tseCommands.Items.Add(parentButton);
            }

            CreateChildAction(adp, ea, parentButton);
        }

        private void CreateActionButton(ActionDisplayProperty adp, EntityAction ea)
        {
            ToolStripButton toolBtn = new ToolStripButton();
            AssignGeneralProperties(adp, ea, toolBtn, false);

            EventHandler eventHandler = new EventHandler(this.ActionButtonClick);
            toolBtn.Click += eventHandler;
            // The delegate is stored so UnregisterEvents can remove exactly this handler.
            _EventHandlers[toolBtn] = eventHandler;

            this.tseCommands.Items.Add(toolBtn);
        }

        private void CreateChildAction(ActionDisplayProperty adp, EntityAction ea, ToolStripDropDownButton parentButton)
        {
            ToolStripMenuItem toolBtn = new ToolStripMenuItem();
            AssignGeneralProperties(adp, ea, toolBtn, false);

            EventHandler eventHandler = new EventHandler(this.ActionButtonClick);
            toolBtn.Click += eventHandler;
            _EventHandlers[toolBtn] = eventHandler;

            parentButton.DropDownItems.Add(toolBtn);
        }

        private void AssignGeneralProperties(ActionDisplayProperty adp, EntityAction ea, ToolStripItem tsItem, bool bParent)
        {
            tsItem.Name = bParent ? adp.ParentGroup : adp.ActionName;

            if (!bParent)
            {
                // Dictionary.Add throws ArgumentException if this action already has an item,
                // which keeps the one-item-per-action rule.
                _referenceTable.Add(ea, tsItem);
            }

            tsItem.AutoToolTip = false;
            tsItem.ToolTipText = string.Empty;

            // Example: ShowText true with ShowIcon false gives text only; ShowIcon alone, or
            // neither flag set, falls through to image only.
            if (adp.ShowText && adp.ShowIcon)
            {
                tsItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                tsItem.Image = adp.ActionImage;
                tsItem.Text = bParent ? adp.ParentGroup : adp.DisplayText;
            }
            else if (adp.ShowText)
            {
                tsItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
                tsItem.Text = bParent ? adp.ParentGroup : adp.DisplayText;
            }
            else
            {
                tsItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
                tsItem.Image = adp.ActionImage;
            }

            // Only leaf items get a tooltip; group buttons get none. With AutoToolTip off and
            // ToolTipText empty above, the item shows no standard tooltip beside this one.
            if (!bParent && adp.ShowToolTip)
            {
                ToolTipInfo toolTipInfo = new ToolTipInfo();
                toolTipInfo.Header.Font = new Font(toolTipInfo.Header.Font, FontStyle.Bold);
                if (!string.IsNullOrEmpty(adp.ToolTipBody))
                {
                    toolTipInfo.Body.Text = adp.ToolTipBody;
                }

                if (!string.IsNullOrEmpty(adp.ToolTipHeader))
                {
                    // A line break is appended after the header text, separating it from the body.
                    toolTipInfo.Header.Text = adp.ToolTipHeader + "\n";
                }

                toolTipInfo.Footer.Text = adp.ToolTipFooter;

                this.superToolTip.SetToolTip(tsItem, toolTipInfo);
            }

            // The separator goes onto the top-level strip before the item itself is added, so it
            // precedes a new button or group. For a child menu item it lands after whatever is
            // already on the strip, not inside the drop-down. It is skipped while the strip is
            // still empty.
            if (adp.AddSeparator && this.tseCommands.Items.Count > 0)
            {
                this.tseCommands.Items.Add(new ToolStripSeparator());
            }
        }

        private void GenerateUI()
        {
            GenerateToolStripButtons();

            CreateCustomToolStripItems();
        }

        private void CreateCustomToolStripItems()
        {
            // Entity-action items come first, and a separator divides them from the custom items
            // only when some items already exist.
            if (this.tseCommands.Items.Count > 0)
            {
                this.tseCommands.Items.Add(new ToolStripSeparator());
            }

            foreach (var item in this.CustomToolStripItems)
            {
                this.tseCommands.Items.Add(item);
            }
        }

        #endregion Private Methods

        #region Event Handler

        /// <summary>
        /// Holds the click delegate for each leaf item; it is emptied on dispose after the
        /// delegates are detached.
        /// </summary>
        private Dictionary<ToolStripItem, EventHandler> _EventHandlers = new Dictionary<ToolStripItem, EventHandler>();

        private void UnregisterEvents()
        {
            foreach (var item in _EventHandlers.Keys)
            {
                item.Click -= _EventHandlers[item];
            }
            _EventHandlers.Clear();
        }

        /// <summary>
        /// The click event handler.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        ///   </param>
        /// <param name="e">
        /// The event args.
        ///   </param>
        private void ActionButtonClick(object sender, EventArgs e)
        {
            // The clicked item is mapped back to its action by a linear search of _referenceTable,
            // comparing each stored item with Equals.
            ToolStripItem btn = sender as ToolStripItem;
            EntityAction eaToPerform = null;
            if (btn != null)
            {
                foreach (EntityAction ea in _referenceTable.Keys)
                {
                    if (Equals(_referenceTable[ea], btn))
                    {
                        eaToPerform = ea;
                        break;
                    }
                }

                // With no subscriber or no matching action the click is dropped; the event's
                // sender is the clicked item, not this control.
                if (ActionPerformed != null && eaToPerform != null)
                {
                    EntityActionEventArgs eaEventArgs = new EntityActionEventArgs(eaToPerform);
                    ActionPerformed(sender, eaEventArgs);
                }
            }
        }

        #endregion

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are detached before the table is cleared, so no item keeps a delegate
                // into this control.
                UnregisterEvents();
                _referenceTable.Clear();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

    }
}
