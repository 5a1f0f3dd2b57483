/*
 * Checks once in the background whether a newer server release is published and records the
 * outcome in static fields for the GUI. start runs the download on a BackgroundWorker; the
 * completion handler then parses the second line of the text, compares it with this assembly's
 * major.minor.build, sets either the new-version fields or the error fields, and raises
 * checkComplete. Callers read the fields after that event, and until then the fields keep their
 * earlier values.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Net;
using System.IO;

namespace FSUIPCWebSocketServer.GUI {
    static class versionChecker {
        public static bool newVersionAvailable=false;
        public static string newVersionMessage="";
        public static bool error = false;
        public static string errorMessage = "";
        public static string CurrentVersion { 
            get {
                var version = Assembly.GetExecutingAssembly().GetName().Version;
                return "V" + version.Major + "." + version.Minor + "." + version.Build;
            }
        }

        public static event EventHandler checkComplete;

        public static void start() {
            
            BackgroundWorker bw = new BackgroundWorker();
            // Runs on a worker thread; an exception thrown here reaches the completed handler as
            // e.Error instead of reaching the caller of start.
            bw.DoWork += (object sender, DoWorkEventArgs args) => {
                // our versions file downloads to a string
                var request = (HttpWebRequest)WebRequest.Create("http://fsuipcwebsockets.example/download/versions.txt");
                var response = (HttpWebResponse)request.GetResponse();
                Stream receiveStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(receiveStream);
                string versionInfo= readStream.ReadToEnd();
                readStream.Close();
                receiveStream.Close();
                response.Close();
                args.Result = versionInfo;
            };

            bw.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) => {
                // take the result and look for the latest server version
                if (e.Error==null) {
                    string result = e.Result.ToString();
                    if (result.StartsWith("~FSUIPCWebSockets~")) {
                        var version = Assembly.GetExecutingAssembly().GetName().Version;
                        // compare with the major.minor.build version of the assembly
                        string webVersion = result.Split('\n')[1].Trim().Split(':')[1];
                        string[] webVersionParts = webVersion.Split('.');
                        int major = int.Parse(webVersionParts[0]);
                        int minor = int.Parse(webVersionParts[1]);
                        int build = int.Parse(webVersionParts[2]);
                        bool needUpdate = false;
                        // Compares part by part, major first: web 2.1.0 against local 2.0.5 needs
                        // an update, web 2.0.5 against local 2.1.0 does not, and equal versions
                        // report the latest.
                        if (major >= version.Major) {
                            if (major > version.Major) needUpdate = true;
                            else if (minor >= version.Minor) {
                                if (minor > version.Minor) needUpdate = true;
                                else if (build > version.Build) needUpdate = true;
                            }
                        }
                        if (needUpdate) {
                            newVersionMessage = "A newer version of this FSUIPC WebSocket Server program is available (V" + webVersion + ")";
                            newVersionAvailable = true;
                        } else {
                            newVersionMessage = "This is the latest version of the FSUIPC WebSocket Server";
                            newVersionAvailable = false;
                        }
                    } else {
                        errorMessage = "Error: Could not check for latest version of the FSUIPC WebSocket Server";
                        error = true;
                    }
                } else {
                    errorMessage = "Error: Could not check for latest version of the FSUIPC WebSocket Server: " + e.Error.Message;
                    error = true;
                }
                // Raised with a null sender after both success and failure, so listeners must
                // check error before newVersionAvailable.
                if (checkComplete!=null) checkComplete(null, new EventArgs());
            };

            bw.RunWorkerAsync();
        }
    }
}
