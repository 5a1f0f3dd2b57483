/*
 * Runs the application from the system tray instead of a main window: builds the tray icon and its
 * menu, creates the FSUIPC, web socket and variable services, and publishes them through static
 * fields so other classes, such as ClientListener, can reach them. Every service's StatusChanged
 * goes to one handler that recomputes the tray icon and refreshes the main form if it is showing.
 * Services start according to the auto-start settings, and Exit stops them all and ends the
 * message loop that Program started.
 */
using FSUIPCWebSocketServer.GUI;
using System;
using System.Windows.Forms;

namespace FSUIPCWebSocketServer
{
    class ServerContext : ApplicationContext
    {
        public static string ApplicationName = "FSUIPC WebSockets Server";
        /// <summary>
        /// These static service fields are null until the ServerContext constructor has run.
        /// </summary>
        public static FSUIPCServices fsuipcServices;
        public static WebServices webServices;
        /// <summary>
        /// Assigned only at the end of the constructor, after services have started and the form
        /// may already be open.
        /// </summary>
        public static ServerContext instance;
        public static VariableServices variableServices;

        private NotifyIcon trayIcon;
        private frmMain mainForm;
        private Properties.Settings settings;


        public ServerContext()
        {
            settings = FSUIPCWebSocketServer.Properties.Settings.Default;

            //initialize the systray icon thingy
            trayIcon = new NotifyIcon()
            {
                Icon = Properties.Resources.VirtualMachineError,
                ContextMenu = new ContextMenu(new MenuItem[] {
                    new MenuItem("Show Form", new EventHandler((s,e) => {
                        openForm();
                    })),
                    new MenuItem("-", new EventHandler((s,e) => {
                        //nothing to do
                    })),
                    new MenuItem("Shutdown and Exit", new EventHandler((s,e) => {
                        Exit();
                     }))
                }),
                Visible = true
            };

            fsuipcServices = new FSUIPCServices();
            webServices = new WebServices();
            variableServices = new VariableServices();

            // Subscribed before any Start call, so the StatusChanged each service raises while
            // starting already updates the tray icon.
            fsuipcServices.StatusChanged += services_StatusChanged;

            webServices.StatusChanged += services_StatusChanged;

            variableServices.StatusChanged += services_StatusChanged;

            try
            {
                //see if we should auto-start the flightsim services (FSUIPC actually)
                if (settings.AutoStartFlightSimService == true)
                {
                    fsuipcServices.Start();
                }

                //see if we should auto-start the WebSocket services
                if (settings.AutoStartWebService == true)
                {
                    webServices.Start();
                }

                //see if we should auto-start the MSFS WASM services
                if (settings.AutostartVariableService == true)
                {
                    variableServices.Start();
                }
            }
            catch
            {
                //no errors here, those should be thrown at a higher level
                //doing this shouldn't be needed
            }

            // The form opens after the auto-starts, so it first shows the services' post-start
            // state.
            if (settings.ShowFormOnStartup == true)
            {
                openForm();
            }
            trayIcon.DoubleClick += TrayIcon_DoubleClick;

            instance = this;

            FSUIPCWebSocketServer.GUI.versionChecker.checkComplete += versionChecker_checkComplete;
            FSUIPCWebSocketServer.GUI.versionChecker.start();
        }

        private void versionChecker_checkComplete(object sender, EventArgs e)
        {

            //check to see if the main form is open, if so, have it reconfigure
            //based on the new version info.
            if(mainForm != null)
            {
                mainForm.configureForm();
            }
        }

        private void TrayIcon_DoubleClick(object sender, System.EventArgs e)
        {
            openForm();
        }

        protected override void Dispose(bool disposing)
        {
            trayIcon.Visible = false;
            trayIcon.Icon.Dispose();
            trayIcon.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Green only when the web service is running and both the variable and FSUIPC services are
        /// running and connected; e.g. FSUIPC running but still waiting on its reconnect timer
        /// gives the error icon.
        /// </summary>
        private void services_StatusChanged(object sender, EventArgs e)
        {
            bool allOK = true;
            
            //check the web services status
            if (webServices.ServiceRunning == false)
            {
                allOK = false;
            }

            //check the WASM service status
            if(variableServices.ServiceRunning == false)
            {
                allOK = false;
            }
            else if(variableServices.IsConnected == false)
            {
                allOK = false;
            }

            //check the fsuipc service status
            if (fsuipcServices.ServiceRunning == false)
            {
                allOK = false;
            }
            else if(fsuipcServices.IsConnected == false)
            {
                allOK = false;
            }



            //update the tray icon
            trayIcon.Icon = allOK == true ? Properties.Resources.VirtualMachineOK : Properties.Resources.VirtualMachineError;

            // Status events can come from timer threads, so form updates are marshalled to the UI
            // thread with Invoke; a hidden or closed form is skipped.
            if (mainForm != null && mainForm.Visible == true)
            {
                //update the form's status display, if it's open
                mainForm.Invoke((MethodInvoker)delegate 
                {
                    mainForm.SetFormIcon(trayIcon.Icon);
                });

                mainForm.Invoke((MethodInvoker)delegate 
                { 
                    mainForm.configureForm(); 
                });
            }

        }

        /// <summary>
        /// Reuses the existing form if there is one, restoring it from minimized and bringing it to
        /// the front.
        /// </summary>
        private void openForm()
        {
            if(mainForm == null)
            {
                mainForm = new frmMain();
                mainForm.FormClosed += MainForm_FormClosed;
            }
            mainForm.Show();
            mainForm.WindowState = FormWindowState.Normal;
            mainForm.Activate();
            mainForm.Invoke((MethodInvoker)delegate 
            { 
                mainForm.SetFormIcon(trayIcon.Icon);
            });

        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Cleared so the next openForm builds a new form instead of showing the disposed one.
            mainForm = null;
        }

        /// <summary>
        /// Closes the form, stops every service so connections and sockets shut down, hides the
        /// icon so it does not linger in the tray, then ExitThread ends the Application.Run loop.
        /// </summary>
        public void Exit()
        {
            if(mainForm != null)
            {
                mainForm.Close();
            }
            //clean up any connections or sockets
            fsuipcServices.Stop();
            webServices.Stop();
            variableServices.Stop();

            //and dispose of it
            trayIcon.Visible = false;

            ExitThread();
        }


    }
}
