/*
 * Runs the client's secondary tabs: maintenance diagnostics (clearing saved credentials, resetting
 * preferences), a network test whose report can be emailed, toggle-switch images for preference
 * checkboxes, the RD client install and launch screen, and self-service password reset. Each
 * button handler first stores a new ActiveDiagnostic and then runs the matching diagnostic. The
 * diagnostic appends to SNTReport and sets Running and Complete. The network tab's Run button
 * reads Complete to decide whether to run the test or email the report. Toggle images are built
 * once from a template and then swapped by each checkbox handler. The RD client button's Tag holds
 * the executable to launch, or null to install first, and the password reset button's Tag holds
 * the current step.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Cloud_Workspace_Client.Properties;
using Microsoft.Win32;
using Newtonsoft.Json;
using SharedCrypt;
using static Cloud_Workspace_Client.Library;
using ColorPalette = Cloud_Workspace_Client.Library.ColorPalette;

namespace Cloud_Workspace_Client
{
    public partial class Client : Form
    {
        /// <summary>
        /// Updates only the labels whose argument is non-null, so a caller can change one line and
        /// leave the other. Refresh repaints at once, so the text shows even while the caller goes
        /// on with blocking work on the UI thread.
        /// </summary>
        private void UpdateStatus(string Status = null, string SubStatus = null)
        {
            if (Status != null) statusDiagnosticsPrimary.Text = Status;
            if (SubStatus != null) statusDiagnosticsSecondary.Text = SubStatus;
            Refresh();
        }
        
        
        /// <summary>
        /// This function will clear any saved credentials from both the 
        /// client application and also windows credential manager
        /// </summary>
        private void Diagnostic_ClearSavedCredentials()
        {
            // The button is disabled and the wait cursor shown, and Refresh forces the repaint
            // before the blocking work starts.
            btnDeleteCreds.Enabled = false;
            UseWaitCursor = true;
            Refresh();

            UpdateStatus("Clearing Windows Credentials...");
            // Windows credentials are cleared for every host in Data.DiscoveredHosts; the array is
            // a snapshot of the list at this moment.
            CredMan.ClearWindowsCredentials(Data.DiscoveredHosts.ToArray());

            UpdateStatus("Clearing Client Credentials...");
            Data.SavedLogins.Clear();
            // Autocomplete is turned off so the username box stops suggesting logins that were
            // just removed.
            txtUsername.AutoCompleteMode = AutoCompleteMode.None;
            txtUsername.Text = "";
            txtPassword.Text = "";
            // Blocks the UI thread for half a second so the disabled button and wait cursor stay
            // visible even when clearing is instant.
            Task.Delay(500).Wait();
            btnDeleteCreds.Enabled = true;
            UseWaitCursor = false;
            // Marks the diagnostic finished on the ActiveDiagnostic that btnDeleteCreds_Click
            // created just before calling this method.
            ActiveDiagnostic.Running = false;
        }

        /// <summary>
        /// This function resets all preferences to their defaults.
        /// </summary>
        private void Diagnostic_ResetPreferences()
        {
            btnResetPrefs.Enabled = false;
            UseWaitCursor = true;
            Refresh();

            UpdateStatus("Resetting Preferences...");
            // A fresh Settings object replaces every stored preference, and SetPreferenceTab then
            // reloads the preference controls from it so the screen matches.
            Data.Preferences = new Settings();
            SetPreferenceTab();

            // The same half-second pause as credential clearing keeps the busy state visible
            // before the button is enabled again.
            Task.Delay(500).Wait();
            btnResetPrefs.Enabled = true;
            UseWaitCursor = false;
            ActiveDiagnostic.Running = false;
        }


        /// <summary>
        /// Attempts to connect to the API, validate the provided username
        /// and then time 40 connections to their gateway to get an average gateway latency,
        /// Results are printed to <lblNetResults/>.
        /// </summary>
        private async Task<bool> Diagnostic_SimpleNetworkTest()
        {
            // Running is set here, but only the success path at the end clears it and sets
            // Complete. Every early return below leaves Running true and Complete unchanged, so
            // the Run button runs the test again on the next click.
            ActiveDiagnostic.Running = true;
            ActiveDiagnostic.SNTReport = "Network Test Results:\r\n";
            lblNetResults.Visible = true;
            lblNetResults.Text = "";
            
            // Get and validate provided test username
            string SNTUsername = txtNetUsername.Text.Trim().ToLower();
            // Only the presence of an '@' is checked. For example, "jdoe" stops here with a
            // message, while "jdoe@corp" goes on to the API lookup.
            if (!SNTUsername.Contains('@'))
            {
                lblNetResults.Text = "Username should include an '@'";
                return false;
            }

            // Get the real IP address of the API URL
            IPAddress IP = IPAddress.Parse("0.0.0.0");
            // Only the first resolved address is tested. A resolver failure surfaces as
            // SocketException and ends the test with a report line.
            try { IP = (await Dns.GetHostEntryAsync("api.desktop-portal.example")).AddressList[0]; }
            catch (SocketException Ex)
            {
                ActiveDiagnostic.SNTReport += $"DNS failed to resolve API hostname!\r\n{Ex.Message}\r\n";
                lblNetResults.Text = "DNS failed to resolve api.desktop-portal.example!\r\n\r\nPlease check your network connection or contact your network administrator.\r\n";
                return false;
            }
            ActiveDiagnostic.SNTReport += $"API address resolved successfully\r\n";

            // Attempt to reach API host on port 443
            IPEndPoint EP = new IPEndPoint(IP, 443);
            // A raw TCP connect to port 443 with a one-second limit checks reachability before any
            // API call is made.
            using (Socket Sock = new Socket(EP.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
            {
                IAsyncResult CanConnect = Sock.BeginConnect(EP, null, null);
                // A refused connection also signals the wait handle, but leaves the socket unconnected.
                if (CanConnect.AsyncWaitHandle.WaitOne(1000, true) && Sock.Connected)
                {
                    Sock.EndConnect(CanConnect);
                    ActiveDiagnostic.SNTReport += $"API is reachable\r\n";
                }
                else
                {
                    Sock.Close();
                    lblNetResults.Text = $"api.desktop-portal.example is unreachable!\r\n\r\nPlease check your network connection or contact your network administrator.\r\n";
                    ActiveDiagnostic.SNTReport += $"API host connection timed out!\r\n";
                    return false;
                }
            }

            // Attempt to validate the provided network test username
            CWAPI.UserConnectionDetails SNTUserData = await APIClient.Get_UserConnectionDetails(SNTUsername, "");
            // The API result's Username is overwritten with the trimmed, lower-cased test name so
            // the report shows exactly what was tested.
            SNTUserData.Username = SNTUsername;
            // A non-null APIErrorMsg is treated as failure. The message, info and exception text
            // all go into the report, and the message and info also go to the label.
            if (SNTUserData.APIErrorMsg != null)
            {
                ActiveDiagnostic.SNTReport += $"Failed to validate username: {SNTUserData.APIErrorMsg}\r\n{SNTUserData.APIErrorInfo}\r\n{SNTUserData.APIErrorEx}\r\n";
                lblNetResults.Text = SNTUserData.APIErrorMsg + "\r\n" + SNTUserData.APIErrorInfo;
                return false;
            }
            ActiveDiagnostic.SNTReport += $"Username: {SNTUserData.Username}\r\nGateway: {SNTUserData.SecureGatewayAddress}\r\nTenant: {SNTUserData.ConnectionAddress}\r\n";
            // Uses += so this gateway line stays above the latency lines added later.
            lblNetResults.Text += $"Gateway address: {SNTUserData.SecureGatewayAddress}\r\n";

            // Time ping gateway
            var Timer = new Stopwatch();

            
            // Get the real IP address of the auth gateway
            IP = IPAddress.Parse("0.0.0.0");
            // The gateway host named by the API is resolved the same way as the API host, using
            // its first address.
            try { IP = (await Dns.GetHostEntryAsync(SNTUserData.SecureGatewayAddress)).AddressList[0]; }
            catch (SocketException Ex)
            {
                ActiveDiagnostic.SNTReport += $"DNS failed to resolve gateway!\r\n{Ex.Message}\r\n";
                lblNetResults.Text = $"DNS failed to resolve gateway address ({SNTUserData.SecureGatewayAddress})!\r\n";
                return false;
            }
            ActiveDiagnostic.SNTReport += $"Gateway resolved to: {IP.ToString()}\r\n";

            // Attempt to reach auth gateway on port 443
            EP = new IPEndPoint(IP, 443);
            // Same one-second reachability check as for the API host, now against the gateway on
            // port 443.
            using (Socket Sock = new Socket(EP.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
            {
                IAsyncResult CanConnect = Sock.BeginConnect(EP, null, null);
                // A refused connection also signals the wait handle, but leaves the socket unconnected.
                if (CanConnect.AsyncWaitHandle.WaitOne(1000, true) && Sock.Connected)
                {
                    Sock.EndConnect(CanConnect);
                    ActiveDiagnostic.SNTReport += $"Gateway is reachable\r\n";
                }
                else
                {
                    Sock.Close();
                    lblNetResults.Text = $"{SNTUserData.SecureGatewayAddress} is unreachable!\r\n\r\nPlease check your network connection or contact your network administrator.\r\n";
                    ActiveDiagnostic.SNTReport += $"Gateway connection timed out!\r\n";
                    return false;
                }
            }

            // Time 40 pings to gateway
            try
            {
                // Each of the 40 passes opens a new blocking socket and times only the Connect
                // call. The single Stopwatch keeps adding up across passes, so Elapsed ends as the
                // total connect time.
                for (int i = 0; i < 40; i++)
                {
                    using (Socket Sock = new Socket(EP.AddressFamily, SocketType.Stream, ProtocolType.Tcp))
                    {
                        // Reading Elapsed before Start lets the report line subtract it and show
                        // this pass alone. For example, if Elapsed was 300 ms before and 327.4 ms
                        // after, the line shows 27.4ms.
                        double TotalMS = Timer.Elapsed.TotalMilliseconds;
                        Sock.Blocking = true;
                        Timer.Start();
                        Sock.Connect(EP);
                        Timer.Stop();
                        Sock.Disconnect(true);
                        ActiveDiagnostic.SNTReport += $"{SNTUserData.SecureGatewayAddress}    {Math.Round(Timer.Elapsed.TotalMilliseconds - TotalMS, 2)}ms\r\n";
                        // Progress is i/40 as a percentage, so it shows 0% on the first pass and
                        // 98% on the last. The running average divides the total by i+1; for
                        // example, 120 ms after 4 passes shows 30ms.
                        UpdateStatus(null, $"{Math.Round((double)i / 40 * 100, 0)}%    {Math.Round(Timer.Elapsed.TotalMilliseconds / (i+1), 2)}ms");
                    }
                }
            }
            catch (SocketException Ex)
            {
                lblNetResults.Text = $"{SNTUserData.SecureGatewayAddress} is unreachable!\r\n\r\nPlease check your network connection or contact your network administrator.\r\n";
                ActiveDiagnostic.SNTReport += $"Gateway connection failed!\r\n{Ex.Message}\r\n";
                return false;
            }
            
            // The average is the total connect time over 40 passes. For example, 1200 ms in all
            // gives 30 ms, which falls in the 2–100 band and adds "Connection looks good!".
            double GatewayLatency = Math.Round(Timer.Elapsed.TotalMilliseconds / 40, 2);
            lblNetResults.Text += $"Gateway latency: {GatewayLatency}ms\r\n";
            ActiveDiagnostic.SNTReport += $"Average Latency: {GatewayLatency}ms\r\n";
            // At 2 ms or less neither closing message is added; only the latency figure is shown.
            if (GatewayLatency > 2 && GatewayLatency < 100)
            {
                this.lblNetResults.Text += "\r\nConnection looks good!";
            }
            else if (GatewayLatency >= 100) 
            {
                this.lblNetResults.Text += "\r\nHigh latency detected to gateway.";
            }
            
            // Wrap Up
            ActiveDiagnostic.Running = false;
            // Complete makes the next Run click in btnNetRun_Click send the report by email
            // instead of testing again.
            ActiveDiagnostic.Complete = true;
            return true;
        }

        private void btnDeleteCreds_Click(object sender, EventArgs e)
        {
            // A new Diagnostics object is stored before the diagnostic runs, because
            // Diagnostic_ClearSavedCredentials marks this instance finished.
            ActiveDiagnostic = new Diagnostics(Diagnostics.ClearSavedCredentialsName);
            Diagnostic_ClearSavedCredentials();
        }

        private void btnSimpleNetwork_Click(object sender, EventArgs e)
        {
            // Starts a fresh network-test diagnostic and resets the tab's layout before showing
            // it.
            ActiveDiagnostic = new Diagnostics(Diagnostics.SimpleNetworkTestName);
            RefreshNetworkTab();
            tabControl.SelectedTab = tabNetworkTest;
        }
        
        /// <summary>
        /// Async void, so the form keeps painting during the awaited DNS and API calls inside the
        /// test.
        /// </summary>
        private async void btnNetRun_Click(object sender, EventArgs e)
        {
            // The same button either runs the test or, once a test has set Complete, emails the
            // report.
            if (!ActiveDiagnostic.Complete)
            {
                UseWaitCursor = true;

                // Moves Run from the y 97 that RefreshNetworkTab sets down to y 238 while the
                // results label is shown.
                btnNetRun.Location = new Point(73, 238);
                btnNetRun.Enabled = false;
                txtNetUsername.Enabled = false;
                btnNetDone.Enabled = false;
                Refresh();
                
                // On success the username box is reused for email addresses and the button becomes
                // Send. Because Complete is now true, the next click goes to btnNetEmail_Click.
                if (await Diagnostic_SimpleNetworkTest())
                {
                    btnNetRun.Text = "Send";
                    lblNetUsername.Text = "Email Address";
                    txtNetUsername.Text = "";
                }
                else
                {
                    // A failed test marks the input frame red. The controls are still enabled
                    // again below, so the user can edit and retry.
                    panelNetUsernameFrameOuter.BackColor = ColorPalette.CJ.Extended.DaylightRed;
                }

                UseWaitCursor = false;
                btnNetRun.Enabled = true;
                txtNetUsername.Enabled = true;
                btnNetDone.Enabled = true;
                Refresh();
            }
            else
            {
                btnNetEmail_Click();
            }
        }
        
        /// <summary>
        /// Sends ActiveDiagnostic.SNTReport to each address in the box, with a subject that carries
        /// the current local time.
        /// </summary>
        private void btnNetEmail_Click()
        {
            this.UseWaitCursor = true;
            string[] EmailAddies;
            if (txtNetUsername.Text.Contains(";")) EmailAddies = txtNetUsername.Text.Trim().Split(';');
            else if (txtNetUsername.Text.Contains(",")) EmailAddies = txtNetUsername.Text.Trim().Split(',');
            else EmailAddies = new string[] { txtNetUsername.Text.Trim() };

            foreach (string EA in EmailAddies)
            {
                // Each address is checked before sending. The first one that fails validation
                // marks the frame red and returns, so addresses before it have already been sent
                // and the ones after it are skipped.
                if (Email.ValidateAddress(EA))
                {
                    txtNetUsername.Enabled = false;
                    btnNetRun.Enabled = false;
                    btnNetDone.Enabled = false;

                    // A failed send does not stop the loop; the frame colour ends up showing the
                    // result of the last address sent.
                    if (Email.Send(EA, $"Network Test Results ({DateTime.Now.ToString("MM/dd/yy HH:mm:ss")})", ActiveDiagnostic.SNTReport))
                    {
                        panelNetUsernameFrameOuter.BackColor = ColorPalette.CJ.Extended.EarthGreen;
                    }
                    else
                    {
                        panelNetUsernameFrameOuter.BackColor = ColorPalette.CJ.Extended.DaylightRed;
                    }

                    txtNetUsername.Enabled = true;
                    btnNetRun.Enabled = true;
                    btnNetDone.Enabled = true;
                }
                else
                {
                    panelNetUsernameFrameOuter.BackColor = ColorPalette.CJ.Extended.DaylightRed;
                    txtNetUsername.Enabled = true;
                    btnNetRun.Enabled = true;
                    btnNetDone.Enabled = true;

                    this.UseWaitCursor = false;
                    return;
                }
            }
            this.UseWaitCursor = false;
        }

        private void btnNetDone_Click(object sender, EventArgs e)
        {
            tabControl.SelectedTab = tabHelp;
        }

        /// <summary>
        /// Puts the tab back in its pre-test state: Run at its upper position, the username label,
        /// results hidden.
        /// </summary>
        private void RefreshNetworkTab()
        {
            btnNetRun.Location = new Point(73, 97);
            btnNetRun.Text = "Run";
            lblNetUsername.Text = "Username";
            lblNetResults.Visible = false;
            txtNetUsername.Focus();
            // The test username is copied from the main login box and fully selected, so typing
            // replaces it.
            txtNetUsername.Text = txtUsername.Text;
            txtNetUsername.SelectAll();
        }

        private void btnResetPrefs_Click(object sender, EventArgs e)
        {
            ActiveDiagnostic = new Diagnostics(Diagnostics.ResetPreferencesName);
            Diagnostic_ResetPreferences();
        }

        /// <summary>
        /// Built by CreateToggles and read by every CheckedChanged handler below. Before
        /// CreateToggles runs, these handlers would assign null images.
        /// </summary>
        private Bitmap ToggleOn { get; set; }
        private Bitmap ToggleOff { get; set; }

        /// <summary>
        /// Recolours the back-button resource into Colors.Primary by pixel alpha. Fully transparent
        /// pixels stay transparent. Pixels with alpha from 1 to 149 take Primary at their own
        /// alpha, for example alpha 80 becomes Primary at 80. Pixels with alpha 150 and up become
        /// plain Primary.
        /// </summary>
        private Bitmap GetRABackButton()
        {
            Bitmap backImage = Properties.Resources.Button_Back;
            // colorize back image
            Bitmap backButton = new Bitmap(backImage.Width, backImage.Height);
            for (int x = 0; x < backButton.Width; x++) for (int y = 0; y < backButton.Height; y++)
                {
                    Color c = backImage.GetPixel(x, y);
                    if (c.A == 0) backButton.SetPixel(x, y, Color.Transparent);
                    if (c.A > 0) backButton.SetPixel(x, y, Color.FromArgb(c.A, Colors.Primary));
                    // This check comes last so that for alpha 150 and up it overrides the
                    // partial-alpha colour set just above.
                    if (c.A >= 150) backButton.SetPixel(x, y, Colors.Primary);
                }
            return backButton;
        }

        /// <summary>
        /// Builds the on and off toggle images from one template by sorting pixels into bands by
        /// alpha, then sets each preference control's starting image.
        /// </summary>
        private void CreateToggles()
        { 
            Bitmap toggle = Properties.Resources.ToggleTemplate;

            ToggleOn = new Bitmap(toggle.Width, toggle.Height);
            ToggleOff = new Bitmap(toggle.Width, toggle.Height);
            for (int x = 0; x < ToggleOn.Width; x++) for (int y = 0; y < ToggleOn.Height; y++)
                {
                    Color c = toggle.GetPixel(x, y);
                    // An alpha of 0 also matches the next band's test (below 100), which writes
                    // Primary at alpha 0. The pixel stays transparent either way.
                    if (c.A == 0)
                    {
                        ToggleOn.SetPixel(x, y, Color.Transparent);
                        ToggleOff.SetPixel(x, y, Color.Transparent);
                    }
                    // The alpha bands are: below 100 is the border, kept at its alpha in Primary;
                    // 100–149 is the background in Primary; 150–199 is the track, Primary when on
                    // and Secondary when off; exactly 200 is the knob in white; anything above 200
                    // is copied unchanged. For example, alpha 170 becomes Primary in ToggleOn and
                    // Secondary in ToggleOff.
                    if (c.A < 100) // Border
                    {
                        ToggleOn.SetPixel(x, y, Color.FromArgb(c.A, Colors.Primary));
                        ToggleOff.SetPixel(x, y, Color.FromArgb(c.A, Colors.Primary));
                    }
                    else if (c.A < 150) // Background
                    {
                        ToggleOn.SetPixel(x, y, Colors.Primary);
                        ToggleOff.SetPixel(x, y, Colors.Primary);
                    }
                    else if (c.A < 200) // Toggle region off
                    {
                        ToggleOn.SetPixel(x, y, Colors.Primary);
                        ToggleOff.SetPixel(x, y, Colors.Secondary);
                    }
                    else if (c.A == 200) // Toggle
                    {
                        ToggleOn.SetPixel(x, y, Color.White);
                        ToggleOff.SetPixel(x, y, Color.White);
                    }
                    else
                    {
                        ToggleOn.SetPixel(x, y, c);
                        ToggleOff.SetPixel(x, y, c);
                    }
                }
            // Mirroring the off image moves the knob to the other side, so one template serves
            // both states.
            ToggleOff.RotateFlip(RotateFlipType.RotateNoneFlipX);

            // These are starting images only: all on except chkWindowsPrint. The CheckedChanged
            // handlers swap images afterwards whenever a control's Checked value changes.
            toggleSaveLogin.FlatAppearance.BorderSize = 0;
            toggleSaveLogin.BackgroundImage = ToggleOn;
            chkUseAllMonitors.FlatAppearance.BorderSize = 0;
            chkUseAllMonitors.BackgroundImage = ToggleOn;
            chkBlueBar.FlatAppearance.BorderSize = 0;
            chkBlueBar.BackgroundImage = ToggleOn;
            chkWindowsPrint.FlatAppearance.BorderSize = 0;
            chkWindowsPrint.BackgroundImage = ToggleOff;
            chkAllowStoredPasswords.FlatAppearance.BorderSize = 0;
            chkAllowStoredPasswords.BackgroundImage = ToggleOn;
            chkAllowTelemetry.FlatAppearance.BorderSize = 0;
            chkAllowTelemetry.BackgroundImage = ToggleOn;


            lblPref0.ForeColor = Colors.Primary;
        }

        private void toggleSaveLogin_CheckedChanged(object sender, EventArgs e)
        {
            if (toggleSaveLogin.Checked) toggleSaveLogin.BackgroundImage = ToggleOn;
            else toggleSaveLogin.BackgroundImage = ToggleOff;
        }

        private void chkUseAllMonitors_CheckedChanged(object sender, EventArgs e)
        {
            if (chkUseAllMonitors.Checked) chkUseAllMonitors.BackgroundImage = ToggleOn;
            else chkUseAllMonitors.BackgroundImage = ToggleOff;
        }

        private void chkBlueBar_CheckedChanged(object sender, EventArgs e)
        {
            if (chkBlueBar.Checked) chkBlueBar.BackgroundImage = ToggleOn;
            else chkBlueBar.BackgroundImage = ToggleOff;
        }

        /// <summary>
        /// Besides swapping the image, this handler passes the new checked state of chkWindowsPrint
        /// to ToggleThinPrint.
        /// </summary>
        private void chkThinPrint_CheckedChanged(object sender, EventArgs e)
        {
            if (chkWindowsPrint.Checked)
            {
                chkWindowsPrint.BackgroundImage = ToggleOn;
                ToggleThinPrint(true);
            }
            else
            {
                chkWindowsPrint.BackgroundImage = ToggleOff;
                ToggleThinPrint(false);
            }
        }

        private void chkAllowStoredPasswords_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAllowStoredPasswords.Checked) chkAllowStoredPasswords.BackgroundImage = ToggleOn;
            else chkAllowStoredPasswords.BackgroundImage = ToggleOff;
        }

        private void chkAllowTelemetry_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAllowTelemetry.Checked) chkAllowTelemetry.BackgroundImage = ToggleOn;
            else chkAllowTelemetry.BackgroundImage = ToggleOff;
        }

        /// <summary>
        /// Sets up the RD client tab by looking for a per-user install and a machine-wide install
        /// of the client.
        /// </summary>
        private void BringToWVDScreen()
        {
            bool userClientExists = File.Exists(WvdEnvironment.UserInstallExe);
            bool machineClientExists = File.Exists(WvdEnvironment.MachineInstallExe);

            // Only when neither install exists is the download host pinged, with a 2000 ms
            // timeout. Without braces the else pairs with the ping check, so the error text
            // appears only when no client exists and the host cannot be reached.
            if (!userClientExists && !machineClientExists)
                if (SharedLibrary.PingUri(WvdEnvironment.DownloadUri.DnsSafeHost, 2000).Successful)
                    btnLaunchWVDClient.Text = "Install RD Client";
                else
                    lblWvdClientError.Text = "Unable to reach download, please contact your administrator.";
            
            // The Tag holds the executable to launch, preferring the per-user install. Null tells
            // LaunchWvdClient to download and install first.
            btnLaunchWVDClient.Tag = userClientExists ? WvdEnvironment.UserInstallExe : machineClientExists ? WvdEnvironment.MachineInstallExe : null;

            tabControl.SelectedTab = tabWvd;
        }

        /// <summary>
        /// Downloads and extracts the WVD client
        /// </summary>
        public static async Task<bool> DownloadClient()
        {
            try
            {
                if (Directory.Exists(WvdEnvironment.UserInstallLoc))
                    Directory.Delete(WvdEnvironment.UserInstallLoc, true);
                Directory.CreateDirectory(WvdEnvironment.UserInstallLoc);
            }
            catch (Exception ex)
            {
                // Folder errors are logged and reported as false. Download and unzip failures
                // return false from their result objects without reaching this catch.
                Log.Add(ex, "Failed to create WVD install directory");
                return false;
            }

            if (!SharedLibrary.Download(WvdEnvironment.DownloadUri, WvdEnvironment.DownloadPath).Successful)
                return false;

            if (!SharedLibrary.Unzip(WvdEnvironment.DownloadPath, WvdEnvironment.UserInstallLoc, true).Successful)
                return false;

            return File.Exists(WvdEnvironment.UserInstallExe);
        }

        /// <summary>
        /// Same steps as DownloadClient, but also points the launch button's Tag at the new
        /// executable so the next click launches it.
        /// </summary>
        private async Task<bool> DownloadClientInteractive()
        {
            try
            {
                if (Directory.Exists(WvdEnvironment.UserInstallLoc))
                    Directory.Delete(WvdEnvironment.UserInstallLoc, true);
                Directory.CreateDirectory(WvdEnvironment.UserInstallLoc);
            }
            catch (Exception ex)
            {
                Log.Add(ex, "Failed to create WVD install directory");
                return false;
            }
            
            if (!SharedLibrary.Download(WvdEnvironment.DownloadUri, WvdEnvironment.DownloadPath).Successful)
                return false;

            if (!SharedLibrary.Unzip(WvdEnvironment.DownloadPath, WvdEnvironment.UserInstallLoc, true).Successful)
                return false;

            // Tag is left null when extraction did not produce the executable, so the next click
            // tries the install again.
            btnLaunchWVDClient.Tag = File.Exists(WvdEnvironment.UserInstallExe) ? WvdEnvironment.UserInstallExe : null;
            return File.Exists(WvdEnvironment.UserInstallExe);
        }

        private void LaunchWvdClient()
        {
            lblWvdClientError.Text = string.Empty;

            // A null Tag means no client was found by BringToWVDScreen or installed since, so this
            // click installs instead of launching.
            if (btnLaunchWVDClient.Tag == null)
            {
                btnLaunchWVDClient.Text = "Installing...";
                btnLaunchWVDClient.Enabled = false;

                // DownloadClientInteractive contains no await, so it runs to completion on this
                // thread before GetResult returns. The UI stays blocked for the whole download and
                // extraction.
                var result = DownloadClientInteractive().GetAwaiter().GetResult();

                // On success the button text offers launching, and the Tag was already set inside
                // DownloadClientInteractive.
                btnLaunchWVDClient.Text = result ? "Launch RD Client" : "Install RD Client";

                if (!result)
                    lblWvdClientError.Text = "Install failed, please try again or use the Web Client.";

                btnLaunchWVDClient.Enabled = true;
            }
            else
            {
                btnLaunchWVDClient.Enabled = false;
                // Starts the executable path held in Tag. The button is disabled only for the
                // duration of this call.
                Process.Start(btnLaunchWVDClient.Tag.ToString());
                btnLaunchWVDClient.Enabled = true;
            }
        }

        private void LaunchWvdH5() => Process.Start(WvdEnvironment.H5Uri.ToString());

        /// <summary>
        /// Resets the password reset tab: the username is taken from the current connection and
        /// locked, the code and password inputs are disabled or hidden, and the button's Tag starts
        /// at Request.
        /// </summary>
        private void BringToSSPRScreen()
        {
            lblSSPRError.Text = "";
            lblSSPRErrorHelp.Text = "";

            txtSSPRUsername.Text = CurrentConnection.Details.Username;
            panelSSPRUsernameFrameInner.Enabled = false;

            panelSSPRCodeFrameInner.Enabled = false;

            txtSSPRPassword.Text = "";
            panelSSPRPasswordFrameInner.Enabled = false;
            lblSSPRNewPassword.Visible = false;
            panelSSPRPasswordFrameOuter.Visible = false;

            txtSSPRPassword.Text = "";
            panelSSPRConfirmPasswordFrameInner.Enabled = false;
            lblSSPRConfirmPassword.Visible = false;
            panelSSPRConfirmPasswordFrameOuter.Visible = false;

            txtSSPRConfirmPassword.Text = "";

            btnSSPRRequestCode.Enabled = true;
            btnSSPRRequestCode.Text = "Request Code";
            btnSSPRRequestCode.Tag = SSPRState.Request;

            btnSSPRCancel.Text = "Cancel";
            cmbSSPRMethod.Enabled = true;
            cmbSSPRMethod.Items.Clear();
            // A method is offered only when the connection details hold a non-blank email or
            // phone. With neither, the list stays empty, nothing is selected, and a request passes
            // false for both methods.
            if (!string.IsNullOrWhiteSpace(CurrentConnection.Details.UserEmail))
                cmbSSPRMethod.Items.Add("Email");
            if (!string.IsNullOrWhiteSpace(CurrentConnection.Details.UserPhone))
                cmbSSPRMethod.Items.Add("Phone");
            if (cmbSSPRMethod.Items.Count > 0) cmbSSPRMethod.SelectedIndex = 0;
            pnlSSPRSelect.Visible = false;
            pnlSSPRSelect.Location = new Point(73, 95);

            tabControl.SelectedTab = tabSSPR;
            ActiveControl = txtSSPRUsername;
        }

        /// <summary>
        /// Runs one step of the reset flow chosen by the request button's Tag: Request asks for a
        /// code, Reset submits the code and new password, Done returns to the connect tab. A
        /// successful step advances the Tag.
        /// </summary>
        private async Task SSPRRequestAndResetAsync(SSPRState action)
        {
            // Frame colours are reset first so that red marks from an earlier attempt clear before
            // the new checks.
            panelSSPRUsernameFrameOuter.BackColor = Color.FromName("Highlight");
            panelSSPRCodeFrameOuter.BackColor = Color.FromName("Highlight");
            panelSSPRPasswordFrameOuter.BackColor = Color.FromName("Highlight");
            panelSSPRConfirmPasswordFrameOuter.BackColor = Color.FromName("Highlight");
            lblSSPRError.Text = "";
            lblSSPRErrorHelp.Text = "";

            // A code request needs no field checks here; only the Reset step validates input.
            if (action == SSPRState.Request) { }
            // Check fields
            else if (action == SSPRState.Reset)
            {
                // The code must be exactly six characters. For example, "12345" or "1234567" stops
                // here with the code field marked red and focused.
                if (!txtSSPRCode.Text.Length.Equals(6))
                {
                    lblSSPRError.Text = "The reset code will be six characters long.";
                    panelSSPRCodeFrameOuter.BackColor = ColorPalette.CJ.Extended.DaylightRed;
                    ActiveControl = txtSSPRCode;
                    return;
                }

                // The new password needs at least six characters, and the confirmation must match
                // it exactly, including case.
                if (txtSSPRPassword.Text.Length < 6)
                {
                    lblSSPRError.Text = "Your requested password is not long enough.";
                    panelSSPRPasswordFrameOuter.BackColor = ColorPalette.CJ.Extended.DaylightRed;
                    ActiveControl = txtSSPRPassword;
                    return;
                }

                if (!txtSSPRConfirmPassword.Text.Equals(txtSSPRPassword.Text))
                {
                    lblSSPRError.Text = "Your confirmation password does not match.";
                    panelSSPRPasswordFrameOuter.BackColor = ColorPalette.CJ.Extended.DaylightRed;
                    panelSSPRConfirmPasswordFrameOuter.BackColor = ColorPalette.CJ.Extended.DaylightRed;
                    ActiveControl = txtSSPRConfirmPassword;
                    return;
                }
            }

            // All inputs and both buttons are disabled during the API call. Validation failures
            // above return before this point, so they leave controls as they were.
            panelSSPRUsernameFrameInner.Enabled = false;
            panelSSPRCodeFrameInner.Enabled = false;
            panelSSPRPasswordFrameInner.Enabled = false;
            panelSSPRConfirmPasswordFrameInner.Enabled = false;
            cmbSSPRMethod.Enabled = false;
            btnSSPRRequestCode.Enabled = false;
            btnSSPRCancel.Enabled = false;

            
            if (action == SSPRState.Request)
            {
                // The email and phone flags come from the selected method text, so at most one is
                // true.
                var results = await APIClient.RequestResetCodeAsync(txtSSPRUsername.Text.Trim(), "Email".Equals(cmbSSPRMethod.SelectedItem), "Phone".Equals(cmbSSPRMethod.SelectedItem));

                if (results.Successfull)
                {
                    // Once the code is sent, the code, new password and confirmation inputs are
                    // shown and enabled, and the next press submits the reset.
                    pnlSSPRSelect.Visible = true;
                    panelSSPRCodeFrameInner.Enabled = true;
                    ActiveControl = txtSSPRCode;
                    panelSSPRPasswordFrameInner.Enabled = true;
                    lblSSPRNewPassword.Visible = true;
                    panelSSPRPasswordFrameOuter.Visible = true;
                    panelSSPRConfirmPasswordFrameInner.Enabled = true;
                    lblSSPRConfirmPassword.Visible = true;
                    panelSSPRConfirmPasswordFrameOuter.Visible = true;
                    btnSSPRRequestCode.Text = "Reset";
                    btnSSPRRequestCode.Tag = SSPRState.Reset;
                }
                else
                {
                    lblSSPRError.Text = results.ErrorMessage;
                    lblSSPRErrorHelp.Text = results.ErrorDetails;
                    cmbSSPRMethod.Enabled = true;
                    // Code 201 marks the username frame red. Other failure codes show only the
                    // error text.
                    if (results.Code == 201) panelSSPRUsernameFrameOuter.BackColor = ColorPalette.CJ.Extended.DaylightRed;
                    ActiveControl = txtSSPRUsername;
                }
            }
            else if (action == SSPRState.Reset)
            {
                // The new password goes to the API as a SecureString made by Crypt.ToSecureString.
                var results = await APIClient.ResetPasswordByCodeAsync(txtSSPRUsername.Text.Trim(), txtSSPRCode.Text, Crypt.ToSecureString(txtSSPRPassword.Text));

                if (results.Successfull)
                {
                    lblErrorConnection.Text = "";
                    panelPasswordFrameOuter.BackColor = Color.FromName("Highlight");
                    // On success the new password is copied into the main login's password box,
                    // and the reset entry button is hidden.
                    txtPassword.Text = txtSSPRPassword.Text;
                    btnSSPR.Visible = false;
                    lblSSPRError.Text = "Your password has been reset successfully.";
                    // An AADDS directory gets a longer wait notice than other directory types.
                    if (CurrentConnection.Details.DirectoryType == "AADDS")
                        lblSSPRErrorHelp.Text = "Please allow up to 20 minutes before using the new password to login.";
                    else
                        lblSSPRErrorHelp.Text = "If it does not work immediately, please wait a few minutes and try again.";
                    btnSSPRCancel.Text = "Done";
                    // Done makes the next press of the request button return to the connect tab.
                    btnSSPRRequestCode.Tag = SSPRState.Done;
                }
                else
                {
                    lblSSPRError.Text = results.ErrorMessage;
                    lblSSPRErrorHelp.Text = results.ErrorDetails;
                    panelSSPRCodeFrameInner.Enabled = true;
                    panelSSPRPasswordFrameInner.Enabled = true;
                    panelSSPRConfirmPasswordFrameInner.Enabled = true;

                    // Code 202 marks and focuses the code field, and 203 marks the password
                    // fields. Any other code shows only the message, with the inputs enabled again
                    // for retry.
                    if (results.Code == 202)
                    {
                        panelSSPRCodeFrameOuter.BackColor = ColorPalette.CJ.Extended.DaylightRed;
                        ActiveControl = txtSSPRCode;
                    }

                    if (results.Code == 203)
                    {
                        panelSSPRPasswordFrameOuter.BackColor = ColorPalette.CJ.Extended.DaylightRed;
                        panelSSPRConfirmPasswordFrameOuter.BackColor = ColorPalette.CJ.Extended.DaylightRed;
                        ActiveControl = txtSSPRPassword;
                    }
                }
            }
            else if (action == SSPRState.Done)
            {
                btnBackToConnectTab_Click(null, null);
            }

            // Every path that reaches this point enables both buttons again, including the Done
            // step.
            btnSSPRCancel.Enabled = true;
            btnSSPRRequestCode.Enabled = true;
        }
    }
}
