namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// The navigation control links on the DMC do not merely use a simple
    /// string to display the text, but obtain it from a custom class
    /// that implements the IProvideDisplayText interface.
    /// </summary>
    public interface IProvideDisplayText
    {
        /// <summary>
        /// Gets the display text for a particular implementation of IProvideDisplayText.
        /// </summary>
        /// <returns></returns>
        string GetDisplayText();

        /// <summary>
        /// Name of the column mapping.
        /// </summary>
        string ColumnMappingName { get; set; }
    }
}
