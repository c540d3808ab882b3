/*
 * Styles the client's main form. PaintForm builds the window title and title-bar label from the
 * branding values in Library.RegistryData, and colors the tabs and buttons from Colors.Primary and
 * Colors.Secondary. It also loads a banner image, fills the username box from saved logins, and
 * writes the support help text. Along the way it calls CreateToggles and then SetPreferenceTab,
 * which copies Data.Preferences into the preference checkboxes, and it ends with Refresh. The file
 * also declares the SSPRState steps, a Diagnostics record for one diagnostic run, and
 * WvdEnvironment, which holds install paths and addresses for a Remote Desktop client.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CredentialManagement;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json.Linq;
using NullOps.RdpSigner;
using Library = Cloud_Workspace_Client.Library;
using Properties = Cloud_Workspace_Client.Properties;
using Cloud_Workspace_Client;
using Microsoft.Win32;
using SharedCrypt;
using System.Web.Script.Serialization;
using System.Web;
using System.Management;
using System.Xml.Serialization;
using static Cloud_Workspace_Client.Library;
using static Cloud_Workspace_Client.Properties.Resources;

namespace Cloud_Workspace_Client
{
    public partial class Client : Form
    {
        /// <summary>
        /// Reads Library.RegistryData, Data and the Colors palette and writes them onto the
        /// designer's controls, so those controls must already exist when this runs.
        /// </summary>
        private void PaintForm()
        {
            // ExtractAssociatedIcon takes the icon that belongs to the file at CustomIconPath.
            Icon = Icon.ExtractAssociatedIcon(Library.CustomIconPath);
            Text = Library.RegistryData.ClientName;

            //Determine & Display Html 5 or Client Title
            if (Library.RegistryData.Brand_ShowCompanyNameInTitle && Library.RegistryData.Brand_CompanyName == "TelbeDor" &&
                Library.RegistryData.ClientName == "Cloud Workspace")
            {
                // One fixed pair of company name and client name gets its own fixed title instead
                // of the usual "company | client" text.
                lblTitleBar.Text = "   GaldaLor | Virtual Desktop Service";
            }
            else if (Library.RegistryData.Brand_ShowCompanyNameInTitle && Library.RegistryData.Brand_CompanyName != "")
            {
                // For example, a company "Alpha" and client "Desk" give "   Alpha | Desk". All
                // three branches start the text with three spaces, and the restricted-label check
                // below compares against that padded text.
                lblTitleBar.Text = "   " + Library.RegistryData.Brand_CompanyName + " | " + Library.RegistryData.ClientName;
            }
            else
            {
                lblTitleBar.Text = "   " + Library.RegistryData.ClientName;
            }


            picBanner.BringToFront();

            // Top bar paint
            btnMinimizeClient.FlatAppearance.BorderSize = 0;
            // Alpha 20 of 255 is white at about 8% opacity, so hovering lightens the button
            // slightly and keeps its own color showing through.
            btnMinimizeClient.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(20, 255, 255, 255);

            btnCloseClient.FlatAppearance.BorderSize = 0;
            btnCloseClient.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(20, 255, 255, 255);

            btnMenu.FlatAppearance.BorderSize = 0;
            btnMenu.Text = "";
            btnMenu.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(20, 255, 255, 255);
            btnMenu.ForeColor = Colors.Secondary;
            // The tooltip text comes from the button's Tag, so Tag must be set in the designer;
            // ToString on a null Tag throws.
            new System.Windows.Forms.ToolTip().SetToolTip(btnMenu, btnMenu.Tag.ToString());

            btnFeedback.FlatAppearance.BorderSize = 0;
            btnFeedback.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(20, 255, 255, 255);
            btnFeedback.BackColor = Colors.Primary;
            btnFeedback.ForeColor = Colors.Secondary;
            btnFeedback.BringToFront();
            new System.Windows.Forms.ToolTip().SetToolTip(btnFeedback, btnFeedback.Tag.ToString());


            //Populate Removeable Usernames
            if (Data.SavedLogins.Count > 0)
            {
                // The Contains check keeps the autocomplete list free of duplicates when several
                // saved logins share a username or the list already holds it.
                Data.SavedLogins.ForEach(x =>
                {
                    if (!txtUsername.AutoCompleteCustomSource.Contains(x.Username))
                    {
                        txtUsername.AutoCompleteCustomSource.Add(x.Username);
                    }
                });
            }

            //Autofill Last Username
            if (Data.LastLogin != null)
            {
                //If there is no username, clear the textbox
                switch (Data.LastLogin.Username)
                {
                    // A last login with a null username leaves the box empty instead of keeping
                    // any earlier text.
                    case null:
                        txtUsername.Text = "";
                        break;
                    default:
                        txtUsername.Text = Data.LastLogin.Username;
                        break;
                }
            }


            //Connect Tab Panel Color
            panelTitleBar.BackColor = Colors.Primary;
            picBanner.BackColor = Colors.Primary;

            //Connect Tab Banner Logo
            if (System.IO.File.Exists(Library.RegistryData.GetClientOrUpdaterPath(@"banner.png")))
            {
                // Banner files are tried in the order png, jpg, gif, bmp, and the first one that
                // exists wins. If none exists, the embedded CJBanner resource is used.
                picBanner.BackgroundImage = System.Drawing.Image.FromFile(Library.RegistryData.GetClientOrUpdaterPath(@"banner.png"));
            }
            else if (System.IO.File.Exists(Library.RegistryData.GetClientOrUpdaterPath(@"banner.jpg")))
            {
                picBanner.BackgroundImage = System.Drawing.Image.FromFile(Library.RegistryData.GetClientOrUpdaterPath(@"banner.jpg"));
            }
            else if (System.IO.File.Exists(Library.RegistryData.GetClientOrUpdaterPath(@"banner.gif")))
            {
                picBanner.BackgroundImage = System.Drawing.Image.FromFile(Library.RegistryData.GetClientOrUpdaterPath(@"banner.gif"));
            }
            else if (System.IO.File.Exists(Library.RegistryData.GetClientOrUpdaterPath(@"banner.bmp")))
            {
                picBanner.BackgroundImage = System.Drawing.Image.FromFile(Library.RegistryData.GetClientOrUpdaterPath(@"banner.bmp"));
            }
            else
            {
                //If no banner is present
                picBanner.BackgroundImage = Properties.Resources.CJBanner;
            }

            if ((lblTitleBar.Text.Equals("   TelbeDor | Cloud Workspace")))
            {
                // Compares the finished label text, so whether this label shows depends on which
                // title branch above produced the text.
                lblRestricted.Visible = true;
            }

            //Set all individual panel colors
            this.BackColor = Colors.Secondary;
            //Panels
            tabConnect.BackColor = Colors.Secondary;
            // Every tab page gets the secondary color, the same as the form's background.
            tabRemoteApp.BackColor = Colors.Secondary;
            tabPreferences.BackColor = Colors.Secondary;
            tabNetworkTest.BackColor = Colors.Secondary;
            tabHelp.BackColor = Colors.Secondary;
            tabWvd.BackColor = Colors.Secondary;
            tabAdvanced.BackColor = Colors.Secondary;
            tabFeedback.BackColor = Colors.Secondary;
            tabSSPR.BackColor = Colors.Secondary;

            //Checkboxes
            CreateToggles();
            //Buttons
            btnConnect.BackColor = Colors.Primary;
            // Each action button uses the primary color for its fill and border and the secondary
            // color for its text. Because the border matches the fill, the flat border blends in.
            btnConnect.ForeColor = Colors.Secondary;
            btnConnect.FlatAppearance.BorderColor = Colors.Primary;
            btnRemoteApps.BackColor = Colors.Primary;
            btnRemoteApps.ForeColor = Colors.Secondary;
            btnRemoteApps.FlatAppearance.BorderColor = Colors.Primary;
            btnBackToConnectTab0.BackColor = Colors.Primary;
            btnBackToConnectTab0.ForeColor = Colors.Secondary;
            btnBackToConnectTab0.FlatAppearance.BorderColor = Colors.Primary;
            btnBackToConnectTab1.BackColor = Colors.Primary;
            btnBackToConnectTab1.ForeColor = Colors.Secondary;
            btnBackToConnectTab1.FlatAppearance.BorderColor = Colors.Primary;
            btnSendFeedback.BackColor = Colors.Primary;
            btnSendFeedback.ForeColor = Colors.Secondary;
            btnSendFeedback.FlatAppearance.BorderColor = Colors.Primary;
            btnBackToPreferencesTab.BackColor = Colors.Primary;
            btnBackToPreferencesTab.ForeColor = Colors.Secondary;
            btnBackToPreferencesTab.FlatAppearance.BorderColor = Colors.Primary;

            //Other Controls
            rtfHelp.BackColor = Colors.Secondary;
            btnHelp.BackColor = Colors.Primary;
            btnHelp.ForeColor = Colors.Secondary;
            btnHelp.FlatAppearance.BorderColor = Colors.Primary;
            btnSimpleNetwork.BackColor = Colors.Primary;
            btnSimpleNetwork.ForeColor = Colors.Secondary;
            btnSimpleNetwork.FlatAppearance.BorderColor = Colors.Primary;
            btnResetPrefs.BackColor = Colors.Primary;
            btnResetPrefs.ForeColor = Colors.Secondary;
            btnResetPrefs.FlatAppearance.BorderColor = Colors.Primary;
            btnDeleteCreds.BackColor = Colors.Primary;
            btnDeleteCreds.ForeColor = Colors.Secondary;
            btnDeleteCreds.FlatAppearance.BorderColor = Colors.Primary;
            btnNetRun.BackColor = Colors.Primary;
            btnNetRun.ForeColor = Colors.Secondary;
            btnNetRun.FlatAppearance.BorderColor = Colors.Primary;
            btnNetDone.BackColor = Colors.Primary;
            btnNetDone.ForeColor = Colors.Secondary;
            btnNetDone.FlatAppearance.BorderColor = Colors.Primary;
            btnSendLogs.BackColor = Colors.Primary;
            btnSendLogs.ForeColor = Colors.Secondary;
            btnSendLogs.FlatAppearance.BorderColor = Colors.Primary;
            btnClearData.BackColor = Colors.Primary;
            btnClearData.ForeColor = Colors.Secondary;
            btnClearData.FlatAppearance.BorderColor = Colors.Primary;

            // The self-service password reset buttons follow the same color scheme.
            btnSSPRRequestCode.BackColor = Colors.Primary;
            btnSSPRRequestCode.ForeColor = Colors.Secondary;
            btnSSPRRequestCode.FlatAppearance.BorderColor = Colors.Primary;
            btnSSPRCancel.BackColor = Colors.Primary;
            btnSSPRCancel.ForeColor = Colors.Secondary;
            btnSSPRCancel.FlatAppearance.BorderColor = Colors.Primary;

            // The buttons on the virtual desktop tab follow the same scheme.
            btnWvd.BackColor = Colors.Primary;
            btnWvd.ForeColor = Colors.Secondary;
            btnWvd.FlatAppearance.BorderColor = Colors.Primary;
            btnBackToConnectTab2.BackColor = Colors.Primary;
            btnBackToConnectTab2.ForeColor = Colors.Secondary;
            btnBackToConnectTab2.FlatAppearance.BorderColor = Colors.Primary;
            btnLaunchWVDClient.BackColor = Colors.Primary;
            btnLaunchWVDClient.ForeColor = Colors.Secondary;
            btnLaunchWVDClient.FlatAppearance.BorderColor = Colors.Primary;
            btnLaunchWVDHTML5.BackColor = Colors.Primary;
            btnLaunchWVDHTML5.ForeColor = Colors.Secondary;
            btnLaunchWVDHTML5.FlatAppearance.BorderColor = Colors.Primary;

            // Brand_BlackLabels switches these four labels from the primary color to plain black.
            if (Library.RegistryData.Brand_BlackLabels)
            {
                lblUsername.ForeColor = Color.Black;
                lblPassword.ForeColor = Color.Black;
                lblSaveLogin.ForeColor = Color.Black;
                lblNetUsername.ForeColor = Color.Black;
            }
            else
            {
                lblUsername.ForeColor = Colors.Primary;
                lblPassword.ForeColor = Colors.Primary;
                lblSaveLogin.ForeColor = Colors.Primary;
                lblNetUsername.ForeColor = Colors.Primary;
            }

            //Preference Loading   
            SetPreferenceTab();

            //Help Text Fill Out
            string PhoneWording = string.IsNullOrWhiteSpace(Library.RegistryData.Brand_SupportPhone) ? "" : "Phone: " + Library.RegistryData.Brand_SupportPhone;
            // Each contact line is empty when its branding value is null or whitespace. The later
            // checks then decide which line breaks to add.
            string EmailWording = string.IsNullOrWhiteSpace(Library.RegistryData.Brand_SupportEmail) ? "" : "Email: " + Library.RegistryData.Brand_SupportEmail;
            // The text says "our" when either contact exists and "your" when neither does. With a
            // phone number and no email, the text is: sentence, blank line, phone line, blank
            // line, then the login line. With neither, it is: sentence, blank line, then the login
            // line. Brand_HTML5 is shown only if it parses as an absolute http or https URI;
            // otherwise a built-in default address is shown.
            rtfHelp.Text = "Please contact " + ((!string.IsNullOrWhiteSpace(Library.RegistryData.Brand_SupportPhone) ? "our" : (!string.IsNullOrWhiteSpace(Library.RegistryData.Brand_SupportEmail) ? "our" : "your"))) + " support team if you experience issues." +
                            "\r\n" + (string.IsNullOrWhiteSpace(PhoneWording) ? "" : "\r\n" + PhoneWording) +
                            (string.IsNullOrWhiteSpace(EmailWording) ? "" : "\r\n" + EmailWording) +
                            ((string.IsNullOrWhiteSpace(PhoneWording) && string.IsNullOrWhiteSpace(EmailWording)) ? "\r\n" : "\r\n\r\n") +
                            "Alternatively, you can login with your credentials at:\r\n" +
                            (Uri.TryCreate(Library.RegistryData.Brand_HTML5, UriKind.Absolute, out Uri HTMLResult) && (HTMLResult.Scheme == Uri.UriSchemeHttp || HTMLResult.Scheme == Uri.UriSchemeHttps) ? Library.RegistryData.Brand_HTML5 : "https://login.portal.example") + ".";

            picPref5Info.BackgroundImage = Properties.Resources.Info;
            new System.Windows.Forms.ToolTip().SetToolTip(picPref5Info, picPref5Info.Tag.ToString());

            lblErrorConnection.Text = "";
            lblVersionNumber.Text += Library.AssemblyVersion + (Library.RegistryData.Dev == true ? " Dev" : "") + (Library.RegistryData.Beta == true ? " Beta" : "");

            toggleSaveLogin.Checked = Data.Preferences.SaveThisLoginToggled;

            // Refresh invalidates the form and repaints it right away, so all the color changes
            // above appear together.
            Refresh();
        }

        /// <summary>
        /// The three steps of the self-service password reset, numbered 0 to 2 in order.
        /// </summary>
        enum SSPRState
        {
            Request = 0,
            Reset = 1,
            Done = 2
        }

        /// <summary>
        /// Copies the saved preferences into the preference checkboxes. It only sets their state
        /// and does not save anything.
        /// </summary>
        private void SetPreferenceTab()
        {
            chkAllowStoredPasswords.Checked = Data.Preferences.AllowStoredCredentials;
            if (Library.RegistryData.Brand_AllowStoredCredentials == false)
            {
                // When branding forbids stored credentials, the checkbox and its label are hidden,
                // but its Checked value above is still taken from the preferences.
                chkAllowStoredPasswords.Visible = false;
                lblPrefStorePasswords.Visible = false;
            }

            chkBlueBar.Checked = Data.Preferences.ShowTheBlueConnectionBar;
            chkUseAllMonitors.Checked = Data.Preferences.UseAllMonitors;
            // The checkbox shows the inverse of UseThinPrint, so it is checked when ThinPrint is
            // off.
            chkWindowsPrint.Checked = !Data.Preferences.UseThinPrint;

            chkAllowTelemetry.Checked = Data.Preferences.TelemetryEnabled;
        }

        /// <summary>
        /// State for one diagnostic task, named by one of the constants below. A new instance
        /// starts as running and not complete, and SNTReport stays null until something assigns it.
        /// </summary>
        public class Diagnostics
        {
            public const string ClearSavedCredentialsName = "ClearSavedCredentials";
            public const string SimpleNetworkTestName = "SimpleNetworkTest";
            public const string ResetPreferencesName = "ResetPreferences";

            public string Name { get; set; }
            public bool Running { get; set; }
            public bool Complete { get; set; }
            public string SNTReport { get; set; }

            public Diagnostics(string Diagnostic)
            {
                Name = Diagnostic;
                Running = true;
                Complete = false;
            }
        }

        /// <summary>
        /// The members marked with =&gt; are computed again on every access. The members with "="
        /// are static fields, set once when the class is first used.
        /// </summary>
        public static class WvdEnvironment
        {
            /// <summary>
            /// The per-user install folder sits under the local application data folder from
            /// SharedLibrary.
            /// </summary>
            public static string UserInstallLoc => SharedLibrary.LocalAppData + "\\Apps\\Remote Desktop";
            public static Uri DownloadUri => new Uri("https://downloads.example/v5/res/msrd.zip");
            /// <summary>
            /// The downloaded archive is saved inside the per-user install folder itself.
            /// </summary>
            public static string DownloadPath => UserInstallLoc + "\\remotedesktop.zip";
            /// <summary>
            /// Built once from UserInstallLoc during type initialization and not recalculated
            /// later.
            /// </summary>
            public static string UserInstallExe = UserInstallLoc + "\\msrdcw.exe";

            /// <summary>
            /// The machine-wide install goes under the Program Files path from SharedLibrary,
            /// alongside the per-user location above.
            /// </summary>
            public static string MachineInstallLoc = SharedLibrary.ProgramFiles + "\\Remote Desktop";
            public static string MachineInstallExe = MachineInstallLoc + "\\msrdcw.exe";

            /// <summary>
            /// A fixed address for the web (HTML5) version of the client, kept next to the install
            /// paths.
            /// </summary>
            public static Uri H5Uri = new Uri("http://aka.ms/wvdweb");
        }
    }
}
