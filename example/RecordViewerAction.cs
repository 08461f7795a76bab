// The host's action: a record viewer that shows the selected row, walks the grid with previous/next,
// and saves a changed phone number through UpdateData.
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Sage.Windows.Forms.EntityActions;
using Sage.Windows.Forms.SyncfusionExtensions;

namespace Example
{
    /// <summary>
    /// Each of this class's operations only raises one of its events and reads back what a handler
    /// put into the event arguments. RecordViewerForm drives Move, Position and Save.
    /// </summary>
    public class RecordViewerAction : ActionsBase, IActionEvents, IActionDataEvents
    {
        public event EventHandler UpdateData;
        public event EventHandler<ActionEventArgs> InformationRequiredForAction;
        public event EventHandler<ActionEventArgs> InformationRequiredtoCheckActionAvailability;
        public event EventHandler<ReferenceCountChangeEventArgs> ReferenceCountChanged;
        public event EventHandler<RowSelectionChangeEventArgs> RowSelectionChanged;
        public event EventHandler<QueryRowPositionEventArgs> QueryRowPosition;
        public event EventHandler RefreshData;

        /// <summary>
        /// New arguments are created on every check, so the action is available only if a handler
        /// filled SelectedRows with at least one row; with no subscriber it is never available.
        /// </summary>
        protected override bool IsAvailable()
        {
            ActionEventArgs e = new ActionEventArgs();
            if (InformationRequiredtoCheckActionAvailability != null)
            {
                InformationRequiredtoCheckActionAvailability(this, e);
            }
            return e.SelectedRows != null && e.SelectedRows.Count > 0;
        }

        /// <summary>
        /// Only the first selected row is opened. Nothing is shown when no rows come back.
        /// </summary>
        protected override void OnPerform()
        {
            ActionEventArgs e = new ActionEventArgs();
            if (InformationRequiredForAction != null)
            {
                InformationRequiredForAction(this, e);
            }
            if (e.SelectedRows != null && e.SelectedRows.Count > 0)
            {
                // The using block disposes the form, because a form shown with ShowDialog is not
                // disposed when it closes.
                using (RecordViewerForm form = new RecordViewerForm(this, e.SelectedRows[0]))
                {
                    form.ShowDialog();
                }
                // RefreshData is raised after every dialog, whether or not anything was saved.
                if (RefreshData != null)
                {
                    RefreshData(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// A handler may replace CurrentRow or set Cancel. When it cancels or returns no row, the
        /// original row comes back, so the viewer stays on its record; with no subscriber the same
        /// row is always returned.
        /// </summary>
        internal DataRow Move(DataRow row, NavigationDirection direction)
        {
            RowSelectionChangeEventArgs e = new RowSelectionChangeEventArgs();
            e.CurrentRow = row;
            e.RowNavigationDirection = direction;
            if (RowSelectionChanged != null)
            {
                RowSelectionChanged(this, e);
            }
            return e.Cancel || e.CurrentRow == null ? row : e.CurrentRow;
        }

        internal DataRowPosition Position(DataRow row)
        {
            QueryRowPositionEventArgs e = new QueryRowPositionEventArgs();
            e.DataRowofInterest = row;
            if (QueryRowPosition != null)
            {
                QueryRowPosition(this, e);
            }
            // The result is whatever the QueryRowPosition handler wrote for this row.
            return e.PositionInformation;
        }

        /// <summary>
        /// The form has already written the new value into the row, so this only asks the host to
        /// persist it.
        /// </summary>
        internal void Save()
        {
            if (UpdateData != null)
            {
                UpdateData(this, EventArgs.Empty);
            }
        }
    }

    internal class RecordViewerForm : Form
    {
        private readonly RecordViewerAction _action;
        private readonly Label _fields = new Label();
        private readonly Label _position = new Label();
        private readonly TextBox _phone = new TextBox();
        private readonly Button _previous = new Button();
        private readonly Button _next = new Button();
        private readonly Button _save = new Button();
        private readonly Button _close = new Button();
        /// <summary>
        /// This is the record now shown. Show replaces it on each move, and Save writes into it.
        /// </summary>
        private DataRow _row;

        public RecordViewerForm(RecordViewerAction action, DataRow row)
        {
            _action = action;
            Text = "Record viewer";
            ClientSize = new Size(420, 260);
            StartPosition = FormStartPosition.CenterParent;
            _fields.SetBounds(12, 12, 396, 150);
            // Mnemonics are off so that an '&' in a field value is shown literally instead of
            // underlining the next character.
            _fields.UseMnemonic = false;
            _phone.SetBounds(12, 170, 200, 22);
            _phone.Name = "txtPhone";
            _save.SetBounds(220, 169, 80, 24);
            _save.Text = "Save";
            _previous.SetBounds(12, 220, 90, 26);
            _previous.Text = "< Previous";
            _next.SetBounds(108, 220, 90, 26);
            _next.Text = "Next >";
            _position.SetBounds(210, 225, 110, 20);
            _close.SetBounds(328, 220, 80, 26);
            _close.Text = "Close";
            // Both the Close button and Escape end the dialog with DialogResult.Cancel.
            _close.DialogResult = DialogResult.Cancel;
            CancelButton = _close;
            _previous.Click += (s, e) => Show(_action.Move(_row, NavigationDirection.Previous));
            _next.Click += (s, e) => Show(_action.Move(_row, NavigationDirection.Next));
            _save.Click += (s, e) => Save();
            // The Phone column check is made once, against the first row's table. Show reads
            // _phone.Enabled to decide whether to read row["Phone"], so this line must come before
            // the first Show call.
            _phone.Enabled = _save.Enabled = row.Table.Columns.Contains("Phone");
            Controls.AddRange(new Control[] { _fields, _phone, _save, _previous, _next, _position, _close });
            Show(row);
        }

        /// <summary>
        /// Every column becomes a "Name: value" line, and a DBNull value shows as empty text, so a
        /// missing phone number reads "Phone: ".
        /// </summary>
        private void Show(DataRow row)
        {
            _row = row;
            string text = string.Empty;
            foreach (DataColumn column in row.Table.Columns)
            {
                text += column.ColumnName + ": " + row[column] + Environment.NewLine;
            }
            _fields.Text = text;
            if (_phone.Enabled)
            {
                _phone.Text = Convert.ToString(row["Phone"]);
            }
            DataRowPosition position = _action.Position(row);
            _position.Text = position.ToString();
            // Previous is on only at MiddleRow or LastRow, and Next only at MiddleRow or FirstRow.
            // At FirstRow, for example, Previous is off and Next is on, and any other position
            // value turns both off.
            _previous.Enabled = position == DataRowPosition.MiddleRow || position == DataRowPosition.LastRow;
            _next.Enabled = position == DataRowPosition.MiddleRow || position == DataRowPosition.FirstRow;
        }

        private void Save()
        {
            // The text is stored in the row before UpdateData is raised, so the row keeps the new
            // value even when no handler saves it.
            _row["Phone"] = _phone.Text;
            _action.Save();
        }
    }
}
