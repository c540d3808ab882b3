using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CredentialManagement;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Runtime.InteropServices.ComTypes;
using System.IO.Compression;
using Newtonsoft.Json.Converters;

namespace Cloud_Workspace_Client
{
    public partial class Client : Form
    {
        /// <summary>
        /// Builds every tab and control; tabs share a 429x294 page inside a TabControl placed at
        /// y=192, so it overlaps the 182-pixel banner below the title bar.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnFeedback = new System.Windows.Forms.Button();
            this.lblRestricted = new System.Windows.Forms.Label();
            this.statusDiagnosticsPrimary = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusDiagnosticsSecondary = new System.Windows.Forms.ToolStripStatusLabel();
            this.btnCloseClient = new System.Windows.Forms.Button();
            this.btnMinimizeClient = new System.Windows.Forms.Button();
            this.lblTitleBar = new System.Windows.Forms.Label();
            this.picBanner = new System.Windows.Forms.PictureBox();
            this.panelTitleBar = new System.Windows.Forms.Panel();
            this.btnMenu = new System.Windows.Forms.Button();
            this.tabWvd = new System.Windows.Forms.TabPage();
            this.lblWvdH5Error = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblWvdClientError = new System.Windows.Forms.Label();
            this.btnBackToConnectTab2 = new System.Windows.Forms.Button();
            this.btnLaunchWVDHTML5 = new System.Windows.Forms.Button();
            this.btnLaunchWVDClient = new System.Windows.Forms.Button();
            this.tabHelp = new System.Windows.Forms.TabPage();
            this.btnClearData = new System.Windows.Forms.Button();
            this.btnSendLogs = new System.Windows.Forms.Button();
            this.rtfHelp = new System.Windows.Forms.RichTextBox();
            this.btnBackToPreferencesTab = new System.Windows.Forms.Button();
            this.btnResetPrefs = new System.Windows.Forms.Button();
            this.btnDeleteCreds = new System.Windows.Forms.Button();
            this.btnSimpleNetwork = new System.Windows.Forms.Button();
            this.lblVersionNumber = new System.Windows.Forms.Label();
            this.tabNetworkTest = new System.Windows.Forms.TabPage();
            this.btnNetDone = new System.Windows.Forms.Button();
            this.lblNetResults = new System.Windows.Forms.Label();
            this.btnNetRun = new System.Windows.Forms.Button();
            this.panelNetUsernameFrameOuter = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtNetUsername = new System.Windows.Forms.TextBox();
            this.lblNetUsername = new System.Windows.Forms.Label();
            this.tabPreferences = new System.Windows.Forms.TabPage();
            this.picPref5Info = new System.Windows.Forms.PictureBox();
            this.lblPrefTelemetry = new System.Windows.Forms.Label();
            this.chkAllowTelemetry = new System.Windows.Forms.CheckBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnBackToConnectTab0 = new System.Windows.Forms.Button();
            this.lblPref0 = new System.Windows.Forms.Label();
            this.lblPrefStorePasswords = new System.Windows.Forms.Label();
            this.lblPrefWindowsPrint = new System.Windows.Forms.Label();
            this.lblPrefBlueBar = new System.Windows.Forms.Label();
            this.lblPrefUseAllMonitors = new System.Windows.Forms.Label();
            this.chkAllowStoredPasswords = new System.Windows.Forms.CheckBox();
            this.chkWindowsPrint = new System.Windows.Forms.CheckBox();
            this.chkBlueBar = new System.Windows.Forms.CheckBox();
            this.chkUseAllMonitors = new System.Windows.Forms.CheckBox();
            this.tabRemoteApp = new System.Windows.Forms.TabPage();
            this.panelRemoteApps = new System.Windows.Forms.Panel();
            this.tabFeedback = new System.Windows.Forms.TabPage();
            this.panelFeedbackTypeFrameOuter = new System.Windows.Forms.Panel();
            this.cmbFeedbackType = new System.Windows.Forms.ComboBox();
            this.lblFeedbackLimit = new System.Windows.Forms.Label();
            this.btnBackToConnectTab1 = new System.Windows.Forms.Button();
            this.btnSendFeedback = new System.Windows.Forms.Button();
            this.panelFeedbackEmailFrameOuter = new System.Windows.Forms.Panel();
            this.panelFeedbackFrameInner = new System.Windows.Forms.Panel();
            this.txtFeedbackEmail = new System.Windows.Forms.TextBox();
            this.panelFeedbackMsgFrameOuter = new System.Windows.Forms.Panel();
            this.panelFeedbackMsgFrameInner = new System.Windows.Forms.Panel();
            this.txtFeedbackMsg = new System.Windows.Forms.TextBox();
            this.tabConnect = new System.Windows.Forms.TabPage();
            this.btnWvd = new System.Windows.Forms.Button();
            this.btnSSPR = new System.Windows.Forms.Label();
            this.btnRemoteApps = new System.Windows.Forms.Button();
            this.btnConnect = new System.Windows.Forms.Button();
            this.toggleSaveLogin = new System.Windows.Forms.CheckBox();
            this.lblErrorConnection = new System.Windows.Forms.Label();
            this.lblSaveLogin = new System.Windows.Forms.Label();
            this.lblUsername = new System.Windows.Forms.Label();
            this.panelPasswordFrameOuter = new System.Windows.Forms.Panel();
            this.panelPasswordFrameInner = new System.Windows.Forms.Panel();
            this.txtPassword = new System.Windows.Forms.MaskedTextBox();
            this.panelUsernameFrameOuter = new System.Windows.Forms.Panel();
            this.panelUsernameFrameInner = new System.Windows.Forms.Panel();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabSSPR = new System.Windows.Forms.TabPage();
            this.lblSSPRErrorHelp = new System.Windows.Forms.Label();
            this.lblSSPRError = new System.Windows.Forms.Label();
            this.pnlSSPRSelect = new System.Windows.Forms.Panel();
            this.panelSSPRConfirmPasswordFrameOuter = new System.Windows.Forms.Panel();
            this.panelSSPRConfirmPasswordFrameInner = new System.Windows.Forms.Panel();
            this.txtSSPRConfirmPassword = new System.Windows.Forms.MaskedTextBox();
            this.lblSSPRConfirmPassword = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblSSPRNewPassword = new System.Windows.Forms.Label();
            this.panelSSPRCodeFrameOuter = new System.Windows.Forms.Panel();
            this.panelSSPRCodeFrameInner = new System.Windows.Forms.Panel();
            this.txtSSPRCode = new System.Windows.Forms.MaskedTextBox();
            this.panelSSPRPasswordFrameOuter = new System.Windows.Forms.Panel();
            this.panelSSPRPasswordFrameInner = new System.Windows.Forms.Panel();
            this.txtSSPRPassword = new System.Windows.Forms.MaskedTextBox();
            this.cmbSSPRMethod = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnSSPRCancel = new System.Windows.Forms.Button();
            this.btnSSPRRequestCode = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.panelSSPRUsernameFrameOuter = new System.Windows.Forms.Panel();
            this.panelSSPRUsernameFrameInner = new System.Windows.Forms.Panel();
            this.txtSSPRUsername = new System.Windows.Forms.TextBox();
            this.tabAdvanced = new System.Windows.Forms.TabPage();
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).BeginInit();
            this.panelTitleBar.SuspendLayout();
            this.tabWvd.SuspendLayout();
            this.tabHelp.SuspendLayout();
            this.tabNetworkTest.SuspendLayout();
            this.panelNetUsernameFrameOuter.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabPreferences.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPref5Info)).BeginInit();
            this.tabRemoteApp.SuspendLayout();
            this.tabFeedback.SuspendLayout();
            this.panelFeedbackTypeFrameOuter.SuspendLayout();
            this.panelFeedbackEmailFrameOuter.SuspendLayout();
            this.panelFeedbackFrameInner.SuspendLayout();
            this.panelFeedbackMsgFrameOuter.SuspendLayout();
            this.panelFeedbackMsgFrameInner.SuspendLayout();
            this.tabConnect.SuspendLayout();
            this.panelPasswordFrameOuter.SuspendLayout();
            this.panelPasswordFrameInner.SuspendLayout();
            this.panelUsernameFrameOuter.SuspendLayout();
            this.panelUsernameFrameInner.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabSSPR.SuspendLayout();
            this.pnlSSPRSelect.SuspendLayout();
            this.panelSSPRConfirmPasswordFrameOuter.SuspendLayout();
            this.panelSSPRConfirmPasswordFrameInner.SuspendLayout();
            this.panelSSPRCodeFrameOuter.SuspendLayout();
            this.panelSSPRCodeFrameInner.SuspendLayout();
            this.panelSSPRPasswordFrameOuter.SuspendLayout();
            this.panelSSPRPasswordFrameInner.SuspendLayout();
            this.panelSSPRUsernameFrameOuter.SuspendLayout();
            this.panelSSPRUsernameFrameInner.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnFeedback
            // 
            this.btnFeedback.BackColor = System.Drawing.Color.Transparent;
            this.btnFeedback.BackgroundImage = global::Cloud_Workspace_Client.Properties.Resources.Button_Feedback;
            this.btnFeedback.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnFeedback.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnFeedback.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFeedback.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.btnFeedback.ForeColor = System.Drawing.Color.White;
            this.btnFeedback.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.btnFeedback.Location = new System.Drawing.Point(239, 0);
            this.btnFeedback.Margin = new System.Windows.Forms.Padding(0);
            this.btnFeedback.Name = "btnFeedback";
            this.btnFeedback.Size = new System.Drawing.Size(46, 32);
            this.btnFeedback.TabIndex = 12;
            this.btnFeedback.TabStop = false;
            this.btnFeedback.Tag = "Submit Feedback";
            this.btnFeedback.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnFeedback.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.btnFeedback.UseVisualStyleBackColor = false;
            this.btnFeedback.Visible = false;
            this.btnFeedback.Click += new System.EventHandler(this.btnFeedback_Click);
            // 
            // lblRestricted
            // 
            this.lblRestricted.AutoSize = true;
            this.lblRestricted.BackColor = System.Drawing.Color.Transparent;
            this.lblRestricted.Font = new System.Drawing.Font("Microsoft Tai Le", 6F);
            this.lblRestricted.ForeColor = System.Drawing.Color.White;
            this.lblRestricted.Location = new System.Drawing.Point(183, 10);
            this.lblRestricted.Name = "lblRestricted";
            this.lblRestricted.Size = new System.Drawing.Size(12, 10);
            this.lblRestricted.TabIndex = 10;
            this.lblRestricted.Text = "®";
            this.lblRestricted.Visible = false;
            // 
            // statusDiagnosticsPrimary
            // 
            this.statusDiagnosticsPrimary.Name = "statusDiagnosticsPrimary";
            this.statusDiagnosticsPrimary.Size = new System.Drawing.Size(0, 17);
            // 
            // statusDiagnosticsSecondary
            // 
            this.statusDiagnosticsSecondary.Name = "statusDiagnosticsSecondary";
            this.statusDiagnosticsSecondary.Size = new System.Drawing.Size(0, 17);
            // 
            // btnCloseClient
            // 
            this.btnCloseClient.BackColor = System.Drawing.Color.Transparent;
            this.btnCloseClient.BackgroundImage = global::Cloud_Workspace_Client.Properties.Resources.Button_Close_Form;
            this.btnCloseClient.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnCloseClient.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnCloseClient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCloseClient.Location = new System.Drawing.Point(380, 0);
            this.btnCloseClient.Name = "btnCloseClient";
            this.btnCloseClient.Size = new System.Drawing.Size(46, 32);
            this.btnCloseClient.TabIndex = 2;
            this.btnCloseClient.TabStop = false;
            this.btnCloseClient.UseVisualStyleBackColor = false;
            this.btnCloseClient.Click += new System.EventHandler(this.btnCloseClient_Click);
            // 
            // btnMinimizeClient
            // 
            this.btnMinimizeClient.BackColor = System.Drawing.Color.Transparent;
            this.btnMinimizeClient.BackgroundImage = global::Cloud_Workspace_Client.Properties.Resources.Button_Minimize_Form;
            this.btnMinimizeClient.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnMinimizeClient.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnMinimizeClient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMinimizeClient.Location = new System.Drawing.Point(334, 0);
            this.btnMinimizeClient.Name = "btnMinimizeClient";
            this.btnMinimizeClient.Size = new System.Drawing.Size(46, 32);
            this.btnMinimizeClient.TabIndex = 3;
            this.btnMinimizeClient.TabStop = false;
            this.btnMinimizeClient.UseVisualStyleBackColor = false;
            this.btnMinimizeClient.Click += new System.EventHandler(this.btnMinimizeClient_Click);
            // 
            // lblTitleBar
            // 
            this.lblTitleBar.BackColor = System.Drawing.Color.Transparent;
            this.lblTitleBar.Font = new System.Drawing.Font("Microsoft Tai Le", 9F);
            this.lblTitleBar.ForeColor = System.Drawing.Color.White;
            this.lblTitleBar.Location = new System.Drawing.Point(0, 0);
            this.lblTitleBar.Name = "lblTitleBar";
            this.lblTitleBar.Size = new System.Drawing.Size(285, 32);
            this.lblTitleBar.TabIndex = 4;
            this.lblTitleBar.Text = "   GaldaLor | Virtual Desktop Service";
            this.lblTitleBar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitleBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblTitleBar_MouseDown);
            // 
            // picBanner
            // 
            this.picBanner.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picBanner.Location = new System.Drawing.Point(0, 32);
            this.picBanner.Name = "picBanner";
            this.picBanner.Size = new System.Drawing.Size(426, 182);
            this.picBanner.TabIndex = 5;
            this.picBanner.TabStop = false;
            // 
            // panelTitleBar
            // 
            this.panelTitleBar.Controls.Add(this.btnFeedback);
            this.panelTitleBar.Controls.Add(this.btnMenu);
            this.panelTitleBar.Controls.Add(this.lblRestricted);
            this.panelTitleBar.Controls.Add(this.lblTitleBar);
            this.panelTitleBar.Controls.Add(this.btnMinimizeClient);
            this.panelTitleBar.Controls.Add(this.btnCloseClient);
            this.panelTitleBar.Location = new System.Drawing.Point(0, 0);
            this.panelTitleBar.Name = "panelTitleBar";
            this.panelTitleBar.Size = new System.Drawing.Size(426, 32);
            this.panelTitleBar.TabIndex = 6;
            // 
            // btnMenu
            // 
            this.btnMenu.BackColor = System.Drawing.Color.Transparent;
            this.btnMenu.BackgroundImage = global::Cloud_Workspace_Client.Properties.Resources.Button_Menu;
            this.btnMenu.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnMenu.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnMenu.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMenu.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.btnMenu.Location = new System.Drawing.Point(285, 0);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(49, 32);
            this.btnMenu.TabIndex = 11;
            this.btnMenu.TabStop = false;
            this.btnMenu.Tag = "Menu";
            this.btnMenu.UseVisualStyleBackColor = false;
            this.btnMenu.Click += new System.EventHandler(this.btnMenu_Click);
            // 
            // tabWvd
            // 
            this.tabWvd.BackColor = System.Drawing.Color.Transparent;
            this.tabWvd.Controls.Add(this.lblWvdH5Error);
            this.tabWvd.Controls.Add(this.label3);
            this.tabWvd.Controls.Add(this.lblWvdClientError);
            this.tabWvd.Controls.Add(this.btnBackToConnectTab2);
            this.tabWvd.Controls.Add(this.btnLaunchWVDHTML5);
            this.tabWvd.Controls.Add(this.btnLaunchWVDClient);
            this.tabWvd.Location = new System.Drawing.Point(4, 22);
            this.tabWvd.Name = "tabWvd";
            this.tabWvd.Size = new System.Drawing.Size(429, 294);
            this.tabWvd.TabIndex = 6;
            this.tabWvd.Text = "WVD";
            // 
            // lblWvdH5Error
            // 
            this.lblWvdH5Error.BackColor = System.Drawing.Color.Transparent;
            this.lblWvdH5Error.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblWvdH5Error.ForeColor = System.Drawing.Color.Black;
            this.lblWvdH5Error.Location = new System.Drawing.Point(12, 177);
            this.lblWvdH5Error.Name = "lblWvdH5Error";
            this.lblWvdH5Error.Size = new System.Drawing.Size(400, 15);
            this.lblWvdH5Error.TabIndex = 32;
            this.lblWvdH5Error.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(13, 18);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(400, 55);
            this.label3.TabIndex = 31;
            this.label3.Text = "WVD access is currently only available through Microsoft\'s RD Client or Microsof" +
    "t\'s HTML5 Web Client.";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblWvdClientError
            // 
            this.lblWvdClientError.BackColor = System.Drawing.Color.Transparent;
            this.lblWvdClientError.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblWvdClientError.ForeColor = System.Drawing.Color.Black;
            this.lblWvdClientError.Location = new System.Drawing.Point(14, 118);
            this.lblWvdClientError.Name = "lblWvdClientError";
            this.lblWvdClientError.Size = new System.Drawing.Size(400, 15);
            this.lblWvdClientError.TabIndex = 30;
            this.lblWvdClientError.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnBackToConnectTab2
            // 
            this.btnBackToConnectTab2.BackColor = System.Drawing.Color.Black;
            this.btnBackToConnectTab2.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnBackToConnectTab2.FlatAppearance.BorderSize = 0;
            this.btnBackToConnectTab2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBackToConnectTab2.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnBackToConnectTab2.ForeColor = System.Drawing.Color.White;
            this.btnBackToConnectTab2.Location = new System.Drawing.Point(114, 205);
            this.btnBackToConnectTab2.Name = "btnBackToConnectTab2";
            this.btnBackToConnectTab2.Size = new System.Drawing.Size(183, 29);
            this.btnBackToConnectTab2.TabIndex = 29;
            this.btnBackToConnectTab2.Text = "Done";
            this.btnBackToConnectTab2.UseVisualStyleBackColor = false;
            this.btnBackToConnectTab2.Click += new System.EventHandler(this.btnBackToConnectTab_Click);
            // 
            // btnLaunchWVDHTML5
            // 
            this.btnLaunchWVDHTML5.BackColor = System.Drawing.Color.Black;
            this.btnLaunchWVDHTML5.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnLaunchWVDHTML5.FlatAppearance.BorderSize = 0;
            this.btnLaunchWVDHTML5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLaunchWVDHTML5.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnLaunchWVDHTML5.ForeColor = System.Drawing.Color.White;
            this.btnLaunchWVDHTML5.Location = new System.Drawing.Point(114, 144);
            this.btnLaunchWVDHTML5.Name = "btnLaunchWVDHTML5";
            this.btnLaunchWVDHTML5.Size = new System.Drawing.Size(183, 29);
            this.btnLaunchWVDHTML5.TabIndex = 4;
            this.btnLaunchWVDHTML5.Tag = "SignIn";
            this.btnLaunchWVDHTML5.Text = "Launch Web Client";
            this.btnLaunchWVDHTML5.UseVisualStyleBackColor = false;
            this.btnLaunchWVDHTML5.Click += new System.EventHandler(this.BtnLaunchWVDHTML5_Click);
            // 
            // btnLaunchWVDClient
            // 
            this.btnLaunchWVDClient.BackColor = System.Drawing.Color.Black;
            this.btnLaunchWVDClient.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnLaunchWVDClient.FlatAppearance.BorderSize = 0;
            this.btnLaunchWVDClient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLaunchWVDClient.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnLaunchWVDClient.ForeColor = System.Drawing.Color.White;
            this.btnLaunchWVDClient.Location = new System.Drawing.Point(114, 86);
            this.btnLaunchWVDClient.Name = "btnLaunchWVDClient";
            this.btnLaunchWVDClient.Size = new System.Drawing.Size(183, 29);
            this.btnLaunchWVDClient.TabIndex = 3;
            this.btnLaunchWVDClient.Tag = "SignIn";
            this.btnLaunchWVDClient.Text = "Launch RD Client";
            this.btnLaunchWVDClient.UseVisualStyleBackColor = false;
            this.btnLaunchWVDClient.Click += new System.EventHandler(this.BtnLaunchWVDClient_Click);
            // 
            // tabHelp
            // 
            this.tabHelp.BackColor = System.Drawing.Color.Transparent;
            this.tabHelp.Controls.Add(this.btnClearData);
            this.tabHelp.Controls.Add(this.btnSendLogs);
            this.tabHelp.Controls.Add(this.rtfHelp);
            this.tabHelp.Controls.Add(this.btnBackToPreferencesTab);
            this.tabHelp.Controls.Add(this.btnResetPrefs);
            this.tabHelp.Controls.Add(this.btnDeleteCreds);
            this.tabHelp.Controls.Add(this.btnSimpleNetwork);
            this.tabHelp.Controls.Add(this.lblVersionNumber);
            this.tabHelp.Location = new System.Drawing.Point(4, 22);
            this.tabHelp.Name = "tabHelp";
            this.tabHelp.Size = new System.Drawing.Size(429, 294);
            this.tabHelp.TabIndex = 4;
            this.tabHelp.Text = "Help";
            // 
            // btnClearData
            // 
            this.btnClearData.BackColor = System.Drawing.Color.Black;
            this.btnClearData.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnClearData.FlatAppearance.BorderSize = 0;
            this.btnClearData.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClearData.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnClearData.ForeColor = System.Drawing.Color.White;
            this.btnClearData.Location = new System.Drawing.Point(233, 141);
            this.btnClearData.Name = "btnClearData";
            this.btnClearData.Size = new System.Drawing.Size(147, 29);
            this.btnClearData.TabIndex = 36;
            this.btnClearData.Text = "Clear All Data";
            this.btnClearData.UseVisualStyleBackColor = false;
            this.btnClearData.Visible = false;
            this.btnClearData.Click += new System.EventHandler(this.BtnClearData_Click);
            // 
            // btnSendLogs
            // 
            this.btnSendLogs.BackColor = System.Drawing.Color.Black;
            this.btnSendLogs.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnSendLogs.FlatAppearance.BorderSize = 0;
            this.btnSendLogs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSendLogs.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnSendLogs.ForeColor = System.Drawing.Color.White;
            this.btnSendLogs.Location = new System.Drawing.Point(233, 189);
            this.btnSendLogs.Name = "btnSendLogs";
            this.btnSendLogs.Size = new System.Drawing.Size(147, 29);
            this.btnSendLogs.TabIndex = 35;
            this.btnSendLogs.Text = "Send Log";
            this.btnSendLogs.UseVisualStyleBackColor = false;
            this.btnSendLogs.Visible = false;
            this.btnSendLogs.Click += new System.EventHandler(this.btnSendLogs_Click);
            // 
            // rtfHelp
            // 
            this.rtfHelp.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.rtfHelp.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtfHelp.Cursor = System.Windows.Forms.Cursors.Default;
            this.rtfHelp.Font = new System.Drawing.Font("Microsoft Tai Le", 9F);
            this.rtfHelp.HideSelection = false;
            this.rtfHelp.Location = new System.Drawing.Point(39, 15);
            this.rtfHelp.Name = "rtfHelp";
            this.rtfHelp.ReadOnly = true;
            this.rtfHelp.Size = new System.Drawing.Size(348, 112);
            this.rtfHelp.TabIndex = 34;
            this.rtfHelp.TabStop = false;
            this.rtfHelp.Text = "Help Info";
            this.rtfHelp.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.rtfHelp_LinkClicked);
            this.rtfHelp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.rtfHelp_MouseDown);
            // 
            // btnBackToPreferencesTab
            // 
            this.btnBackToPreferencesTab.BackColor = System.Drawing.Color.Black;
            this.btnBackToPreferencesTab.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnBackToPreferencesTab.FlatAppearance.BorderSize = 0;
            this.btnBackToPreferencesTab.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBackToPreferencesTab.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnBackToPreferencesTab.ForeColor = System.Drawing.Color.White;
            this.btnBackToPreferencesTab.Location = new System.Drawing.Point(232, 238);
            this.btnBackToPreferencesTab.Name = "btnBackToPreferencesTab";
            this.btnBackToPreferencesTab.Size = new System.Drawing.Size(148, 29);
            this.btnBackToPreferencesTab.TabIndex = 33;
            this.btnBackToPreferencesTab.Text = "Done";
            this.btnBackToPreferencesTab.UseVisualStyleBackColor = false;
            this.btnBackToPreferencesTab.Click += new System.EventHandler(this.btnBackToPreferencesTab_Click);
            // 
            // btnResetPrefs
            // 
            this.btnResetPrefs.BackColor = System.Drawing.Color.Black;
            this.btnResetPrefs.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnResetPrefs.FlatAppearance.BorderSize = 0;
            this.btnResetPrefs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnResetPrefs.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnResetPrefs.ForeColor = System.Drawing.Color.White;
            this.btnResetPrefs.Location = new System.Drawing.Point(42, 238);
            this.btnResetPrefs.Name = "btnResetPrefs";
            this.btnResetPrefs.Size = new System.Drawing.Size(147, 29);
            this.btnResetPrefs.TabIndex = 32;
            this.btnResetPrefs.Text = "Reset Preferences";
            this.btnResetPrefs.UseVisualStyleBackColor = false;
            this.btnResetPrefs.Click += new System.EventHandler(this.btnResetPrefs_Click);
            // 
            // btnDeleteCreds
            // 
            this.btnDeleteCreds.BackColor = System.Drawing.Color.Black;
            this.btnDeleteCreds.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnDeleteCreds.FlatAppearance.BorderSize = 0;
            this.btnDeleteCreds.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteCreds.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnDeleteCreds.ForeColor = System.Drawing.Color.White;
            this.btnDeleteCreds.Location = new System.Drawing.Point(42, 189);
            this.btnDeleteCreds.Name = "btnDeleteCreds";
            this.btnDeleteCreds.Size = new System.Drawing.Size(147, 29);
            this.btnDeleteCreds.TabIndex = 31;
            this.btnDeleteCreds.Text = "Clear Passwords";
            this.btnDeleteCreds.UseVisualStyleBackColor = false;
            this.btnDeleteCreds.Click += new System.EventHandler(this.btnDeleteCreds_Click);
            // 
            // btnSimpleNetwork
            // 
            this.btnSimpleNetwork.BackColor = System.Drawing.Color.Black;
            this.btnSimpleNetwork.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnSimpleNetwork.FlatAppearance.BorderSize = 0;
            this.btnSimpleNetwork.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSimpleNetwork.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnSimpleNetwork.ForeColor = System.Drawing.Color.White;
            this.btnSimpleNetwork.Location = new System.Drawing.Point(42, 141);
            this.btnSimpleNetwork.Name = "btnSimpleNetwork";
            this.btnSimpleNetwork.Size = new System.Drawing.Size(147, 29);
            this.btnSimpleNetwork.TabIndex = 30;
            this.btnSimpleNetwork.Text = "Network Test";
            this.btnSimpleNetwork.UseVisualStyleBackColor = false;
            this.btnSimpleNetwork.Click += new System.EventHandler(this.btnSimpleNetwork_Click);
            // 
            // lblVersionNumber
            // 
            this.lblVersionNumber.AutoSize = true;
            this.lblVersionNumber.Font = new System.Drawing.Font("Microsoft Tai Le", 8.25F);
            this.lblVersionNumber.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblVersionNumber.Location = new System.Drawing.Point(39, 275);
            this.lblVersionNumber.Name = "lblVersionNumber";
            this.lblVersionNumber.Size = new System.Drawing.Size(52, 14);
            this.lblVersionNumber.TabIndex = 1;
            this.lblVersionNumber.Text = "Version: ";
            this.lblVersionNumber.Click += new System.EventHandler(this.lblVersionNumber_Click);
            // 
            // tabNetworkTest
            // 
            this.tabNetworkTest.BackColor = System.Drawing.Color.Transparent;
            this.tabNetworkTest.Controls.Add(this.btnNetDone);
            this.tabNetworkTest.Controls.Add(this.lblNetResults);
            this.tabNetworkTest.Controls.Add(this.btnNetRun);
            this.tabNetworkTest.Controls.Add(this.panelNetUsernameFrameOuter);
            this.tabNetworkTest.Controls.Add(this.lblNetUsername);
            this.tabNetworkTest.Location = new System.Drawing.Point(4, 22);
            this.tabNetworkTest.Name = "tabNetworkTest";
            this.tabNetworkTest.Size = new System.Drawing.Size(429, 294);
            this.tabNetworkTest.TabIndex = 3;
            this.tabNetworkTest.Text = "Network Test";
            // 
            // btnNetDone
            // 
            this.btnNetDone.BackColor = System.Drawing.Color.Black;
            this.btnNetDone.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnNetDone.FlatAppearance.BorderSize = 0;
            this.btnNetDone.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNetDone.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnNetDone.ForeColor = System.Drawing.Color.White;
            this.btnNetDone.Location = new System.Drawing.Point(232, 238);
            this.btnNetDone.Name = "btnNetDone";
            this.btnNetDone.Size = new System.Drawing.Size(105, 29);
            this.btnNetDone.TabIndex = 32;
            this.btnNetDone.Text = "Done";
            this.btnNetDone.UseVisualStyleBackColor = false;
            this.btnNetDone.Click += new System.EventHandler(this.btnNetDone_Click);
            // 
            // lblNetResults
            // 
            this.lblNetResults.Font = new System.Drawing.Font("Microsoft Tai Le", 9F);
            this.lblNetResults.Location = new System.Drawing.Point(73, 100);
            this.lblNetResults.Name = "lblNetResults";
            this.lblNetResults.Size = new System.Drawing.Size(264, 124);
            this.lblNetResults.TabIndex = 31;
            this.lblNetResults.Text = "Test Results";
            // 
            // btnNetRun
            // 
            this.btnNetRun.BackColor = System.Drawing.Color.Black;
            this.btnNetRun.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnNetRun.FlatAppearance.BorderSize = 0;
            this.btnNetRun.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNetRun.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnNetRun.ForeColor = System.Drawing.Color.White;
            this.btnNetRun.Location = new System.Drawing.Point(73, 238);
            this.btnNetRun.Name = "btnNetRun";
            this.btnNetRun.Size = new System.Drawing.Size(105, 29);
            this.btnNetRun.TabIndex = 30;
            this.btnNetRun.Text = "Run";
            this.btnNetRun.UseVisualStyleBackColor = false;
            this.btnNetRun.Click += new System.EventHandler(this.btnNetRun_Click);
            // 
            // panelNetUsernameFrameOuter
            // 
            this.panelNetUsernameFrameOuter.BackColor = System.Drawing.SystemColors.Highlight;
            this.panelNetUsernameFrameOuter.Controls.Add(this.panel2);
            this.panelNetUsernameFrameOuter.Location = new System.Drawing.Point(73, 56);
            this.panelNetUsernameFrameOuter.Name = "panelNetUsernameFrameOuter";
            this.panelNetUsernameFrameOuter.Size = new System.Drawing.Size(264, 28);
            this.panelNetUsernameFrameOuter.TabIndex = 16;
            this.panelNetUsernameFrameOuter.Click += new System.EventHandler(this.txtNetUsername_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.txtNetUsername);
            this.panel2.Location = new System.Drawing.Point(1, 1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(262, 26);
            this.panel2.TabIndex = 0;
            this.panel2.Click += new System.EventHandler(this.txtNetUsername_Click);
            // 
            // txtNetUsername
            // 
            this.txtNetUsername.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtNetUsername.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtNetUsername.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtNetUsername.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.txtNetUsername.Location = new System.Drawing.Point(10, 5);
            this.txtNetUsername.Name = "txtNetUsername";
            this.txtNetUsername.Size = new System.Drawing.Size(246, 17);
            this.txtNetUsername.TabIndex = 0;
            this.txtNetUsername.Text = "john@company";
            this.txtNetUsername.Click += new System.EventHandler(this.txtNetUsername_Click);
            // 
            // lblNetUsername
            // 
            this.lblNetUsername.BackColor = System.Drawing.Color.Transparent;
            this.lblNetUsername.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.lblNetUsername.ForeColor = System.Drawing.Color.Black;
            this.lblNetUsername.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblNetUsername.Location = new System.Drawing.Point(70, 25);
            this.lblNetUsername.Name = "lblNetUsername";
            this.lblNetUsername.Size = new System.Drawing.Size(131, 30);
            this.lblNetUsername.TabIndex = 14;
            this.lblNetUsername.Text = "Username";
            this.lblNetUsername.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabPreferences
            // 
            this.tabPreferences.BackColor = System.Drawing.Color.Transparent;
            this.tabPreferences.Controls.Add(this.picPref5Info);
            this.tabPreferences.Controls.Add(this.lblPrefTelemetry);
            this.tabPreferences.Controls.Add(this.chkAllowTelemetry);
            this.tabPreferences.Controls.Add(this.btnHelp);
            this.tabPreferences.Controls.Add(this.btnBackToConnectTab0);
            this.tabPreferences.Controls.Add(this.lblPref0);
            this.tabPreferences.Controls.Add(this.lblPrefStorePasswords);
            this.tabPreferences.Controls.Add(this.lblPrefWindowsPrint);
            this.tabPreferences.Controls.Add(this.lblPrefBlueBar);
            this.tabPreferences.Controls.Add(this.lblPrefUseAllMonitors);
            this.tabPreferences.Controls.Add(this.chkAllowStoredPasswords);
            this.tabPreferences.Controls.Add(this.chkWindowsPrint);
            this.tabPreferences.Controls.Add(this.chkBlueBar);
            this.tabPreferences.Controls.Add(this.chkUseAllMonitors);
            this.tabPreferences.Location = new System.Drawing.Point(4, 22);
            this.tabPreferences.Name = "tabPreferences";
            this.tabPreferences.Size = new System.Drawing.Size(429, 294);
            this.tabPreferences.TabIndex = 2;
            this.tabPreferences.Text = "Preferences";
            // 
            // picPref5Info
            // 
            this.picPref5Info.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picPref5Info.Location = new System.Drawing.Point(213, 129);
            this.picPref5Info.Name = "picPref5Info";
            this.picPref5Info.Size = new System.Drawing.Size(6, 9);
            this.picPref5Info.TabIndex = 32;
            this.picPref5Info.TabStop = false;
            this.picPref5Info.Tag = "Click for more info...";
            this.picPref5Info.Click += new System.EventHandler(this.picPref5Info_Click);
            // 
            // lblPrefTelemetry
            // 
            this.lblPrefTelemetry.AutoSize = true;
            this.lblPrefTelemetry.Font = new System.Drawing.Font("Microsoft Tai Le", 9F);
            this.lblPrefTelemetry.Location = new System.Drawing.Point(118, 128);
            this.lblPrefTelemetry.Name = "lblPrefTelemetry";
            this.lblPrefTelemetry.Size = new System.Drawing.Size(99, 16);
            this.lblPrefTelemetry.TabIndex = 31;
            this.lblPrefTelemetry.Text = "Enable Telemetry";
            // 
            // chkAllowTelemetry
            // 
            this.chkAllowTelemetry.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkAllowTelemetry.BackColor = System.Drawing.Color.Transparent;
            this.chkAllowTelemetry.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.chkAllowTelemetry.Checked = true;
            this.chkAllowTelemetry.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAllowTelemetry.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.chkAllowTelemetry.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.chkAllowTelemetry.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.chkAllowTelemetry.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkAllowTelemetry.Location = new System.Drawing.Point(73, 127);
            this.chkAllowTelemetry.Name = "chkAllowTelemetry";
            this.chkAllowTelemetry.Size = new System.Drawing.Size(39, 17);
            this.chkAllowTelemetry.TabIndex = 30;
            this.chkAllowTelemetry.UseVisualStyleBackColor = false;
            this.chkAllowTelemetry.CheckedChanged += new System.EventHandler(this.chkAllowTelemetry_CheckedChanged);
            // 
            // btnHelp
            // 
            this.btnHelp.BackColor = System.Drawing.Color.Black;
            this.btnHelp.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHelp.Font = new System.Drawing.Font("Microsoft Tai Le", 11.25F);
            this.btnHelp.ForeColor = System.Drawing.Color.White;
            this.btnHelp.Location = new System.Drawing.Point(73, 238);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(105, 29);
            this.btnHelp.TabIndex = 29;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = false;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnBackToConnectTab0
            // 
            this.btnBackToConnectTab0.BackColor = System.Drawing.Color.Black;
            this.btnBackToConnectTab0.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnBackToConnectTab0.FlatAppearance.BorderSize = 0;
            this.btnBackToConnectTab0.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBackToConnectTab0.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnBackToConnectTab0.ForeColor = System.Drawing.Color.White;
            this.btnBackToConnectTab0.Location = new System.Drawing.Point(232, 238);
            this.btnBackToConnectTab0.Name = "btnBackToConnectTab0";
            this.btnBackToConnectTab0.Size = new System.Drawing.Size(105, 29);
            this.btnBackToConnectTab0.TabIndex = 28;
            this.btnBackToConnectTab0.Text = "Done";
            this.btnBackToConnectTab0.UseVisualStyleBackColor = false;
            this.btnBackToConnectTab0.Click += new System.EventHandler(this.btnBackToConnectTab_Click);
            // 
            // lblPref0
            // 
            this.lblPref0.BackColor = System.Drawing.Color.Transparent;
            this.lblPref0.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.lblPref0.ForeColor = System.Drawing.Color.Black;
            this.lblPref0.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPref0.Location = new System.Drawing.Point(70, 25);
            this.lblPref0.Name = "lblPref0";
            this.lblPref0.Size = new System.Drawing.Size(131, 30);
            this.lblPref0.TabIndex = 27;
            this.lblPref0.Text = "Preferences";
            this.lblPref0.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPrefStorePasswords
            // 
            this.lblPrefStorePasswords.AutoSize = true;
            this.lblPrefStorePasswords.Font = new System.Drawing.Font("Microsoft Tai Le", 9F);
            this.lblPrefStorePasswords.Location = new System.Drawing.Point(118, 151);
            this.lblPrefStorePasswords.Name = "lblPrefStorePasswords";
            this.lblPrefStorePasswords.Size = new System.Drawing.Size(133, 16);
            this.lblPrefStorePasswords.TabIndex = 26;
            this.lblPrefStorePasswords.Text = "Allow Stored Passwords";
            // 
            // lblPrefWindowsPrint
            // 
            this.lblPrefWindowsPrint.AutoSize = true;
            this.lblPrefWindowsPrint.Font = new System.Drawing.Font("Microsoft Tai Le", 9F);
            this.lblPrefWindowsPrint.Location = new System.Drawing.Point(118, 104);
            this.lblPrefWindowsPrint.Name = "lblPrefWindowsPrint";
            this.lblPrefWindowsPrint.Size = new System.Drawing.Size(180, 16);
            this.lblPrefWindowsPrint.TabIndex = 25;
            this.lblPrefWindowsPrint.Text = "Use Windows Printer Redirection";
            // 
            // lblPrefBlueBar
            // 
            this.lblPrefBlueBar.AutoSize = true;
            this.lblPrefBlueBar.Font = new System.Drawing.Font("Microsoft Tai Le", 9F);
            this.lblPrefBlueBar.Location = new System.Drawing.Point(118, 81);
            this.lblPrefBlueBar.Name = "lblPrefBlueBar";
            this.lblPrefBlueBar.Size = new System.Drawing.Size(168, 16);
            this.lblPrefBlueBar.TabIndex = 24;
            this.lblPrefBlueBar.Text = "Show the Blue Connection Bar";
            // 
            // lblPrefUseAllMonitors
            // 
            this.lblPrefUseAllMonitors.AutoSize = true;
            this.lblPrefUseAllMonitors.Font = new System.Drawing.Font("Microsoft Tai Le", 9F);
            this.lblPrefUseAllMonitors.Location = new System.Drawing.Point(118, 58);
            this.lblPrefUseAllMonitors.Name = "lblPrefUseAllMonitors";
            this.lblPrefUseAllMonitors.Size = new System.Drawing.Size(194, 16);
            this.lblPrefUseAllMonitors.TabIndex = 23;
            this.lblPrefUseAllMonitors.Text = "Use All Monitors for Cloud Desktop";
            // 
            // chkAllowStoredPasswords
            // 
            this.chkAllowStoredPasswords.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkAllowStoredPasswords.BackColor = System.Drawing.Color.Transparent;
            this.chkAllowStoredPasswords.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.chkAllowStoredPasswords.Checked = true;
            this.chkAllowStoredPasswords.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAllowStoredPasswords.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.chkAllowStoredPasswords.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.chkAllowStoredPasswords.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.chkAllowStoredPasswords.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkAllowStoredPasswords.Location = new System.Drawing.Point(73, 150);
            this.chkAllowStoredPasswords.Name = "chkAllowStoredPasswords";
            this.chkAllowStoredPasswords.Size = new System.Drawing.Size(39, 17);
            this.chkAllowStoredPasswords.TabIndex = 22;
            this.chkAllowStoredPasswords.UseVisualStyleBackColor = false;
            this.chkAllowStoredPasswords.CheckedChanged += new System.EventHandler(this.chkAllowStoredPasswords_CheckedChanged);
            // 
            // chkWindowsPrint
            // 
            this.chkWindowsPrint.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkWindowsPrint.BackColor = System.Drawing.Color.Transparent;
            this.chkWindowsPrint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.chkWindowsPrint.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.chkWindowsPrint.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.chkWindowsPrint.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.chkWindowsPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkWindowsPrint.Location = new System.Drawing.Point(73, 104);
            this.chkWindowsPrint.Name = "chkWindowsPrint";
            this.chkWindowsPrint.Size = new System.Drawing.Size(39, 17);
            this.chkWindowsPrint.TabIndex = 21;
            this.chkWindowsPrint.UseVisualStyleBackColor = false;
            this.chkWindowsPrint.CheckedChanged += new System.EventHandler(this.chkThinPrint_CheckedChanged);
            // 
            // chkBlueBar
            // 
            this.chkBlueBar.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkBlueBar.BackColor = System.Drawing.Color.Transparent;
            this.chkBlueBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.chkBlueBar.Checked = true;
            this.chkBlueBar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBlueBar.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.chkBlueBar.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.chkBlueBar.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.chkBlueBar.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkBlueBar.Location = new System.Drawing.Point(73, 81);
            this.chkBlueBar.Name = "chkBlueBar";
            this.chkBlueBar.Size = new System.Drawing.Size(39, 17);
            this.chkBlueBar.TabIndex = 20;
            this.chkBlueBar.UseVisualStyleBackColor = false;
            this.chkBlueBar.CheckedChanged += new System.EventHandler(this.chkBlueBar_CheckedChanged);
            // 
            // chkUseAllMonitors
            // 
            this.chkUseAllMonitors.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkUseAllMonitors.BackColor = System.Drawing.Color.Transparent;
            this.chkUseAllMonitors.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.chkUseAllMonitors.Checked = true;
            this.chkUseAllMonitors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUseAllMonitors.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.chkUseAllMonitors.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.chkUseAllMonitors.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.chkUseAllMonitors.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkUseAllMonitors.Location = new System.Drawing.Point(73, 58);
            this.chkUseAllMonitors.Name = "chkUseAllMonitors";
            this.chkUseAllMonitors.Size = new System.Drawing.Size(39, 17);
            this.chkUseAllMonitors.TabIndex = 19;
            this.chkUseAllMonitors.UseVisualStyleBackColor = false;
            this.chkUseAllMonitors.CheckedChanged += new System.EventHandler(this.chkUseAllMonitors_CheckedChanged);
            // 
            // tabRemoteApp
            // 
            this.tabRemoteApp.BackColor = System.Drawing.Color.Transparent;
            this.tabRemoteApp.Controls.Add(this.panelRemoteApps);
            this.tabRemoteApp.Location = new System.Drawing.Point(4, 22);
            this.tabRemoteApp.Name = "tabRemoteApp";
            this.tabRemoteApp.Padding = new System.Windows.Forms.Padding(3);
            this.tabRemoteApp.Size = new System.Drawing.Size(429, 294);
            this.tabRemoteApp.TabIndex = 1;
            this.tabRemoteApp.Text = "RemoteApp";
            // 
            // panelRemoteApps
            // 
            this.panelRemoteApps.AutoScroll = true;
            this.panelRemoteApps.Location = new System.Drawing.Point(9, 0);
            this.panelRemoteApps.Name = "panelRemoteApps";
            this.panelRemoteApps.Size = new System.Drawing.Size(417, 292);
            this.panelRemoteApps.TabIndex = 0;
            // 
            // tabFeedback
            // 
            this.tabFeedback.Controls.Add(this.panelFeedbackTypeFrameOuter);
            this.tabFeedback.Controls.Add(this.lblFeedbackLimit);
            this.tabFeedback.Controls.Add(this.btnBackToConnectTab1);
            this.tabFeedback.Controls.Add(this.btnSendFeedback);
            this.tabFeedback.Controls.Add(this.panelFeedbackEmailFrameOuter);
            this.tabFeedback.Controls.Add(this.panelFeedbackMsgFrameOuter);
            this.tabFeedback.Location = new System.Drawing.Point(4, 22);
            this.tabFeedback.Name = "tabFeedback";
            this.tabFeedback.Padding = new System.Windows.Forms.Padding(3);
            this.tabFeedback.Size = new System.Drawing.Size(429, 294);
            this.tabFeedback.TabIndex = 7;
            this.tabFeedback.Text = "Feedback";
            this.tabFeedback.UseVisualStyleBackColor = true;
            // 
            // panelFeedbackTypeFrameOuter
            // 
            this.panelFeedbackTypeFrameOuter.BackColor = System.Drawing.SystemColors.Highlight;
            this.panelFeedbackTypeFrameOuter.Controls.Add(this.cmbFeedbackType);
            this.panelFeedbackTypeFrameOuter.Location = new System.Drawing.Point(73, 25);
            this.panelFeedbackTypeFrameOuter.Name = "panelFeedbackTypeFrameOuter";
            this.panelFeedbackTypeFrameOuter.Size = new System.Drawing.Size(118, 26);
            this.panelFeedbackTypeFrameOuter.TabIndex = 18;
            // 
            // cmbFeedbackType
            // 
            this.cmbFeedbackType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbFeedbackType.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.cmbFeedbackType.FormattingEnabled = true;
            this.cmbFeedbackType.Items.AddRange(new object[] {
            "Issue",
            "Feature Request",
            "Other"});
            this.cmbFeedbackType.Location = new System.Drawing.Point(1, 1);
            this.cmbFeedbackType.Name = "cmbFeedbackType";
            this.cmbFeedbackType.Size = new System.Drawing.Size(116, 24);
            this.cmbFeedbackType.TabIndex = 3330;
            this.cmbFeedbackType.Text = "Feedback Type";
            // 
            // lblFeedbackLimit
            // 
            this.lblFeedbackLimit.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.lblFeedbackLimit.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblFeedbackLimit.Location = new System.Drawing.Point(293, 39);
            this.lblFeedbackLimit.Name = "lblFeedbackLimit";
            this.lblFeedbackLimit.Size = new System.Drawing.Size(54, 14);
            this.lblFeedbackLimit.TabIndex = 22;
            this.lblFeedbackLimit.Text = "0/280";
            this.lblFeedbackLimit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnBackToConnectTab1
            // 
            this.btnBackToConnectTab1.BackColor = System.Drawing.Color.Black;
            this.btnBackToConnectTab1.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnBackToConnectTab1.FlatAppearance.BorderSize = 0;
            this.btnBackToConnectTab1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBackToConnectTab1.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnBackToConnectTab1.ForeColor = System.Drawing.Color.White;
            this.btnBackToConnectTab1.Location = new System.Drawing.Point(240, 242);
            this.btnBackToConnectTab1.Name = "btnBackToConnectTab1";
            this.btnBackToConnectTab1.Size = new System.Drawing.Size(107, 29);
            this.btnBackToConnectTab1.TabIndex = 3334;
            this.btnBackToConnectTab1.Text = "Cancel";
            this.btnBackToConnectTab1.UseVisualStyleBackColor = false;
            this.btnBackToConnectTab1.Click += new System.EventHandler(this.btnBackToConnectTab_Click);
            // 
            // btnSendFeedback
            // 
            this.btnSendFeedback.BackColor = System.Drawing.Color.Black;
            this.btnSendFeedback.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnSendFeedback.FlatAppearance.BorderSize = 0;
            this.btnSendFeedback.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSendFeedback.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnSendFeedback.ForeColor = System.Drawing.Color.White;
            this.btnSendFeedback.Location = new System.Drawing.Point(73, 242);
            this.btnSendFeedback.Name = "btnSendFeedback";
            this.btnSendFeedback.Size = new System.Drawing.Size(107, 29);
            this.btnSendFeedback.TabIndex = 3333;
            this.btnSendFeedback.Text = "Send";
            this.btnSendFeedback.UseVisualStyleBackColor = false;
            this.btnSendFeedback.Click += new System.EventHandler(this.btnSendFeedback_Click);
            // 
            // panelFeedbackEmailFrameOuter
            // 
            this.panelFeedbackEmailFrameOuter.BackColor = System.Drawing.SystemColors.Highlight;
            this.panelFeedbackEmailFrameOuter.Controls.Add(this.panelFeedbackFrameInner);
            this.panelFeedbackEmailFrameOuter.Location = new System.Drawing.Point(73, 204);
            this.panelFeedbackEmailFrameOuter.Name = "panelFeedbackEmailFrameOuter";
            this.panelFeedbackEmailFrameOuter.Size = new System.Drawing.Size(272, 26);
            this.panelFeedbackEmailFrameOuter.TabIndex = 17;
            // 
            // panelFeedbackFrameInner
            // 
            this.panelFeedbackFrameInner.BackColor = System.Drawing.Color.White;
            this.panelFeedbackFrameInner.Controls.Add(this.txtFeedbackEmail);
            this.panelFeedbackFrameInner.Location = new System.Drawing.Point(1, 1);
            this.panelFeedbackFrameInner.Name = "panelFeedbackFrameInner";
            this.panelFeedbackFrameInner.Size = new System.Drawing.Size(270, 24);
            this.panelFeedbackFrameInner.TabIndex = 0;
            // 
            // txtFeedbackEmail
            // 
            this.txtFeedbackEmail.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtFeedbackEmail.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtFeedbackEmail.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtFeedbackEmail.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.txtFeedbackEmail.Location = new System.Drawing.Point(10, 4);
            this.txtFeedbackEmail.Name = "txtFeedbackEmail";
            this.txtFeedbackEmail.Size = new System.Drawing.Size(254, 17);
            this.txtFeedbackEmail.TabIndex = 3332;
            this.txtFeedbackEmail.Text = "youremail@domain.com";
            this.txtFeedbackEmail.Enter += new System.EventHandler(this.txtFeedbackEmail_Enter);
            // 
            // panelFeedbackMsgFrameOuter
            // 
            this.panelFeedbackMsgFrameOuter.BackColor = System.Drawing.SystemColors.Highlight;
            this.panelFeedbackMsgFrameOuter.Controls.Add(this.panelFeedbackMsgFrameInner);
            this.panelFeedbackMsgFrameOuter.Location = new System.Drawing.Point(73, 56);
            this.panelFeedbackMsgFrameOuter.Name = "panelFeedbackMsgFrameOuter";
            this.panelFeedbackMsgFrameOuter.Size = new System.Drawing.Size(272, 141);
            this.panelFeedbackMsgFrameOuter.TabIndex = 3331;
            // 
            // panelFeedbackMsgFrameInner
            // 
            this.panelFeedbackMsgFrameInner.BackColor = System.Drawing.Color.White;
            this.panelFeedbackMsgFrameInner.Controls.Add(this.txtFeedbackMsg);
            this.panelFeedbackMsgFrameInner.Location = new System.Drawing.Point(1, 1);
            this.panelFeedbackMsgFrameInner.Name = "panelFeedbackMsgFrameInner";
            this.panelFeedbackMsgFrameInner.Size = new System.Drawing.Size(270, 139);
            this.panelFeedbackMsgFrameInner.TabIndex = 3332;
            // 
            // txtFeedbackMsg
            // 
            this.txtFeedbackMsg.AcceptsReturn = true;
            this.txtFeedbackMsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtFeedbackMsg.Font = new System.Drawing.Font("Microsoft Tai Le", 8.25F);
            this.txtFeedbackMsg.Location = new System.Drawing.Point(1, 1);
            this.txtFeedbackMsg.MaxLength = 280;
            this.txtFeedbackMsg.Multiline = true;
            this.txtFeedbackMsg.Name = "txtFeedbackMsg";
            this.txtFeedbackMsg.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtFeedbackMsg.Size = new System.Drawing.Size(268, 137);
            this.txtFeedbackMsg.TabIndex = 3331;
            this.txtFeedbackMsg.TextChanged += new System.EventHandler(this.txtFeedbackMsg_TextChanged);
            // 
            // tabConnect
            // 
            this.tabConnect.BackColor = System.Drawing.Color.Transparent;
            this.tabConnect.Controls.Add(this.btnWvd);
            this.tabConnect.Controls.Add(this.btnSSPR);
            this.tabConnect.Controls.Add(this.btnRemoteApps);
            this.tabConnect.Controls.Add(this.btnConnect);
            this.tabConnect.Controls.Add(this.toggleSaveLogin);
            this.tabConnect.Controls.Add(this.lblErrorConnection);
            this.tabConnect.Controls.Add(this.lblSaveLogin);
            this.tabConnect.Controls.Add(this.lblUsername);
            this.tabConnect.Controls.Add(this.panelPasswordFrameOuter);
            this.tabConnect.Controls.Add(this.panelUsernameFrameOuter);
            this.tabConnect.Controls.Add(this.lblPassword);
            this.tabConnect.Location = new System.Drawing.Point(4, 22);
            this.tabConnect.Name = "tabConnect";
            this.tabConnect.Padding = new System.Windows.Forms.Padding(3);
            this.tabConnect.Size = new System.Drawing.Size(429, 294);
            this.tabConnect.TabIndex = 0;
            this.tabConnect.Text = "Connect";
            // 
            // btnWvd
            // 
            this.btnWvd.BackColor = System.Drawing.Color.Black;
            this.btnWvd.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnWvd.FlatAppearance.BorderSize = 0;
            this.btnWvd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnWvd.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnWvd.ForeColor = System.Drawing.Color.White;
            this.btnWvd.Location = new System.Drawing.Point(240, 192);
            this.btnWvd.Name = "btnWvd";
            this.btnWvd.Size = new System.Drawing.Size(107, 29);
            this.btnWvd.TabIndex = 20;
            this.btnWvd.Tag = "";
            this.btnWvd.Text = "WVD";
            this.btnWvd.UseVisualStyleBackColor = false;
            this.btnWvd.Visible = false;
            this.btnWvd.Click += new System.EventHandler(this.BtnWvd_Click);
            // 
            // btnSSPR
            // 
            this.btnSSPR.AutoSize = true;
            this.btnSSPR.Font = new System.Drawing.Font("Microsoft Tai Le", 9F);
            this.btnSSPR.ForeColor = System.Drawing.SystemColors.Highlight;
            this.btnSSPR.Location = new System.Drawing.Point(258, 158);
            this.btnSSPR.Name = "btnSSPR";
            this.btnSSPR.Size = new System.Drawing.Size(89, 16);
            this.btnSSPR.TabIndex = 19;
            this.btnSSPR.Text = "Reset Password";
            this.btnSSPR.Visible = false;
            this.btnSSPR.Click += new System.EventHandler(this.btnSSPR_Click);
            // 
            // btnRemoteApps
            // 
            this.btnRemoteApps.BackColor = System.Drawing.Color.Black;
            this.btnRemoteApps.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnRemoteApps.FlatAppearance.BorderSize = 0;
            this.btnRemoteApps.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRemoteApps.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnRemoteApps.ForeColor = System.Drawing.Color.White;
            this.btnRemoteApps.Location = new System.Drawing.Point(240, 238);
            this.btnRemoteApps.Name = "btnRemoteApps";
            this.btnRemoteApps.Size = new System.Drawing.Size(107, 29);
            this.btnRemoteApps.TabIndex = 3;
            this.btnRemoteApps.Tag = "Refresh";
            this.btnRemoteApps.Text = "Applications";
            this.btnRemoteApps.UseVisualStyleBackColor = false;
            this.btnRemoteApps.Visible = false;
            this.btnRemoteApps.Click += new System.EventHandler(this.btnRemoteApps_Click);
            // 
            // btnConnect
            // 
            this.btnConnect.BackColor = System.Drawing.Color.Black;
            this.btnConnect.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnConnect.FlatAppearance.BorderSize = 0;
            this.btnConnect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnConnect.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnConnect.ForeColor = System.Drawing.Color.White;
            this.btnConnect.Location = new System.Drawing.Point(73, 238);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(107, 29);
            this.btnConnect.TabIndex = 2;
            this.btnConnect.Tag = "SignIn";
            this.btnConnect.Text = "Sign In";
            this.btnConnect.UseVisualStyleBackColor = false;
            this.btnConnect.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // toggleSaveLogin
            // 
            this.toggleSaveLogin.Appearance = System.Windows.Forms.Appearance.Button;
            this.toggleSaveLogin.BackColor = System.Drawing.Color.Transparent;
            this.toggleSaveLogin.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.toggleSaveLogin.Checked = true;
            this.toggleSaveLogin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toggleSaveLogin.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.toggleSaveLogin.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.toggleSaveLogin.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.toggleSaveLogin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.toggleSaveLogin.Location = new System.Drawing.Point(73, 204);
            this.toggleSaveLogin.Name = "toggleSaveLogin";
            this.toggleSaveLogin.Size = new System.Drawing.Size(39, 17);
            this.toggleSaveLogin.TabIndex = 18;
            this.toggleSaveLogin.UseVisualStyleBackColor = false;
            this.toggleSaveLogin.CheckedChanged += new System.EventHandler(this.toggleSaveLogin_CheckedChanged);
            // 
            // lblErrorConnection
            // 
            this.lblErrorConnection.BackColor = System.Drawing.Color.Transparent;
            this.lblErrorConnection.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblErrorConnection.ForeColor = System.Drawing.Color.Black;
            this.lblErrorConnection.Location = new System.Drawing.Point(13, 9);
            this.lblErrorConnection.Name = "lblErrorConnection";
            this.lblErrorConnection.Size = new System.Drawing.Size(400, 30);
            this.lblErrorConnection.TabIndex = 12;
            this.lblErrorConnection.Text = "<Connect Details>";
            this.lblErrorConnection.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblSaveLogin
            // 
            this.lblSaveLogin.BackColor = System.Drawing.Color.Transparent;
            this.lblSaveLogin.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.lblSaveLogin.ForeColor = System.Drawing.Color.Black;
            this.lblSaveLogin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSaveLogin.Location = new System.Drawing.Point(70, 171);
            this.lblSaveLogin.Name = "lblSaveLogin";
            this.lblSaveLogin.Size = new System.Drawing.Size(131, 30);
            this.lblSaveLogin.TabIndex = 17;
            this.lblSaveLogin.Text = "Save Username";
            this.lblSaveLogin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblUsername
            // 
            this.lblUsername.BackColor = System.Drawing.Color.Transparent;
            this.lblUsername.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.lblUsername.ForeColor = System.Drawing.Color.Black;
            this.lblUsername.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblUsername.Location = new System.Drawing.Point(70, 31);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(131, 30);
            this.lblUsername.TabIndex = 13;
            this.lblUsername.Text = "Username";
            this.lblUsername.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelPasswordFrameOuter
            // 
            this.panelPasswordFrameOuter.BackColor = System.Drawing.SystemColors.Highlight;
            this.panelPasswordFrameOuter.Controls.Add(this.panelPasswordFrameInner);
            this.panelPasswordFrameOuter.Location = new System.Drawing.Point(73, 128);
            this.panelPasswordFrameOuter.Name = "panelPasswordFrameOuter";
            this.panelPasswordFrameOuter.Size = new System.Drawing.Size(274, 28);
            this.panelPasswordFrameOuter.TabIndex = 16;
            this.panelPasswordFrameOuter.Click += new System.EventHandler(this.txtPassword_Click);
            // 
            // panelPasswordFrameInner
            // 
            this.panelPasswordFrameInner.BackColor = System.Drawing.Color.White;
            this.panelPasswordFrameInner.Controls.Add(this.txtPassword);
            this.panelPasswordFrameInner.Location = new System.Drawing.Point(1, 1);
            this.panelPasswordFrameInner.Name = "panelPasswordFrameInner";
            this.panelPasswordFrameInner.Size = new System.Drawing.Size(272, 26);
            this.panelPasswordFrameInner.TabIndex = 0;
            this.panelPasswordFrameInner.Click += new System.EventHandler(this.txtPassword_Click);
            // 
            // txtPassword
            // 
            this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPassword.Font = new System.Drawing.Font("Microsoft Tai Le", 6.5F);
            this.txtPassword.ForeColor = System.Drawing.Color.Black;
            this.txtPassword.Location = new System.Drawing.Point(10, 6);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(256, 12);
            this.txtPassword.TabIndex = 1;
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.Click += new System.EventHandler(this.txtPassword_Click);
            this.txtPassword.Enter += new System.EventHandler(this.txtPassword_Enter);
            // 
            // panelUsernameFrameOuter
            // 
            this.panelUsernameFrameOuter.BackColor = System.Drawing.SystemColors.Highlight;
            this.panelUsernameFrameOuter.Controls.Add(this.panelUsernameFrameInner);
            this.panelUsernameFrameOuter.Location = new System.Drawing.Point(73, 62);
            this.panelUsernameFrameOuter.Name = "panelUsernameFrameOuter";
            this.panelUsernameFrameOuter.Size = new System.Drawing.Size(274, 28);
            this.panelUsernameFrameOuter.TabIndex = 15;
            this.panelUsernameFrameOuter.Click += new System.EventHandler(this.txtUsername_Click);
            this.panelUsernameFrameOuter.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // panelUsernameFrameInner
            // 
            this.panelUsernameFrameInner.BackColor = System.Drawing.Color.White;
            this.panelUsernameFrameInner.Controls.Add(this.txtUsername);
            this.panelUsernameFrameInner.Location = new System.Drawing.Point(1, 1);
            this.panelUsernameFrameInner.Name = "panelUsernameFrameInner";
            this.panelUsernameFrameInner.Size = new System.Drawing.Size(272, 26);
            this.panelUsernameFrameInner.TabIndex = 0;
            this.panelUsernameFrameInner.Click += new System.EventHandler(this.txtUsername_Click);
            // 
            // txtUsername
            // 
            this.txtUsername.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtUsername.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtUsername.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtUsername.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.txtUsername.Location = new System.Drawing.Point(10, 5);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(256, 17);
            this.txtUsername.TabIndex = 0;
            this.txtUsername.Click += new System.EventHandler(this.txtUsername_Click);
            this.txtUsername.TextChanged += new System.EventHandler(this.txtUsername_TextChanged);
            // 
            // lblPassword
            // 
            this.lblPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblPassword.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.lblPassword.ForeColor = System.Drawing.Color.Black;
            this.lblPassword.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPassword.Location = new System.Drawing.Point(70, 97);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(131, 30);
            this.lblPassword.TabIndex = 14;
            this.lblPassword.Text = "Password";
            this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabConnect);
            this.tabControl.Controls.Add(this.tabSSPR);
            this.tabControl.Controls.Add(this.tabRemoteApp);
            this.tabControl.Controls.Add(this.tabPreferences);
            this.tabControl.Controls.Add(this.tabNetworkTest);
            this.tabControl.Controls.Add(this.tabHelp);
            this.tabControl.Controls.Add(this.tabAdvanced);
            this.tabControl.Controls.Add(this.tabWvd);
            this.tabControl.Controls.Add(this.tabFeedback);
            this.tabControl.Location = new System.Drawing.Point(-4, 192);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(437, 320);
            this.tabControl.TabIndex = 0;
            this.tabControl.Click += new System.EventHandler(this.btnSimpleNetwork_Click);
            // 
            // tabSSPR
            // 
            this.tabSSPR.Controls.Add(this.lblSSPRErrorHelp);
            this.tabSSPR.Controls.Add(this.lblSSPRError);
            this.tabSSPR.Controls.Add(this.pnlSSPRSelect);
            this.tabSSPR.Controls.Add(this.cmbSSPRMethod);
            this.tabSSPR.Controls.Add(this.label1);
            this.tabSSPR.Controls.Add(this.btnSSPRCancel);
            this.tabSSPR.Controls.Add(this.btnSSPRRequestCode);
            this.tabSSPR.Controls.Add(this.label14);
            this.tabSSPR.Controls.Add(this.panelSSPRUsernameFrameOuter);
            this.tabSSPR.Location = new System.Drawing.Point(4, 22);
            this.tabSSPR.Name = "tabSSPR";
            this.tabSSPR.Padding = new System.Windows.Forms.Padding(3);
            this.tabSSPR.Size = new System.Drawing.Size(429, 294);
            this.tabSSPR.TabIndex = 9;
            this.tabSSPR.Text = "SSPR";
            this.tabSSPR.UseVisualStyleBackColor = true;
            // 
            // lblSSPRErrorHelp
            // 
            this.lblSSPRErrorHelp.BackColor = System.Drawing.Color.Transparent;
            this.lblSSPRErrorHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblSSPRErrorHelp.ForeColor = System.Drawing.Color.Black;
            this.lblSSPRErrorHelp.Location = new System.Drawing.Point(13, 21);
            this.lblSSPRErrorHelp.Name = "lblSSPRErrorHelp";
            this.lblSSPRErrorHelp.Size = new System.Drawing.Size(400, 15);
            this.lblSSPRErrorHelp.TabIndex = 29;
            this.lblSSPRErrorHelp.Text = "<Connect Details>";
            this.lblSSPRErrorHelp.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblSSPRError
            // 
            this.lblSSPRError.BackColor = System.Drawing.Color.Transparent;
            this.lblSSPRError.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblSSPRError.ForeColor = System.Drawing.Color.Black;
            this.lblSSPRError.Location = new System.Drawing.Point(13, 6);
            this.lblSSPRError.Name = "lblSSPRError";
            this.lblSSPRError.Size = new System.Drawing.Size(400, 15);
            this.lblSSPRError.TabIndex = 28;
            this.lblSSPRError.Text = "<Connect Details>";
            this.lblSSPRError.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pnlSSPRSelect
            // 
            this.pnlSSPRSelect.Controls.Add(this.panelSSPRConfirmPasswordFrameOuter);
            this.pnlSSPRSelect.Controls.Add(this.lblSSPRConfirmPassword);
            this.pnlSSPRSelect.Controls.Add(this.label2);
            this.pnlSSPRSelect.Controls.Add(this.lblSSPRNewPassword);
            this.pnlSSPRSelect.Controls.Add(this.panelSSPRCodeFrameOuter);
            this.pnlSSPRSelect.Controls.Add(this.panelSSPRPasswordFrameOuter);
            this.pnlSSPRSelect.Location = new System.Drawing.Point(74, 131);
            this.pnlSSPRSelect.Name = "pnlSSPRSelect";
            this.pnlSSPRSelect.Size = new System.Drawing.Size(274, 124);
            this.pnlSSPRSelect.TabIndex = 25;
            this.pnlSSPRSelect.Visible = false;
            // 
            // panelSSPRConfirmPasswordFrameOuter
            // 
            this.panelSSPRConfirmPasswordFrameOuter.BackColor = System.Drawing.SystemColors.Highlight;
            this.panelSSPRConfirmPasswordFrameOuter.Controls.Add(this.panelSSPRConfirmPasswordFrameInner);
            this.panelSSPRConfirmPasswordFrameOuter.Location = new System.Drawing.Point(141, 93);
            this.panelSSPRConfirmPasswordFrameOuter.Name = "panelSSPRConfirmPasswordFrameOuter";
            this.panelSSPRConfirmPasswordFrameOuter.Size = new System.Drawing.Size(132, 28);
            this.panelSSPRConfirmPasswordFrameOuter.TabIndex = 24;
            this.panelSSPRConfirmPasswordFrameOuter.Visible = false;
            // 
            // panelSSPRConfirmPasswordFrameInner
            // 
            this.panelSSPRConfirmPasswordFrameInner.BackColor = System.Drawing.Color.White;
            this.panelSSPRConfirmPasswordFrameInner.Controls.Add(this.txtSSPRConfirmPassword);
            this.panelSSPRConfirmPasswordFrameInner.Location = new System.Drawing.Point(1, 1);
            this.panelSSPRConfirmPasswordFrameInner.Name = "panelSSPRConfirmPasswordFrameInner";
            this.panelSSPRConfirmPasswordFrameInner.Size = new System.Drawing.Size(130, 26);
            this.panelSSPRConfirmPasswordFrameInner.TabIndex = 0;
            this.panelSSPRConfirmPasswordFrameInner.EnabledChanged += new System.EventHandler(this.SSPRPanel_EnabledChanged);
            // 
            // txtSSPRConfirmPassword
            // 
            this.txtSSPRConfirmPassword.BackColor = System.Drawing.Color.White;
            this.txtSSPRConfirmPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSSPRConfirmPassword.Font = new System.Drawing.Font("Microsoft Tai Le", 6.5F);
            this.txtSSPRConfirmPassword.ForeColor = System.Drawing.Color.Black;
            this.txtSSPRConfirmPassword.Location = new System.Drawing.Point(10, 7);
            this.txtSSPRConfirmPassword.Name = "txtSSPRConfirmPassword";
            this.txtSSPRConfirmPassword.Size = new System.Drawing.Size(110, 12);
            this.txtSSPRConfirmPassword.TabIndex = 73;
            this.txtSSPRConfirmPassword.UseSystemPasswordChar = true;
            this.txtSSPRConfirmPassword.ReadOnlyChanged += new System.EventHandler(this.SSPRTextBox_ReadOnlyChanged);
            // 
            // lblSSPRConfirmPassword
            // 
            this.lblSSPRConfirmPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblSSPRConfirmPassword.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.lblSSPRConfirmPassword.ForeColor = System.Drawing.Color.Black;
            this.lblSSPRConfirmPassword.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSSPRConfirmPassword.Location = new System.Drawing.Point(139, 62);
            this.lblSSPRConfirmPassword.Name = "lblSSPRConfirmPassword";
            this.lblSSPRConfirmPassword.Size = new System.Drawing.Size(131, 30);
            this.lblSSPRConfirmPassword.TabIndex = 25;
            this.lblSSPRConfirmPassword.Text = "Confirm Password";
            this.lblSSPRConfirmPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSSPRConfirmPassword.Visible = false;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.Location = new System.Drawing.Point(-3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(131, 30);
            this.label2.TabIndex = 22;
            this.label2.Text = "Code";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSSPRNewPassword
            // 
            this.lblSSPRNewPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblSSPRNewPassword.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.lblSSPRNewPassword.ForeColor = System.Drawing.Color.Black;
            this.lblSSPRNewPassword.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSSPRNewPassword.Location = new System.Drawing.Point(-3, 62);
            this.lblSSPRNewPassword.Name = "lblSSPRNewPassword";
            this.lblSSPRNewPassword.Size = new System.Drawing.Size(131, 30);
            this.lblSSPRNewPassword.TabIndex = 24;
            this.lblSSPRNewPassword.Text = "New Password";
            this.lblSSPRNewPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSSPRNewPassword.Visible = false;
            // 
            // panelSSPRCodeFrameOuter
            // 
            this.panelSSPRCodeFrameOuter.BackColor = System.Drawing.SystemColors.Highlight;
            this.panelSSPRCodeFrameOuter.Controls.Add(this.panelSSPRCodeFrameInner);
            this.panelSSPRCodeFrameOuter.Location = new System.Drawing.Point(0, 31);
            this.panelSSPRCodeFrameOuter.Name = "panelSSPRCodeFrameOuter";
            this.panelSSPRCodeFrameOuter.Size = new System.Drawing.Size(274, 28);
            this.panelSSPRCodeFrameOuter.TabIndex = 21;
            // 
            // panelSSPRCodeFrameInner
            // 
            this.panelSSPRCodeFrameInner.BackColor = System.Drawing.Color.Gainsboro;
            this.panelSSPRCodeFrameInner.Controls.Add(this.txtSSPRCode);
            this.panelSSPRCodeFrameInner.Location = new System.Drawing.Point(1, 1);
            this.panelSSPRCodeFrameInner.Name = "panelSSPRCodeFrameInner";
            this.panelSSPRCodeFrameInner.Size = new System.Drawing.Size(272, 26);
            this.panelSSPRCodeFrameInner.TabIndex = 0;
            this.panelSSPRCodeFrameInner.EnabledChanged += new System.EventHandler(this.SSPRPanel_EnabledChanged);
            // 
            // txtSSPRCode
            // 
            this.txtSSPRCode.BackColor = System.Drawing.Color.Gainsboro;
            this.txtSSPRCode.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSSPRCode.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.txtSSPRCode.ForeColor = System.Drawing.Color.Black;
            this.txtSSPRCode.Location = new System.Drawing.Point(10, 5);
            this.txtSSPRCode.Name = "txtSSPRCode";
            this.txtSSPRCode.Size = new System.Drawing.Size(256, 17);
            this.txtSSPRCode.TabIndex = 72;
            this.txtSSPRCode.ReadOnlyChanged += new System.EventHandler(this.SSPRTextBox_ReadOnlyChanged);
            // 
            // panelSSPRPasswordFrameOuter
            // 
            this.panelSSPRPasswordFrameOuter.BackColor = System.Drawing.SystemColors.Highlight;
            this.panelSSPRPasswordFrameOuter.Controls.Add(this.panelSSPRPasswordFrameInner);
            this.panelSSPRPasswordFrameOuter.Location = new System.Drawing.Point(0, 93);
            this.panelSSPRPasswordFrameOuter.Name = "panelSSPRPasswordFrameOuter";
            this.panelSSPRPasswordFrameOuter.Size = new System.Drawing.Size(132, 28);
            this.panelSSPRPasswordFrameOuter.TabIndex = 23;
            this.panelSSPRPasswordFrameOuter.Visible = false;
            // 
            // panelSSPRPasswordFrameInner
            // 
            this.panelSSPRPasswordFrameInner.BackColor = System.Drawing.Color.White;
            this.panelSSPRPasswordFrameInner.Controls.Add(this.txtSSPRPassword);
            this.panelSSPRPasswordFrameInner.Location = new System.Drawing.Point(1, 1);
            this.panelSSPRPasswordFrameInner.Name = "panelSSPRPasswordFrameInner";
            this.panelSSPRPasswordFrameInner.Size = new System.Drawing.Size(130, 26);
            this.panelSSPRPasswordFrameInner.TabIndex = 0;
            this.panelSSPRPasswordFrameInner.EnabledChanged += new System.EventHandler(this.SSPRPanel_EnabledChanged);
            // 
            // txtSSPRPassword
            // 
            this.txtSSPRPassword.BackColor = System.Drawing.Color.White;
            this.txtSSPRPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSSPRPassword.Font = new System.Drawing.Font("Microsoft Tai Le", 6.5F);
            this.txtSSPRPassword.ForeColor = System.Drawing.Color.Black;
            this.txtSSPRPassword.Location = new System.Drawing.Point(10, 7);
            this.txtSSPRPassword.Name = "txtSSPRPassword";
            this.txtSSPRPassword.Size = new System.Drawing.Size(110, 12);
            this.txtSSPRPassword.TabIndex = 73;
            this.txtSSPRPassword.UseSystemPasswordChar = true;
            this.txtSSPRPassword.ReadOnlyChanged += new System.EventHandler(this.SSPRTextBox_ReadOnlyChanged);
            // 
            // cmbSSPRMethod
            // 
            this.cmbSSPRMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSSPRMethod.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.cmbSSPRMethod.FormattingEnabled = true;
            this.cmbSSPRMethod.Location = new System.Drawing.Point(187, 101);
            this.cmbSSPRMethod.Name = "cmbSSPRMethod";
            this.cmbSSPRMethod.Size = new System.Drawing.Size(98, 24);
            this.cmbSSPRMethod.TabIndex = 71;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.Location = new System.Drawing.Point(70, 97);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(127, 30);
            this.label1.TabIndex = 26;
            this.label1.Text = "Send Code Using:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnSSPRCancel
            // 
            this.btnSSPRCancel.BackColor = System.Drawing.Color.Black;
            this.btnSSPRCancel.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnSSPRCancel.FlatAppearance.BorderSize = 0;
            this.btnSSPRCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSSPRCancel.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnSSPRCancel.ForeColor = System.Drawing.Color.White;
            this.btnSSPRCancel.Location = new System.Drawing.Point(240, 238);
            this.btnSSPRCancel.Name = "btnSSPRCancel";
            this.btnSSPRCancel.Size = new System.Drawing.Size(107, 29);
            this.btnSSPRCancel.TabIndex = 75;
            this.btnSSPRCancel.Tag = "";
            this.btnSSPRCancel.Text = "Cancel";
            this.btnSSPRCancel.UseVisualStyleBackColor = false;
            this.btnSSPRCancel.Click += new System.EventHandler(this.btnBackToConnectTab_Click);
            // 
            // btnSSPRRequestCode
            // 
            this.btnSSPRRequestCode.BackColor = System.Drawing.Color.Black;
            this.btnSSPRRequestCode.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.btnSSPRRequestCode.FlatAppearance.BorderSize = 0;
            this.btnSSPRRequestCode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSSPRRequestCode.Font = new System.Drawing.Font("Microsoft Tai Le", 11F);
            this.btnSSPRRequestCode.ForeColor = System.Drawing.Color.White;
            this.btnSSPRRequestCode.Location = new System.Drawing.Point(73, 238);
            this.btnSSPRRequestCode.Name = "btnSSPRRequestCode";
            this.btnSSPRRequestCode.Size = new System.Drawing.Size(110, 29);
            this.btnSSPRRequestCode.TabIndex = 74;
            this.btnSSPRRequestCode.Tag = "SignIn";
            this.btnSSPRRequestCode.Text = "Request Code";
            this.btnSSPRRequestCode.UseVisualStyleBackColor = false;
            this.btnSSPRRequestCode.Click += new System.EventHandler(this.BtnSSPRRequestCode_Click);
            // 
            // label14
            // 
            this.label14.BackColor = System.Drawing.Color.Transparent;
            this.label14.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.label14.ForeColor = System.Drawing.Color.Black;
            this.label14.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label14.Location = new System.Drawing.Point(70, 31);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(131, 30);
            this.label14.TabIndex = 19;
            this.label14.Text = "Username";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelSSPRUsernameFrameOuter
            // 
            this.panelSSPRUsernameFrameOuter.BackColor = System.Drawing.SystemColors.Highlight;
            this.panelSSPRUsernameFrameOuter.Controls.Add(this.panelSSPRUsernameFrameInner);
            this.panelSSPRUsernameFrameOuter.Location = new System.Drawing.Point(73, 62);
            this.panelSSPRUsernameFrameOuter.Name = "panelSSPRUsernameFrameOuter";
            this.panelSSPRUsernameFrameOuter.Size = new System.Drawing.Size(274, 28);
            this.panelSSPRUsernameFrameOuter.TabIndex = 20;
            // 
            // panelSSPRUsernameFrameInner
            // 
            this.panelSSPRUsernameFrameInner.BackColor = System.Drawing.Color.White;
            this.panelSSPRUsernameFrameInner.Controls.Add(this.txtSSPRUsername);
            this.panelSSPRUsernameFrameInner.Location = new System.Drawing.Point(1, 1);
            this.panelSSPRUsernameFrameInner.Name = "panelSSPRUsernameFrameInner";
            this.panelSSPRUsernameFrameInner.Size = new System.Drawing.Size(272, 26);
            this.panelSSPRUsernameFrameInner.TabIndex = 0;
            this.panelSSPRUsernameFrameInner.EnabledChanged += new System.EventHandler(this.SSPRPanel_EnabledChanged);
            // 
            // txtSSPRUsername
            // 
            this.txtSSPRUsername.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtSSPRUsername.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtSSPRUsername.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSSPRUsername.Font = new System.Drawing.Font("Microsoft Tai Le", 10F);
            this.txtSSPRUsername.Location = new System.Drawing.Point(10, 5);
            this.txtSSPRUsername.Name = "txtSSPRUsername";
            this.txtSSPRUsername.Size = new System.Drawing.Size(256, 17);
            this.txtSSPRUsername.TabIndex = 70;
            this.txtSSPRUsername.ReadOnlyChanged += new System.EventHandler(this.SSPRTextBox_ReadOnlyChanged);
            // 
            // tabAdvanced
            // 
            this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabAdvanced.Name = "tabAdvanced";
            this.tabAdvanced.Size = new System.Drawing.Size(429, 294);
            this.tabAdvanced.TabIndex = 8;
            this.tabAdvanced.Text = "Advanced";
            this.tabAdvanced.UseVisualStyleBackColor = true;
            // 
            // Client
            // 
            this.AcceptButton = this.btnConnect;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.LightGray;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(426, 507);
            this.Controls.Add(this.panelTitleBar);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.picBanner);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.Name = "Client";
            this.Opacity = 0.98D;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Client_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Client_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.picBanner)).EndInit();
            this.panelTitleBar.ResumeLayout(false);
            this.panelTitleBar.PerformLayout();
            this.tabWvd.ResumeLayout(false);
            this.tabHelp.ResumeLayout(false);
            this.tabHelp.PerformLayout();
            this.tabNetworkTest.ResumeLayout(false);
            this.panelNetUsernameFrameOuter.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tabPreferences.ResumeLayout(false);
            this.tabPreferences.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPref5Info)).EndInit();
            this.tabRemoteApp.ResumeLayout(false);
            this.tabFeedback.ResumeLayout(false);
            this.panelFeedbackTypeFrameOuter.ResumeLayout(false);
            this.panelFeedbackEmailFrameOuter.ResumeLayout(false);
            this.panelFeedbackFrameInner.ResumeLayout(false);
            this.panelFeedbackFrameInner.PerformLayout();
            this.panelFeedbackMsgFrameOuter.ResumeLayout(false);
            this.panelFeedbackMsgFrameInner.ResumeLayout(false);
            this.panelFeedbackMsgFrameInner.PerformLayout();
            this.tabConnect.ResumeLayout(false);
            this.tabConnect.PerformLayout();
            this.panelPasswordFrameOuter.ResumeLayout(false);
            this.panelPasswordFrameInner.ResumeLayout(false);
            this.panelPasswordFrameInner.PerformLayout();
            this.panelUsernameFrameOuter.ResumeLayout(false);
            this.panelUsernameFrameInner.ResumeLayout(false);
            this.panelUsernameFrameInner.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabSSPR.ResumeLayout(false);
            this.pnlSSPRSelect.ResumeLayout(false);
            this.panelSSPRConfirmPasswordFrameOuter.ResumeLayout(false);
            this.panelSSPRConfirmPasswordFrameInner.ResumeLayout(false);
            this.panelSSPRConfirmPasswordFrameInner.PerformLayout();
            this.panelSSPRCodeFrameOuter.ResumeLayout(false);
            this.panelSSPRCodeFrameInner.ResumeLayout(false);
            this.panelSSPRCodeFrameInner.PerformLayout();
            this.panelSSPRPasswordFrameOuter.ResumeLayout(false);
            this.panelSSPRPasswordFrameInner.ResumeLayout(false);
            this.panelSSPRPasswordFrameInner.PerformLayout();
            this.panelSSPRUsernameFrameOuter.ResumeLayout(false);
            this.panelSSPRUsernameFrameInner.ResumeLayout(false);
            this.panelSSPRUsernameFrameInner.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnFeedback;
        private System.Windows.Forms.Label lblRestricted;
        private System.Windows.Forms.ToolStripStatusLabel statusDiagnosticsPrimary;
        private System.Windows.Forms.ToolStripStatusLabel statusDiagnosticsSecondary;
        private System.Windows.Forms.Button btnCloseClient;
        private System.Windows.Forms.Button btnMinimizeClient;
        private System.Windows.Forms.Label lblTitleBar;
        private System.Windows.Forms.PictureBox picBanner;
        private System.Windows.Forms.Panel panelTitleBar;
        private System.Windows.Forms.Button btnMenu;
        private System.Windows.Forms.TabPage tabWvd;
        private System.Windows.Forms.Label lblWvdH5Error;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblWvdClientError;
        private System.Windows.Forms.Button btnBackToConnectTab2;
        private System.Windows.Forms.Button btnLaunchWVDHTML5;
        private System.Windows.Forms.Button btnLaunchWVDClient;
        private System.Windows.Forms.TabPage tabHelp;
        private System.Windows.Forms.Button btnClearData;
        private System.Windows.Forms.Button btnSendLogs;
        private System.Windows.Forms.RichTextBox rtfHelp;
        private System.Windows.Forms.Button btnBackToPreferencesTab;
        private System.Windows.Forms.Button btnResetPrefs;
        private System.Windows.Forms.Button btnDeleteCreds;
        private System.Windows.Forms.Button btnSimpleNetwork;
        private System.Windows.Forms.Label lblVersionNumber;
        private System.Windows.Forms.TabPage tabNetworkTest;
        private System.Windows.Forms.Button btnNetDone;
        private System.Windows.Forms.Label lblNetResults;
        private System.Windows.Forms.Button btnNetRun;
        private System.Windows.Forms.Panel panelNetUsernameFrameOuter;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox txtNetUsername;
        private System.Windows.Forms.Label lblNetUsername;
        private System.Windows.Forms.TabPage tabPreferences;
        private System.Windows.Forms.PictureBox picPref5Info;
        private System.Windows.Forms.Label lblPrefTelemetry;
        private System.Windows.Forms.CheckBox chkAllowTelemetry;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnBackToConnectTab0;
        private System.Windows.Forms.Label lblPref0;
        private System.Windows.Forms.Label lblPrefStorePasswords;
        private System.Windows.Forms.Label lblPrefWindowsPrint;
        private System.Windows.Forms.Label lblPrefBlueBar;
        private System.Windows.Forms.Label lblPrefUseAllMonitors;
        private System.Windows.Forms.CheckBox chkAllowStoredPasswords;
        private System.Windows.Forms.CheckBox chkWindowsPrint;
        private System.Windows.Forms.CheckBox chkBlueBar;
        private System.Windows.Forms.CheckBox chkUseAllMonitors;
        private System.Windows.Forms.TabPage tabRemoteApp;
        private System.Windows.Forms.Panel panelRemoteApps;
        private System.Windows.Forms.TabPage tabFeedback;
        private System.Windows.Forms.Panel panelFeedbackTypeFrameOuter;
        private System.Windows.Forms.ComboBox cmbFeedbackType;
        private System.Windows.Forms.Label lblFeedbackLimit;
        private System.Windows.Forms.Button btnBackToConnectTab1;
        private System.Windows.Forms.Button btnSendFeedback;
        private System.Windows.Forms.Panel panelFeedbackEmailFrameOuter;
        private System.Windows.Forms.Panel panelFeedbackFrameInner;
        private System.Windows.Forms.TextBox txtFeedbackEmail;
        private System.Windows.Forms.Panel panelFeedbackMsgFrameOuter;
        private System.Windows.Forms.Panel panelFeedbackMsgFrameInner;
        private System.Windows.Forms.TextBox txtFeedbackMsg;
        private System.Windows.Forms.TabPage tabConnect;
        private System.Windows.Forms.Button btnWvd;
        private System.Windows.Forms.Label btnSSPR;
        private System.Windows.Forms.Button btnRemoteApps;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.CheckBox toggleSaveLogin;
        private System.Windows.Forms.Label lblErrorConnection;
        private System.Windows.Forms.Label lblSaveLogin;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Panel panelPasswordFrameOuter;
        private System.Windows.Forms.Panel panelPasswordFrameInner;
        private System.Windows.Forms.MaskedTextBox txtPassword;
        private System.Windows.Forms.Panel panelUsernameFrameOuter;
        private System.Windows.Forms.Panel panelUsernameFrameInner;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabSSPR;
        private System.Windows.Forms.Label lblSSPRErrorHelp;
        private System.Windows.Forms.Label lblSSPRError;
        private System.Windows.Forms.Panel pnlSSPRSelect;
        private System.Windows.Forms.Panel panelSSPRConfirmPasswordFrameOuter;
        private System.Windows.Forms.Panel panelSSPRConfirmPasswordFrameInner;
        private System.Windows.Forms.MaskedTextBox txtSSPRConfirmPassword;
        private System.Windows.Forms.Label lblSSPRConfirmPassword;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblSSPRNewPassword;
        private System.Windows.Forms.Panel panelSSPRCodeFrameOuter;
        private System.Windows.Forms.Panel panelSSPRCodeFrameInner;
        private System.Windows.Forms.MaskedTextBox txtSSPRCode;
        private System.Windows.Forms.Panel panelSSPRPasswordFrameOuter;
        private System.Windows.Forms.Panel panelSSPRPasswordFrameInner;
        private System.Windows.Forms.MaskedTextBox txtSSPRPassword;
        private System.Windows.Forms.ComboBox cmbSSPRMethod;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSSPRCancel;
        private System.Windows.Forms.Button btnSSPRRequestCode;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Panel panelSSPRUsernameFrameOuter;
        private System.Windows.Forms.Panel panelSSPRUsernameFrameInner;
        private System.Windows.Forms.TextBox txtSSPRUsername;
        private System.Windows.Forms.TabPage tabAdvanced;
    }
}
