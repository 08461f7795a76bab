/*
 * Holds one jump read from metadata: its key, the destination DMC name, the entity action id, and
 * the criteria columns that carry filter values to the destination. JumpMetadataReader sets the
 * scalar properties and appends to the collection.
 */
using System.Collections.ObjectModel;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    public class DMCJump
    {
        #region constructor

        public DMCJump()
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// The primary key ID for this jump
        /// </summary>
        public long DMCJumpId
        {
            get { return _jumpId; }
            set { _jumpId = value; }
        }

        /// <summary>
        /// The entity action ID referencing the EntityActionReference_Entity_ActionId or _SecureEntityActionId in the DMCJump table
        /// </summary>
        public long EAREntityActionId
        {
            get { return _earEntityActionId; }
            set { _earEntityActionId = value; }
        }

        /// <summary>
        /// Name of the destination DMC in the jump row
        /// </summary>
        public string DestinationDMCName
        {
            get { return _sDestinationDMCName; }
            set { _sDestinationDMCName = value; }
        }

        /// <summary>
        /// List of columns to create jump criteria for
        /// </summary>
        public Collection<DMCJumpCriteriaColumn> CriteriaColumnsCollection
        {
            // The collection is created along with the object and has no setter, so it is never
            // null and callers add to it in place rather than replacing it.
            get { return _criteriaCollection; }
        }

        #endregion

        #region fields

        private long _jumpId;
        private string _sDestinationDMCName;
        private long _earEntityActionId;
        private Collection<DMCJumpCriteriaColumn> _criteriaCollection
            = new Collection<DMCJumpCriteriaColumn>();

        #endregion

    }
}
