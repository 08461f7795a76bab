// Stand-in for the host framework's entity actions library (Sage.Windows.Forms.EntityActions): the action
// contract and base class, the stored actions with their toolbar and context-menu display properties (read
// through the entity service), and the events and event data between actions and their host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Sage.Activation;
using Sage.AOF;
using Sage.Business.AOF;
using Sage.Configuration;
using Sage.Windows.Forms.SyncfusionExtensions;

namespace Sage.Windows.Forms.EntityActions
{
    public interface IAction
    {
        bool Available();
        void Perform();
    }

    public abstract class ActionsBase : IAction
    {
        public bool Available()
        {
            return IsAvailable();
        }

        public void Perform()
        {
            OnPerform();
        }

        protected abstract bool IsAvailable();

        protected abstract void OnPerform();
    }

    public enum DisplayMethodType { ActionToolbar, ContextMenu }

    public enum DataRowPosition { Unknown, OnlyRow, FirstRow, MiddleRow, LastRow }

    /// <summary>How an action shows on the toolbar or in the context menu.</summary>
    public class ActionDisplayProperty
    {
        public DisplayMethodType DisplayMethodType { get; set; }
        public int DisplayOrder { get; set; }
        public string ActionName { get; set; }
        public string DisplayText { get; set; }
        public string ParentGroup { get; set; }
        public string ToolTipHeader { get; set; }
        public string ToolTipBody { get; set; }
        public string ToolTipFooter { get; set; }
        public bool ShowText { get; set; }
        public bool ShowIcon { get; set; }
        public bool ShowToolTip { get; set; }
        public bool AddSeparator { get; set; }
        public Image ActionImage { get; set; }
        public Keys ShortcutKey { get; set; }
    }

    /// <summary>An action of an entity action reference, with its display properties.</summary>
    public class EntityAction
    {
        private List<ActionDisplayProperty> _displayProperties = new List<ActionDisplayProperty>();
        private Collection<string> _columns = new Collection<string>();

        public IAction Action { get; set; }
        public long EAREntityActionId { get; set; }
        public bool DefaultAction { get; set; }
        public bool SelectionRequired { get; set; }
        public bool MultipleSelection { get; set; }

        public List<ActionDisplayProperty> ActionDisplayProperties
        {
            get { return _displayProperties; }
            set { _displayProperties = value; }
        }

        /// <summary>The columns whose cells offer the action in the context menu; empty: every cell and row.</summary>
        public Collection<string> EntityActionColumns
        {
            get { return _columns; }
            set { _columns = value; }
        }
    }

    public static class EntityActionMetadataReader
    {
        /// <summary>Reads the reference's actions and their display properties and creates each action.</summary>
        public static List<EntityAction> GetEntityActions(IEntityService es, long entityActionReferenceId, string connectionType)
        {
            List<EntityAction> actions = new List<EntityAction>();
            DataTable actionTable = es.GetEntity("EntityAction", "SelectByEntityActionReferenceId",
                new Hashtable { { "@EntityActionReferenceId", entityActionReferenceId } },
                new WorkingSet(), false, false, false, false, connectionType).Tables[0];
            foreach (DataRow row in actionTable.Rows)
            {
                EntityAction ea = new EntityAction();
                ea.EAREntityActionId = (long)row["EAREntityActionId"];
                ea.DefaultAction = Flag(row, "DefaultAction");
                ea.SelectionRequired = Flag(row, "SelectionRequired");
                ea.MultipleSelection = Flag(row, "MultipleSelection");
                string columns = Text(row, "EntityActionColumns");
                if (columns != null)
                {
                    foreach (string column in columns.Split(','))
                    {
                        if (column.Trim().Length > 0)
                        {
                            ea.EntityActionColumns.Add(column.Trim());
                        }
                    }
                }

                string assembly = Text(row, "ActionAssembly");
                string type = Text(row, "ActionType");
                object component = TypeFactory.CreateDotNetComponent(assembly, type, PathRegistrar.ResolveUrl(Text(row, "ActionLocation")));
                ea.Action = component as IAction;
                if (ea.Action == null)
                {
                    throw new InvalidOperationException(string.Format("The action type '{0}' of '{1}' (EAREntityActionId {2}) does not implement IAction.", type, assembly, ea.EAREntityActionId));
                }

                DataTable displayTable = es.GetEntity("ActionDisplayProperty", "SelectByEAREntityActionId",
                    new Hashtable { { "@EAREntityActionId", ea.EAREntityActionId } },
                    new WorkingSet(), false, false, false, false, connectionType).Tables[0];
                foreach (DataRow display in displayTable.Rows)
                {
                    ActionDisplayProperty adp = new ActionDisplayProperty();
                    adp.DisplayMethodType = (DisplayMethodType)Enum.Parse(typeof(DisplayMethodType), (string)display["DisplayMethodType"], true);
                    adp.DisplayOrder = display.IsNull("DisplayOrder") ? 0 : Convert.ToInt32(display["DisplayOrder"], CultureInfo.InvariantCulture);
                    adp.ActionName = Text(display, "ActionName");
                    adp.DisplayText = Text(display, "DisplayText");
                    adp.ParentGroup = Text(display, "ParentGroup");
                    adp.ToolTipHeader = Text(display, "ToolTipHeader");
                    adp.ToolTipBody = Text(display, "ToolTipBody");
                    adp.ToolTipFooter = Text(display, "ToolTipFooter");
                    adp.ShowText = Flag(display, "ShowText");
                    adp.ShowIcon = Flag(display, "ShowIcon");
                    adp.ShowToolTip = Flag(display, "ShowToolTip");
                    adp.AddSeparator = Flag(display, "AddSeparator");
                    string shortcut = Text(display, "ShortcutKey");
                    adp.ShortcutKey = string.IsNullOrEmpty(shortcut) ? Keys.None : (Keys)Enum.Parse(typeof(Keys), shortcut, true);
                    ea.ActionDisplayProperties.Add(adp);
                }
                actions.Add(ea);
            }
            return actions;
        }

