// Writes a small store for the tests and hosts the browser on it as a host program would.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Business.Shared;
using Sage.Data.MetaData;
using Sage.Formatting;
using Sage.Windows.Forms.AOF;
using Sage.Windows.Forms.DataMaintenanceControl;
using Sage.Windows.Forms.EntityActions;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Create builds the metadata, core and data DataSets, writes each to XML with its schema, and
    /// puts a session on the folder into the process working set. Read loads a file back.
    /// </summary>
    public static class TestStore
    {
        private const string Lib = "Sage.Windows.Forms.DataMaintenanceControl";
        /// <summary>
        /// Stands for a database null in the row literals.
        /// </summary>
        private static readonly object N = DBNull.Value;

        /// <summary>
        /// Each entry of columns is "name" or "name:type". The type code "l" gives long, "b" bool,
        /// "i" int and any other code decimal; with no code the column is a string. For example
        /// "Balance:d" makes a decimal column.
        /// </summary>
        public static DataTable Table(DataSet ds, string name, string columns, params object[][] rows)
        {
            DataTable t = ds.Tables.Add(name);
            foreach (string c in columns.Split(','))
            {
                string[] p = c.Split(':');
                Type type = p.Length == 1 ? typeof(string) : p[1] == "l" ? typeof(long) : p[1] == "b" ? typeof(bool) : p[1] == "i" ? typeof(int) : typeof(decimal);
                t.Columns.Add(p[0].Trim(), type);
            }
            // View tables and EntityBuilder get no primary key. Every other table is keyed on its
            // first column, which Rows.Find in the tests depends on.
            if (!name.EndsWith("_View") && name != "EntityBuilder")
            {
                t.PrimaryKey = new[] { t.Columns[0] };
            }
            foreach (object[] r in rows)
            {
                t.Rows.Add(r);
            }
            return t;
        }

        private static object[] R(params object[] values)
        {
            return values;
        }

        /// <summary>
        /// Builds one row for the column display view. The column name fills both Name and
        /// DataRowColumnName, and the table fills both DataTableName and DataSourceTableName. Each
        /// of the three components becomes assembly "Tests", location "." and type "Tests."+name,
        /// or three DBNulls when its name is null; for example "Sum" gives "Tests", "." and
        /// "Tests.Sum".
        /// </summary>
        private static object[] Col(long dmc, string name, string table, bool req, bool ctl, bool hide, string calc, string avail, string text, int order)
        {
            Func<string, object> a = t => t == null ? N : (object)"Tests";
            Func<string, object> l = t => t == null ? N : (object)".";
            Func<string, object> ty = t => t == null ? N : (object)("Tests." + t);
            return R(dmc, name, table, name, req, ctl, hide, table, name, a(calc), l(calc), ty(calc), a(avail), l(avail), ty(avail), a(text), l(text), ty(text), order);
        }

        /// <summary>Writes the store into a new folder and puts a session on it into the process working set.</summary>
        public static string Create()
        {
            // A new uniquely named folder per call means each Host gets its own files to rewrite
            // and delete.
            string dir = Path.Combine(Path.GetTempPath(), "dmc-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);

            DataSet md = new DataSet("XMLMetaData");
            // Maps each entity and operation set to a builder type by assembly-qualified name.
            Table(md, "EntityBuilder", "Entity,OperationSet,BuilderType",
                R("DMCConfiguration", "GetByName", Lib + ".DMCConfigurationBuilder, " + Lib),
                R("ColumnDisplayConfiguration", "ColumnDisplayConfigurationByDMCId", Lib + ".ColumnDisplayConfigurationBuilder, " + Lib),
                R("DMCJump", "DMCJump__SelectBySourceDMCName", Lib + ".DMCJump__SelectBySourceDMCName_Builder, " + Lib),
                R("DMCJumpCriteriaColumns", "DMCJumpCriteriaColumns", Lib + ".DMCJumpCriteriaColumns__SelectBySourceDMCName_Builder, " + Lib));
            // Row 3's name contains an apostrophe for the builder test.
            Table(md, "DMC__SelectByName_View", "DMCId:l,Name,ShowBreadCrumbs:b,ShowNavigation:b,ShowFilter:b,ShowSearch:b,ShowCalculations:b,EntityActionReferenceId:l,WindowTitle,FilterReferenceName,FilterName,MaxRows:i,EntitySet,Entity,EntityOperationSet",
                R(1L, "Customers", true, true, true, true, true, 10L, "Customer list", "CustomerFilters", "Active", 100, "Customers", "Customer", "SelectAll"),
                R(2L, "Orders", true, true, false, true, false, 20L, "Orders", N, N, 100, "Orders", "Order", "SelectAll"),
                R(3L, "Bob's DMC", false, false, false, false, false, 20L, N, N, N, 100, "Orders", "Order", "SelectAll"));
            Table(md, "ColumnDisplayConfiguration__SelectByDMCId_View", "DMCId:l,Name,DataTableName,DataRowColumnName,RequiredColumn:b,ControlColumn:b,HideInitially:b,DataSourceTableName,DataSourceColumnName,CalculationCompAssembly,CalculationCompLocation,CalculationCompType,AvailabilityCompAssembly,AvailabilityCompLocation,AvailabilityCompType,DisplayTextProviderCompAssembly,DisplayTextProviderCompLocation,DisplayTextProviderCompType,InitialColumnOrder:i",
                Col(1, "Id", "Customer", false, true, false, null, null, null, 0),
                Col(1, "Name", "Customer", true, false, true, null, null, null, 1),
                Col(1, "Region", "Customer", false, false, false, null, null, "RegionText", 2),
                Col(1, "City", "Customer", false, false, false, null, null, null, 3),
                Col(1, "Balance", "Customer", false, false, false, "Sum", null, null, 4),
                Col(1, "Secret", "Customer", false, false, false, null, "Unavailable", null, 5),
                Col(2, "OrderId", "Order", true, false, false, null, null, null, 0),
                Col(2, "CustomerId", "Order", false, false, false, null, null, null, 1),
                Col(2, "Note", "Order", false, false, false, null, null, null, 2));
            Table(md, "DMCJump__SelectBySourceDMCName_View", "DMCJumpId:l,SourceDMCName,Name,EntityActionReference_Entity_ActionId:l",
                R(1L, "Customers", "Orders", 2L),
                R(2L, "Bob's DMC", "Customers", 9L),
                R(3L, "Customers", "Bob's DMC", 9L));
            // Jump 3 has two criteria rows, so readers must group them per jump.
            Table(md, "DMCJumpCriteriaColumns__SelectBySourceDMCName_View", "DMCJumpId:l,SourceDMCName,Name,SourceCriteriaColumn,DestinationFilterableColumnName",
                R(1L, "Customers", "Orders", "Id", "CustomerId"),
                R(2L, "Bob's DMC", "Customers", "OrderId", "Id"),
                R(3L, "Customers", "Bob's DMC", "Name", "Note"),
                R(3L, "Customers", "Bob's DMC", "City", "OrderId"));
            // Writing with the schema keeps column types and keys when the file is read back.
            md.WriteXml(Path.Combine(dir, "XMLMetaData.xml"), XmlWriteMode.WriteSchema);

            DataSet core = new DataSet("CoreConnection");
            // All three actions belong to reference 10, the Customers reference. Action 3 is tied
            // to the Region column and does not require a selection.
            Table(core, "EntityAction", "EAREntityActionId:l,EntityActionReferenceId:l,ActionAssembly,ActionLocation,ActionType,DefaultAction:b,SelectionRequired:b,MultipleSelection:b,EntityActionColumns",
                R(1L, 10L, "Tests", ".", "Tests.TestAction", true, true, false, N),
                R(2L, 10L, Lib, ".", Lib + ".GenericDrillDownAction", false, true, false, N),
                R(3L, 10L, "Tests", ".", "Tests.TestAction", false, false, false, "Region"));
            // Rows 1 and 3 are toolbar entries and the rest are context menu entries. The Orders
            // entries sit in the "Go to" group.
            Table(core, "ActionDisplayProperty", "ActionDisplayPropertyId:l,EAREntityActionId:l,DisplayMethodType,DisplayOrder:i,ActionName,DisplayText,ParentGroup,ToolTipHeader,ToolTipBody,ToolTipFooter,ShowText:b,ShowIcon:b,ShowToolTip:b,AddSeparator:b,ShortcutKey",
                R(1L, 1L, "ActionToolbar", 1, "View", "View %Thing%", N, "Head", "Body of %Thing%", "Foot", true, false, true, false, "Control, R"),
                R(2L, 1L, "ContextMenu", 1, "View", "View %Thing%", N, N, N, N, true, false, false, false, N),
                R(3L, 2L, "ActionToolbar", 2, "Orders", "Orders", "Go to", N, N, N, true, false, false, true, N),
                R(4L, 2L, "ContextMenu", 2, "Orders", "Show orders", "Go to", N, N, N, true, false, false, true, N),
                R(5L, 3L, "ContextMenu", 3, "Regional", "Regional", N, N, N, N, true, false, false, false, N));
            core.WriteXml(Path.Combine(dir, "CoreConnection.xml"), XmlWriteMode.WriteSchema);

            DataSet data = new DataSet("CompanyDataFolderConnection");
            Table(data, "FilterReference", "FilterReferenceId:l,Name", R(1L, "CustomerFilters"));
            Table(data, "Filter", "FilterId:l,FilterReferenceName,Name,DisplayOrder:i",
                R(1L, "CustomerFilters", "Active", 1), R(2L, "CustomerFilters", "North", 2));
            Table(data, "FilterCriteria", "FilterCriteriaId:l,FilterId:l,ColumnName,Operator,Value",
                R(1L, 1L, "Active", "Equal", "True"), R(2L, 2L, "Region", "Equal", "North"));
            // Carter's Secret is set to "Leeds" for the search test, and Dunmore is the only
            // inactive customer.
            Table(data, "Customer", "Id:l,Name,Region,City,Balance:d,Secret,Active:b",
                R(1L, "Abbott", "North", "Leeds", 10.5m, "s1", true),
                R(2L, "Birch", "South", "Bristol", 20m, "s2", true),
                R(3L, "Carter", "North", "York", 5m, "Leeds", true),
                R(4L, "Dunmore", "West", "Chester", 1m, "s4", false));
            Table(data, "Order", "OrderId:l,CustomerId:l,Note",
                R(100L, 1L, "first"), R(101L, 1L, "second"), R(102L, 2L, "third"));
            data.WriteXml(Path.Combine(dir, "CompanyDataFolderConnection.xml"), XmlWriteMode.WriteSchema);

            // The process working set holds one session, so the last Create wins. This is why
            // tests do not run in parallel.
            new WorkingSet().SetValue(Sage.AOF.Constants.Session, new Session(dir), WorkingSetScope.Process);
            return dir;
        }

        public static DataTable Read(string dir, string file, string table)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(Path.Combine(dir, file), XmlReadMode.ReadSchema);
            return ds.Tables[table];
        }
    }

    /// <summary>A host form with the browser, as the example builds it.</summary>
    public sealed class Host : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the store and session exist
        /// before the frame initializes.
        /// </summary>
        public readonly string Store = TestStore.Create();
        public readonly Form Form = new Form();
        public readonly DataMaintenanceControlFrame Frame = new DataMaintenanceControlFrame();
        public readonly TextBox Next = new TextBox();
        /// <summary>
        /// The host hands this value out whenever the frame asks through
        /// RequestInformationForAgents.
        /// </summary>
        public RowSelectionModes SelectionMode = RowSelectionModes.SelectManyRows;
        public readonly List<EntityAction> Registered = new List<EntityAction>();
        public readonly List<EntityAction> Unregistered = new List<EntityAction>();
        public TaskSession Session;
        public Syncfusion.Windows.Forms.Tools.SuperToolTip ToolTips;

        /// <summary>
        /// With answerTab false, NextControlInTabOrder gets no handler and Tab is left to the
        /// frame.
        /// </summary>
        public Host(string dmcName = "Customers", bool answerTab = true)
        {
            Form.ClientSize = new System.Drawing.Size(800, 500);
            Frame.Dock = DockStyle.Fill;
            Next.Dock = DockStyle.Bottom;
            Form.Controls.Add(Frame);
            Form.Controls.Add(Next);
            Frame.DataMaintenanceName = dmcName;
            Frame.StringFormatter = new Formatter();
            Frame.RequiredInformationToInitializeDMC += (s, e) =>
            {
                // A new TaskSession is made on each initialization and stored so that tests and
                // Menu can reach it.
                e.TaskSession = Session = new TaskSession();
                e.MetaDataLoaderInstance = new Fields();
                e.StringFormatter = new Formatter();
            };
            Frame.RequestInformationForAgents += (s, e) => e.RowSelectionMode = SelectionMode;
            Frame.RegisterAdditionalActionEvents += (s, e) => Registered.Add(e.CurrentEntityAction);
            Frame.UnRegisterAdditionalActionEvents += (s, e) => Unregistered.Add(e.CurrentEntityAction);
            Frame.SetCustomToolStripItems += (s, e) =>
            {
                ToolTips = e.SuperToolTipInfo;
                e.CustomToolStripItems.Add(new ToolStripButton("Host item"));
            };
            Frame.SetCustomContextMenus += (s, e) => e.CustomContextMenuOptions.Add(new CustomContextMenuOption(new MenuItem("Host menu"), GridSelectionState.CellSelection));
            if (answerTab)
            {
                Frame.NextControlInTabOrder += (s, e) => { e.ParentControl = Form; e.CurrentControl = Frame; e.Handled = true; };
            }
            bool opened = false;
            // InitializeDMC runs in Form.Load, which Show raises. Its result is kept so that a
            // failed open fails the test.
            Form.Load += (s, e) => opened = Frame.InitializeDMC();
            Form.Show();
            Pump();
            Assert.True(opened);
        }

        /// <summary>
        /// Runs five rounds of queued window messages so that posted work settles before
        /// assertions.
        /// </summary>
        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
            }
        }

        public T Find<T>(string name) where T : Control
        {
            // Single throws unless exactly one control of that name exists.
            return (T)Form.Controls.Find(name, true).Single();
        }

        public GridDataBoundGrid Grid { get { return Find<GridDataBoundGrid>("gridBrowser"); } }

        public ToolStrip Toolbar { get { return Find<ToolStrip>("tseCommands"); } }

        public string Title { get { return Find<Label>("lblTitle").Text; } }

        /// <summary>The values of a column in the rows shown, in grid order.</summary>
        public List<object> Column(string name)
        {
            GridDataBoundGrid grid = Grid;
            int col = GridUtility.GetColumnIndex(grid, name);
            // Data rows run from 1 to RowCount, because row 0 is the header.
            return Enumerable.Range(1, grid.Model.RowCount).Select(r => grid[r, col].CellValue).ToList();
        }

        /// <summary>The toolbar item of that text, in a drop-down too.</summary>
        public ToolStripItem Button(string text)
        {
            // Only one level of drop-downs is flattened. Single throws unless exactly one item has
            // that text.
            return Toolbar.Items.Cast<ToolStripItem>().SelectMany(i => i is ToolStripDropDownItem ? ((ToolStripDropDownItem)i).DropDownItems.Cast<ToolStripItem>() : new[] { i }).Single(i => i.Text == text);
        }

        public TestAction Action(string name)
        {
            // The last registration wins, so after a new initialization the newest instance is
            // returned. The cast throws for actions that are not TestAction.
            return (TestAction)Registered.Last(a => a.ActionDisplayProperties[0].ActionName == name).Action;
        }

        public void Select(int row)
        {
            GridUtility.SelectSingleRow(Grid, row);
            Pump();
        }

        /// <summary>
        /// ProcessDialogKey is protected, so it is reached through reflection.
        /// </summary>
        private static readonly System.Reflection.MethodInfo DialogKey = typeof(Control).GetMethod("ProcessDialogKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        /// <summary>Presses a key in the grid: the key reaches the grid as WinForms hands it a dialog key.</summary>
        public void Key(Keys key)
        {
            // The grid gets focus first so the key is handled as it would be for a user typing
            // into the grid.
            Grid.InnerGrid.Focus();
            DialogKey.Invoke(Grid.InnerGrid, new object[] { key });
            Pump();
        }

        public ContextMenu Menu(GridSelectionState state, string column)
        {
            // The grid's facilities agent is stored in the session under a key formatted with the
            // grid name.
            GridFacilitiesAgent agent = (GridFacilitiesAgent)Session.GetValue(string.Format(Sage.Windows.Forms.AOF.Constants.GridConfiguration, "gridBrowser"));
            return agent.BuildMenu(state, column);
        }

        public static string[] Texts(Menu menu)
        {
            // Separator items, whose text is "-", are left out.
            return menu.MenuItems.Cast<MenuItem>().Where(i => i.Text != "-").Select(i => i.Text).ToArray();
        }

        public void Dispose()
        {
            Form.Dispose();
            // An IOException while deleting the folder is ignored.
            try { Directory.Delete(Store, true); } catch (IOException) { }
        }
    }

    // The host's plug-ins named by the test store.
    public class Fields : IMetaDataLoader
    {
        public IDataField GetMetaDataField(string tableDotColumn)
        {
            // Only Customer.Balance and Customer.Name get a field, with width 30. Every other
            // column gets null.
            return tableDotColumn == "Customer.Balance" || tableDotColumn == "Customer.Name" ? new Field() : null;
        }

        private class Field : IDataField
        {
            public int DefaultWidth { get { return 30; } }
        }
    }

    public class Formatter : IStringFormatter
    {
        public string GetTokenValue(string token)
        {
            // Only the token Thing has a value, "customer". Any other token gives null.
            return token == "Thing" ? "customer" : null;
        }

        public string FormatValue(IDataField field, object value)
        {
            // Decimals get two places in the invariant culture plus " EUR", so 20 becomes "20.00
            // EUR". Other values go through Convert.ToString.
            return value is decimal ? ((decimal)value).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " EUR" : Convert.ToString(value);
        }
    }

    public class RegionText : BaseDisplayTextProvider
    {
        protected override string OnDisplayText()
        {
            return "Area of " + ColumnMappingName;
        }
    }

    public class Unavailable : IFieldAvailable
    {
        /// <summary>
        /// The setters discard their values, and Available is always false whatever field it is
        /// given.
        /// </summary>
        public string FieldName { set { } }

        public string TableName { set { } }

        public bool Available()
        {
            return false;
        }
    }

    public class Sum : GridCalculationBase
    {
        public override object Calculate(IList<object> values)
        {
            // Each value goes through Convert.ToDecimal, so the total is a decimal. An empty list
            // gives 0.
            return values.Sum(v => Convert.ToDecimal(v));
        }
    }

    /// <summary>A host action that counts its performs and lets a test raise its events.</summary>
    public class TestAction : ActionsBase, IActionEvents, IActionDataEvents
    {
        /// <summary>
        /// Static and shared by every instance and test, so tests clear it before counting
        /// performs.
        /// </summary>
        public static readonly List<TestAction> Performed = new List<TestAction>();
        public ActionEventArgs LastInformation;

        public event EventHandler UpdateData;
        public event EventHandler<ActionEventArgs> InformationRequiredForAction;
        public event EventHandler<ActionEventArgs> InformationRequiredtoCheckActionAvailability;
        public event EventHandler<ReferenceCountChangeEventArgs> ReferenceCountChanged;
        public event EventHandler<RowSelectionChangeEventArgs> RowSelectionChanged;
        public event EventHandler<QueryRowPositionEventArgs> QueryRowPosition;
        public event EventHandler RefreshData;

        /// <summary>
        /// Asks the frame for the current selection and is available only when at least one row is
        /// selected. With no handler attached it returns false.
        /// </summary>
        protected override bool IsAvailable()
        {
            ActionEventArgs e = new ActionEventArgs();
            InformationRequiredtoCheckActionAvailability?.Invoke(this, e);
            return e.SelectedRows != null && e.SelectedRows.Count > 0;
        }

        protected override void OnPerform()
        {
            // Each perform starts with new args, so LastInformation only ever holds what the
            // latest perform was told.
            LastInformation = new ActionEventArgs();
            InformationRequiredForAction?.Invoke(this, LastInformation);
            Performed.Add(this);
        }

        /// <summary>
        /// Raises RowSelectionChanged for the frame to move the selection, and returns the same
        /// args so the test can read what the frame wrote back.
        /// </summary>
        public RowSelectionChangeEventArgs Move(DataRow row, Sage.Windows.Forms.SyncfusionExtensions.NavigationDirection direction)
        {
            RowSelectionChangeEventArgs e = new RowSelectionChangeEventArgs();
            e.CurrentRow = row;
            e.RowNavigationDirection = direction;
            RowSelectionChanged?.Invoke(this, e);
            return e;
        }

        /// <summary>
        /// Without a handler, whatever default PositionInformation the new args hold is returned.
        /// </summary>
        public DataRowPosition Position(DataRow row)
        {
            QueryRowPositionEventArgs e = new QueryRowPositionEventArgs();
            e.DataRowofInterest = row;
            QueryRowPosition?.Invoke(this, e);
            return e.PositionInformation;
        }

        public void Save()
        {
            // UpdateData is answered by the frame, which the tests expect to write changes to the
            // store.
            UpdateData?.Invoke(this, EventArgs.Empty);
        }

        public void Refresh()
        {
            RefreshData?.Invoke(this, EventArgs.Empty);
        }
    }
}
