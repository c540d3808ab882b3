/*
 * Main sign-in window of the remote workspace client. A click on the submit button sends the typed
 * credentials to CWAPI and branches on the returned flags. It shows lock, expiry or password
 * errors, falls back to a cached connection when the service side reports error 404 or 569, or
 * builds the list of available services, updates saved logins and may wake offline services.
 * Connected then lays out one button per service and may launch straight away. Connect and
 * LaunchRemoteApp inject credentials and start mstsc, recording each process and credential in
 * CurrentConnection and ActiveConnections. RunInBackground polls those processes, removes
 * credentials unless stored credentials are allowed, and then ends the process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using static Cloud_Workspace_Setup.SharedLibrary;

namespace Cloud_Workspace_Client
{
    /// <summary>
    /// Application Main Window
    /// </summary>
    public partial class Client : Form
    {
        /// <summary>
        /// User data loaded at startup: saved logins, preferences and discovered hosts. It is
        /// changed in place by the handlers and written back by SaveDataFile.
        /// </summary>
        private UserData Data;
        /// <summary>
        /// The one session for the username being typed. Its ServicesEstablished flag decides
        /// whether the submit button signs in or launches the desktop.
        /// </summary>
        private Connection CurrentConnection;
        /// <summary>
        /// Connections that have launched at least one mstsc process. RunInBackground polls their
        /// processes and removes their credentials.
        /// </summary>
        private List<Connection> ActiveConnections;
        /// <summary>
        /// Built from the registry's UseBetaAPI flag here and built again on every sign-in attempt.
        /// </summary>
        private CWAPI APIClient;
        private Diagnostics ActiveDiagnostic;
        /// <summary>
        /// Writes the desktop RDP file when Connected finds the CloudWorkspace service.
        /// </summary>
        private RDPFile RDP;
        private Library.ColorPalette Colors;

        public Client()
        {
            Data = ApplicationDataFile.Load();
            CurrentConnection = new Connection();
            ActiveConnections = new List<Connection>();
            RDP = new RDPFile();
            Colors = new Library.ColorPalette();
            APIClient = new CWAPI(Library.RegistryData.UseBetaAPI);

            // The fields are set before the designer code runs, so any handler it raises, such as
            // the username TextChanged handler, finds Data and CurrentConnection non-null.
            InitializeComponent();
            PaintForm();
        }

        #region EventHandlers
        // Connect button
        private async void btnSubmit_Click(object sender, EventArgs e)
        {
            // Reset the form
            panelUsernameFrameOuter.BackColor = Color.FromName("Highlight");
            // Both outer frames go back to the highlight colour, so a red outline from an earlier
            // failed attempt does not linger into this one.
            panelPasswordFrameOuter.BackColor = Color.FromName("Highlight");
            btnSSPR.Visible = false;
            lblErrorConnection.Text = "";
            Refresh();

            // Without an established session the button signs in. With one, it launches the
            // desktop only when Connected has set its Tag to "Connect"; otherwise the click does
            // nothing.
            if (!CurrentConnection.ServicesEstablished)
            {   // User needs a session

                // Fresh details keep flags from a previous attempt, such as a lock or an error
                // number, out of this attempt's checks.
                CurrentConnection.Details = new CWAPI.UserConnectionDetails();

                #region Field Validation
                // Handle user switching to dev or beta 
                if (txtUsername.Text.ToLower().Equals("beta@cj") && txtPassword.Text.Equals("BlueSkies!"))
                {
                    // A fixed username and password pair records the beta choice in the registry
                    // and disables the button; no sign-in request is sent.
                    Library.RegistryData.MakeBeta();

                    lblErrorConnection.Text = "Please relaunch the client to switch to beta.";
                    btnConnect.Enabled = false;
                    Refresh();

                    return;
                }

                // The same kind of fixed pair selects the dev endpoint in the registry and stops
                // here.
                if (txtUsername.Text.ToLower().Equals("dev@cj") && txtPassword.Text.Equals("BlueSkies!"))
                {
                    Library.RegistryData.MakeDev();

                    lblErrorConnection.Text = "Please relaunch the client to switch to dev.";
                    btnConnect.Enabled = false;
                    Refresh();

                    return;
                }

                // An empty password only turns the password frame red; no message text is set.
                if (txtPassword.Text == "" || txtPassword.Text == null)
                {
                    panelPasswordFrameOuter.BackColor = Library.ColorPalette.CJ.Extended.DaylightRed;
                    Refresh();

                    return;
                }
                // The only username check is for an '@': "user" is rejected, while "a@b" passes on
                // to the API.
                if (!txtUsername.Text.Contains("@"))
                {
                    panelUsernameFrameOuter.BackColor = Library.ColorPalette.CJ.Extended.DaylightRed;
                    lblErrorConnection.Text = "Your username should include an '@' symbol.";
                    Refresh();

                    return;
                }
                #endregion

                // The button stays disabled and the wait cursor shows for the whole request; every
                // branch below falls through to the re-enable at the end of this block.
                btnConnect.Enabled = false;
                UseWaitCursor = true;
                Refresh();

                // Request connection detail from the Cloud Workspace API 
                APIClient = new CWAPI(Library.RegistryData.UseBetaAPI);

                // This early return skips the common re-enable at the end, so it restores the
                // button and cursor itself.
                if (!APIClient.CanConnect)
                {
                    lblErrorConnection.Text = "Please check your internet connection and try again.";
                    btnConnect.Enabled = true;
                    UseWaitCursor = false;
                    Refresh();

                    return;
                }

                // The flags are checked in a fixed priority: locked, expired, invalid password,
                // error 1, error 404 or 569, and then success. An account that is both locked and
                // expired shows only the locked message.
                CurrentConnection.Details = await APIClient.Get_UserConnectionDetails(txtUsername.Text, txtPassword.Text);

                if (CurrentConnection.Details.UserAccountLocked)
                {
                    #region Account Locked
                    panelUsernameFrameOuter.BackColor = Library.ColorPalette.CJ.Extended.DaylightRed;

                    // The self-service reset button is offered only when the API version is not
                    // "5.2" and the details report it as available.
                    if (APIClient.APIVersion != "5.2" && CurrentConnection.Details.SSPRAvailable)
                    {
                        btnSSPR.Visible = true;
                        lblErrorConnection.Text = "Your account is currently locked, please reset your password or contact your administrator.";
                    }
                    else
                    {
                        lblErrorConnection.Text = "Your account is currently locked, please contact your administrator for assistance.";
                    }
                    Refresh();

                    // Only the lock and expiry branches write a log line; an invalid password is
                    // not logged.
                    Log.Add("Account locked: " + CurrentConnection.Details.Username);
                    #endregion
                }
                else if (CurrentConnection.Details.UserPasswordExpired)
                {
                    #region Password Expired
                    panelUsernameFrameOuter.BackColor = Library.ColorPalette.CJ.Extended.DaylightRed;

                    if (APIClient.APIVersion != "5.2" && CurrentConnection.Details.SSPRAvailable)
                    {
                        btnSSPR.Visible = true;
                        lblErrorConnection.Text = "Your password has expired, please reset your password or contact your administrator.";
                    }
                    else
                    {
                        lblErrorConnection.Text = "Your password has expired, please contact your administrator for assistance.";
                    }
                    Refresh();

                    Log.Add("Password expired: " + CurrentConnection.Details.Username);
                    #endregion
                }
                else if (CurrentConnection.Details.InvalidPassword)
                {
                    #region Invalid Password
                    panelPasswordFrameOuter.BackColor = Library.ColorPalette.CJ.Extended.DaylightRed;
                    lblErrorConnection.Text = "Please check your username and password and try again.";

                    // On version "5.2" the reset button stays hidden, as the form reset set it.
                    if (APIClient.APIVersion != "5.2") btnSSPR.Visible = CurrentConnection.Details.SSPRAvailable;

                    Refresh();
                    #endregion
                }
                else if (CurrentConnection.Details.APIErrorNumber == 1)
                {
                    #region Connection data
                    panelUsernameFrameOuter.BackColor = Library.ColorPalette.CJ.Extended.DaylightRed;
                    // Error 1 shows the API's own message text unchanged.
                    lblErrorConnection.Text = CurrentConnection.Details.APIErrorMsg;
                    Refresh();
                    #endregion
                }
                else if (CurrentConnection.Details.APIErrorNumber == 404 || CurrentConnection.Details.APIErrorNumber == 569)
                {
                    #region Couldn't Start Services
                    /// 404: No servers are available to connect to
                    /// 569: Services are offline and must be started
                    Log.Add(
                        "Failed to connect with " + CurrentConnection.Details.Username + ":" +
                        "\r\n    " + CurrentConnection.Details.APIErrorMsg +
                        "\r\n    " + CurrentConnection.Details.APIErrorInfo +
                        "\r\n    " + CurrentConnection.Details.APIErrorEx
                    );

                    // The failure is logged first; the code below then tries to reuse the last
                    // saved connection for this username.
                    try 
                    {
                        var Cached = new Connection();
                        // Looks for the cache file SaveConnectionCache writes for this username
                        // (<username>.cache), ignoring case. If none exists, Cached keeps its empty
                        // details and the stored-info path is skipped.
                        foreach (string f in System.IO.Directory.GetFiles(UserConnectionDataPath))
                        {
                            System.IO.FileInfo fi = new System.IO.FileInfo(f);
                            
                            if (fi.Name.Equals(CurrentConnection.Details.Username + ".cache", StringComparison.InvariantCultureIgnoreCase))
                            {
                                Cached = Connection.LoadConnectionCache(CurrentConnection.Details.Username);
                            }
                        }

                        // A cached connection is used only when both its gateway and its
                        // connection address are non-blank; otherwise the API error message is
                        // shown.
                        if (!string.IsNullOrWhiteSpace(Cached.Details.SecureGatewayAddress) && !string.IsNullOrWhiteSpace(Cached.Details.ConnectionAddress))
                        {
                            // The cached details replace the failed response, so Connected and
                            // Connect use the stored addresses, and the UsingCachedInfo flag marks
                            // them as such.
                            CurrentConnection.Details = Cached.Details;
                            CurrentConnection.Details.UsingCachedInfo = true;
                            CurrentConnection.Services = Cached.Services;
                            CurrentConnection.ServicesEstablished = Cached.ServicesEstablished;
                            lblErrorConnection.Text = "Using stored info. If this continues, please contact your Support Team.";
                            Log.Add("Using cached connection information.");

                            // Connected runs with the cached services, and the "stored info"
                            // message set above stays on screen.
                            Connected();
                        }
                        else
                        {
                            lblErrorConnection.Text = CurrentConnection.Details.APIErrorMsg;
                        }
                    }
                    catch
                    {
                        // Any exception while listing the folder or loading the cache ends with
                        // the same API message as a cache miss.
                        lblErrorConnection.Text = CurrentConnection.Details.APIErrorMsg;
                    }
                    #endregion
                }
                else
                {
                    // The details came fresh from the API here, so any cached-info mark is
                    // cleared.
                    if (CurrentConnection.Details.UsingCachedInfo)
                        CurrentConnection.Details.UsingCachedInfo = false;

                    // User is allowed to connect 
                    if (CurrentConnection.Details.WorkspaceUser)
                        CurrentConnection.Services.Add(Connection.Service.CloudWorkspace);
                    // App services are added when the account has application services, or when
                    // RemoteApp is enabled both for the account and by the brand registry setting.
                    if (CurrentConnection.Details.ApplicationServicesAvailable || (CurrentConnection.Details.RemoteAppEnabled && Library.RegistryData.Brand_RemoteAppsEnabled))
                        CurrentConnection.Services.Add(Connection.Service.AppService);
                    if (CurrentConnection.Details.ClientWVDEnabled)
                        CurrentConnection.Services.Add(Connection.Service.WVD);

                    // The session counts as established only if at least one service was added.
                    // With none, the next click signs in again.
                    CurrentConnection.ServicesEstablished = CurrentConnection.Services.Count() > 0;

                    // Refresh LastLogin or remove it from the list of SavedLogins
                    var Match = Data.SavedLogins.Where(x => x.Username.ToLower().Equals(CurrentConnection.Details.Username.ToLower())).FirstOrDefault();
                    if (toggleSaveLogin.Checked)
                    {
                        // The password is kept, encrypted, only when the preference allows stored
                        // credentials, and an empty string is kept otherwise. The preference is
                        // read before the checkbox value is copied into it just below.
                        Data.LastLogin = new SavedLogin()
                        {
                            Username = CurrentConnection.Details.Username,
                            Password = Data.Preferences.AllowStoredCredentials ? EncryptedString.Parse(CurrentConnection.Details.Password) : EncryptedString.Parse(string.Empty)
                        };

                        try
                        {
                            // Stored credentials stay off whenever the brand setting forbids them,
                            // whatever the checkbox shows.
                            Data.Preferences.AllowStoredCredentials = Library.RegistryData.Brand_AllowStoredCredentials ? chkAllowStoredPasswords.Checked : false;

                            if (Match == null)
                            {   // Add this connection to the collection of savedlogins for subsequent Data File updates
                                // A new saved login is built from the LastLogin fields just set.
                                Data.SavedLogins.Add(new SavedLogin(Data.LastLogin.Username, Data.LastLogin.SamAccountName, Data.LastLogin.Password));
                            }
                            else
                            { 
                                // An existing saved login has its password refreshed, or set to
                                // null when stored credentials are off.
                                if (Data.Preferences.AllowStoredCredentials)
                                    Match.Password = EncryptedString.Parse(CurrentConnection.Details.Password);
                                else Match.Password = null;
                            }
                        }
                        catch (Exception Ex)
                        {
                            Log.Add(Ex, "Cloud_Workspace_Client.btnSubmit_Click() - adding/modifying user data file connections");
                        }
                    }
                    else
                    {
                        try
                        {   // Remove this connection from the colleciton of SavedLogins
                            // With the toggle off, the login is forgotten. LastLogin is cleared
                            // only when it belongs to this same user.
                            if (Match != null)
                            { 
                                if (Data.LastLogin != null && Data.LastLogin.Username.ToLower() == CurrentConnection.Details.Username.ToLower())
                                    Data.LastLogin = null;

                                Data.SavedLogins.Remove(Match);
                            }
                        }
                        catch (Exception Ex)
                        {
                            Log.Add(Ex, "Cloud_Workspace_Client.btnSubmit_Click() - removing existing connection from collection");
                        }
                    }

                    // AppServices is filled only by the remote-apps handler, so on a first sign-in
                    // it is empty. This branch is then taken when a workspace user's services are
                    // reported offline.
                    if (CurrentConnection.Details.WorkspaceUser && CurrentConnection.AppServices.Count().Equals(0) && !CurrentConnection.Details.ServicesOnline)
                    {   // User has cloud workspace rights and no apps, but services aren't running
                        Log.Add("Cloud services offline");

                        if (!CurrentConnection.Details.WakeOnDemand)
                        {   // User isn't allowed to start WoD
                            // Without wake-on-demand rights, the message depends on whether the
                            // services are scheduled to be online.
                            if (CurrentConnection.Details.isScheduledOnline)
                                lblErrorConnection.Text = "Your services are currently offline, please contact your administrator if you need access.";
                            else
                                lblErrorConnection.Text = "Your services are currently scheduled to be offline, please contact your administrator if you need access.";

                            Refresh();

                            Log.Add("    User does not have rights to start services.");
                        }
                        else
                        {
                            // The message is shown before the wake request is awaited, because
                            // that request can take minutes.
                            lblErrorConnection.Text = "Please allow 2-5 minutes for your Workspace to start.";
                            UseWaitCursor = true;
                            Refresh();

                            Log.Add("    " + CurrentConnection.Details.Username + " is starting services");

                            // The wake request is tried at most twice. Each failure is logged with
                            // the status description, or with the exception text when no
                            // description is set.
                            var Results = await APIClient.WakeOnDemand(CurrentConnection.Details);
                            if (Results.Successful)
                            {
                                lblErrorConnection.Text = "";
                                Connected();
                            }
                            else
                            {
                                Log.Add("    Services failed to start\r\n" + (Results.StatusDescription != null ? Results.StatusDescription : Results.Exception.ToString()));
                                Log.Add("    Retrying...");

                                Refresh();
                                Results = await APIClient.WakeOnDemand(CurrentConnection.Details);
                                if (Results.Successful)
                                {
                                    lblErrorConnection.Text = "";
                                    Connected();
                                }
                                else
                                {
                                    Log.Add("    Services failed to start\r\n" + (Results.StatusDescription != null ? Results.StatusDescription : Results.Exception.ToString()));
                                    lblErrorConnection.Text = "Wake on Demand did not start your services; please try again or contact your system administrator for assistance.";
                                    // After the second failure the services are cleared and the
                                    // session is marked not established, so the next click runs
                                    // the whole sign-in again.
                                    CurrentConnection.Services.Clear();
                                    CurrentConnection.ServicesEstablished = false;
                                    Refresh();
                                }
                            }
                        }
                    }
                    else
                    {   // Connect if the user has a session and the servers are online
                        // Services are online, or app services are already loaded, so the client
                        // connects without waking anything.
                        Connected();
                    }
                }

                // Every branch of the sign-in path reaches this point, error branches included, so
                // the button and cursor are always restored.
                btnConnect.Enabled = true;
                UseWaitCursor = false;
                Refresh();
            }
            else if (btnConnect.Tag.Equals("Connect"))
            {   // Connect to the CWVD if there are files to launch
                // Reached when a session exists and the desktop is available; Connect hides the
                // window and does not return until the sessions end.
                Connect();
            }
        }

        /// <summary>
        /// Creates preference files on alterations to the client 
        /// </summary>
        /// <returns>Task</returns>
        private async Task SaveDataFile()
        {
            // No await occurs in this body, so it runs to completion synchronously even when a
            // caller does not wait on the returned task.
            try
            {
                // The stored-credentials preference takes the checkbox value only when the brand
                // allows it; otherwise it keeps its current value.
                if (Library.RegistryData.Brand_AllowStoredCredentials)
                    Data.Preferences.AllowStoredCredentials = chkAllowStoredPasswords.Checked;

                Data.Preferences.ShowTheBlueConnectionBar = chkBlueBar.Checked;
                Data.Preferences.UseAllMonitors = chkUseAllMonitors.Checked;
                // ThinPrint is the inverse of the Windows-printing checkbox: checking Windows
                // printing turns ThinPrint off.
                Data.Preferences.UseThinPrint = !chkWindowsPrint.Checked;
                Data.Preferences.SaveThisLoginToggled = toggleSaveLogin.Checked;
                Data.Preferences.TelemetryEnabled = chkAllowTelemetry.Checked;

                ApplicationDataFile.Save(Data);
                // The connection cache is written only with the save-login toggle on. This is the
                // file the 404/569 fallback looks for as <username>.cache.
                if (toggleSaveLogin.Checked)
                    Connection.SaveConnectionCache(CurrentConnection);
            }
            catch (Exception Ex)
            {
                // Failures are logged and not shown, so the form carries on with the unsaved
                // preferences.
                Log.Add(Ex, "Cloud_Workspace_Client.SaveDataFile() - updating data file");
            }
        }

        /// <summary>
        /// Shows things that only appear after the user has been approved for a connection
        /// </summary>
        private void Connected()
        {
            try
            {   // Update the hosts that this user has connected to successfully to offer quick connect in the future
                // Each of the three addresses is added only once; the comparison is exact, so the
                // same host in different casing gets two entries.
                if (!Data.DiscoveredHosts.Contains(CurrentConnection.Details.SecureGatewayAddress))
                    Data.DiscoveredHosts.Add(CurrentConnection.Details.SecureGatewayAddress);
                if (!Data.DiscoveredHosts.Contains(CurrentConnection.Details.ConnectionAddress))
                    Data.DiscoveredHosts.Add(CurrentConnection.Details.ConnectionAddress);
                if (!Data.DiscoveredHosts.Contains(CurrentConnection.Details.H5Gateway))
                    Data.DiscoveredHosts.Add(CurrentConnection.Details.H5Gateway);
                // Saving here also writes the connection cache when the save-login toggle is on.
                SaveDataFile().Wait();
            }
            catch (Exception Ex)
            {
                Log.Add(Ex, "Cloud_Workspace_Client.Connected() - adding discovered hosts to data file");
            }

            // Sizes and locations for available services
            var oneButton = new Point(73, 238);
            var twoButtons = new Point(240, 238);
            btnRemoteApps.Width = btnWvd.Width = btnConnect.Width = 107;

            #region Establish a button instance for each service
            // User has cloud workspace rights
            if (CurrentConnection.Services.Contains(Connection.Service.CloudWorkspace))
            {   // Pre-save the RDP File to save time when they actually select to launch it
                // The RDP file is written now so that Connect only has to start mstsc. The
                // "Connect" tag makes the next click on the submit button launch the desktop.
                RDP.SaveRDPFile(CurrentConnection.Details, Data.Preferences);

                btnConnect.Text = "Workspace";
                btnConnect.Tag = "Connect";
            }

            // User has application rights
            if (CurrentConnection.Services.Contains(Connection.Service.AppService))
            {
                btnRemoteApps.Location = oneButton;
                btnRemoteApps.Visible = true;
                // The "Refresh" tag makes the first click on the apps button fetch the app list.
                btnRemoteApps.Tag = "Refresh";
            }

            // User has WVD available 
            if (CurrentConnection.Services.Contains(Connection.Service.WVD))
            {
                btnWvd.Location = oneButton;
                btnWvd.Visible = true;
            }
            #endregion

            #region Layout the buttons (or launch a service if there is only one buttont to see)
            // One service only - hide extra buttons and create a singular Launch button
            if (CurrentConnection.Services.Count() == 1)
            {
                if (CurrentConnection.Services.Contains(Connection.Service.CloudWorkspace))
                    Connect();
                if (CurrentConnection.Services.Contains(Connection.Service.AppService))
                {
                    btnConnect.Visible = false;
                    btnRemoteApps_Click(null, null);
                }
                if (CurrentConnection.Services.Contains(Connection.Service.WVD))
                {   // can connect directly to the WVDHTML5
                    btnConnect.Visible = false;
                    BtnWvd_Click(null, null);
                }
            }
            // Two Services - hide launch button and move services to the center
            else if (CurrentConnection.Services.Count() == 2)
            {   // Apps & Desktops 
                // When the desktop is one of the two services, the submit button stays in the left
                // slot and whichever other button is visible moves to the right slot.
                if (CurrentConnection.Services.Contains(Connection.Service.CloudWorkspace))
                    btnRemoteApps.Location = btnWvd.Location = twoButtons;
                // Apps & WVD
                else
                {
                    // With apps and WVD but no desktop, the submit button is hidden and the two
                    // service buttons take the left and right slots.
                    btnConnect.Visible = false;
                    btnRemoteApps.Location = oneButton;
                    btnWvd.Location = twoButtons;
                }
            }
            // Three services or more - keep all three buttons showing
            else if (CurrentConnection.Services.Count() >= 3)
            {
                // Three buttons 107 wide are spaced 117 apart: at x = 40, 157 and 274.
                btnConnect.Location = new Point(40, 238);
                btnRemoteApps.Location = new Point(157, 238);
                btnWvd.Location = new Point(274, 238);
            }
            #endregion
        }

        /// <summary>
        /// Configures the connection bar and launches RDP services
        /// </summary>
        private async Task Connect()
        {
            // The log records the gateway, the host and the username of each launch.
            Log.Add("Connecting to " + CurrentConnection.Details.SecureGatewayAddress + ":" + CurrentConnection.Details.ConnectionAddress + " as " + CurrentConnection.Details.Username);

            // The connection's certificate thumbprint is passed on before mstsc starts.
            Library.BypassRDPPublisherPrompt(CurrentConnection.Details.RDPCertificateThumbprint);

            // The window is hidden but not closed, so this form's code keeps running for
            // RunInBackground.
            WindowState = FormWindowState.Minimized;
            ShowInTaskbar = false;
            Hide();

            // The ThinPrint registry entries are set before mstsc starts, so the session is
            // launched with the current printing preference.
            ToggleThinPrint(Data.Preferences.UseThinPrint);

            // Credentials are injected before launch so mstsc can pick them up for the session,
            // and kept with the connection so RunInBackground can remove them after it.
            var Creds = new VDSCred(CurrentConnection.Details);
            Creds.InjectCreds();
            CurrentConnection.Credentials.Add(Creds);

            // The RDP path is quoted so that a path with spaces reaches mstsc as a single
            // argument.
            Process p = new Process()
            {
                StartInfo = new ProcessStartInfo()
                {
                    FileName = "mstsc.exe",
                    Arguments = "\"" + RDPFilePath + "\"",
                    UseShellExecute = false
                }
            };
            p.Start();
            // Recording the process, and the connection holding it, is what makes RunInBackground
            // wait for this session.
            CurrentConnection.ActiveProcesses.Add(p);
            ActiveConnections.Add(CurrentConnection);

            // Telemetry is sent only when enabled, and any exception is ignored so that the launch
            // is not affected.
            if (Data.Preferences.TelemetryEnabled)
            {
                try { APIClient.Post_Telemetry(CurrentConnection.Details, Library.RegistryData.UseBetaAPI); }
                catch { }
            }

            // This blocks until every recorded session has closed, and then the process exits.
            RunInBackground().Wait();
        }

        /// <summary>
        /// Keeps the client running so that the saved credentials are not removed prematurely
        /// </summary>
        /// <returns>Task</returns>
        private async Task RunInBackground()
        {
            Stopwatch Clock = new Stopwatch();

            #region Wait for all processes to close before exiting
            // Wait is set only if some connection has recorded at least one process, whether or
            // not it has exited.
            bool Wait = false;

            // Make a pass and determine that we should wait at least once, then do most of the work
            if (ActiveConnections.Where(x => x.ActiveProcesses.Count() > 0).FirstOrDefault() != null)
            { Wait = true; }

            // Each pass clears Wait and sets it again if any recorded process is still running. It
            // sleeps 2 seconds after every check, so the exit follows the last session's close by
            // up to about 4 seconds.
            while (Wait)
            {
                Wait = false;
                ActiveConnections.ForEach(
                    ac =>
                    {
                        if (ac.ActiveProcesses.Where(ap => !ap.HasExited).FirstOrDefault() != null)
                            Wait = true;
                    }
                );
                System.Threading.Thread.Sleep(2000);
            }
            #endregion

            // Credentials are removed only when stored credentials are not allowed. An exception
            // skips the rest of that connection's credentials but not the other connections.
            if (!Data.Preferences.AllowStoredCredentials)
                // Delete credentials that have been stored to test and utilize Single Sign ON
                ActiveConnections.ForEach(
                        ac =>
                        {
                            try { ac.Credentials.ForEach(c => c.RemoveCreds()); }
                            catch { }
                        }
                );

            // The process ends here whether or not any credentials were removed.
            Environment.Exit(0);
        }

        /// <summary>
        /// Updates the registeries to enable and disable ThinPrint based on user preferences
        /// </summary>
        /// <param name="Enable"></param>
        private void ToggleThinPrint(bool Enable)
        {
            // Both branches write the Name value under the ThinPrint add-in key in HKLM and in
            // HKCU, using the 64-bit view. Enabling writes the DLL path; disabling writes the same
            // path with a "DISABLED" prefix.
            if (Enable)
            {
                #region Enable     
                // HKLM
                #region x64
                try
                {
                    // CreateSubKey opens the key for writing, or creates it if missing. An HKLM
                    // write can fail without administrator rights, so each hive has its own try
                    // block.
                    using (var key = Microsoft.Win32.RegistryKey.OpenBaseKey(
                            Microsoft.Win32.RegistryHive.LocalMachine,
                            Microsoft.Win32.RegistryView.Registry64)
                        .CreateSubKey(@"SOFTWARE\Microsoft\Terminal Server Client\Default\AddIns\ThinPrint", true))
                    {
                        key.SetValue("Name", @"C:\Windows\System32\TPClnRDP.dll");
                    }
                }
                catch (Exception Ex)
                {
                    Log.Add(Ex, "Failed to enable ThinPrint via HKLM");
                }
                #endregion

                // HCU
                #region x64
                try
                {
                    // The HKCU write is attempted even if the HKLM write failed.
                    using (var key = Microsoft.Win32.RegistryKey.OpenBaseKey(
                            Microsoft.Win32.RegistryHive.CurrentUser,
                            Microsoft.Win32.RegistryView.Registry64)
                        .CreateSubKey(@"Software\Microsoft\Terminal Server Client\Default\AddIns\ThinPrint", true))
                    {
                        key.SetValue("Name", @"C:\Windows\System32\TPClnRDP.dll");
                    }
                }
                catch (Exception Ex)
                {
                    Log.Add(Ex, "Failed to enable ThinPrint via HCU");
                }
                #endregion
                #endregion
            }
            else
            {
                #region Disable           
                // HKLM
                #region x64
                try
                {
                    // Disabling writes to the same keys, so one call always replaces the value
                    // left by the previous call.
                    using (var key = Microsoft.Win32.RegistryKey.OpenBaseKey(
                           Microsoft.Win32.RegistryHive.LocalMachine,
                           Microsoft.Win32.RegistryView.Registry64)
                       .CreateSubKey(@"SOFTWARE\Microsoft\Terminal Server Client\Default\AddIns\ThinPrint", true))
                    {
                        key.SetValue("Name", @"DISABLED  C:\Windows\System32\TPClnRDP.dll");
                    }
                }
                catch (Exception Ex)
                {
                    Log.Add(Ex, "Failed to disable ThinPrint via HKLM");
                }
                #endregion

                // HCU
                #region x64
                try
                {
                    using (var key = Microsoft.Win32.RegistryKey.OpenBaseKey(
                            Microsoft.Win32.RegistryHive.CurrentUser,
                            Microsoft.Win32.RegistryView.Registry64)
                        .CreateSubKey(@"Software\Microsoft\Terminal Server Client\Default\AddIns\ThinPrint", true))
                    {
                        key.SetValue("Name", @"DISABLED  C:\Windows\System32\TPClnRDP.dll");
                    }
                }
                catch (Exception Ex)
                {
                    Log.Add(Ex, "Failed to disable ThinPrint via HCU");
                }
                #endregion
                #endregion
            }
        }

        private void txtUsername_TextChanged(object sender, EventArgs e)
        {   // Fill in the Password based on the existing list of savedlogins saved on user input with a detected match
            // When no saved login matches, FirstOrDefault returns null and reading Password
            // throws, so the catch block handles both "no match" and any other failure.
            try
            {   // If we are allowed to store and use stored logins
                // Autofill needs three things: the brand allows stored credentials, the saved
                // preference allows them, and the checkbox is checked.
                if (Library.RegistryData.Brand_AllowStoredCredentials && Data.Preferences.AllowStoredCredentials && chkAllowStoredPasswords.Checked)
                    txtPassword.Text = Data.SavedLogins.Where(x => x.Username.Equals(txtUsername.Text, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().Password.ToString();
            }
            catch
            {   // Set up the password field to be populated with a mask later
                // The password field is masked and cleared only when it was not yet masked, so a
                // password the user has typed into a masked field is kept.
                if (!txtPassword.UseSystemPasswordChar)
                {
                    txtPassword.UseSystemPasswordChar = true;
                    txtPassword.Text = "";
                }
            }

            #region Reset the interface when the username changes and migrate button names
            // Editing the username after sign-in undoes the session: the service buttons are
            // hidden, the button becomes "Sign In" again, and the services are cleared.
            if (CurrentConnection.ServicesEstablished)
            {
                // Reset the Connect button to Sign In
                btnRemoteApps.Tag = "Refresh";
                btnRemoteApps.Visible = false;
                btnWvd.Visible = false;

                btnConnect.Location = new Point(73, 238);
                btnConnect.Width = 107;
                btnConnect.Text = "Sign In";
                btnConnect.Tag = "SignIn";
                btnConnect.Visible = true;
                btnConnect.Enabled = true;

                CurrentConnection.ServicesEstablished = false;
                CurrentConnection.Services.Clear();
            }
            #endregion
        }

        private void txtPassword_Enter(object sender, EventArgs e)
        {
            // The literal "Password" text is treated as a placeholder and removed when the field
            // gets focus.
            if (txtPassword.Text == "Password")
                txtPassword.Text = "";

            txtPassword.SelectAll();
        }

        private void rtfHelp_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // The brand's HTML5 address is opened through the shell, and a failure is logged with
            // that address.
            try { Process.Start(Library.RegistryData.Brand_HTML5); }
            catch (Exception Ex)
            {
                Log.Add(Ex, "Cloud_Workspace_Client.lblHelp_Click() - HTML5 = " + Library.RegistryData.Brand_HTML5);
            }

            // Focus is moved to the version label so that the help text box does not keep focus
            // after a click.
            lblVersionNumber.Focus();
        }

        private void rtfHelp_MouseDown(object sender, MouseEventArgs e)
        {
            // A mouse press on the help text also sends focus to the version label.
            lblVersionNumber.Focus();
        }

        private void Client_FormClosed(object sender, FormClosedEventArgs e)
        {   // Keep running in case they have active connections hat pose a risk when their creds are removed
            //   pre-emptively removing creds causes them to have to enter them again
            WindowState = FormWindowState.Minimized;
            ShowInTaskbar = false;
            Hide();

            if (ActiveConnections.Count > 0)
                RunInBackground().Wait();
            else
                Environment.Exit(0);
        }

        private void lblTitleBar_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                lblTitleBar.Capture = false;

                // The message posted to DefWndProc is the standard non-client left-button-down
                // with the caption hit-test, so Windows drags the form as if its title bar were
                // held.
                Message msg = Message.Create(Handle, 0xA1, new IntPtr(0x2), IntPtr.Zero);
                this.DefWndProc(ref msg);
            }
        }

        private void btnCloseClient_Click(object sender, EventArgs e)
        {
            // The close button behaves like closing the form: it waits for recorded sessions, or
            // exits at once when there are none.
            WindowState = FormWindowState.Minimized;
            ShowInTaskbar = false;
            Hide();

            if (ActiveConnections.Count > 0)
                RunInBackground().Wait();
            else
                Environment.Exit(0);
        }

        private void btnMinimizeClient_Click(object sender, EventArgs e)
        {
            // Minimizing keeps the form in the taskbar, unlike close.
            WindowState = FormWindowState.Minimized;
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void txtUsername_Click(object sender, EventArgs e)
        {
            txtUsername.Focus();
        }

        private void txtPassword_Click(object sender, EventArgs e)
        {
            txtPassword.Focus();
        }

        private void txtNetUsername_Click(object sender, EventArgs e)
        {
            txtNetUsername.Focus();
        }

        private void btnMenu_Click(object sender, EventArgs e)
        {
            // The menu button switches between preferences and the connect tab; leaving
            // preferences saves them.
            if (tabControl.SelectedTab != tabPreferences)
            {
                tabControl.SelectedTab = tabPreferences;
            }
            else
            {
                SaveDataFile();
                tabControl.SelectedTab = tabConnect;
            }
        }

        private void btnBackToConnectTab_Click(object sender, EventArgs e)
        {
            // Preferences are saved whenever this button leaves the preferences tab.
            if (tabControl.SelectedTab == tabPreferences)
                SaveDataFile();
            tabControl.SelectedTab = tabConnect;
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            // Opening help from preferences saves them first, as leaving that tab does everywhere
            // else.
            if (tabControl.SelectedTab == tabPreferences)
                SaveDataFile();
            tabControl.SelectedTab = tabHelp;
        }

        private void btnBackToPreferencesTab_Click(object sender, EventArgs e)
        {
            tabControl.SelectedTab = tabPreferences;
        }

        private void lblVersionNumber_Click(object sender, EventArgs e)
        {
            // The LastUpdateCheck value under BaseKey in HKLM is overwritten, and the label tells
            // the user a check follows on the next launch.
            SetHKLMRegistryEntry(BaseKey, "LastUpdateCheck", "7/7/7", Microsoft.Win32.RegistryValueKind.Unknown, false);
            lblVersionNumber.Text += " (checking on next launch)";
        }

        private void Client_FormClosing(object sender, FormClosingEventArgs e)
        {   // Keep running in case they have active connections hat pose a risk when their creds are removed
            //   pre-emptively removing creds causes them to have to enter them again
            RunInBackground().Wait();
        }

        private void btnFeedback_Click(object sender, EventArgs e)
        {
            // The feedback button switches between the feedback tab and the connect tab.
            if (tabControl.SelectedTab != tabFeedback)
                tabControl.SelectedTab = tabFeedback;
            else
                tabControl.SelectedTab = tabConnect;
        }

        private void btnSendFeedback_Click(object sender, EventArgs e)
        {
            // The form is disabled while the send runs synchronously on the UI thread. The subject
            // carries the chosen feedback type and the email address the user typed.
            btnSendFeedback.Text = "Sending";
            Enabled = false;
            UseWaitCursor = true;

            Email.Send("support@feedback.example", "Feedback - " + cmbFeedbackType.Text + " (" + txtFeedbackEmail.Text + ")", txtFeedbackMsg.Text, null);

            UseWaitCursor = false;
            Enabled = true;
            btnSendFeedback.Text = "Sent";
            // After sending, the back button reads "Done" to show the message went out.
            btnBackToConnectTab1.Text = "Done";
        }
        private void txtFeedbackEmail_Enter(object sender, EventArgs e)
        {
            txtFeedbackEmail.SelectAll();
        }

        private void txtFeedbackMsg_TextChanged(object sender, EventArgs e)
        {
            // The counter shows the current length against the box's MaxLength; for example, 12
            // characters against a MaxLength of 500 reads "12/500".
            lblFeedbackLimit.Text = $"{txtFeedbackMsg.TextLength}/{txtFeedbackMsg.MaxLength}";
        }

        private void picPref5Info_Click(object sender, EventArgs e)
        {
            string Message = "Telemetry is the process of sending data. Enabling Telemetry helps ensure that you have the best possible Cloud Workspace experience.\r\n" +
                "\r\n" +
                "The data is used to review the health of the internet connection between you and the data center where your services live. " +
                "This information can also be used to let you know that there may be an issue with your connection. \r\n" +
                "\r\n" +
                "The only information gathered when you connect to your Cloud Workspace is the following:\r\n" +
                "\r\n" +
                "    - User ID\r\n" +
                "    - IP Address\r\n" +
                "    - OS Version (Windows 10, for example)\r\n" +
                "    - Local Time Zone\r\n" +
                "    - Zip/Postal Code\r\n" +
                "    - Internet Service Provider\r\n" +
                "    - Latency to your Datacenter" +
                "";

            // The dialog shows the fixed list of data that telemetry sends.
            MessageBox.Show(Message, "Why Enable Telemetry?", MessageBoxButtons.OK);
        }

        private void btnSendLogs_Click(object sender, EventArgs e)
        {
            // The button is disabled for the whole packaging and send.
            btnSendLogs.Enabled = false;
            UseWaitCursor = true;

            try
            {
                // The staging folder lives in the temp path, and the zip is written to
                // LocalRepository.
                string payloadDir = System.IO.Path.GetTempPath() + "CWPayload";
                string Payload = LocalRepository + @"\CWPayload.zip";

                // reload fresh Payload
                if (System.IO.Directory.Exists(payloadDir))
                    System.IO.Directory.Delete(payloadDir, true);
                System.IO.Directory.CreateDirectory(payloadDir);

                // ZipFile.CreateFromDirectory throws if the destination file already exists, so
                // any earlier zip is deleted first.
                if (System.IO.File.Exists(Payload))
                    System.IO.File.Delete(Payload);

                if (System.IO.File.Exists(RDPFilePath))
                    System.IO.File.Copy(RDPFilePath, payloadDir + @"\Cloud Workspace.rdp", true);

                if (System.IO.File.Exists(UserDataFilePath))
                    System.IO.File.WriteAllText(payloadDir + @"\safeuser.json", JsonConvert.SerializeObject(Data.SafeCopy()));

                if (System.IO.File.Exists(Library.UserActivityLog))
                    System.IO.File.Copy(Library.UserActivityLog, payloadDir + @"\User Activity Log.txt", true);

                // The folder's contents go to the zip root (the base directory is excluded) at the
                // fastest compression level.
                System.IO.Compression.ZipFile.CreateFromDirectory(payloadDir, Payload, System.IO.Compression.CompressionLevel.Fastest, false);

                // remove left over, unpackaged, files 
                System.IO.Directory.Delete(payloadDir, true);

                Email.Send("support@feedback.example", "Log Content for " + WindowsIdentity.GetCurrent().Name, "See Attached", Payload);
            }
            catch (Exception Ex)
            {
                try
                {
                    // If packaging fails, an email without an attachment carries the exception
                    // text. If that send also fails, the error is dropped.
                    Email.Send("support@feedback.example", "Log Content for " + WindowsIdentity.GetCurrent().Name, "Failed to create payload: " + Ex.Message + "\r\n\r\n" + Ex.ToString(), null);
                }
                catch
                { }
            }

            btnSendLogs.Enabled = true;
            UseWaitCursor = false;
        }

        private void BtnClearData_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Opens the self-service password reset screen.
        /// </summary>
        private void btnSSPR_Click(object sender, EventArgs e) => BringToSSPRScreen();

        /// <summary>
        /// The clicked button's Tag holds the SSPRState that the request-and-reset step acts on.
        /// </summary>
        private async void BtnSSPRRequestCode_Click(object sender, EventArgs e)
            => await SSPRRequestAndResetAsync((SSPRState)((Button)sender).Tag);

        private void SSPRPanel_EnabledChanged(object sender, EventArgs e)
        {   // grey / white based on enabled
            Panel SSPRPanel = (Panel)sender;
            // An enabled panel is white and a disabled one is grey. Its text boxes become
            // read-only when the panel is disabled, which in turn fires
            // SSPRTextBox_ReadOnlyChanged to recolour each box.
            SSPRPanel.BackColor = SSPRPanel.Enabled ? Color.White : Color.Gainsboro;
            foreach (Object o in SSPRPanel.Controls)
            {
                // Controls are matched by their exact type name, so only plain TextBox and
                // MaskedTextBox children are changed.
                if (o.GetType().Name == "TextBox")
                    ((TextBox)o).ReadOnly = !SSPRPanel.Enabled;
                else if (o.GetType().Name == "MaskedTextBox")
                    ((MaskedTextBox)o).ReadOnly = !SSPRPanel.Enabled;
            }
        }

        private void SSPRTextBox_ReadOnlyChanged(object sender, EventArgs e)
        {
            // A read-only box turns grey and an editable one white, matching the panel colours.
            if (sender.GetType().Name == "TextBox")
                ((TextBox)sender).BackColor = ((TextBox)sender).ReadOnly ? Color.Gainsboro : Color.White;
            else if (sender.GetType().Name == "MaskedTextBox")
                ((MaskedTextBox)sender).BackColor = ((MaskedTextBox)sender).ReadOnly ? Color.Gainsboro : Color.White;
        }

        private async void btnRemoteApps_Click(object sender, EventArgs e)
        {
            // The list is fetched only while the Tag is "Refresh"; once loaded, later clicks just
            // switch tabs until a username change resets the Tag.
            if (btnRemoteApps.Tag.Equals("Refresh"))
            {
                btnRemoteApps.Enabled = false;
                UseWaitCursor = true;
                Refresh();

                // Each app service has its own RDWeb feed; without a list, the account's own feed is used.
                var URLs = new List<string>();
                if (CurrentConnection.Details.ApplicationServices != null)
                    CurrentConnection.Details.ApplicationServices.ForEach(x => URLs.Add(x.RemoteAppURL));
                if (URLs.Count == 0)
                    URLs.Add(CurrentConnection.Details.RemoteAppURL);

                // App services are cleared before fetching, so a reload does not duplicate them.
                CurrentConnection.AppServices.Clear();
                foreach (var URL in URLs)
                {
                    var Service = await APIClient.Get_RemoteApps(URL, CurrentConnection.Details, Data, CurrentConnection.Details.RDPCertificate, CurrentConnection.Details.RDPCertificatePassword);
                    // A failed feed shows only the first line of its error; later feeds still
                    // load, and a later failure overwrites an earlier message.
                    if (Service.Failed)
                        lblErrorConnection.Text = Service.Error.Split('\r', '\n')[0];
                    else
                        CurrentConnection.AppServices.Add(Service);
                }

                // One entry per app, below a back button to the Connect tab
                panelRemoteApps.Controls.Clear();
                // Rebuilding the panel starts with a 32x32 back button at y = 4.
                var Back = new Button() { BackgroundImage = GetRABackButton(), BackgroundImageLayout = ImageLayout.Center, FlatStyle = FlatStyle.Flat, Size = new Size(32, 32), Location = new Point(0, 4) };
                Back.FlatAppearance.BorderSize = 0;
                Back.Click += (s, a) => tabControl.SelectedTab = tabConnect;
                panelRemoteApps.Controls.Add(Back);

                // Entries start at y = 40 and are 40 high with 4 between them, so the third app
                // sits at 40 + 2 × 44 = 128.
                var Top = 40;
                foreach (var Service in CurrentConnection.AppServices)
                    foreach (var App in Service.RemoteApps)
                    {
                        var Entry = new Button()
                        {
                            Text = App.Title,
                            TextAlign = ContentAlignment.MiddleLeft,
                            TextImageRelation = TextImageRelation.ImageBeforeText,
                            ImageAlign = ContentAlignment.MiddleLeft,
                            FlatStyle = FlatStyle.Flat,
                            ForeColor = Colors.Primary,
                            Size = new Size(390, 40),
                            Location = new Point(0, Top)
                        };
                        Entry.FlatAppearance.BorderSize = 0;
                        // Each app's icon is read from "<title>.ico" in the service folder. If
                        // that fails, the error is logged and the entry is added without an image.
                        try { Entry.Image = new Icon(Service.AppServiceDirectory + "\\" + App.Title + ".ico", 32, 32).ToBitmap(); }
                        catch (Exception Ex) { Log.Add(Ex, "Cloud_Workspace_Client.btnRemoteApps_Click() - icon of " + App.Title); }
                        // Each entry captures its own service and app, so a click launches the
                        // matching .rdp file.
                        Entry.Click += (s, a) => LaunchRemoteApp(Service, App);
                        panelRemoteApps.Controls.Add(Entry);
                        Top += 44;
                    }

                btnRemoteApps.Tag = "Loaded";
                btnRemoteApps.Enabled = true;
                UseWaitCursor = false;
            }

            // The tab switches to the app list whether or not a fetch just ran.
            tabControl.SelectedTab = tabRemoteApp;
        }

        /// <summary>
        /// Launches a RemoteApp with its service's credentials, tracked like the desktop so that
        /// RunInBackground waits for it and removes the credentials after it.
        /// </summary>
        private void LaunchRemoteApp(CWAPI.RemoteAppService Service, CWAPI.RemoteApp App)
        {
            // All of the service's credentials are injected before mstsc starts with "<title>.rdp"
            // from the service folder.
            Service.Credentials.ForEach(c => c.InjectCreds());

            Process p = Process.Start(new ProcessStartInfo()
            {
                FileName = "mstsc.exe",
                Arguments = "\"" + Service.AppServiceDirectory + "\\" + App.Title + ".rdp\"",
                UseShellExecute = false
            });
            // The process and the credentials are added to the current connection, and the
            // connection joins ActiveConnections only once, so launching a second app does not add
            // it twice.
            CurrentConnection.ActiveProcesses.Add(p);
            CurrentConnection.Credentials.AddRange(Service.Credentials);
            if (!ActiveConnections.Contains(CurrentConnection))
                ActiveConnections.Add(CurrentConnection);
        }

        /// <summary>
        /// Opens the WVD screen, also used when WVD is the only service.
        /// </summary>
        private void BtnWvd_Click(object sender, EventArgs e) => BringToWVDScreen();

        private void BtnLaunchWVDClient_Click(object sender, EventArgs e) => LaunchWvdClient();

        private void BtnLaunchWVDHTML5_Click(object sender, EventArgs e) => LaunchWvdH5();
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are disposed only on an explicit dispose, before the
            // base Form cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
