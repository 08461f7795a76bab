using System;
using System.ComponentModel;
using Sage.Windows.Forms.EntityActions;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// Entity Action related event arguments
    /// </summary>
    public class EntityActionEventArgs : CancelEventArgs
    {
        private EntityAction _eAction;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ea">EntityAction to pass data in</param>
        public EntityActionEventArgs(EntityAction ea)
        {
            _eAction = ea;
        }

        /// <summary>
        /// Current EntityAction
        /// </summary>
        public EntityAction CurrentEntityAction
        {
            get { return _eAction; }
        }
    }
}
