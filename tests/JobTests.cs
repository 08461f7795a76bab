// One test a job, through the browser as a host joins it, and the rules under the jobs.
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Windows.Forms.AOF;
using Sage.Windows.Forms.DataMaintenanceControl;
using Sage.Windows.Forms.SyncfusionExtensions;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds a fresh Host, which writes its own store folder and opens the Customers
    /// browser on it, then disposes it at the end. Tests drive the browser through its toolbar,
    /// keys and context menus and check what the grid shows afterwards. The store's session sits in
    /// the process working set, so these tests rely on the assembly-wide setting that turns off
    /// parallel runs.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Name of the data file that TestStore.Create writes the customer, order and filter tables
        /// into. Tests rewrite it to change what the next refresh reads.
        /// </summary>
        private const string DataFile = "CompanyDataFolderConnection.xml";

        [Fact]
        public void J1_OpensWithTitleToolbarAndConfiguredColumns()
        {
            // Of the four stored customers, Dunmore is inactive and the default "Active" filter
            // drops him, which leaves Abbott, Birch and Carter. "View customer" comes from the
            // display text "View %Thing%" with the Formatter turning the token Thing into
            // "customer". Toolbar items with empty text are left out of the comparison.
            using (Host h = new Host())
            {
                GridDataBoundGrid grid = h.Grid;
                DataGridView inner = grid.InnerGrid;
                Assert.Equal("Customer list", h.Title);
                Assert.Equal(new object[] { "Abbott", "Birch", "Carter" }, h.Column("Name"));
                Assert.Equal(new[] { "View customer", "Go to", "Host item", "Refresh" }, h.Toolbar.Items.Cast<ToolStripItem>().Where(i => i.Text != "").Select(i => i.Text));
                // Id is stored as a control column and Secret has the Unavailable availability
                // component, so both are hidden. Name is stored as both required and
                // hide-initially, and the assertion expects it shown.
                Assert.True(grid.Model.Cols.Hidden["Id"]);
                Assert.False(grid.Model.Cols.Hidden["Name"]);
                Assert.True(grid.Model.Cols.Hidden["Secret"]);
                // Active is a data column with no display configuration row, so it is excluded
                // before the visible columns are compared in display order.
                Assert.Equal(new[] { "Name", "Region", "City", "Balance" }, inner.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && c.Name != "Active").OrderBy(c => c.DisplayIndex).Select(c => c.Name));
                // Fields gives a default width of 30 for Customer.Name and no field for
                // Customer.City, and the test expects that width to make Name wider than City.
                Assert.True(grid.Model.ColWidths["Name"] > grid.Model.ColWidths["City"]);
                // Row 0 is the header. RegionText builds its text as "Area of " plus the column
                // mapping name.
                Assert.Equal("Area of Region", grid[0, GridUtility.GetColumnIndex(grid, "Region")].CellValue);
                // Formatter.FormatValue turns the decimal 10.5 into "10.50 EUR" with the invariant
                // culture.
                Assert.Equal("10.50 EUR", inner.Rows[0].Cells["Balance"].FormattedValue);
                Assert.StartsWith("Last refreshed: ", h.Find<Label>("lblStatus").Text);
            }
        }

        [Fact]
        public void J2_RefreshShowsTheStoreChanges()
        {
            using (Host h = new Host())
            {
                DataSet ds = new DataSet();
                // The data file is read with its schema so the Id primary key comes back, which
                // Rows.Find needs further down.
                ds.ReadXml(Path.Combine(h.Store, DataFile), XmlReadMode.ReadSchema);
                // Elm is active, so it passes the default filter, and the refreshed grid holds
                // four rows.
                ds.Tables["Customer"].Rows.Add(5L, "Elm", "East", "Ely", 2m, "s5", true);
                ds.WriteXml(Path.Combine(h.Store, DataFile), XmlWriteMode.WriteSchema);
                h.Button("Refresh").PerformClick();
                Host.Pump();
                Assert.Equal(4, h.Grid.Model.RowCount);
                // Deleting Abbott (Id 1) and writing the file leaves Birch, Carter and Elm for the
                // F5 refresh to show.
                ds.Tables["Customer"].Rows.Find(1L).Delete();
                ds.WriteXml(Path.Combine(h.Store, DataFile), XmlWriteMode.WriteSchema);
                h.Key(Keys.F5);
                Assert.Equal(new object[] { "Birch", "Carter", "Elm" }, h.Column("Name"));
            }
        }

        [Fact]
        public void J3_DefaultFilterOnOpenAndAnotherFilterRequeries()
        {
            using (Host h = new Host())
            {
                ComboBox filters = h.Frame.TheFilterAndSearchControl.FilterSelector.FilterList;
                // The store's Customers row names "Active" as its filter, so that filter is
                // selected when the browser opens.
                Assert.Equal("Active", filters.Text);
                Assert.Equal(3, h.Grid.Model.RowCount);
                // The North filter has only Region Equal North. That keeps Abbott and Carter and
                // drops Birch, who is in the South region.
                filters.SelectedIndex = filters.FindStringExact("North");
                Host.Pump();
                Assert.Equal(new object[] { "Abbott", "Carter" }, h.Column("Name"));
            }
        }

        [Fact]
        public void J4_SearchMatchesVisibleColumnsOnly()
        {
            using (Host h = new Host())
            {
                Sage.Windows.Forms.FilterAndSearchControls.SearchControl search = h.Frame.TheFilterAndSearchControl.SearchControl;
                // Carter's hidden Secret value is "Leeds", so a match on Abbott's City alone shows
                // that hidden columns are not searched. The lowercase text also expects the match
                // to ignore case.
                search.SearchBox.Text = "leeds";
                search.SearchButton.PerformClick();
                Host.Pump();
                Assert.Equal(new object[] { "Abbott" }, h.Column("Name"));
                // Searching with empty text brings back the three rows of the Active filter.
                search.SearchBox.Text = "";
                search.SearchButton.PerformClick();
                Host.Pump();
                Assert.Equal(3, h.Grid.Model.RowCount);
            }
        }

        [Fact]
        public void J5_ToolbarButtonPerformsAndNeedsASelection()
        {
            using (Host h = new Host())
            {
                ToolStripItem view = h.Button("View customer");
                // The tooltip body "Body of %Thing%" goes through the same token replacement as
                // the display text.
                Assert.Equal("Body of customer", h.ToolTips.GetToolTip(view).Body.Text);
                // Grid rows count from 1, so row 2 is Birch.
                h.Select(2);
                Assert.True(view.Enabled);
                view.PerformClick();
                // LastInformation is filled by the frame's answer to InformationRequiredForAction
                // during the perform.
                Assert.Equal("Birch", h.Action("View").LastInformation.SelectedRows.Single()["Name"]);
                GridUtility.UnselectAllRows(h.Grid);
                Host.Pump();
                // With no selection, TestAction.IsAvailable finds no selected rows and returns
                // false, so the button is disabled.
                Assert.False(view.Enabled);

                // Icon-only actions of one group share one drop-down.
                DataSet core = new DataSet();
                string file = Path.Combine(h.Store, "CoreConnection.xml");
                core.ReadXml(file, XmlReadMode.ReadSchema);
                DataTable display = core.Tables["ActionDisplayProperty"];
                // Display property 3 is the Orders toolbar entry, which sits in the "Go to" group.
                display.Rows.Find(3L)["ShowText"] = false;
                // This turns display property 5 (Regional, action 3) into a toolbar entry in the
                // "Go to" group with text and icon both off.
                display.Rows.Find(5L).ItemArray = new object[] { 5L, 3L, "ActionToolbar", 3, "Regional", "Regional", "Go to", null, null, null, false, false, false, false, null };
                core.WriteXml(file, XmlWriteMode.WriteSchema);
                // The frame is initialized again so that it reads the rewritten action
                // configuration.
                h.Frame.InitializeDMC();
                Host.Pump();
                // Orders and Regional are now both icon-only in "Go to", and they end up as the
                // two items of the single drop-down.
                Assert.Equal(2, h.Toolbar.Items.OfType<ToolStripDropDownButton>().Single().DropDownItems.Count);
            }
        }

        [Fact]
        public void SelectAllDisablesASingleSelectionAction()
        {
            using (Host h = new Host())
            {
                h.Select(1);
                // The NoRow menu offers "Select All" without needing a row selected.
                h.Menu(GridSelectionState.NoRow, null).MenuItems.Cast<MenuItem>().Single(i => i.Text == "Select All").PerformClick();
                Host.Pump();
                Assert.Equal(3, GridUtility.GetSelectedRows(h.Grid).Count);
                // IsAvailable itself accepts any non-empty selection. The View action is stored
                // with MultipleSelection false, and the test expects three selected rows to
                // disable it.
                Assert.False(h.Button("View customer").Enabled);
            }
        }

        [Fact]
        public void J6_ContextMenuItemsFollowStateAndColumn()
        {
            using (Host h = new Host())
            {
                h.Select(1);
                // Regional is bound to the Region column through EntityActionColumns, so it only
                // appears for a cell in Region. "Host menu" is the host's custom option registered
                // for CellSelection.
                Assert.Equal(new[] { "View customer", "Go to", "Host menu", "Regional", "Refresh", "Select All", "Select None" }, Host.Texts(h.Menu(GridSelectionState.CellSelection, "Region")));
                Assert.DoesNotContain("Regional", Host.Texts(h.Menu(GridSelectionState.CellSelection, "City")));
                Assert.Equal(new[] { "View customer", "Go to", "Refresh", "Select All", "Select None" }, Host.Texts(h.Menu(GridSelectionState.RowSelected, null)));
                // With no row selected, only Refresh and the selection items are expected.
                Assert.Equal(new[] { "Refresh", "Select All", "Select None" }, Host.Texts(h.Menu(GridSelectionState.NoRow, null)));
                // Performed is static and shared by every TestAction, so it is cleared before
                // counting.
                TestAction.Performed.Clear();
                // Item 0 of the RowSelected menu is "View customer".
                h.Menu(GridSelectionState.RowSelected, null).MenuItems[0].PerformClick();
                Assert.Equal(h.Action("View"), TestAction.Performed.Single());
            }
        }

        [Fact]
        public void SelectNoneIsOfferedOnlyWhenManyRowsMayBeSelected()
        {
            using (Host h = new Host())
            {
                // The host hands this mode out through RequestInformationForAgents, so the test
                // changes it and refreshes before building the menu.
                h.SelectionMode = RowSelectionModes.SelectOneRow;
                h.Button("Refresh").PerformClick();
                Host.Pump();
                // "Select None" is expected to drop out of the menu once only one row may be
                // selected.
                Assert.Equal(new[] { "Refresh", "Select All" }, Host.Texts(h.Menu(GridSelectionState.NoRow, null)));
            }
        }

        [Fact]
        public void J7_EnterPerformsTheDefaultAction()
        {
            using (Host h = new Host())
            {
                h.Select(3);
                TestAction.Performed.Clear();
                // View is the action stored with DefaultAction true, so Enter on the selected row
                // 3 (Carter) performs it.
                h.Key(Keys.Enter);
                Assert.Equal(h.Action("View"), TestAction.Performed.Single());
                Assert.Equal("Carter", h.Action("View").LastInformation.SelectedRows.Single()["Name"]);
            }
        }

        [Fact]
        public void ShortcutWithAModifierPerformsItsAction()
        {
            using (Host h = new Host())
            {
                h.Select(1);
                TestAction.Performed.Clear();
                // The View toolbar entry has the shortcut "Control, R".
                h.Key(Keys.Control | Keys.R);
                Assert.Equal(h.Action("View"), TestAction.Performed.Single());
            }
        }

        [Fact]
        public void J8_ActionServicesSaveMoveAndTellPosition()
        {
            using (Host h = new Host())
            {
                TestAction view = h.Action("View");
                h.Select(1);
                h.Button("View customer").PerformClick();
                // Session is the TaskSession that the host created in
                // RequiredInformationToInitializeDMC.
                Assert.Same(h.Session, view.LastInformation.TaskSession);
                // The DataView holds the three rows left by the Active filter.
                Assert.Equal(3, view.LastInformation.DataView.Count);
                DataRow first = view.LastInformation.SelectedRows[0];
                Assert.Equal(Sage.Windows.Forms.EntityActions.DataRowPosition.FirstRow, view.Position(first));
                // Moving Next from the first row is expected to select grid row 2, Birch.
                RowSelectionChangeEventArgsCheck(h, view.Move(first, NavigationDirection.Next), "Birch", 2);
                Assert.Equal(Sage.Windows.Forms.EntityActions.DataRowPosition.MiddleRow, view.Position(GridUtility.GetDataRowFromRowIndex(h.Grid, 2)));
                DataRow last = GridUtility.GetDataRowFromRowIndex(h.Grid, 3);
                Assert.Equal(Sage.Windows.Forms.EntityActions.DataRowPosition.LastRow, view.Position(last));
                // Moving Next from the last row does not wrap. It comes back with ResetEndPosition
                // instead.
                Sage.Windows.Forms.EntityActions.RowSelectionChangeEventArgs end = view.Move(last, NavigationDirection.Next);
                Assert.Equal(NavigationDirection.ResetEndPosition, end.RowNavigationDirection);
                RowSelectionChangeEventArgsCheck(h, view.Move(last, NavigationDirection.Previous), "Birch", 2);

                // Save is expected to write the edited row to the store file, which is read back
                // fresh from disk to check it.
                first["City"] = "Hull";
                view.Save();
                Assert.Equal("Hull", TestStore.Read(h.Store, DataFile, "Customer").Rows.Find(1L)["City"]);
                // RefreshData reloads the grid, so the edit shows in column City of row 1.
                view.Refresh();
                Host.Pump();
                Assert.Equal("Hull", h.Column("City")[0]);
            }
        }

        /// <summary>
        /// Checks the row carried by the event args, and checks that exactly the given grid row is
        /// selected.
        /// </summary>
        private static void RowSelectionChangeEventArgsCheck(Host h, Sage.Windows.Forms.EntityActions.RowSelectionChangeEventArgs e, string name, int row)
        {
            Assert.Equal(name, e.CurrentRow["Name"]);
            Assert.Equal(new[] { row }, GridUtility.GetSelectedRows(h.Grid));
        }

        [Fact]
        public void J13_HostHooksReachEachActionOnceWhenLoadedAndReplaced()
        {
            using (Host h = new Host())
            {
                // Actions 1, 2 and 3 all belong to reference 10, the Customers reference, and the
                // host hook records each once, in that order.
                Assert.Equal(new[] { "View", "Orders", "Regional" }, h.Registered.Select(a => a.ActionDisplayProperties[0].ActionName));
                h.Select(1);
                h.Button("Orders").PerformClick();
                Host.Pump();
                // Drilling into Orders unregisters all three. Registered stays at three because
                // reference 20, used by Orders, has no actions in the store.
                Assert.Equal(new[] { "View", "Orders", "Regional" }, h.Unregistered.Select(a => a.ActionDisplayProperties[0].ActionName));
                Assert.Equal(3, h.Registered.Count);
            }
        }

        [Fact]
        public void J9_DrillDownShowsTheRowsOfTheSelectedRowWithBreadcrumbs()
        {
            using (Host h = new Host())
            {
                // Abbott has Id 1. Jump 1 maps Id to CustomerId, so orders 100 and 101 are
                // expected.
                h.Select(1);
                h.Button("Orders").PerformClick();
                Host.Pump();
                Assert.Equal("Orders", h.Title);
                Assert.Equal(new object[] { 100L, 101L }, h.Column("OrderId"));
                // The second breadcrumb joins "Orders for: " with the criteria text, here "Id 1".
                Assert.Equal(new[] { "Customer list", "Orders for: Id 1" }, h.Form.Controls.Find("lnk", true).Select(c => c.Text));
            }
        }

        [Fact]
        public void CriteriaDisplayOverrideWritesTheBreadcrumb()
        {
            using (Host h = new Host())
            {
                // The handler replaces only the criteria part. Selecting Birch passes CustomerId
                // 2, which gives "Orders of customer 2" after the fixed prefix.
                h.Frame.CriteriaDisplayOverride += (s, e) => e.CriteriaDisplayString = e.CurrentDmcName + " of customer " + e.CriteriaCollection["CustomerId"];
                h.Select(2);
                h.Button("Orders").PerformClick();
                Host.Pump();
                Assert.Equal("Orders for: Orders of customer 2", h.Form.Controls.Find("lnk", true).Last().Text);
            }
        }

        [Fact]
        public void DrillDownIsNotAvailableWithoutASelectedRow()
        {
            using (Host h = new Host())
            {
                GridUtility.UnselectAllRows(h.Grid);
                Host.Pump();
                ToolStripItem orders = h.Button("Orders");
                Assert.False(orders.Enabled);
                // Action 2 is stored with SelectionRequired true, and its availability is checked
                // both on the button and on the action itself.
                Assert.False(h.Registered.Single(a => a.ActionDisplayProperties[0].ActionName == "Orders").Action.Available());
            }
        }

        [Fact]
        public void J10_BackAndForwardReturnToEarlierBrowsersWithTheirCriteria()
        {
            using (Host h = new Host())
            {
                // Birch (Id 2) has the single order 102.
                h.Select(2);
                h.Button("Orders").PerformClick();
                Host.Pump();
                NavigationControls nav = h.Find<NavigationControls>("navigationControls1");
                Assert.True(nav.BackButton.Enabled);
                nav.BackButton.PerformClick();
                Host.Pump();
                Assert.Equal("Customer list", h.Title);
                // Going back restores the Customers browser with its Active filter, so three rows
                // show again.
                Assert.Equal(3, h.Grid.Model.RowCount);
                Assert.True(nav.ForwardButton.Enabled);
                nav.ForwardButton.PerformClick();
                Host.Pump();
                // Going forward brings back the Birch criteria, not the whole order table.
                Assert.Equal(new object[] { 102L }, h.Column("OrderId"));

                // Revisits trim the trail from the revisited key on, whatever was removed before.
                Control uNavigation = h.Find<Control>("uNavigation");
                // AddNavigationObject is looked up by name on the control's runtime type and
                // called through reflection. After the repeated "Orders" key, two links are
                // expected.
                foreach (string key in new[] { "X", "Orders", "Y", "Orders" })
                {
                    uNavigation.GetType().GetMethod("AddNavigationObject").Invoke(uNavigation, new object[] { key, new NavigationObject { DisplayText = key } });
                }
                Assert.Equal(new[] { "Customer list", "Orders" }, h.Form.Controls.Find("lnk", true).Select(c => c.Text));
                // Each link has a path indicator, and only the one before the first link is
                // hidden.
                Assert.Equal(new[] { false, true }, h.Form.Controls.Find("pathIndicator", true).Select(c => c.Visible));
                // A standalone control checks that links removed by RemoveLinksFrom do not come
                // back when the breadcrumbs are rebuilt with fewer entries.
                using (BreadCrumbsControl crumbs = new BreadCrumbsControl())
                {
                    NavigationObject a = new NavigationObject { DisplayText = "A" };
                    crumbs.CreateBreadCrumbs(new Dictionary<string, NavigationObject>());
                    crumbs.CreateBreadCrumbs(new Dictionary<string, NavigationObject> { { "A", a }, { "B", new NavigationObject { DisplayText = "B" } } });
                    crumbs.RemoveLinksFrom("B");
                    crumbs.CreateBreadCrumbs(new Dictionary<string, NavigationObject> { { "A", a } });
                    Assert.Single(crumbs.Controls);
                }
            }
        }

        [Fact]
        public void J11_TotalsRowSumsTheShownRows()
        {
            using (Host h = new Host())
            {
                DataGridView totals = h.Find<DataGridView>("TotalsRow");
                // Sum adds the shown balances: 10.5 + 20 + 5 = 35.5.
                Assert.Equal(35.5m, totals.Rows[0].Cells["Balance"].Value);
                ComboBox filters = h.Frame.TheFilterAndSearchControl.FilterSelector.FilterList;
                filters.SelectedIndex = filters.FindStringExact("North");
                Host.Pump();
                // With the North filter only Abbott and Carter are left: 10.5 + 5 = 15.5.
                Assert.Equal(15.5m, h.Find<DataGridView>("TotalsRow").Rows[0].Cells["Balance"].Value);
            }
        }

        [Fact]
        public void J12_TabLeavesTheGridForTheNextControl()
        {
            using (Host h = new Host())
            {
                // The host's NextControlInTabOrder handler names the form and the frame and marks
                // the key handled, so focus moves to the Next text box.
                h.Key(Keys.Tab);
                Assert.Same(h.Next, h.Form.ActiveControl);
            }
        }
    }
}
