// The host's part: a form that hosts the data browser on the example's store.
using System;
using System.IO;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Windows.Forms.AOF;
using Sage.Windows.Forms.DataMaintenanceControl;

namespace Example
{
    public class HostForm : Form
    {
        private readonly DataMaintenanceControlFrame _browser = new DataMaintenanceControlFrame();
        private readonly TextBox _notes = new TextBox();
        private readonly FieldMetaDataLoader _loader = new FieldMetaDataLoader();
        private readonly HostStringFormatter _formatter = new HostStringFormatter();

        public HostForm(string dataFolder, string dmcName)
        {
            // Runs first in the constructor, before the controls are set up and well before Load
            // calls InitializeDMC.
            new WorkingSet().SetValue(Sage.AOF.Constants.Session, new Session(dataFolder), WorkingSetScope.Process);

            Text = "Data browser example";
            ClientSize = new System.Drawing.Size(900, 560);
            _notes.Dock = DockStyle.Bottom;
            _notes.Name = "txtNotes";
            _browser.Dock = DockStyle.Fill;
            _browser.Name = "dmcBrowser";
            _browser.DataMaintenanceName = dmcName;
            _browser.StringFormatter = _formatter;
            // Fill is added before the bottom-docked notes box. Docking handles the last-added
            // control first, so the notes box takes the bottom strip and the browser fills what is
            // left.
            Controls.Add(_browser);
            Controls.Add(_notes);

            // Each time the event is raised, it gets a new TaskSession, while the same loader and
            // formatter instances are shared.
            _browser.RequiredInformationToInitializeDMC += (s, e) =>
            {
                e.TaskSession = new TaskSession();
                e.MetaDataLoaderInstance = _loader;
                e.StringFormatter = _formatter;
            };
            _browser.RequestInformationForAgents += (s, e) => e.RowSelectionMode = RowSelectionModes.SelectManyRows;
            // The handler marks the request handled and reports this form and the browser as the
            // controls to use.
            _browser.NextControlInTabOrder += (s, e) =>
            {
                e.ParentControl = this;
                e.CurrentControl = _browser;
                e.Handled = true;
            };
            // Initialization waits for Load, so DataMaintenanceName, the formatter and every
            // handler above are already in place.
            Load += (s, e) => _browser.InitializeDMC();
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Data is read from a "Data" folder beside the executable. The first command-line
            // argument names the data maintenance, and "Customers" is used when there is none.
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            Application.Run(new HostForm(data, args.Length > 0 ? args[0] : "Customers"));
        }
    }
}
