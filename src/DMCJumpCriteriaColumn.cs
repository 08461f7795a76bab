/*
 * Plain property bag for one column mapping of a jump. It records which jump it belongs to, which
 * source column supplies a value and which destination column receives it, or a fixed
 * CriteriaValue instead. JumpMetadataReader sets every property except CriteriaValue and groups
 * the instances under a DMCJump by DMCJumpId.
 */
namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// Container object for metadata about a column to create criteria for on a drill in/jump invocation
    /// (see also: DMCJump and JumpMetadataReader)
    /// 
    /// This is all metadata to carry around.  It doesn't do anything.
    /// </summary>
    public class DMCJumpCriteriaColumn
    {
        #region constructor

        public DMCJumpCriteriaColumn()
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// The id of the DMCJump row this entry in the DMCJumpCriteriaColumns references
        /// (mostly)
        /// </summary>
        internal long DMCJumpId
        {
            // Because this is internal, only code in this assembly can read or set the link back
            // to the owning jump. Public consumers see the grouping only through
            // DMCJump.CriteriaColumnsCollection.
            get { return _jumpId; }
            set { _jumpId = value; }
        }

        /// <summary>
        /// The Name of the DMCJump row that this row references (a Name field)
        /// </summary>
        public string DMCJumpName
        {
            get { return _sName; }
            set { _sName = value; }
        }

        /// <summary>
        /// The column to map a jump criteria value from for the destination DMC (via source grid)
        /// </summary>
        public string SourceCriteriaColumn
        {
            get { return _sourceColumn; }
            set { _sourceColumn = value; }
        }


        /// <summary>
        /// The column to map a jump criteria value to for the destination DMC 
        /// (on all the tabs that are compatible)
        /// </summary>
        public string DestinationCriteriaColumn
        {
            get { return _destColumn; }
            set { _destColumn = value; }
        }

        /// <summary>
        /// A specific criteria value to filter the destination DMC on, instead of
        /// a value from a source criteria column
        /// </summary>
        public string CriteriaValue
        {
            // JumpMetadataReader never assigns this, so it stays null unless other code sets it.
            get { return _value; }
            set { _value = value; }
        }

        #endregion

        #region fields

        private long _jumpId;
        private string _sName;
        private string _sourceColumn;
        private string _destColumn;
        private string _value;

        #endregion
    }
}
