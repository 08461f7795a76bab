/*
 * Builds a data set named after the entity, holding column display settings read from a stored
 * metadata table and filtered to one control id.
 */
using System.Data;
using System.Collections;
using OLEDB=System.Data.OleDb;
using Sage.AOF;
using Sage.Business.AOF;
using System.Security.Permissions;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    public class ColumnDisplayConfigurationBuilder : XMLMetaDataBuilderBase
    {
      public override System.Data.DataSet BuildEntityData(Sage.Business.AOF.IEntityService entityService, string entityName, string operationSet, System.Collections.Hashtable parameters, Sage.AOF.WorkingSet sessionState, bool readOnly, bool useLocks)
      {
         DataSet ds=new DataSet(entityName);
         DataTable table = XMLMetaDataBuilderBase.ReadTable("ColumnDisplayConfiguration__SelectByDMCId_View");

         // The id is formatted straight into the row filter, so @DMCId 5 gives "[DMCId] = 5"; when
         // no rows match, the result is a table with columns but no rows.
         using (DataView dv = new DataView(table, string.Format("[DMCId] = {0}", parameters["@DMCId"]), null, DataViewRowState.CurrentRows))
         {
            // ToTable copies the rows, so disposing the view leaves them intact.
            DataTable dt = dv.ToTable("ColumnDisplayConfiguration");
            ds.Tables.Add(dt);
         }
         return ds;
      }
    }

}
