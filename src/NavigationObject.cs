/*
 * Pairs the text shown for one breadcrumb with an arbitrary object behind it. Both properties are
 * plain settable values with no checks, so either may be null.
 */
namespace Sage.Windows.Forms.DataMaintenanceControl
{
	/// <summary>
	/// Tracks what the user sees in the breadcrumb, and the data underneath that string.
	/// </summary>
	public class NavigationObject
	{
		#region fields

		private string _displayText;
		private object _referenceObj;

		#endregion

		#region accessors

		public string DisplayText
		{
			get { return _displayText; }
			set { _displayText = value; }
		}

		public object ReferenceObject
		{
			get { return _referenceObj; }
			set { _referenceObj = value; }
		}

		#endregion
	}
}
