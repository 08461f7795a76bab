/*
 * Abstract base for breadcrumb text providers. GetDisplayText is the public entry point and
 * forwards to OnDisplayText, which each derived class implements. ColumnMappingName is a stored
 * value with no logic attached.
 */
namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// Base class for logic engines that create a displayable text
    /// for the user interface breadcrumbs.  For example, in the Audit DMC
    /// both an entity key and a string formatter must be used to determine
    /// the text to display to the user of a subform.
    /// </summary>
    public abstract class BaseDisplayTextProvider : IProvideDisplayText
    {
        #region fields

        private string _sColumnMappingName;

        #endregion

        #region accessors

        public string ColumnMappingName
        {
            get { return _sColumnMappingName; }
            set { _sColumnMappingName = value; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// The string formed by the Display text logic provider
        /// </summary>
        /// <returns></returns>
        public string GetDisplayText()
        {
            // Public callers always go through this wrapper. Whatever the derived OnDisplayText
            // returns, including null, is passed back unchanged.
            return this.OnDisplayText();
        }

        /// <summary>
        /// Implemented by the derived class to supply the display text.
        /// </summary>
        /// <returns></returns>
        protected abstract string OnDisplayText();

        #endregion
    }
}
