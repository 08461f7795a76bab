// The rules the jobs rest on: configuration, metadata builders, jump metadata, query criteria.
using System.Collections;
using System.Data;
using System.Linq;
using Sage.AOF;
using Sage.Business.AOF;
using Sage.LS1.QueryBuilder;
using Sage.Windows.Forms.DataMaintenanceControl;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Checks configuration, entity builders, jump metadata and query criteria against a freshly
    /// written test store, without opening a browser.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// These names match the DataSet names and file names that TestStore.Create writes.
        /// </summary>
        private const string Core = "CoreConnection";
        private const string Data = "CompanyDataFolderConnection";

        /// <summary>
        /// TestStore.Create writes a new store and puts its session in the process working set. The
        /// session is read back from there to build the service.
        /// </summary>
        private static IEntityService Service()
        {
            TestStore.Create();
            return EntityServiceFactory.Create(new WorkingSet().GetValue(Sage.AOF.Constants.Session, WorkingSetScope.Process) as ISession);
        }

        [Fact]
        public void ConfigurationReadsItsRowColumnsAndComponents()
        {
            Service();
            DMCConfiguration c = new DMCConfiguration("Customers", Core, Data, Data);
            // Customers is DMC row 1, with action reference 10 and a MaxRows of 100.
            Assert.Equal(1L, c.DmcId);
            Assert.Equal("Customer list", c.WindowTitle);
            Assert.True(c.ShowFilter && c.ShowCalculations);
            Assert.Equal(100, c.MaxRows);
            Assert.Equal(10L, c.EntityReferenceId);
            Assert.Equal("CustomerFilters", c.FilterReferenceName);
            Assert.Equal("Active", c.FilterDisplayName);
            Assert.Equal(new[] { "Id", "Name", "Region", "City", "Balance", "Secret" }, c.ColumnDisplayConfigurationCollection.Select(x => x.ColumnName));
            ColumnDisplayConfiguration[] cols = c.ColumnDisplayConfigurationCollection.ToArray();
            // The flags follow the Col rows: Id is a control column, and Name is both required and
            // hidden at first.
            Assert.True(cols[0].IsControlled);
            Assert.True(cols[1].IsRequired && cols[1].InitiallyHideColumn);
            Assert.Equal(4, cols[4].InitialColumnOrder);
            // Each component is built from assembly "Tests", location "." and a type named
            // "Tests." plus the class name.
            Assert.IsType<RegionText>(cols[2].DisplayTextProvider);
            Assert.IsType<Sum>(cols[4].CalculationComponent);
            Assert.IsType<Unavailable>(cols[5].AvailabilityComponent);
            Assert.Null(cols[3].CalculationComponent);
            Assert.Equal("Orders", c.DrillDownCollection.First().DestinationDMCName);
            DataTable withDynamicColumn = new DataTable();
            withDynamicColumn.Columns.Add("Extra").ExtendedProperties["ColumnDisplayConfiguration"] = new ColumnDisplayConfiguration();
            c.GetDynamicColumnDisplayConfigurationCollection(withDynamicColumn);
            // The extra column carries its own configuration, which makes 7 entries. The second
            // call still gives 7, and the stored collection keeps 6, so calls do not add to each
            // other.
            Assert.Equal(7, c.GetDynamicColumnDisplayConfigurationCollection(withDynamicColumn).Count);
            Assert.Equal(6, c.ColumnDisplayConfigurationCollection.Count);
        }

        [Fact]
        public void BuildersSelectNamesWithAnApostrophe()
        {
            IEntityService es = Service();
            Hashtable byName = new Hashtable { { "@Name", "Bob's DMC" } };
            Hashtable bySource = new Hashtable { { "@SourceDMCName", "Bob's DMC" } };
            DataTable dmc = new DMCConfigurationBuilder().BuildEntityData(es, "DMCConfiguration", "GetByName", byName, new WorkingSet(), false, false).Tables[0];
            DataTable jumps = new DMCJump__SelectBySourceDMCName_Builder().BuildEntityData(es, "DMCJump", "x", bySource, new WorkingSet(), false, false).Tables[0];
            DataTable criteria = new DMCJumpCriteriaColumns__SelectBySourceDMCName_Builder().BuildEntityData(es, "DMCJumpCriteriaColumns", "x", bySource, new WorkingSet(), false, false).Tables[0];
            Assert.Equal(3L, dmc.Rows.Cast<DataRow>().Single()["DMCId"]);
            Assert.Equal(2L, jumps.Rows.Cast<DataRow>().Single()["DMCJumpId"]);
            Assert.Equal("OrderId", criteria.Rows.Cast<DataRow>().Single()["SourceCriteriaColumn"]);
        }

        [Fact]
        public void JumpReaderGroupsCriteriaPerJumpAndGivesNullForNoName()
        {
            IEntityService es = Service();
            DMCJump[] jumps = JumpMetadataReader.GetDMCJumpCollection(es, "Customers", Core).ToArray();
            // Jumps 1 and 3 have Customers as their source. Jump 2 belongs to Bob's DMC.
            Assert.Equal(new[] { 1L, 3L }, jumps.Select(j => j.DMCJumpId));
            Assert.Equal(2L, jumps[0].EAREntityActionId);
            Assert.Equal(new[] { "Id" }, jumps[0].CriteriaColumnsCollection.Select(c => c.SourceCriteriaColumn));
            // Jump 3 has two criteria rows, Name to Note and City to OrderId, and they are grouped
            // under that one jump.
            Assert.Equal(new[] { "Note", "OrderId" }, jumps[1].CriteriaColumnsCollection.Select(c => c.DestinationCriteriaColumn));
            // An empty name gives null, while a name with no jumps (Orders) gives an empty
            // collection.
            Assert.Null(JumpMetadataReader.GetDMCJumpCollection(es, "", Core));
            Assert.Empty(JumpMetadataReader.GetDMCJumpCollection(es, "Orders", Core));
        }

        /// <summary>
        /// The view is read straight after ExecuteQuery, so the helper depends on EntityRefreshed
        /// being raised before ExecuteQuery returns. If it is not, view stays null and Cast throws.
        /// </summary>
        private static string[] Query(QueryBuilder qb)
        {
            DataView view = null;
            qb.EntityRefreshed += (s, e) => view = e.View.UnderlyingDataView;
            qb.ExecuteQuery();
            return view.Cast<DataRowView>().Select(r => (string)r["Name"]).ToArray();
        }

        [Fact]
        public void EqualCriteriaCompareNumberAndTextColumnsByType()
        {
            Service();
            QueryBuilder byNumber = new QueryBuilder("Customers", "Customer", "SelectAll", Core, Data);
            // The text "2" is compared with the long Id column and matches Birch.
            byNumber.AddCriteria("Customers", "CustomerFilters", "Id", ComparisonOperator.Equal, "2");
            Assert.Equal(new[] { "Birch" }, Query(byNumber));
            QueryBuilder byText = new QueryBuilder("Customers", "Customer", "SelectAll", Core, Data);
            byText.AddCriteria("Customers", "CustomerFilters", "Region", ComparisonOperator.Equal, "North");
            // North matches Abbott and Carter, and MaxRows 1 keeps only the first, Abbott.
            byText.MaxRows = 1;
            Assert.Equal(new[] { "Abbott" }, Query(byText));
        }
    }
}
