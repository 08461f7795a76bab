/*
 * Applies the same XML-backed selection as the DMCJump builder, but to the criteria-columns view.
 * Rows whose SourceDMCName equals the @SourceDMCName parameter are copied into a table named
 * DMCJumpCriteriaColumns inside a DataSet named for the entity.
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
    public class DMCJumpCriteriaColumns__SelectBySourceDMCName_Builder : XMLMetaDataBuilderBase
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
            // Single quotes in the parameter are doubled before it is placed in the filter, so a
            // name containing an apostrophe still forms a valid comparison instead of ending the
            // string literal early.
            DataSet ds = new DataSet(entityName);
            //Read the view table from the XML
            DataTable viewTable = ReadTable("DMCJumpCriteriaColumns__SelectBySourceDMCName_View");
            //Filter data by source DMC name
            using (DataView viewSelector = new DataView(viewTable,
                string.Format("[SourceDMCName] = '{0}'", Convert.ToString(parameters["@SourceDMCName"]).Replace("'", "''")),
                null, DataViewRowState.CurrentRows))
            {
                // Only current rows are kept, so rows marked deleted in the view table are left
                // out of the copy.
                ds.Tables.Add(viewSelector.ToTable("DMCJumpCriteriaColumns"));
            }

            return ds;
        }

        #endregion
    }
}
