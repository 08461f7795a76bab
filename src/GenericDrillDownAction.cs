/*
 * Turns the action framework's perform and availability checks into events, so a host decides at
 * runtime what a drill-down does. Performing the action raises DrillDownActionInvoked with empty
 * event args. The availability check asks a subscriber to fill in an ActionEventArgs with the
 * selected rows.
 */
using System;

using Sage.Windows.Forms.EntityActions;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// Handles event wiring to allow runtime action connection
    /// with no need for the DMC to serialize and figure out the DMC
    /// that is referenced.
    /// </summary>
    public class GenericDrillDownAction : ActionsBase, INotifyDrillDownAction, IActionEvents
    {
        #region event handlers

        /// <summary>
        /// When a drilldown action is invoked the event is raised.
        /// </summary>
        public event EventHandler DrillDownActionInvoked;

        /// <summary>
        /// This event notifies the subscriber that the class is working with
        /// that it should provide information about the action and the entity
        /// that it is being used on.
        /// </summary>
        public event EventHandler<ActionEventArgs> InformationRequiredForAction;

        /// <summary>
        /// Provides information so that the action can determine if it is 
        /// enabled or not.
        /// </summary>
        public event EventHandler<ActionEventArgs> InformationRequiredtoCheckActionAvailability;

        /// <summary>
        /// Is raised when the class has something to do to update its reference.
        /// </summary>
        public event EventHandler<ReferenceCountChangeEventArgs> ReferenceCountChanged;

        /// <summary>
        /// Signals that the data should be updated.
        /// </summary>
        public event EventHandler UpdateData;

        #endregion

        #region protected methods

        /// <summary>
        /// With no subscriber, performing the action does nothing.
        /// </summary>
        protected override void OnPerform()
        {
            if (DrillDownActionInvoked != null)
            {
                DrillDownActionInvoked(this, new EventArgs());
            }
        }

        // If the subscriber reports no selected rows the action is not available.
        protected override bool IsAvailable()
        {
            // With no subscriber the action counts as available; the row check applies only when
            // someone answers the request.
            if (InformationRequiredtoCheckActionAvailability != null)
            {
                ActionEventArgs e = new ActionEventArgs();
                InformationRequiredtoCheckActionAvailability(this, e);
                // A null SelectedRows and an empty one are treated alike, so the subscriber must
                // supply at least one row for the action to be enabled.
                if ((e.SelectedRows == null) || (e.SelectedRows.Count <= 0) )
                {
                    return false;
                }

            }

            return true;
        }

        #endregion
    }
}
