/*
 * Holds the display settings for one grid column as a plain property bag: its names in the data
 * table and the data source, whether it is required, controlled or initially hidden, its starting
 * order, and optional calculation, availability and display-text components. Every property reads
 * and writes its backing field directly, with no checks or defaults beyond the language ones, so
 * strings and components start as null, flags as false and the order as zero.
 */
using Sage.Windows.Forms.AOF;
using SyncfusionExtensions;
using System.Windows.Forms;
using Sage.Windows.Forms.CompositeControls;
using Sage.Windows.Forms.UIAgents;
using Sage.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;


namespace Sage.Windows.Forms.DataMaintenanceControl
{
   public class ColumnDisplayConfiguration
   {
      #region Members

      private string _name;
      /// <summary>
      /// Exposed as DataTableName, separate from _dsTableName, which holds the data source's table
      /// name.
      /// </summary>
      private string _sTableName;
      private string _sColumnName;
      private string _dsColumnName;
      private string _dsTableName;
      /// <summary>
      /// Stored as given; this class does not enforce the requirement itself.
      /// </summary>
      private bool _bRequired;
      private bool _bControlColumn;
      /// <summary>
      /// Starts at zero when never set; no check keeps values unique or non-negative.
      /// </summary>
      private int _nInitialColumnOrder;
      private ICalculation _calculationObj;
      private Sage.Business.Shared.IFieldAvailable _columnAvailableObj;
      private bool _bHideInitially;
      /// <summary>
      /// Null unless assigned; the property stores whatever provider is given, null included.
      /// </summary>
      private IProvideDisplayText _displayTextProvider;

      #endregion
      #region Properties

      public string ColumnDisplayConfigurationName
      {
         get { return _name; }
         set { _name = value; }
      }

      public string ColumnName
      {
         get { return _sColumnName; }
         set { _sColumnName = value; }
      }

      public string DataTableName
      {
         get { return _sTableName; }
         set { _sTableName = value; }
      }

      public string DataSourceTableName
      {
         get { return _dsTableName; }
         set { _dsTableName = value; }
      }
      
      public string DataSourceColumnName
      {
          get { return _dsColumnName; }
          set { _dsColumnName = value; }
      }


      public bool IsRequired
      {
         get { return _bRequired; }
         set { _bRequired = value; }
      }

      public bool IsControlled
      {
         get { return _bControlColumn; }
         set { _bControlColumn = value; }
      }

      public bool InitiallyHideColumn
      {
         get { return _bHideInitially; }
         set { _bHideInitially = value; }
      }

      public Sage.Windows.Forms.AOF.ICalculation CalculationComponent
      {
         get { return _calculationObj; }
         set { _calculationObj = value; }
      }
      public int InitialColumnOrder
      {
         get { return _nInitialColumnOrder; }
         set { _nInitialColumnOrder = value; }
      }

      public Sage.Business.Shared.IFieldAvailable AvailabilityComponent
      {
         get { return _columnAvailableObj; }
         set { _columnAvailableObj = value; }
      }

      public IProvideDisplayText DisplayTextProvider
      {
         get { return _displayTextProvider; }
         set { _displayTextProvider = value; }
      }



      #endregion

   }
}
