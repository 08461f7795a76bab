/*
 * Builds the DMCJump__SelectBySourceDMCName result from XML metadata rather than a database query.
 * It reads the view table, keeps only rows whose SourceDMCName equals the @SourceDMCName
 * parameter, and returns them as a table named DMCJump inside a DataSet named after the entity.
 */
using System;
using System.Data;
using System.Collections;
using System.Linq;
using System.Collections.Concurrent;

using Sage.Business.AOF;
using Sage.AOF;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    public class DMCJump__SelectBySourceDMCName_Builder : XMLMetaDataBuilderBase
    {
        #region public methods

        public override DataSet BuildEntityData(
            IEntityService entityService,
            string entityName,
            string operationSet,
            Hashtable parameters,
            WorkingSet sessionState,
            bool readOnly,
            bool useLocks )
        {
            // The name parameter is converted to a string and its single quotes are doubled before
            // it goes into the row filter. For example, Bob's DMC becomes [SourceDMCName] =
            // 'Bob''s DMC', which keeps the expression valid.
            DataSet ds = new DataSet(entityName);
            //Read the view table from the XML
            DataTable viewTable = ReadTable("DMCJump__SelectBySourceDMCName_View");
            //Filter data by source DMC name
            using (DataView viewSelector = new DataView(viewTable,
                string.Format("[SourceDMCName] = '{0}'", Convert.ToString(parameters["@SourceDMCName"]).Replace("'", "''")),
                null, DataViewRowState.CurrentRows))
            {
                // ToTable copies the filtered current rows into a new table, so the returned data
                // does not depend on the view that is disposed right after.
                ds.Tables.Add(viewSelector.ToTable("DMCJump"));
            }

            return ds;
        }

        #endregion
    }
}
