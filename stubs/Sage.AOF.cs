// Stand-in for the host framework's application object framework (Sage.AOF): the session, working sets,
// the task session with its message boards, and the sortable view the grid binds to.
using System;
using System.Collections.Generic;
using System.Data;

namespace Sage.AOF
{
    public enum WorkingSetScope { Process, TaskSession, MessageMediator }

    public enum GridSelectionState { NoRow, RowSelected, CellSelection, ColumnCellSelection }

    public static class Constants
    {
        public const string Session = "Sage.AOF.Session";
        public const string RaiseSaveforSettingsCoordinator = "RaiseSaveforSettingsCoordinator";
    }

    /// <summary>The host's session: where its data store lies.</summary>
    public interface ISession
    {
        /// <summary>The folder of the XML store.</summary>
        string DataFolder { get; }
    }

    public class Session : ISession
    {
        public Session(string dataFolder)
        {
            DataFolder = dataFolder;
        }

        public string DataFolder { get; private set; }
    }

    /// <summary>Keyed values; the Process scope is one store for the whole process.</summary>
    public class WorkingSet
    {
        private static readonly Dictionary<string, object> _process = new Dictionary<string, object>();
        private readonly Dictionary<WorkingSetScope, Dictionary<string, object>> _scopes = new Dictionary<WorkingSetScope, Dictionary<string, object>>();

        public object GetValue(string key, WorkingSetScope scope)
        {
            object value;
            lock (_process)
            {
                return Store(scope).TryGetValue(key, out value) ? value : null;
            }
        }

        public void SetValue(string key, object value, WorkingSetScope scope)
        {
            lock (_process)
            {
                Store(scope)[key] = value;
            }
        }

        private Dictionary<string, object> Store(WorkingSetScope scope)
        {
            if (scope == WorkingSetScope.Process)
            {
                return _process;
            }
            Dictionary<string, object> store;
            if (!_scopes.TryGetValue(scope, out store))
            {
                store = new Dictionary<string, object>();
                _scopes[scope] = store;
            }
            return store;
        }
    }

    /// <summary>Passes messages to the agents that subscribed to their message type.</summary>
    public class MessageBoard
    {
        private readonly Dictionary<string, List<Action<object>>> _subscribers = new Dictionary<string, List<Action<object>>>();

        public void Subscribe(string messageTypeXml, Action<object> handler)
        {
            List<Action<object>> list;
            if (!_subscribers.TryGetValue(messageTypeXml, out list))
            {
                list = new List<Action<object>>();
                _subscribers[messageTypeXml] = list;
            }
            list.Add(handler);
        }

        public void Unsubscribe(string messageTypeXml, Action<object> handler)
        {
            List<Action<object>> list;
            if (_subscribers.TryGetValue(messageTypeXml, out list))
            {
                list.Remove(handler);
            }
        }

        public void SendMessage(string messageTypeXml, object message)
        {
            List<Action<object>> list;
            if (_subscribers.TryGetValue(messageTypeXml, out list))
            {
                foreach (Action<object> handler in list.ToArray())
                {
                    handler(message);
                }
            }
        }
    }

    /// <summary>The state of one task: keyed values and one message board per scope.</summary>
    public class TaskSession
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly Dictionary<WorkingSetScope, MessageBoard> _boards = new Dictionary<WorkingSetScope, MessageBoard>();

        public void SetValue(string key, object value)
        {
            _values[key] = value;
        }

        public object GetValue(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) ? value : null;
        }

        public MessageBoard MessageBoard(WorkingSetScope scope)
        {
            MessageBoard board;
            if (!_boards.TryGetValue(scope, out board))
            {
                board = new MessageBoard();
                _boards[scope] = board;
            }
            return board;
        }
    }

    /// <summary>Wraps the view of a query's result; the grid binds to it.</summary>
    public class SortableDataView
    {
        public SortableDataView(DataView view)
        {
            UnderlyingDataView = view;
        }

        public DataView UnderlyingDataView { get; private set; }
    }

    public class TaskSessionEventArgs : EventArgs
    {
        public TaskSessionEventArgs(TaskSession taskSession)
        {
            TaskSession = taskSession;
        }

        public TaskSession TaskSession { get; set; }
    }
}
