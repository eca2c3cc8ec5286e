/*
 * Runs a Windows Forms window that manages a DNS client: it edits the values kept in settings.xml,
 * starts and stops the Windows service "ODS Service", and uses the ODS class to list, update or
 * delete a host's A record. On load, settings are copied into controls and private fields, the
 * device combo is filled, and the selected IODSDevice is loaded through DeviceManager. Server
 * actions run on background threads and report back only through AddInformation and SetFeedback,
 * which marshal onto the form's thread. The account password is held in _ProtPassword rather than
 * in a text box. Settings are written back by the Save menu, or on disposal after a successful
 * load.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.ServiceProcess;
using ALTEREL.XMLSettings;
using ALTEREL.ODSWrapper;
using ALTEREL.ODSDevices;

namespace ALTEREL.ODSGUI
{
    /// <summary>
    /// Summary description for ODSGUI.
    /// </summary>
    public class ODSGUI : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuAbout;
        private System.Windows.Forms.MenuItem menuFile;
        private System.Windows.Forms.MenuItem menuExit;
        private System.Windows.Forms.GroupBox gbInformation;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabMySite;
        private System.Windows.Forms.TabPage tabODSService;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tbxUsername;
        private System.Windows.Forms.TextBox tbxPassword;
        private System.Windows.Forms.TabPage tabODSServer;
        private System.Windows.Forms.Label lblServerName;
        private System.Windows.Forms.TextBox tbxServer;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnServiceStatus;
        private System.Windows.Forms.Button btnShowDNS;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.TextBox tbxPort;
        private System.Windows.Forms.Button btnChangePassword;
        private System.Windows.Forms.Label lblCheckInterval;
        private System.Windows.Forms.RichTextBox rtbInformation;
        /// <summary>
        /// Holds the inverse of the stored ShowInfoWindow value until the first toggle on load
        /// flips it back; it starts true.
        /// </summary>
        private bool _ShowInfoWindow = true;
        private System.Windows.Forms.MenuItem menuClearInfo;
        private System.Windows.Forms.MenuItem menuFileSeparator;
        private System.Windows.Forms.TextBox tbxPollInterval;
        private System.Windows.Forms.Label lblHostURL;
        private System.Windows.Forms.TextBox tbxHost;
        private System.Windows.Forms.CheckBox cbxSSL;
        private MenuItem menuSaveSettings;
        private MenuItem menuLoadSettings;
        private Label lblMilliseconds;
        /// <summary>
        /// Folder holding settings.xml; it is set in the Load handler and must be set before
        /// LoadSettings builds the file path.
        /// </summary>
        private string _AppLocation;
        /// <summary>
        /// Password used for every server login. It is read from and written to the protected
        /// Password node, and replaced by a non-blank password box on save.
        /// </summary>
        private string _ProtPassword;
        /// <summary>
        /// Name of the chosen device; it matches a key of devices, and FillDeviceList uses it to
        /// reselect the combo entry after a load.
        /// </summary>
        private string _CurrentDeviceName;
        private string _CurrentDeviceDLL;
        private string _CurrentDeviceStatusURL;
        private string _CurrentDeviceUsername;
        private string _CurrentDevicePassword;
        private string _CurrentDeviceDomain;
        /// <summary>
        /// Form height with the information group visible, taken in the constructor so the info
        /// window can be shown again at full size.
        /// </summary>
        private int _FullFormHeight;
        /// <summary>
        /// Set only after every node of settings.xml has loaded. It gates the save in Dispose, so a
        /// failed load never overwrites the file.
        /// </summary>
        private bool _SettingsLoaded = false;
        private Icon _runningIcon;
        private Icon _stoppedIcon;
        private Icon _pausedIcon;
        private Icon _unknownIcon;
        private TabPage tabLogs;
        private Button btnClearDNSRecords;
        private Label lblConfirm;
        private TextBox tbxConfirmPassword;
        private RadioButton rbnNoLogging;
        private CheckBox cbxEventLog;
        private CheckBox cbxFile;
        private RadioButton rbnInformation;
        private RadioButton rbnAll;
        private Button btnUpdateDNSNow;
        private RadioButton rbnError;
        private TabPage tabDevice;
        private GroupBox gbDeviceSelection;
        private Label lblDevice;
        private ComboBox ddlDevice;
        private Label lblStatusPageUrl;
        private GroupBox gbOptional;
        private TextBox tbxStatusPageURL;
        private GroupBox gbDetails;
        private TextBox tbxLastIP;
        private Label lblCurrentIP;
        private Button btnRefreshIP;
        private MenuItem menuHelp;
        private MenuItem menuHelpSeparator;
        private StatusBar statusBar1;
        private StatusBarPanel pnlFeedback;
        private MenuItem menuContents;
        private MenuItem menuView;
        private MenuItem menuHideInfoWindow;
        /// <summary>
        /// Device used for IP lookups; it stays null until a combo entry is selected, and both IP
        /// methods check for that.
        /// </summary>
        private IODSDevice currentdevice = null;
        private StatusBarPanel pnlServiceStatus;
        private GroupBox gbODSServerDetails;
        private GroupBox gbODSServiceActions;
        private GroupBox gbMySiteActions;
        private GroupBox gbMySiteDetails;
        private GroupBox gbODSServiceDetails;
        private GroupBox gbLevel;
        private GroupBox gbLocation;
        private Label lblDeviceUsername;
        private Label lblDevicePassword;
        private TextBox tbxDeviceUsername;
        private TextBox tbxDevicePassword;
        private Label lblDeviceDomain;
        private TextBox tbxDeviceDomain;
        /// <summary>
        /// Maps each device display name, added to the combo box, to the value passed to
        /// DeviceManager.LoadDevice and saved as CurrentDeviceDLL.
        /// </summary>
        private Hashtable devices = DeviceManager.Devices();
        private System.ServiceProcess.ServiceController servicecontroller = new ServiceController();
		
		/// <summary>
		/// Log Level selected by the radio buttons
		/// </summary>
		private string SelectedLogLevel
		{
			// Maps the checked radio button to the string saved as LogLevel. It returns an empty
			// string when none is checked, and "information" wins if both error and information
			// were checked.
			get 
			{
				string retVal = "";
				if (rbnNoLogging.Checked)
				{
					retVal = "none";
				}
				else if (rbnAll.Checked)
				{
					retVal = "all";
				}
				else	
				{
					if (rbnError.Checked)
					{
						retVal = "error";
					}
					if (rbnInformation.Checked)
					{
						retVal = "information";
					}
				}  
				return retVal;
			}
			set
			{
				// Any value other than the three listed, including an empty string, checks No
				// Logging. For example, "none" or "" from settings.xml both select rbnNoLogging.
				switch (value)
				{
					case "all":
						rbnAll.Checked = true;
						break;
                    case "error":
                        rbnError.Checked = true;
                        break;
                    case "information":
                        rbnInformation.Checked = true;
                        break;
                    default:
                        rbnNoLogging.Checked = true;
                        break;
				}
			}

		}

		public ODSGUI()
		{
			// Order matters: controls must exist first, and the service name and icons must be set
			// before UpdateServiceIcon reads the status and assigns an icon.
			InitializeComponent();
			servicecontroller.ServiceName = "ODS Service";
			InitializeIcons();
			UpdateServiceIcon();
			// Captured before the Load handler can hide the information group, so this is the full
			// height.
			_FullFormHeight = this.Height;		
		}

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() 
        {
            // STAThread is required because Windows Forms controls and dialogs need a
            // single-threaded apartment.
            Application.Run(new ODSGUI());
        }

        protected override void Dispose( bool disposing )
        {
			if( disposing && _SettingsLoaded )
			{
				// Settings are written whenever the form is disposed with disposing true, once
				// settings.xml has loaded in full. This covers the Exit menu and closing the window;
				// the Dispose calls in LoadSettings after a failed load leave the file as it is.
				SaveSettings();
			}
            base.Dispose( disposing );
        }
		

        #region Windows Form Designer generated code
        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ODSGUI));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuFile = new System.Windows.Forms.MenuItem();
            this.menuLoadSettings = new System.Windows.Forms.MenuItem();
            this.menuSaveSettings = new System.Windows.Forms.MenuItem();
            this.menuFileSeparator = new System.Windows.Forms.MenuItem();
            this.menuExit = new System.Windows.Forms.MenuItem();
            this.menuView = new System.Windows.Forms.MenuItem();
            this.menuClearInfo = new System.Windows.Forms.MenuItem();
            this.menuHideInfoWindow = new System.Windows.Forms.MenuItem();
            this.menuHelp = new System.Windows.Forms.MenuItem();
            this.menuContents = new System.Windows.Forms.MenuItem();
            this.menuHelpSeparator = new System.Windows.Forms.MenuItem();
            this.menuAbout = new System.Windows.Forms.MenuItem();
            this.rtbInformation = new System.Windows.Forms.RichTextBox();
            this.gbInformation = new System.Windows.Forms.GroupBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabMySite = new System.Windows.Forms.TabPage();
            this.gbMySiteDetails = new System.Windows.Forms.GroupBox();
            this.lblHostURL = new System.Windows.Forms.Label();
            this.lblConfirm = new System.Windows.Forms.Label();
            this.tbxHost = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbxPassword = new System.Windows.Forms.TextBox();
            this.lblUsername = new System.Windows.Forms.Label();
            this.tbxConfirmPassword = new System.Windows.Forms.TextBox();
            this.tbxUsername = new System.Windows.Forms.TextBox();
            this.gbMySiteActions = new System.Windows.Forms.GroupBox();
            this.btnClearDNSRecords = new System.Windows.Forms.Button();
            this.btnUpdateDNSNow = new System.Windows.Forms.Button();
            this.btnShowDNS = new System.Windows.Forms.Button();
            this.btnChangePassword = new System.Windows.Forms.Button();
            this.tabDevice = new System.Windows.Forms.TabPage();
            this.gbDetails = new System.Windows.Forms.GroupBox();
            this.tbxLastIP = new System.Windows.Forms.TextBox();
            this.lblCurrentIP = new System.Windows.Forms.Label();
            this.btnRefreshIP = new System.Windows.Forms.Button();
            this.gbOptional = new System.Windows.Forms.GroupBox();
            this.tbxDeviceDomain = new System.Windows.Forms.TextBox();
            this.lblDeviceDomain = new System.Windows.Forms.Label();
            this.tbxDevicePassword = new System.Windows.Forms.TextBox();
            this.tbxDeviceUsername = new System.Windows.Forms.TextBox();
            this.lblDevicePassword = new System.Windows.Forms.Label();
            this.lblDeviceUsername = new System.Windows.Forms.Label();
            this.tbxStatusPageURL = new System.Windows.Forms.TextBox();
            this.lblStatusPageUrl = new System.Windows.Forms.Label();
            this.gbDeviceSelection = new System.Windows.Forms.GroupBox();
            this.ddlDevice = new System.Windows.Forms.ComboBox();
            this.lblDevice = new System.Windows.Forms.Label();
            this.tabODSServer = new System.Windows.Forms.TabPage();
            this.gbODSServerDetails = new System.Windows.Forms.GroupBox();
            this.lblServerName = new System.Windows.Forms.Label();
            this.lblPort = new System.Windows.Forms.Label();
            this.cbxSSL = new System.Windows.Forms.CheckBox();
            this.tbxServer = new System.Windows.Forms.TextBox();
            this.tbxPort = new System.Windows.Forms.TextBox();
            this.tabODSService = new System.Windows.Forms.TabPage();
            this.gbODSServiceDetails = new System.Windows.Forms.GroupBox();
            this.lblMilliseconds = new System.Windows.Forms.Label();
            this.lblCheckInterval = new System.Windows.Forms.Label();
            this.tbxPollInterval = new System.Windows.Forms.TextBox();
            this.gbODSServiceActions = new System.Windows.Forms.GroupBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnServiceStatus = new System.Windows.Forms.Button();
            this.tabLogs = new System.Windows.Forms.TabPage();
            this.gbLocation = new System.Windows.Forms.GroupBox();
            this.cbxEventLog = new System.Windows.Forms.CheckBox();
            this.cbxFile = new System.Windows.Forms.CheckBox();
            this.gbLevel = new System.Windows.Forms.GroupBox();
            this.rbnAll = new System.Windows.Forms.RadioButton();
            this.rbnInformation = new System.Windows.Forms.RadioButton();
            this.rbnError = new System.Windows.Forms.RadioButton();
            this.rbnNoLogging = new System.Windows.Forms.RadioButton();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.pnlFeedback = new System.Windows.Forms.StatusBarPanel();
            this.pnlServiceStatus = new System.Windows.Forms.StatusBarPanel();
            this.gbInformation.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabMySite.SuspendLayout();
            this.gbMySiteDetails.SuspendLayout();
            this.gbMySiteActions.SuspendLayout();
            this.tabDevice.SuspendLayout();
            this.gbDetails.SuspendLayout();
            this.gbOptional.SuspendLayout();
            this.gbDeviceSelection.SuspendLayout();
            this.tabODSServer.SuspendLayout();
            this.gbODSServerDetails.SuspendLayout();
            this.tabODSService.SuspendLayout();
            this.gbODSServiceDetails.SuspendLayout();
            this.gbODSServiceActions.SuspendLayout();
            this.tabLogs.SuspendLayout();
            this.gbLocation.SuspendLayout();
            this.gbLevel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlFeedback)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlServiceStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuFile,
            this.menuView,
            this.menuHelp});
            // 
            // menuFile
            // 
            this.menuFile.Index = 0;
            this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuLoadSettings,
            this.menuSaveSettings,
            this.menuFileSeparator,
            this.menuExit});
            this.menuFile.Text = "&File";
            // 
            // menuLoadSettings
            // 
            this.menuLoadSettings.Index = 0;
            this.menuLoadSettings.Text = "&Load Settings";
            this.menuLoadSettings.Click += new System.EventHandler(this.menuLoadSettings_Click);
            // 
            // menuSaveSettings
            // 
            this.menuSaveSettings.Index = 1;
            this.menuSaveSettings.Text = "&Save Settings";
            this.menuSaveSettings.Click += new System.EventHandler(this.menuSaveSettings_Click);
            // 
            // menuFileSeparator
            // 
            this.menuFileSeparator.Index = 2;
            this.menuFileSeparator.Text = "-";
            // 
            // menuExit
            // 
            this.menuExit.Index = 3;
            this.menuExit.Text = "&Exit";
            this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
            // 
            // menuView
            // 
            this.menuView.Index = 1;
            this.menuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuClearInfo,
            this.menuHideInfoWindow});
            this.menuView.Text = "&View";
            // 
            // menuClearInfo
            // 
            this.menuClearInfo.Index = 0;
            this.menuClearInfo.Text = "&Clear Info Window";
            this.menuClearInfo.Click += new System.EventHandler(this.menuClearInfo_Click);
            // 
            // menuHideInfoWindow
            // 
            this.menuHideInfoWindow.Index = 1;
            this.menuHideInfoWindow.Text = "&Hide Info Window";
            this.menuHideInfoWindow.Click += new System.EventHandler(this.menuHideInfoWindow_Click);
            // 
            // menuHelp
            // 
            this.menuHelp.Index = 2;
            this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuContents,
            this.menuHelpSeparator,
            this.menuAbout});
            this.menuHelp.Text = "&Help";
            // 
            // menuContents
            // 
            this.menuContents.Index = 0;
            this.menuContents.Text = "&Contents";
            this.menuContents.Click += new System.EventHandler(this.menuContents_Click);
            // 
            // menuHelpSeparator
            // 
            this.menuHelpSeparator.Index = 1;
            this.menuHelpSeparator.Text = "-";
            // 
            // menuAbout
            // 
            this.menuAbout.Index = 2;
            this.menuAbout.Text = "&About";
            this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
            // 
            // rtbInformation
            // 
            this.rtbInformation.BackColor = System.Drawing.SystemColors.Control;
            this.rtbInformation.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbInformation.Cursor = System.Windows.Forms.Cursors.No;
            this.rtbInformation.Location = new System.Drawing.Point(8, 16);
            this.rtbInformation.Name = "rtbInformation";
            this.rtbInformation.ReadOnly = true;
            this.rtbInformation.Size = new System.Drawing.Size(352, 112);
            this.rtbInformation.TabIndex = 0;
            this.rtbInformation.Text = "";
            // 
            // gbInformation
            // 
            this.gbInformation.Controls.Add(this.rtbInformation);
            this.gbInformation.Location = new System.Drawing.Point(8, 256);
            this.gbInformation.Name = "gbInformation";
            this.gbInformation.Size = new System.Drawing.Size(368, 136);
            this.gbInformation.TabIndex = 1;
            this.gbInformation.TabStop = false;
            this.gbInformation.Text = "Information";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabMySite);
            this.tabControl1.Controls.Add(this.tabDevice);
            this.tabControl1.Controls.Add(this.tabODSServer);
            this.tabControl1.Controls.Add(this.tabODSService);
            this.tabControl1.Controls.Add(this.tabLogs);
            this.tabControl1.Location = new System.Drawing.Point(8, 8);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(368, 240);
            this.tabControl1.TabIndex = 2;
            // 
            // tabMySite
            // 
            this.tabMySite.Controls.Add(this.gbMySiteDetails);
            this.tabMySite.Controls.Add(this.gbMySiteActions);
            this.tabMySite.Location = new System.Drawing.Point(4, 22);
            this.tabMySite.Name = "tabMySite";
            this.tabMySite.Size = new System.Drawing.Size(360, 214);
            this.tabMySite.TabIndex = 0;
            this.tabMySite.Text = "My Site";
            // 
            // gbMySiteDetails
            // 
            this.gbMySiteDetails.Controls.Add(this.lblHostURL);
            this.gbMySiteDetails.Controls.Add(this.lblConfirm);
            this.gbMySiteDetails.Controls.Add(this.tbxHost);
            this.gbMySiteDetails.Controls.Add(this.lblPassword);
            this.gbMySiteDetails.Controls.Add(this.tbxPassword);
            this.gbMySiteDetails.Controls.Add(this.lblUsername);
            this.gbMySiteDetails.Controls.Add(this.tbxConfirmPassword);
            this.gbMySiteDetails.Controls.Add(this.tbxUsername);
            this.gbMySiteDetails.Location = new System.Drawing.Point(152, 8);
            this.gbMySiteDetails.Name = "gbMySiteDetails";
            this.gbMySiteDetails.Size = new System.Drawing.Size(200, 152);
            this.gbMySiteDetails.TabIndex = 12;
            this.gbMySiteDetails.TabStop = false;
            this.gbMySiteDetails.Text = "Details";
            // 
            // lblHostURL
            // 
            this.lblHostURL.Location = new System.Drawing.Point(16, 16);
            this.lblHostURL.Name = "lblHostURL";
            this.lblHostURL.Size = new System.Drawing.Size(56, 16);
            this.lblHostURL.TabIndex = 0;
            this.lblHostURL.Text = "Host URL:";
            // 
            // lblConfirm
            // 
            this.lblConfirm.Location = new System.Drawing.Point(16, 120);
            this.lblConfirm.Name = "lblConfirm";
            this.lblConfirm.Size = new System.Drawing.Size(64, 16);
            this.lblConfirm.TabIndex = 10;
            this.lblConfirm.Text = "Confirm:";
            // 
            // tbxHost
            // 
            this.tbxHost.Location = new System.Drawing.Point(16, 32);
            this.tbxHost.Name = "tbxHost";
            this.tbxHost.Size = new System.Drawing.Size(168, 20);
            this.tbxHost.TabIndex = 1;
            this.tbxHost.Text = "http://";
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(16, 96);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(64, 16);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "Password:";
            // 
            // tbxPassword
            // 
            this.tbxPassword.Location = new System.Drawing.Point(80, 96);
            this.tbxPassword.Name = "tbxPassword";
            this.tbxPassword.PasswordChar = '*';
            this.tbxPassword.TabIndex = 3;
            this.tbxPassword.Text = "";
            // 
            // lblUsername
            // 
            this.lblUsername.Location = new System.Drawing.Point(16, 72);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(64, 16);
            this.lblUsername.TabIndex = 1;
            this.lblUsername.Text = "Username:";
            // 
            // tbxConfirmPassword
            // 
            this.tbxConfirmPassword.Location = new System.Drawing.Point(80, 120);
            this.tbxConfirmPassword.Name = "tbxConfirmPassword";
            this.tbxConfirmPassword.PasswordChar = '*';
            this.tbxConfirmPassword.TabIndex = 4;
            this.tbxConfirmPassword.Text = "";
            // 
            // tbxUsername
            // 
            this.tbxUsername.Location = new System.Drawing.Point(80, 72);
            this.tbxUsername.Name = "tbxUsername";
            this.tbxUsername.TabIndex = 2;
            this.tbxUsername.Text = "";
            // 
            // gbMySiteActions
            // 
            this.gbMySiteActions.Controls.Add(this.btnClearDNSRecords);
            this.gbMySiteActions.Controls.Add(this.btnUpdateDNSNow);
            this.gbMySiteActions.Controls.Add(this.btnShowDNS);
            this.gbMySiteActions.Controls.Add(this.btnChangePassword);
            this.gbMySiteActions.Location = new System.Drawing.Point(8, 8);
            this.gbMySiteActions.Name = "gbMySiteActions";
            this.gbMySiteActions.Size = new System.Drawing.Size(136, 152);
            this.gbMySiteActions.TabIndex = 11;
            this.gbMySiteActions.TabStop = false;
            this.gbMySiteActions.Text = "Actions";
            // 
            // btnClearDNSRecords
            // 
            this.btnClearDNSRecords.Location = new System.Drawing.Point(8, 48);
            this.btnClearDNSRecords.Name = "btnClearDNSRecords";
            this.btnClearDNSRecords.Size = new System.Drawing.Size(120, 23);
            this.btnClearDNSRecords.TabIndex = 7;
            this.btnClearDNSRecords.Text = "Clear DNS Records";
            this.btnClearDNSRecords.Click += new System.EventHandler(this.btnClearDNSRecords_Click);
            // 
            // btnUpdateDNSNow
            // 
            this.btnUpdateDNSNow.Location = new System.Drawing.Point(8, 72);
            this.btnUpdateDNSNow.Name = "btnUpdateDNSNow";
            this.btnUpdateDNSNow.Size = new System.Drawing.Size(120, 23);
            this.btnUpdateDNSNow.TabIndex = 8;
            this.btnUpdateDNSNow.Text = "Update DNS Now";
            this.btnUpdateDNSNow.Click += new System.EventHandler(this.btnUpdateDNSNow_Click);
            // 
            // btnShowDNS
            // 
            this.btnShowDNS.Location = new System.Drawing.Point(8, 24);
            this.btnShowDNS.Name = "btnShowDNS";
            this.btnShowDNS.Size = new System.Drawing.Size(120, 23);
            this.btnShowDNS.TabIndex = 6;
            this.btnShowDNS.Text = "Show DNS Records";
            this.btnShowDNS.Click += new System.EventHandler(this.btnShowDNS_Click);
            // 
            // btnChangePassword
            // 
            this.btnChangePassword.Location = new System.Drawing.Point(8, 120);
            this.btnChangePassword.Name = "btnChangePassword";
            this.btnChangePassword.Size = new System.Drawing.Size(120, 23);
            this.btnChangePassword.TabIndex = 5;
            this.btnChangePassword.Text = "Change Password";
            this.btnChangePassword.Click += new System.EventHandler(this.btnChangePassword_Click);
            // 
            // tabDevice
            // 
            this.tabDevice.Controls.Add(this.gbDetails);
            this.tabDevice.Controls.Add(this.gbOptional);
            this.tabDevice.Controls.Add(this.gbDeviceSelection);
            this.tabDevice.Location = new System.Drawing.Point(4, 22);
            this.tabDevice.Name = "tabDevice";
            this.tabDevice.Size = new System.Drawing.Size(360, 214);
            this.tabDevice.TabIndex = 3;
            this.tabDevice.Text = "Device";
            // 
            // gbDetails
            // 
            this.gbDetails.Controls.Add(this.tbxLastIP);
            this.gbDetails.Controls.Add(this.lblCurrentIP);
            this.gbDetails.Controls.Add(this.btnRefreshIP);
            this.gbDetails.Location = new System.Drawing.Point(8, 160);
            this.gbDetails.Name = "gbDetails";
            this.gbDetails.Size = new System.Drawing.Size(344, 48);
            this.gbDetails.TabIndex = 7;
            this.gbDetails.TabStop = false;
            this.gbDetails.Text = "Details";
            // 
            // tbxLastIP
            // 
            this.tbxLastIP.BackColor = System.Drawing.SystemColors.Window;
            this.tbxLastIP.Location = new System.Drawing.Point(104, 16);
            this.tbxLastIP.Name = "tbxLastIP";
            this.tbxLastIP.Size = new System.Drawing.Size(88, 20);
            this.tbxLastIP.TabIndex = 2;
            this.tbxLastIP.Text = "";
            // 
            // lblCurrentIP
            // 
            this.lblCurrentIP.Location = new System.Drawing.Point(8, 16);
            this.lblCurrentIP.Name = "lblCurrentIP";
            this.lblCurrentIP.Size = new System.Drawing.Size(64, 16);
            this.lblCurrentIP.TabIndex = 3;
            this.lblCurrentIP.Text = "Current IP: ";
            // 
            // btnRefreshIP
            // 
            this.btnRefreshIP.Location = new System.Drawing.Point(256, 16);
            this.btnRefreshIP.Name = "btnRefreshIP";
            this.btnRefreshIP.TabIndex = 2;
            this.btnRefreshIP.Text = "Refresh IP";
            this.btnRefreshIP.Click += new System.EventHandler(this.btnRefreshIP_Click);
            // 
            // gbOptional
            // 
            this.gbOptional.Controls.Add(this.tbxDeviceDomain);
            this.gbOptional.Controls.Add(this.lblDeviceDomain);
            this.gbOptional.Controls.Add(this.tbxDevicePassword);
            this.gbOptional.Controls.Add(this.tbxDeviceUsername);
            this.gbOptional.Controls.Add(this.lblDevicePassword);
            this.gbOptional.Controls.Add(this.lblDeviceUsername);
            this.gbOptional.Controls.Add(this.tbxStatusPageURL);
            this.gbOptional.Controls.Add(this.lblStatusPageUrl);
            this.gbOptional.Location = new System.Drawing.Point(8, 56);
            this.gbOptional.Name = "gbOptional";
            this.gbOptional.Size = new System.Drawing.Size(344, 96);
            this.gbOptional.TabIndex = 6;
            this.gbOptional.TabStop = false;
            this.gbOptional.Text = "Optional";
            // 
            // tbxDeviceDomain
            // 
            this.tbxDeviceDomain.Location = new System.Drawing.Point(232, 40);
            this.tbxDeviceDomain.Name = "tbxDeviceDomain";
            this.tbxDeviceDomain.Size = new System.Drawing.Size(104, 20);
            this.tbxDeviceDomain.TabIndex = 7;
            this.tbxDeviceDomain.Text = "";
            // 
            // lblDeviceDomain
            // 
            this.lblDeviceDomain.Location = new System.Drawing.Point(184, 40);
            this.lblDeviceDomain.Name = "lblDeviceDomain";
            this.lblDeviceDomain.Size = new System.Drawing.Size(48, 16);
            this.lblDeviceDomain.TabIndex = 6;
            this.lblDeviceDomain.Text = "Domain:";
            // 
            // tbxDevicePassword
            // 
            this.tbxDevicePassword.Location = new System.Drawing.Point(72, 64);
            this.tbxDevicePassword.Name = "tbxDevicePassword";
            this.tbxDevicePassword.PasswordChar = '*';
            this.tbxDevicePassword.TabIndex = 5;
            this.tbxDevicePassword.Text = "";
            // 
            // tbxDeviceUsername
            // 
            this.tbxDeviceUsername.Location = new System.Drawing.Point(72, 40);
            this.tbxDeviceUsername.Name = "tbxDeviceUsername";
            this.tbxDeviceUsername.TabIndex = 4;
            this.tbxDeviceUsername.Text = "";
            // 
            // lblDevicePassword
            // 
            this.lblDevicePassword.Location = new System.Drawing.Point(8, 64);
            this.lblDevicePassword.Name = "lblDevicePassword";
            this.lblDevicePassword.Size = new System.Drawing.Size(64, 16);
            this.lblDevicePassword.TabIndex = 3;
            this.lblDevicePassword.Text = "Password:";
            // 
            // lblDeviceUsername
            // 
            this.lblDeviceUsername.Location = new System.Drawing.Point(8, 40);
            this.lblDeviceUsername.Name = "lblDeviceUsername";
            this.lblDeviceUsername.Size = new System.Drawing.Size(64, 16);
            this.lblDeviceUsername.TabIndex = 2;
            this.lblDeviceUsername.Text = "Username:";
            // 
            // tbxStatusPageURL
            // 
            this.tbxStatusPageURL.Location = new System.Drawing.Point(104, 16);
            this.tbxStatusPageURL.Name = "tbxStatusPageURL";
            this.tbxStatusPageURL.Size = new System.Drawing.Size(232, 20);
            this.tbxStatusPageURL.TabIndex = 1;
            this.tbxStatusPageURL.Text = "";
            // 
            // lblStatusPageUrl
            // 
            this.lblStatusPageUrl.Location = new System.Drawing.Point(8, 16);
            this.lblStatusPageUrl.Name = "lblStatusPageUrl";
            this.lblStatusPageUrl.Size = new System.Drawing.Size(96, 16);
            this.lblStatusPageUrl.TabIndex = 0;
            this.lblStatusPageUrl.Text = "Status Page URL: ";
            // 
            // gbDeviceSelection
            // 
            this.gbDeviceSelection.Controls.Add(this.ddlDevice);
            this.gbDeviceSelection.Controls.Add(this.lblDevice);
            this.gbDeviceSelection.Location = new System.Drawing.Point(8, 8);
            this.gbDeviceSelection.Name = "gbDeviceSelection";
            this.gbDeviceSelection.Size = new System.Drawing.Size(344, 40);
            this.gbDeviceSelection.TabIndex = 4;
            this.gbDeviceSelection.TabStop = false;
            this.gbDeviceSelection.Text = "Selection";
            // 
            // ddlDevice
            // 
            this.ddlDevice.Location = new System.Drawing.Point(72, 16);
            this.ddlDevice.Name = "ddlDevice";
            this.ddlDevice.Size = new System.Drawing.Size(264, 21);
            this.ddlDevice.Sorted = true;
            this.ddlDevice.TabIndex = 1;
            this.ddlDevice.SelectedValueChanged += new System.EventHandler(this.ddlDevice_SelectedValueChanged);
            this.ddlDevice.SelectedIndexChanged += new System.EventHandler(this.ddlDevice_SelectedIndexChanged);
            // 
            // lblDevice
            // 
            this.lblDevice.Location = new System.Drawing.Point(8, 16);
            this.lblDevice.Name = "lblDevice";
            this.lblDevice.Size = new System.Drawing.Size(56, 16);
            this.lblDevice.TabIndex = 0;
            this.lblDevice.Text = "Device:";
            // 
            // tabODSServer
            // 
            this.tabODSServer.Controls.Add(this.gbODSServerDetails);
            this.tabODSServer.Location = new System.Drawing.Point(4, 22);
            this.tabODSServer.Name = "tabODSServer";
            this.tabODSServer.Size = new System.Drawing.Size(360, 214);
            this.tabODSServer.TabIndex = 2;
            this.tabODSServer.Text = "ODS Server";
            // 
            // gbODSServerDetails
            // 
            this.gbODSServerDetails.Controls.Add(this.lblServerName);
            this.gbODSServerDetails.Controls.Add(this.lblPort);
            this.gbODSServerDetails.Controls.Add(this.cbxSSL);
            this.gbODSServerDetails.Controls.Add(this.tbxServer);
            this.gbODSServerDetails.Controls.Add(this.tbxPort);
            this.gbODSServerDetails.Location = new System.Drawing.Point(8, 8);
            this.gbODSServerDetails.Name = "gbODSServerDetails";
            this.gbODSServerDetails.Size = new System.Drawing.Size(344, 88);
            this.gbODSServerDetails.TabIndex = 4;
            this.gbODSServerDetails.TabStop = false;
            this.gbODSServerDetails.Text = "Details";
            // 
            // lblServerName
            // 
            this.lblServerName.Location = new System.Drawing.Point(16, 24);
            this.lblServerName.Name = "lblServerName";
            this.lblServerName.Size = new System.Drawing.Size(48, 16);
            this.lblServerName.TabIndex = 0;
            this.lblServerName.Text = "Server:";
            // 
            // lblPort
            // 
            this.lblPort.Location = new System.Drawing.Point(16, 56);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(40, 16);
            this.lblPort.TabIndex = 2;
            this.lblPort.Text = "Port:";
            // 
            // cbxSSL
            // 
            this.cbxSSL.Enabled = false;
            this.cbxSSL.Location = new System.Drawing.Point(208, 24);
            this.cbxSSL.Name = "cbxSSL";
            this.cbxSSL.Size = new System.Drawing.Size(80, 24);
            this.cbxSSL.TabIndex = 3;
            this.cbxSSL.Text = "Use SSL";
            // 
            // tbxServer
            // 
            this.tbxServer.Location = new System.Drawing.Point(80, 24);
            this.tbxServer.Name = "tbxServer";
            this.tbxServer.TabIndex = 1;
            this.tbxServer.Text = "";
            // 
            // tbxPort
            // 
            this.tbxPort.Location = new System.Drawing.Point(80, 56);
            this.tbxPort.Name = "tbxPort";
            this.tbxPort.Size = new System.Drawing.Size(32, 20);
            this.tbxPort.TabIndex = 2;
            this.tbxPort.Text = "";
            // 
            // tabODSService
            // 
            this.tabODSService.Controls.Add(this.gbODSServiceDetails);
            this.tabODSService.Controls.Add(this.gbODSServiceActions);
            this.tabODSService.Location = new System.Drawing.Point(4, 22);
            this.tabODSService.Name = "tabODSService";
            this.tabODSService.Size = new System.Drawing.Size(360, 214);
            this.tabODSService.TabIndex = 1;
            this.tabODSService.Text = "ODS Service";
            // 
            // gbODSServiceDetails
            // 
            this.gbODSServiceDetails.Controls.Add(this.lblMilliseconds);
            this.gbODSServiceDetails.Controls.Add(this.lblCheckInterval);
            this.gbODSServiceDetails.Controls.Add(this.tbxPollInterval);
            this.gbODSServiceDetails.Location = new System.Drawing.Point(112, 8);
            this.gbODSServiceDetails.Name = "gbODSServiceDetails";
            this.gbODSServiceDetails.Size = new System.Drawing.Size(240, 56);
            this.gbODSServiceDetails.TabIndex = 6;
            this.gbODSServiceDetails.TabStop = false;
            this.gbODSServiceDetails.Text = "Details";
            // 
            // lblMilliseconds
            // 
            this.lblMilliseconds.Location = new System.Drawing.Point(160, 24);
            this.lblMilliseconds.Name = "lblMilliseconds";
            this.lblMilliseconds.Size = new System.Drawing.Size(72, 16);
            this.lblMilliseconds.TabIndex = 4;
            this.lblMilliseconds.Text = "milliseconds";
            // 
            // lblCheckInterval
            // 
            this.lblCheckInterval.Location = new System.Drawing.Point(8, 24);
            this.lblCheckInterval.Name = "lblCheckInterval";
            this.lblCheckInterval.Size = new System.Drawing.Size(80, 16);
            this.lblCheckInterval.TabIndex = 3;
            this.lblCheckInterval.Text = "Check Interval";
            // 
            // tbxPollInterval
            // 
            this.tbxPollInterval.Location = new System.Drawing.Point(96, 24);
            this.tbxPollInterval.Name = "tbxPollInterval";
            this.tbxPollInterval.Size = new System.Drawing.Size(48, 20);
            this.tbxPollInterval.TabIndex = 3;
            this.tbxPollInterval.Text = "";
            // 
            // gbODSServiceActions
            // 
            this.gbODSServiceActions.Controls.Add(this.btnStart);
            this.gbODSServiceActions.Controls.Add(this.btnStop);
            this.gbODSServiceActions.Controls.Add(this.btnServiceStatus);
            this.gbODSServiceActions.Location = new System.Drawing.Point(8, 8);
            this.gbODSServiceActions.Name = "gbODSServiceActions";
            this.gbODSServiceActions.Size = new System.Drawing.Size(96, 120);
            this.gbODSServiceActions.TabIndex = 5;
            this.gbODSServiceActions.TabStop = false;
            this.gbODSServiceActions.Text = "Actions";
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(8, 24);
            this.btnStart.Name = "btnStart";
            this.btnStart.TabIndex = 1;
            this.btnStart.Text = "Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(8, 48);
            this.btnStop.Name = "btnStop";
            this.btnStop.TabIndex = 2;
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnServiceStatus
            // 
            this.btnServiceStatus.Location = new System.Drawing.Point(8, 88);
            this.btnServiceStatus.Name = "btnServiceStatus";
            this.btnServiceStatus.TabIndex = 4;
            this.btnServiceStatus.Text = "Status";
            this.btnServiceStatus.Click += new System.EventHandler(this.btnServiceStatus_Click);
            // 
            // tabLogs
            // 
            this.tabLogs.Controls.Add(this.gbLocation);
            this.tabLogs.Controls.Add(this.gbLevel);
            this.tabLogs.Location = new System.Drawing.Point(4, 22);
            this.tabLogs.Name = "tabLogs";
            this.tabLogs.Size = new System.Drawing.Size(360, 214);
            this.tabLogs.TabIndex = 4;
            this.tabLogs.Text = "Logs";
            // 
            // gbLocation
            // 
            this.gbLocation.Controls.Add(this.cbxEventLog);
            this.gbLocation.Controls.Add(this.cbxFile);
            this.gbLocation.Location = new System.Drawing.Point(168, 8);
            this.gbLocation.Name = "gbLocation";
            this.gbLocation.Size = new System.Drawing.Size(184, 80);
            this.gbLocation.TabIndex = 2;
            this.gbLocation.TabStop = false;
            this.gbLocation.Text = "Location";
            // 
            // cbxEventLog
            // 
            this.cbxEventLog.Location = new System.Drawing.Point(8, 48);
            this.cbxEventLog.Name = "cbxEventLog";
            this.cbxEventLog.Size = new System.Drawing.Size(80, 24);
            this.cbxEventLog.TabIndex = 4;
            this.cbxEventLog.Text = "Event Log";
            // 
            // cbxFile
            // 
            this.cbxFile.Location = new System.Drawing.Point(8, 24);
            this.cbxFile.Name = "cbxFile";
            this.cbxFile.Size = new System.Drawing.Size(48, 24);
            this.cbxFile.TabIndex = 3;
            this.cbxFile.Text = "File";
            // 
            // gbLevel
            // 
            this.gbLevel.Controls.Add(this.rbnAll);
            this.gbLevel.Controls.Add(this.rbnInformation);
            this.gbLevel.Controls.Add(this.rbnError);
            this.gbLevel.Controls.Add(this.rbnNoLogging);
            this.gbLevel.Location = new System.Drawing.Point(8, 8);
            this.gbLevel.Name = "gbLevel";
            this.gbLevel.Size = new System.Drawing.Size(152, 120);
            this.gbLevel.TabIndex = 1;
            this.gbLevel.TabStop = false;
            this.gbLevel.Text = "Level";
            // 
            // rbnAll
            // 
            this.rbnAll.Location = new System.Drawing.Point(16, 88);
            this.rbnAll.Name = "rbnAll";
            this.rbnAll.TabIndex = 8;
            this.rbnAll.Text = "Log Everything";
            // 
            // rbnInformation
            // 
            this.rbnInformation.Location = new System.Drawing.Point(16, 64);
            this.rbnInformation.Name = "rbnInformation";
            this.rbnInformation.Size = new System.Drawing.Size(128, 24);
            this.rbnInformation.TabIndex = 7;
            this.rbnInformation.Text = "Information Logging";
            // 
            // rbnError
            // 
            this.rbnError.Location = new System.Drawing.Point(16, 40);
            this.rbnError.Name = "rbnError";
            this.rbnError.Size = new System.Drawing.Size(128, 24);
            this.rbnError.TabIndex = 6;
            this.rbnError.Text = "Error Logging";
            // 
            // rbnNoLogging
            // 
            this.rbnNoLogging.Location = new System.Drawing.Point(16, 16);
            this.rbnNoLogging.Name = "rbnNoLogging";
            this.rbnNoLogging.TabIndex = 5;
            this.rbnNoLogging.Text = "No Logging";
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 397);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.pnlFeedback,
            this.pnlServiceStatus});
            this.statusBar1.ShowPanels = true;
            this.statusBar1.Size = new System.Drawing.Size(386, 22);
            this.statusBar1.TabIndex = 3;
            // 
            // pnlFeedback
            // 
            this.pnlFeedback.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.pnlFeedback.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.Raised;
            this.pnlFeedback.Text = "Ready.";
            this.pnlFeedback.ToolTipText = "Application Status";
            this.pnlFeedback.Width = 50;
            // 
            // pnlServiceStatus
            // 
            this.pnlServiceStatus.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.pnlServiceStatus.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.pnlServiceStatus.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.Raised;
            this.pnlServiceStatus.Icon = ((System.Drawing.Icon)(resources.GetObject("pnlServiceStatus.Icon")));
            this.pnlServiceStatus.ToolTipText = "Service Status: Unknown";
            this.pnlServiceStatus.Width = 320;
            // 
            // ODSGUI
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(386, 419);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.gbInformation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "ODSGUI";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ODS Manager";
            this.Load += new System.EventHandler(this.ODSGUI_Load);
            this.gbInformation.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabMySite.ResumeLayout(false);
            this.gbMySiteDetails.ResumeLayout(false);
            this.gbMySiteActions.ResumeLayout(false);
            this.tabDevice.ResumeLayout(false);
            this.gbDetails.ResumeLayout(false);
            this.gbOptional.ResumeLayout(false);
            this.gbDeviceSelection.ResumeLayout(false);
            this.tabODSServer.ResumeLayout(false);
            this.gbODSServerDetails.ResumeLayout(false);
            this.tabODSService.ResumeLayout(false);
            this.gbODSServiceDetails.ResumeLayout(false);
            this.gbODSServiceActions.ResumeLayout(false);
            this.tabLogs.ResumeLayout(false);
            this.gbLocation.ResumeLayout(false);
            this.gbLevel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlFeedback)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlServiceStatus)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			// The About window is shown modelessly, so each click opens another one.
			About about = new About();
			about.Show();
		}

		private void menuExit_Click(object sender, System.EventArgs e)
		{
			// Disposing the main form ends Application.Run; the Dispose override saves settings
			// first when they were loaded.
			Dispose();	
		}

		private void btnChangePassword_Click(object sender, System.EventArgs e)
		{
            // Both boxes are trimmed before testing, so input made only of spaces counts as empty.
            if (tbxPassword.Text.Trim() != "" && tbxConfirmPassword.Text.Trim() != "")
            {
                if (tbxPassword.Text.Trim() == tbxConfirmPassword.Text.Trim())
                {
                    ODS ods = new ODS();
                    // The port box must hold a whole number, or Convert.ToInt32 throws before any
                    // connection is made; each server reply is appended as a new line.
                    rtbInformation.Text = rtbInformation.Text + Environment.NewLine + ods.Connection(tbxServer.Text.Trim(), Convert.ToInt32(tbxPort.Text.Trim()));
                    // This logs in with the stored password, not the new one. The stored value is
                    // replaced only when the server answers 235, password changed; otherwise the
                    // boxes are cleared so that saving keeps the stored password too.
                    rtbInformation.Text = rtbInformation.Text + Environment.NewLine + ods.Login(tbxUsername.Text.Trim(), _ProtPassword);
                    // Both the new password and its confirmation are sent, each trimmed the same
                    // way as in the match test above.
                    string reply = ods.ChangePassword(tbxPassword.Text.Trim(), tbxConfirmPassword.Text.Trim());
                    rtbInformation.Text = rtbInformation.Text + Environment.NewLine + reply;
                    rtbInformation.Text = rtbInformation.Text + Environment.NewLine + ods.Disconnect();
                    if (reply.StartsWith("235"))
                    {
                        _ProtPassword = tbxPassword.Text.Trim();
                    }
                    else
                    {
                        tbxPassword.Clear();
                        tbxConfirmPassword.Clear();
                    }
                }
                else
                {
                    MessageBox.Show("Error: The passwords did not match.\nPlease enter.", "Change Password Error");
                }
            }
            else
			{
				MessageBox.Show("Error: You did not enter a password, or confirm password.\nPlease enter.", "Change Password Error");
			}
		}

		private void menuClearInfo_Click(object sender, System.EventArgs e)
		{
			rtbInformation.Clear();
		}

		private void ODSGUI_Load(object sender, System.EventArgs e)
		{
			_AppLocation = Application.StartupPath;
			LoadSettings();  
			FillDeviceList();
			ShowHideInfoWindow();
            // The unit label is singular only when the interval is exactly "1"; it is set here
            // once and is not updated when the box is edited.
            if (tbxPollInterval.Text.Trim() == "1")
            {
                lblMilliseconds.Text = "millisecond";
            }
            else
            {
                lblMilliseconds.Text = "milliseconds";
            }              
		}			

		private void menuSaveSettings_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
		}

		private void menuLoadSettings_Click(object sender, System.EventArgs e)
		{
			LoadSettings();
		}

		private void btnShowDNS_Click(object sender, System.EventArgs e)
		{
            pnlFeedback.Text = "Please Wait...contacting server";
            // The server call runs on a background thread so the window stays responsive.
            // IsBackground lets the process end on exit without waiting for it.
            ThreadStart d = new ThreadStart(ShowDNS);
            Thread t = new Thread(d);
            t.IsBackground = true;
            t.Priority = ThreadPriority.BelowNormal;
            t.Start();
        }		

		private void btnUpdateDNSNow_Click(object sender, System.EventArgs e)
		{
            pnlFeedback.Text = "Please Wait...obtaining latest IP";
            // Runs UpdateDNSNow off the form's thread; the worker reports progress through
            // SetFeedback and AddInformation.
            ThreadStart d = new ThreadStart(UpdateDNSNow);
            Thread t = new Thread(d);
            t.IsBackground = true;
            t.Priority = ThreadPriority.BelowNormal;
            t.Start();
        }

		private void btnServiceStatus_Click(object sender, System.EventArgs e)
		{
            try
            {
                // ServiceController.Status throws when the named service is not installed, which
                // lands in the catch below.
                rtbInformation.Text = rtbInformation.Text + Environment.NewLine + "ODS Service status : " + servicecontroller.Status;
            }
            catch
            {
                MessageBox.Show("Error: Could not retrieve ODS service status.\nPlease close ODS Manager and re-install the application.", "Critical Error");
                rtbInformation.Text = rtbInformation.Text + Environment.NewLine + "Error: Could not retrieve ODS service status.";
            }
            // Refreshes the status bar icon whether or not the status could be read; a failed read
            // shows the unknown icon.
            UpdateServiceIcon();
		}

		private void btnStart_Click(object sender, System.EventArgs e)
		{
			pnlFeedback.Text = "Starting ODS Service...Please Wait";
			// The click waits up to ten seconds for the service to report Running; a service that
			// fails to start or stops at once then shows its status below.
			servicecontroller.Start();
			try
			{
				servicecontroller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10));
			}
			catch (System.ServiceProcess.TimeoutException)
			{
			}
			rtbInformation.Text = rtbInformation.Text + Environment.NewLine + "ODS Service status : "+ servicecontroller.Status;
			pnlFeedback.Text = "Ready.";
			UpdateServiceIcon();
		}

		private void btnStop_Click(object sender, System.EventArgs e)
		{
            pnlFeedback.Text = "Stopping ODS Service...Please Wait";
			// A stop is requested only when the service accepts it; otherwise nothing is logged
			// and only the icon is refreshed.
			if (servicecontroller.CanStop)
			{
				rtbInformation.Text = rtbInformation.Text + Environment.NewLine + "ODS Service status : Stopping ODS Service...";
				servicecontroller.Stop();
				// This wait has no timeout, so the handler blocks the window until the service
				// reports Stopped.
				servicecontroller.WaitForStatus(ServiceControllerStatus.Stopped);
				rtbInformation.Text = rtbInformation.Text + Environment.NewLine + "ODS Service status : "+ servicecontroller.Status;			
			}
			pnlFeedback.Text = "Ready.";
			UpdateServiceIcon();
		}

		private void btnClearDNSRecords_Click(object sender, System.EventArgs e)
		{
            pnlFeedback.Text = "Please Wait...contacting server";
            // Runs ClearDNSRecords on a background thread for the same reasons as the other server
            // actions.
            ThreadStart d = new ThreadStart(ClearDNSRecords);
            Thread t = new Thread(d);
            t.IsBackground = true;
            t.Priority = ThreadPriority.BelowNormal;
            t.Start();
        }

		private void btnRefreshIP_Click(object sender, System.EventArgs e)
		{
            pnlFeedback.Text = "Please wait...scanning for IP";
            // The device lookup may take time, so it runs on a background thread and writes the
            // result back through Invoke.
            ThreadStart d = new ThreadStart(FillIPTextbox);
            Thread t = new Thread(d);
            t.IsBackground = true;
            t.Priority = ThreadPriority.BelowNormal;
            t.Start();
        }

		private void ddlDevice_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            // Scans every entry of devices for the key equal to the selected text, then loads that
            // device and caches its name, DLL value and status URL. The status page box is enabled
            // only when the device reports a status URL.
            foreach (DictionaryEntry de in devices)
            {
                if (de.Key.ToString() == ddlDevice.SelectedItem.ToString())
                {       
                    currentdevice = DeviceManager.LoadDevice(de.Value.ToString());
                    _CurrentDeviceDLL = de.Value.ToString();
                    _CurrentDeviceName = de.Key.ToString();              
                    // Enables the status page box only when the loaded device says it has a status
                    // URL.
                    tbxStatusPageURL.Enabled = currentdevice.HasStatusURL;
                    tbxStatusPageURL.Text = currentdevice.StatusPageURL;
                    _CurrentDeviceStatusURL = currentdevice.StatusPageURL;
                    _CurrentDeviceUsername = currentdevice.Username;
                    _CurrentDevicePassword = currentdevice.Password;
                    _CurrentDeviceDomain = currentdevice.Domain;
                }
            }
		}	

		private void ddlDevice_SelectedValueChanged(object sender, System.EventArgs e)
		{
            // Does the same lookup and load as the SelectedIndexChanged handler, so one selection
            // change can load the device twice.
            foreach (DictionaryEntry de in devices)
            {
                if (de.Key.ToString() == ddlDevice.SelectedItem.ToString())
                {
                    currentdevice = DeviceManager.LoadDevice(de.Value.ToString());
                    _CurrentDeviceDLL = de.Value.ToString();
                    _CurrentDeviceName = de.Key.ToString();                  
                    tbxStatusPageURL.Enabled = currentdevice.HasStatusURL;
                    tbxStatusPageURL.Text = currentdevice.StatusPageURL;
                    _CurrentDeviceStatusURL = currentdevice.StatusPageURL;
                    _CurrentDeviceUsername = currentdevice.Username;
                    _CurrentDevicePassword = currentdevice.Password;
                    _CurrentDeviceDomain = currentdevice.Domain;
                }
            }

		}

		private void menuContents_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process helpprocess=	new System.Diagnostics.Process();
			// The help file is opened from the install folder, whatever the working directory.
			helpprocess.StartInfo.FileName = Application.StartupPath + "\\ODSHelp.chm";
			// Starts the process with the help file as its file name.
			helpprocess.Start();
		}

		private void menuHideInfoWindow_Click(object sender, System.EventArgs e)
		{
			ShowHideInfoWindow();
		}

		/// <summary>
		/// FillDeviceList
		/// </summary>
		private void FillDeviceList()
		{
            // Every device name is added; the combo box is Sorted, so the shown order does not
            // follow the Hashtable's order.
            foreach (DictionaryEntry de in devices)
            {
                ddlDevice.Items.Add(de.Key);
                if (_CurrentDeviceName == de.Key.ToString())
                {
                    // Setting SelectedItem raises the selection handlers. Those load the device
                    // and overwrite the status URL and the cached device credentials with the
                    // device's own values, so a stored status URL is put back in the box after.
                    string storedURL = _CurrentDeviceStatusURL;
                    ddlDevice.SelectedItem = de.Key;
                    // An empty stored URL leaves the device's own status URL in the box.
                    if (storedURL != "")
                    {
                        tbxStatusPageURL.Text = storedURL;
                    }
                }
            }
		}
		/// <summary>
		/// InitializeIcons
		/// </summary>
	    private void InitializeIcons()
		{
			try
			{
				// All four icons come from the icons folder under the install folder. If one file
				// fails to load, the later ones are not loaded either, and a single message is
				// shown.
				_runningIcon = new Icon(Application.StartupPath + "\\icons\\running.ico");
				_stoppedIcon = new Icon(Application.StartupPath + "\\icons\\stopped.ico");
				_pausedIcon = new Icon(Application.StartupPath + "\\icons\\paused.ico");
				_unknownIcon = new Icon(Application.StartupPath + "\\icons\\unknown.ico");
			}
			catch
			{
				MessageBox.Show("Error: Could not load ODS GUI icon elements. Re-install application.");
			}
		}
		/// <summary>
		/// LoadSettings
		/// </summary>
		private void LoadSettings()
		{
			// A missing file shows a message and disposes the form. Because _SettingsLoaded stays
			// false, nothing is written back.
			if (System.IO.File.Exists(_AppLocation + "\\settings.xml")) 
			{			
				try
				{                    
					// Every node below must load. The first failure, such as a missing node or a
					// value Convert.ToBoolean rejects, jumps to the catch, leaving earlier
					// controls filled and later ones unchanged.
					Settings xml = new Settings(_AppLocation, "settings.xml");
					xml.LoadFile();
                    tbxPollInterval.Text = xml.LoadNode("//PollInterval");
					tbxLastIP.Text = xml.LoadNode("//LastIP");
					tbxHost.Text = xml.LoadNode("//Host");					
					tbxUsername.Text = xml.LoadNode("//Username");
					// The password goes into the field, not into tbxPassword, so the password
					// boxes stay empty after a load.
					_ProtPassword = xml.LoadProtectedNode("//Password");
					tbxServer.Text = xml.LoadNode("//Server");
					tbxPort.Text = xml.LoadNode("//Port");
					cbxSSL.Checked = Convert.ToBoolean(xml.LoadNode("//SSL"));					
					cbxFile.Checked = Convert.ToBoolean(xml.LoadNode("//LogToFile"));
					cbxEventLog.Checked = Convert.ToBoolean(xml.LoadNode("//LogToEventLog"));
					SelectedLogLevel = xml.LoadNode("//LogLevel");
					_CurrentDeviceName = xml.LoadNode("//CurrentDevice");
					_CurrentDeviceDLL = xml.LoadNode("//CurrentDeviceDLL");
					// Kept in a field because the device selection in FillDeviceList overwrites
					// the status box; it is restored from this value afterwards.
					_CurrentDeviceStatusURL = xml.LoadNode("//CurrentDeviceStatusURL");
					tbxDeviceUsername.Text = xml.LoadNode("//CurrentDeviceUsername");
					tbxDevicePassword.Text = xml.LoadProtectedNode("//CurrentDevicePassword");
					tbxDeviceDomain.Text = xml.LoadNode("//CurrentDeviceDomain");
					// Inverted on purpose: the Load handler then calls ShowHideInfoWindow, which
					// flips it back. For example, a stored "True" gives false here, the toggle
					// makes it true, and the form opens at full height.
					_ShowInfoWindow = !Convert.ToBoolean(xml.LoadNode("//ShowInfoWindow"));
					_SettingsLoaded = true;
				}
				catch
				{
					_SettingsLoaded = false;
					MessageBox.Show("Error: Could not find all required node settings in settings.xml information file.\nPlease re-install the application.",  "Critical Error");
					// Disposing from inside the Load handler closes the main form, which ends the
					// application.
					Dispose();
				}
			}
			else
			{
				MessageBox.Show("Error: Could not find settings.xml information file.\nPlease re-install the application.",  "Critical Error");
				Dispose();
			}
		}
		/// <summary>
		/// SaveSettings
		/// </summary>
		private void SaveSettings()
		{
			// A non-blank password box replaces the stored password; a blank box keeps it. This is
			// why a failed password change clears both boxes.
			if (tbxPassword.Text.Trim() != "")
			{
                _ProtPassword = tbxPassword.Text.Trim();
			}
			
			// Nothing is written when settings.xml is missing; the file is never created here.
			if (System.IO.File.Exists(_AppLocation + "\\settings.xml")) 
			{	
                Settings xml = new Settings(_AppLocation, "settings.xml");
                xml.SetNode("//PollInterval", tbxPollInterval.Text.Trim());
				xml.SetNode("//LastIP", tbxLastIP.Text.Trim());
				xml.SetNode("//Host", tbxHost.Text.Trim());				
				xml.SetNode("//Username", tbxUsername.Text.Trim());
				xml.SetProtectedNode("//Password", _ProtPassword);
				xml.SetNode("//Server", tbxServer.Text.Trim());
				xml.SetNode("//Port", tbxPort.Text.Trim());
				// Booleans are stored as "True" or "False" by ToString and read back with
				// Convert.ToBoolean in LoadSettings.
				xml.SetNode("//SSL", cbxSSL.Checked.ToString());
				xml.SetNode("//LogToFile", cbxFile.Checked.ToString());
				xml.SetNode("//LogToEventLog", cbxEventLog.Checked.ToString());	
				xml.SetNode("//LogLevel", SelectedLogLevel);
				xml.SetNode("//CurrentDevice", _CurrentDeviceName);
				xml.SetNode("//CurrentDeviceDLL", _CurrentDeviceDLL);
				// The status URL is taken from the text box, so an edited URL is saved even if no
				// IP lookup used it.
				xml.SetNode("//CurrentDeviceStatusURL", tbxStatusPageURL.Text.Trim());
				xml.SetNode("//CurrentDeviceUsername", tbxDeviceUsername.Text.Trim());
				xml.SetProtectedNode("//CurrentDevicePassword", tbxDevicePassword.Text.Trim());
				xml.SetNode("//CurrentDeviceDomain", tbxDeviceDomain.Text.Trim());
				// The current visible state is stored as is; LoadSettings inverts it to match the
				// toggle on load.
				xml.SetNode("//ShowInfoWindow", _ShowInfoWindow.ToString());	
				xml.WriteToFile();
			}
		}
		/// <summary>
		/// UpdateDNSNow
		/// </summary>
        private void UpdateDNSNow()
        {
            // Stays empty when no device is selected, so the test below rejects it.
            string currentip = "";
            // With no device selected, or a device that found no address (0.0.0.0), nothing is
            // sent to the server.
            if (currentdevice != null)
            {
                // Uses the device's own URL and credentials, which include any pushed to it
                // earlier by FillIPTextbox, not the current text boxes.
                currentip = currentdevice.CurrentIP();
            }

            if (currentip != "" && currentip != "0.0.0.0")
            {
                ODS ods = new ODS();
                SetFeedback("Please Wait...contacting server");
                if (!ods.IsConnected)
                {
                    ods.Connection(tbxServer.Text.Trim(), Convert.ToInt32(tbxPort.Text.Trim()));
                }
                SetFeedback("Please Wait...authenticating");
                // Logs in with the stored password and then sets the host's A record to the
                // address just read. Each reply goes to the information window.
                AddInformation(ods.Login(tbxUsername.Text.Trim(), _ProtPassword));
                AddInformation("Updating A Type Record " + tbxHost.Text.Trim() + " A " + currentip + "...");
                SetFeedback("Please Wait...updating records");
                AddInformation(ods.UpdateARecord(tbxHost.Text.Trim(), currentip));
                AddInformation(ods.Disconnect());
            }
            else
            {
                AddInformation("Error: Could not retrieve current IP address.");
            }
            SetFeedback("Ready.");
        }
		/// <summary>
		/// ShowDNS
		/// </summary>
        private void ShowDNS()
        {
            // A new ODS object is made for each call, so no connection is shared between actions.
            ODS ods = new ODS();		

            if (!cbxSSL.Checked) 
			{
				// Connects, logs in with the stored password, lists the records and disconnects,
				// appending each reply to the window.
				if (!ods.IsConnected) 
				{
					AddInformation(ods.Connection(tbxServer.Text.Trim(), Convert.ToInt32(tbxPort.Text.Trim())));
				}		
                SetFeedback("Please Wait...authenticating");
				AddInformation(ods.Login(tbxUsername.Text.Trim(), _ProtPassword));
                SetFeedback("Please Wait...accessing list");
				AddInformation(ods.ListRR());
				AddInformation(ods.Disconnect());
			}            
			SetFeedback("Ready.");
		}
        /// <summary>
		/// ClearDNSRecords
		/// </summary>
        private void ClearDNSRecords()
        {
            ODS ods = new ODS();
            // Unlike the other actions, this one connects without any check first, then deletes
            // the A record for the host in the Host URL box.
            AddInformation(ods.Connection(tbxServer.Text.Trim(), Convert.ToInt32(tbxPort.Text.Trim())));
            SetFeedback("Please Wait...authenticating");
            AddInformation(ods.Login(tbxUsername.Text.Trim(), _ProtPassword));
            SetFeedback("Please Wait...deleting records");
            AddInformation(ods.DeleteARecord(tbxHost.Text.Trim()));
            AddInformation(ods.Disconnect());
            SetFeedback("Ready.");
        }
		/// <summary>
		/// FillIPTextbox
		/// </summary>
		private void FillIPTextbox()
		{
            // With no device selected there is no address to read.
            if (currentdevice == null)
            {
                AddInformation("Error: Could not retrieve current IP address.");
                SetFeedback("Ready.");
                return;
            }
            // The status page URL and credentials typed on the Device tab are pushed to the device
            // before each lookup, so unsaved edits take effect immediately.
            currentdevice.StatusPageURL = tbxStatusPageURL.Text;
            currentdevice.Username = tbxDeviceUsername.Text;
			currentdevice.Password = tbxDevicePassword.Text;
			currentdevice.Domain = tbxDeviceDomain.Text;
			// The lookup runs on this worker thread; only the text box update below is marshalled
			// to the form's thread.
			string currentip = currentdevice.CurrentIP();
			Invoke(new MethodInvoker(delegate { tbxLastIP.Text = currentip; }));
			SetFeedback("Ready.");
		}
		/// <summary>
		/// Adds a line to the information window on the form's thread
		/// </summary>
		private void AddInformation(string text)
		{
			// Invoke blocks the worker until the form's thread has appended the text. Each call
			// adds a newline first, so appending "A" to an empty window gives a blank first line
			// and then "A".
			Invoke(new MethodInvoker(delegate { rtbInformation.Text = rtbInformation.Text + Environment.NewLine + text; }));
		}
		/// <summary>
		/// Sets the status text on the form's thread
		/// </summary>
		private void SetFeedback(string text)
		{
			// Marshalled like AddInformation, because status bar panels must be changed on the
			// form's thread.
			Invoke(new MethodInvoker(delegate { pnlFeedback.Text = text; }));
		}
		/// <summary>
		/// Toggles info window
		/// </summary>
		private void ShowHideInfoWindow()
		{
			// The flag is flipped first, and the branch then applies the new state.
			_ShowInfoWindow = !_ShowInfoWindow;
			if (_ShowInfoWindow)
			{
				// Uses the saved full height rather than adding the group back, so repeated
				// toggles cannot drift.
				Height = _FullFormHeight;
                menuHideInfoWindow.Text = "&Hide Info Window";
			}
			else
			{
                // Shrinks the form by the group's height of 136, so a form of height H becomes H -
                // 136.
                Height = Height - gbInformation.Height;
                menuHideInfoWindow.Text = "&Show Info Window";
			}
			gbInformation.Visible = _ShowInfoWindow;
		}
		/// <summary>
		/// UpdateServiceIcon
		/// </summary>
		private void UpdateServiceIcon()
		{
			try
			{
				// Only Running, Stopped and Paused get their own icon. Pending states fall to the
				// default and show as unknown, as does any failure to read the status.
				switch (servicecontroller.Status)
				{	
					case ServiceControllerStatus.Running:
						pnlServiceStatus.Icon = _runningIcon;	
						pnlServiceStatus.ToolTipText = "Service Status: Running";
						break;
					case ServiceControllerStatus.Stopped:	
						pnlServiceStatus.Icon = _stoppedIcon;	
						pnlServiceStatus.ToolTipText = "Service Status: Stopped";
						break;
					case ServiceControllerStatus.Paused:				
						pnlServiceStatus.Icon = _pausedIcon;	
						pnlServiceStatus.ToolTipText = "Service Status: Paused";
						break;
					default:			
						pnlServiceStatus.Icon = _unknownIcon;	
						pnlServiceStatus.ToolTipText = "Service Status: Unknown";
						break;		
				}
			}
			catch
			{			
				pnlServiceStatus.Icon = _unknownIcon;	
				pnlServiceStatus.ToolTipText = "Service Status: Unknown";
			}
		}
    }
}
