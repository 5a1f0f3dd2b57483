/*
 * Builds the settings window in the constructor. The top table has one row for each of the three
 * services, one for the client count and a version line; below it sit a property grid for the
 * application's settings and a save button. Each service button goes through toggle, which calls
 * Stop or Start depending on whether the service is running and then refreshes the display.
 * configureForm reads the services from ServerContext again and rewrites the status labels and the
 * three service buttons. It runs once at construction, after each toggle and on every timer tick,
 * so the window follows changes that raise no event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FSUIPCWebSocketServer.GUI
{
    /// <summary>
    /// The settings form opened from the tray: the state of each service with a button to start or
    /// stop it, the connected clients, the version check and the settings.
    /// </summary>
    public class frmMain : Form
    {
        private Label lblWebStatus = new Label() { AutoSize = true };
        private Label lblFlightSimStatus = new Label() { AutoSize = true };
        private Label lblVariableStatus = new Label() { AutoSize = true };
        private Label lblClients = new Label() { AutoSize = true };
        private Label lblVersion = new Label() { AutoSize = true };
        private Button btnWeb = new Button() { AutoSize = true };
        private Button btnFlightSim = new Button() { AutoSize = true };
        private Button btnVariable = new Button() { AutoSize = true };
        private Button btnSave = new Button() { Text = "Save Settings", AutoSize = true, Dock = DockStyle.Right };
        private PropertyGrid settingsGrid = new PropertyGrid() { Dock = DockStyle.Fill, ToolbarVisible = false };
        /// <summary>
        /// The interval is in milliseconds, so the display refreshes about once a second while the
        /// form is open.
        /// </summary>
        private Timer refreshTimer = new Timer() { Interval = 1000 };

        public frmMain()
        {
            Text = ServerContext.ApplicationName;
            ClientSize = new Size(560, 520);

            // The columns are the caption (sized to its text), the status (taking the rest of the
            // width) and the button (sized to its text). Cells fill left to right, so each row
            // must add exactly three controls to keep the next row aligned.
            TableLayoutPanel status = new TableLayoutPanel() { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 3, Padding = new Padding(6) };
            status.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            status.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            status.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            addStatusRow(status, "WebSocket Server:", lblWebStatus, btnWeb);
            addStatusRow(status, "Flight Sim (FSUIPC):", lblFlightSimStatus, btnFlightSim);
            addStatusRow(status, "MSFS Variables:", lblVariableStatus, btnVariable);
            addStatusRow(status, "Clients connected:", lblClients, null);
            status.Controls.Add(lblVersion);
            status.SetColumnSpan(lblVersion, 3);

            Panel bottom = new Panel() { Dock = DockStyle.Bottom, Height = 34, Padding = new Padding(4) };
            bottom.Controls.Add(btnSave);
            bottom.Controls.Add(new Label() { Text = "Web settings apply when the WebSocket server restarts.", AutoSize = true, Dock = DockStyle.Left });

            // The grid edits the shared Settings.Default instance directly, and its values are
            // written out only when Save is clicked.
            settingsGrid.SelectedObject = Properties.Settings.Default;
            // The Fill grid is added before the Top and Bottom panels because WinForms lays out
            // docked controls from the last added to the first. That way the grid gets only the
            // space left between the two panels.
            Controls.Add(settingsGrid);
            Controls.Add(bottom);
            Controls.Add(status);

            // ServiceRunning is read at click time, and toggle calls the service's Stop or Start
            // to match.
            btnWeb.Click += (s, e) => toggle(ServerContext.webServices.ServiceRunning, ServerContext.webServices.Stop, ServerContext.webServices.Start);
            btnFlightSim.Click += (s, e) => toggle(ServerContext.fsuipcServices.ServiceRunning, ServerContext.fsuipcServices.Stop, ServerContext.fsuipcServices.Start);
            btnVariable.Click += (s, e) => toggle(ServerContext.variableServices.ServiceRunning, ServerContext.variableServices.Stop, ServerContext.variableServices.Start);
            btnSave.Click += (s, e) => Properties.Settings.Default.Save();

            // the number of clients changes without a status event
            refreshTimer.Tick += (s, e) => configureForm();
            refreshTimer.Start();
            // Disposing the timer stops its ticks, so configureForm is not called after the form
            // has closed.
            FormClosed += (s, e) => refreshTimer.Dispose();

            configureForm();
        }

        private static void addStatusRow(TableLayoutPanel table, string caption, Label status, Button button)
        {
            table.Controls.Add(new Label() { Text = caption, AutoSize = true });
            table.Controls.Add(status);
            // With no button, an empty label fills the third cell so the following control starts
            // a new row.
            if (button != null) table.Controls.Add(button);
            else table.Controls.Add(new Label());
        }

        private void toggle(bool running, Action stop, Action start)
        {
            if (running) stop();
            else start();
            // This refreshes at once instead of leaving the old text for up to a second until the
            // next tick.
            configureForm();
        }

        public void SetFormIcon(Icon icon)
        {
            Icon = icon;
        }

        /// <summary>
        /// Shows the current state of the services, the clients and the version check.
        /// </summary>
        public void configureForm()
        {
            WebServices web = ServerContext.webServices;
            // A stopped server shows "Stopped: " followed by the stored exception's message, or
            // just "Stopped" when there is none.
            lblWebStatus.Text = web.ServiceRunning ? "Running at " + Utils.GetWebSocketURL("ws")
                : "Stopped" + (web.Exception != null ? ": " + web.Exception.Message : "");
            btnWeb.Text = web.ServiceRunning ? "Stop" : "Start";

            FSUIPCServices fsuipc = ServerContext.fsuipcServices;
            // There are three states: stopped, running and connected, or running while still
            // waiting for a connection.
            lblFlightSimStatus.Text = !fsuipc.ServiceRunning ? "Stopped" : fsuipc.IsConnected ? "Connected" : "Waiting for the flight sim";
            btnFlightSim.Text = fsuipc.ServiceRunning ? "Stop" : "Start";

            VariableServices variables = ServerContext.variableServices;
            // When the service is stopped, the newest entry of Log follows "Stopped: ". An empty
            // log gives plain "Stopped".
            lblVariableStatus.Text = variables.ServiceRunning ? (variables.IsConnected ? "Connected" : "Waiting for the flight sim")
                : "Stopped" + (variables.Log.Count > 0 ? ": " + variables.Log[variables.Log.Count - 1] : "");
            btnVariable.Text = variables.ServiceRunning ? "Stop" : "Start";

            lblClients.Text = web.clientsConnected.ToString();

            // When versionChecker.error is set, errorMessage replaces the new-version message.
            lblVersion.Text = "Version " + versionChecker.CurrentVersion + ". "
                + (versionChecker.error ? versionChecker.errorMessage : versionChecker.newVersionMessage);
        }
    }
}
