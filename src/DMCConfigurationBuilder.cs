using System;
using System.Collections;
using System.Data;
using Sage.Business.AOF;
using Sage.AOF;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// This class is used to build the DMC confuguration data.
    /// </summary>
    public class DMCConfigurationBuilder : XMLMetaDataBuilderBase
    {
        /// <summary>
        /// This implementation retrieves DMC configuration.
        /// </summary>
        /// <param name="entityService">The entity service.</param>
        /// <param name="entityName">The entity name.</param>
        /// <param name="operationSet">The entity operations.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="sessionState">The session state.</param>
        /// <param name="readOnly">if set to <c>true</c> [read only].</param>
        /// <param name="useLocks">if set to <c>true</c> [use locks].</param>
        /// <returns></returns>
        public override DataSet BuildEntityData(IEntityService entityService, string entityName, string operationSet, Hashtable parameters, WorkingSet sessionState, bool readOnly, bool useLocks)
        {
            DataSet ds = new DataSet(entityName);

            DataTable dt = ReadTable("DMC__SelectByName_View");
            string name = (string)parameters["@Name"];
            if (name != null)
            {
                name = name.Replace("'", "''");
            }
            using (DataView view = new DataView(dt, string.Format("[Name] = '{0}'", name), null, DataViewRowState.CurrentRows))
            {
                ds.Tables.Add(view.ToTable("ColumnDisplayConfiguration"));
            }

            return ds;
        }
    }
}