        /// <summary>The actions that have a display property of the type, keyed by that property's display order.</summary>
        public static SortedDictionary<int, EntityAction> GetSortedEntityActionsPerType(DisplayMethodType type, List<EntityAction> actions)
        {
            SortedDictionary<int, EntityAction> sorted = new SortedDictionary<int, EntityAction>();
            if (actions == null)
            {
                return sorted;
            }
            foreach (EntityAction ea in actions)
            {
                ActionDisplayProperty adp = ea.ActionDisplayProperties.Find(p => p.DisplayMethodType == type);
                if (adp == null)
                {
                    continue;
                }
                if (sorted.ContainsKey(adp.DisplayOrder))
                {
                    throw new InvalidOperationException(string.Format("The actions {0} and {1} both have display order {2} for {3}.",
                        sorted[adp.DisplayOrder].EAREntityActionId, ea.EAREntityActionId, adp.DisplayOrder, type));
                }
                sorted.Add(adp.DisplayOrder, ea);
            }
            return sorted;
        }

        private static string Text(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && !row.IsNull(column) ? (string)row[column] : null;
        }

        private static bool Flag(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && !row.IsNull(column) && (bool)row[column];
        }
    }

    /// <summary>Events an action raises to get information from its host and to have its data saved.</summary>
    public interface IActionEvents
    {
        event EventHandler UpdateData;
        event EventHandler<ActionEventArgs> InformationRequiredForAction;
        event EventHandler<ActionEventArgs> InformationRequiredtoCheckActionAvailability;
        event EventHandler<ReferenceCountChangeEventArgs> ReferenceCountChanged;
    }

    /// <summary>Events an action raises to move through and refresh the host's rows.</summary>
    public interface IActionDataEvents
    {
        event EventHandler<RowSelectionChangeEventArgs> RowSelectionChanged;
        event EventHandler<QueryRowPositionEventArgs> QueryRowPosition;
        event EventHandler RefreshData;
    }

    public interface INotifyDrillDownAction
    {
        event EventHandler DrillDownActionInvoked;
    }

    /// <summary>What the host tells an action: its rows, the selection and the task session.</summary>
    public class ActionEventArgs : EventArgs
    {
        public DataView DataView { get; set; }
        public Collection<DataRow> SelectedRows { get; set; }
        public Collection<string> SelectedColumns { get; set; }
        public TaskSession TaskSession { get; set; }
    }

    /// <summary>Asks the host to move the selection from CurrentRow in a direction; the host sets the row it moved to.</summary>
    public class RowSelectionChangeEventArgs : CancelEventArgs
    {
        public DataRow CurrentRow { get; set; }
        public NavigationDirection RowNavigationDirection { get; set; }
    }

    /// <summary>Asks the host where a row lies among the shown rows.</summary>
    public class QueryRowPositionEventArgs : EventArgs
    {
        public DataRow DataRowofInterest { get; set; }
        public DataRowPosition PositionInformation { get; set; }
    }

    public class ReferenceCountChangeEventArgs : EventArgs
    {
    }
}
