/*
 * Builds DMCJump objects, each with its criteria columns, for one source DMC name. It asks the
 * entity service for two data sets with the same @SourceDMCName parameter: the jump rows and the
 * criteria-column rows. Each jump row becomes a DMCJump. Every criteria row whose DMCJumpId
 * matches that jump is copied into its CriteriaColumnsCollection, so criteria are grouped by
 * scanning the whole criteria table once per jump.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Concurrent;
using System.Windows.Forms;

using Sage.Business.AOF;
using Sage.AOF;

namespace Sage.Windows.Forms.DataMaintenanceControl
{
    /// <summary>
    /// Reads the metadata about "Jumps" / drill ins from the database for a given DMC configuration (name in XMLDMCMapping)
    /// </summary>
    public static class JumpMetadataReader
    {
        /// <summary>
        /// Gets a collection of DMCJump objects from the metadata database via a working set item
        /// </summary>
        /// <param name="service">The Entity Service object</param>
        /// <param name="sSourceDMCName">The name of the DMC in question (from XMLDMCMapping).  For example, "EmployeeDMC"</param>
        /// <returns></returns>
        public static Collection<DMCJump> GetDMCJumpCollection( IEntityService service, string sSourceDMCName, string connectionType )
        {
            // A null service or an empty name returns null rather than an empty collection, so
            // callers must tell "nothing to look up" apart from "no jumps found", which yields an
            // empty collection.
            if ((service != null) && (!String.IsNullOrEmpty(sSourceDMCName)))
            {
                Collection<DMCJump> retCol = new Collection<DMCJump>();
                Hashtable parameters = new Hashtable();
                parameters.Add("@SourceDMCName", sSourceDMCName);
                // Both queries share the one parameters table and each gets its own new
                // WorkingSet; the criteria rows are fetched once and reused for every jump.
                DataSet drillMD = service.GetEntity("DMCJump", "DMCJump__SelectBySourceDMCName",
                    parameters, new WorkingSet(), false, false, false, false, connectionType);
                DataSet jumpCriteriaMD = service.GetEntity("DMCJumpCriteriaColumns", "DMCJumpCriteriaColumns",
                    parameters, new WorkingSet(), false, false, false, false, connectionType);
                DataTable dataJump = drillMD.Tables[0];
                DataTable dataCriteria = jumpCriteriaMD.Tables[0];

                if (dataJump != null)
                {
                    foreach (DataRow iterRow in dataJump.Rows)
                    {
                        DMCJump newJump = new DMCJump();
                        // The casts expect non-null long and string values; a DBNull in any of
                        // these columns makes the cast throw.
                        newJump.DMCJumpId = (long)iterRow["DMCJumpId"];
                        newJump.DestinationDMCName = (string)iterRow["Name"];
                        newJump.EAREntityActionId = (long)iterRow["EntityActionReference_Entity_ActionId"];

                        if (dataCriteria != null)
                        {
                            // Matching is a nested scan, so 3 jumps and 10 criteria rows cost 30
                            // comparisons. A criteria row whose DMCJumpId matches no jump is never
                            // added anywhere.
                            foreach (DataRow criteria in dataCriteria.Rows)
                            {
                                if (newJump.DMCJumpId == (long)criteria["DMCJumpId"])
                                {
                                    DMCJumpCriteriaColumn newCrit = new DMCJumpCriteriaColumn();
                                    newCrit.DMCJumpId = (long)criteria["DMCJumpId"];
                                    newCrit.DMCJumpName = (string)criteria["Name"];
                                    newCrit.SourceCriteriaColumn = (string)criteria["SourceCriteriaColumn"];
                                    newCrit.DestinationCriteriaColumn = (string)criteria["DestinationFilterableColumnName"];
                                    newJump.CriteriaColumnsCollection.Add(newCrit);
                                }
                            }
                        }

                        retCol.Add(newJump);
                    }
                }

                return retCol;
            }

            return null;
        }
    }
}
