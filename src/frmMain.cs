/*
 * Keeps a list of monitored servers and drives their checks from a 250 ms timer. On each tick,
 * every Server's MilliSeconds countdown drops by the timer interval; at or below zero a connection
 * starts, and while checking the server is asked to time out. Status changes then swap list icons,
 * write log entries, play sounds and feed servers to the popup window held in AlertSys. Settings
 * live in public fields that LoadServers fills from servers.xml, Saveservers writes back and
 * ForceUpdate pushes onto every server and the popup. NewLog feeds both a five-entry on-screen log
 * and a per-day file under logs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net.Sockets;
using System.IO;
using System.Xml;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace SysAlive_3
{
	/// <summary>
	/// Main window: server list, details, logging and tray icon.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Owns the timer, tray icon and tray menu built in InitializeComponent, so Dispose
		/// releases them together.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		// ------ Declarations ------
        // #mark GFX Components
        private System.Windows.Forms.GroupBox gbxServers;

        private System.Windows.Forms.ListBox lbxServer;

        private System.Windows.Forms.GroupBox gbxDetails;
        private System.Windows.Forms.Label lblHost;
        private System.Windows.Forms.Label lblNextCheck;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblServerPort;
        private System.Windows.Forms.OpenFileDialog ofdChooseIcon;
        private System.Windows.Forms.GroupBox gbxAddNew;
        private System.Windows.Forms.Button btnAddServ;
        private System.Windows.Forms.TextBox txtDisplay;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.TextBox txtHost;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;

        private System.Windows.Forms.Label lblAddHost;
        private System.Windows.Forms.Timer tmrTicker;

        private System.Windows.Forms.Button btnErase;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ListBox lbxMiniLog;
        private System.Windows.Forms.Label label3;

        private System.Windows.Forms.Button btnFullLog;
        private System.Windows.Forms.Button btnClear5;
        private System.Windows.Forms.MenuStrip menuBar;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.NotifyIcon iconHandler;
        private System.Windows.Forms.Label lblConType;
        private System.Windows.Forms.ComboBox cmbType;
        private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem programToolStripMenuItem;

        /// <summary>
        /// Gates playsound and playSound; forcePlaySound plays regardless of this flag. LoadServers
        /// sets it from the usesound tag.
        /// </summary>
        public bool usesounds = true;
        private ContextMenuStrip cmTray;
        private ToolStripMenuItem restoreToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem exitToolStripMenuItem1;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        /// <summary>
        /// Only adds an extra log line each time the once-a-minute email step runs in the tick.
        /// </summary>
        public bool debugModeEnabled ;
        private DateTime lastmailed = DateTime.Now;
        /// <summary>
        /// Spreads the first check of a newly added or rescheduled server over a random point
        /// between 1 second and the full delay.
        /// </summary>
        private Random rand = new Random();
        /// <summary>
        /// Failure count at which a server is treated as offline: ForceUpdate forces the offline
        /// state at this count, and the tray icon turns red.
        /// </summary>
        public int serveralert = 5;
        /// <summary>
        /// Seconds between checks; every use multiplies it by 1000 to compare with the millisecond
        /// countdowns. Values below 1 make the Random.Next calls throw, because their upper bound
        /// would fall under 1000.
        /// </summary>
        public int serverdelay = 60;
        /// <summary>
        /// Copied into each Server's Timeout by the add, load and ForceUpdate paths; the unit is
        /// whatever Server expects.
        /// </summary>
        public int servertimeout = 10;
        public int serverwarn = 1;        
        /// <summary>
        /// Gates SendEmail; LoadServers sets it only for a sendemails value of yes, in any letter
        /// case.
        /// </summary>
        public bool sendemails ;        
        /// <summary>
        /// Set by both Exit menu items so frmMain_FormClosing skips the confirmation prompt.
        /// </summary>
        private bool trueClose;
        /// <summary>
        /// These three dialog values are handed to AlertSys.ConfigUpdate. When dialogdisable is
        /// set, a start opacity of 0 is passed instead of dialogstartopacity.
        /// </summary>
        public double dialogstartopacity = 1.00;
        public double dialogsecondstofade = 2.00;
        public double dialogfacetime = 10;
        /// <summary>
        /// Relative paths, resolved by SoundPlayer against the process's current directory, not the
        /// executable folder used for the logs.
        /// </summary>
        public string soundoffline = @"sounds/offline.wav", soundwarning = @"sounds/warning.wav" ;
        /// <summary>
        /// Icon file paths read once in the constructor, again relative to the current directory.
        /// </summary>
        public string iconpathoffline = @"icons/offline.ico";
        public string iconpathchecking = @"icons/checking.ico";
        public string iconpathonline = @"icons/online.ico";
        public string iconpathwarn = @"icons/warn.ico";
        public string iconpathunknown = @"icons/unknown.ico";
        public string iconpathsunburst = @"icons/sunburst.ico";
        public string iconpathcaution = @"icons/caution.ico";

        /// <summary>
        /// Each field stays null when its file failed to load, because the constructor swallows the
        /// error; the owner-draw handlers check for a null Icon before drawing.
        /// </summary>
        public Icon iconoffline,
		iconchecking,
		icononline,
		iconwarn,
        iconunknown,
        iconsunburst,
        iconcaution;

        /// <summary>
        /// Tray icon files; the tick cycles the NotifyIcon through the icons loaded from them.
        /// </summary>
        public string iconpathtrayokay = @"icons/Radioactive Blue.ico", 
            iconpathtraybad = @"icons/Radioactive Red.ico", 
            iconpathtrayflash = @"icons/Radioactive Gray.ico", 
            iconpathtraywarn = @"icons/radioactive.ico";

        /// <summary>
        /// The tick compares these by reference against iconHandler.Icon to decide the next frame
        /// of the flashing tray icon.
        /// </summary>
        public Icon icontrayokay,
            icontraybad,
            icontrayflash,
            icontraywarn;
        /// <summary>
        /// Passed unchanged to threadedMailQueue by SendEmail; LoadServers and Saveservers read and
        /// write them as XML tags.
        /// </summary>
        public string emailfrom = "", emailto = "", emailsubject="",emailserver="";
        /// <summary>
        /// Default SMTP port; LoadServers falls back to 25 when the stored value does not parse.
        /// </summary>
        public int emailport=25;
        /// <summary>
        /// Created and shown in frmMain_Load. ForceUpdate, the tick, erasing and LoadServers all
        /// call into it, so they depend on Load having run first.
        /// </summary>
        private frmOfflineWarnPopup AlertSys;
        /// <summary>
        /// Starts at construction time, so the first SendEmail call happens about a minute after
        /// startup.
        /// </summary>
        DateTime lastemail = DateTime.Now;
        /// <summary>
        /// Created on first use by aboutToolStripMenuItem_Click and created again whenever Show
        /// fails.
        /// </summary>
        private frmAbout About;
        public string emailusername="", emailpassword="";
        /// <summary>
        /// Lazily created config window; it receives this form so it can read and change the public
        /// settings.
        /// </summary>
        private frmProgramConfig configuration;
        /// <summary>
        /// dialogdisable is set from the usedialog tag and makes ForceUpdate hand the popup an
        /// opacity of 0.
        /// </summary>
        public bool dialogdisable,emailauth;
        //#endmark
        
		
		// ------ Constructor ------
		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Each icon loads in its own try block so that one missing or unreadable file leaves
            // only that field null while the rest still load.
            try{
            iconoffline = new Icon(iconpathoffline);
            } catch { }
            try
            {
                iconchecking = new Icon(iconpathchecking);
            } catch { }
            try
            {
                icononline = new Icon(iconpathonline);
            } catch { }
            try
            {
                iconwarn = new Icon(iconpathwarn);
            } catch { }
            try
            {
                iconunknown = new Icon(iconpathunknown);
            } catch { }
            try
            {
                iconsunburst = new Icon(iconpathsunburst);
            } catch { }
            try
            {
                iconcaution = new Icon(iconpathcaution);
            } catch { }
            try
            {
                icontrayokay = new Icon(iconpathtrayokay);
            } catch { }
            try
            {
                icontraybad = new Icon(iconpathtraybad);
            } catch { }
            try
            {
                icontrayflash = new Icon(iconpathtrayflash);
            } catch { }
            try
            {
                icontraywarn = new Icon(iconpathtraywarn);
            } catch { }
            // Replaces the designer's embedded tray icon with the loaded okay icon; this is null
            // if that file failed to load.
            iconHandler.Icon = icontrayokay;
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is null only if InitializeComponent never ran; disposing it releases the
            // timer and the tray icon.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout. Points that matter to the logic: tmrTicker is enabled at a 250 ms
        /// interval, which the tick also uses as its countdown step. Both list boxes are
        /// owner-drawn with variable height, so every item passes through the MeasureItem and
        /// DrawItem handlers. lbxServer is sorted by each item's ToString text. cmbType's texts
        /// "HTTP" and "Connect Only" are matched by btnAddServ_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.gbxServers = new System.Windows.Forms.GroupBox();
            this.btnErase = new System.Windows.Forms.Button();
            this.lbxServer = new System.Windows.Forms.ListBox();
            this.gbxDetails = new System.Windows.Forms.GroupBox();
            this.lblNextCheck = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblServerPort = new System.Windows.Forms.Label();
            this.lblHost = new System.Windows.Forms.Label();
            this.ofdChooseIcon = new System.Windows.Forms.OpenFileDialog();
            this.gbxAddNew = new System.Windows.Forms.GroupBox();
            this.lblConType = new System.Windows.Forms.Label();
            this.cmbType = new System.Windows.Forms.ComboBox();
            this.btnAddServ = new System.Windows.Forms.Button();
            this.txtDisplay = new System.Windows.Forms.TextBox();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.txtHost = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblAddHost = new System.Windows.Forms.Label();
            this.tmrTicker = new System.Windows.Forms.Timer(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnClear5 = new System.Windows.Forms.Button();
            this.btnFullLog = new System.Windows.Forms.Button();
            this.lbxMiniLog = new System.Windows.Forms.ListBox();
            this.label3 = new System.Windows.Forms.Label();
            this.menuBar = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.programToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iconHandler = new System.Windows.Forms.NotifyIcon(this.components);
            this.cmTray = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.restoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.gbxServers.SuspendLayout();
            this.gbxDetails.SuspendLayout();
            this.gbxAddNew.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.menuBar.SuspendLayout();
            this.cmTray.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbxServers
            // 
            this.gbxServers.Controls.Add(this.btnErase);
            this.gbxServers.Controls.Add(this.lbxServer);
            this.gbxServers.Location = new System.Drawing.Point(12, 27);
            this.gbxServers.Name = "gbxServers";
            this.gbxServers.Size = new System.Drawing.Size(233, 285);
            this.gbxServers.TabIndex = 1;
            this.gbxServers.TabStop = false;
            this.gbxServers.Text = "Server List";
            // 
            // btnErase
            // 
            this.btnErase.Location = new System.Drawing.Point(152, 256);
            this.btnErase.Name = "btnErase";
            this.btnErase.Size = new System.Drawing.Size(75, 23);
            this.btnErase.TabIndex = 1;
            this.btnErase.Text = "Erase";
            this.btnErase.UseVisualStyleBackColor = true;
            this.btnErase.Click += new System.EventHandler(this.btnErase_Click);
            // 
            // lbxServer
            // 
            this.lbxServer.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lbxServer.FormattingEnabled = true;
            this.lbxServer.Location = new System.Drawing.Point(6, 19);
            this.lbxServer.Name = "lbxServer";
            this.lbxServer.Size = new System.Drawing.Size(221, 230);
            this.lbxServer.Sorted = true;
            this.lbxServer.TabIndex = 0;
            this.lbxServer.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbxServer_DrawItem);
            this.lbxServer.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.lbxServer_MeasureItem);
            // 
            // gbxDetails
            // 
            this.gbxDetails.Controls.Add(this.lblNextCheck);
            this.gbxDetails.Controls.Add(this.lblStatus);
            this.gbxDetails.Controls.Add(this.lblServerPort);
            this.gbxDetails.Controls.Add(this.lblHost);
            this.gbxDetails.Location = new System.Drawing.Point(251, 27);
            this.gbxDetails.Name = "gbxDetails";
            this.gbxDetails.Size = new System.Drawing.Size(306, 119);
            this.gbxDetails.TabIndex = 1;
            this.gbxDetails.TabStop = false;
            this.gbxDetails.Text = "Details";
            // 
            // lblNextCheck
            // 
            this.lblNextCheck.AutoSize = true;
            this.lblNextCheck.Location = new System.Drawing.Point(8, 88);
            this.lblNextCheck.Name = "lblNextCheck";
            this.lblNextCheck.Size = new System.Drawing.Size(78, 13);
            this.lblNextCheck.TabIndex = 0;
            this.lblNextCheck.Text = "Next Check In:";
            this.lblNextCheck.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(46, 65);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(40, 13);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Status:";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblServerPort
            // 
            this.lblServerPort.AutoSize = true;
            this.lblServerPort.Location = new System.Drawing.Point(23, 42);
            this.lblServerPort.Name = "lblServerPort";
            this.lblServerPort.Size = new System.Drawing.Size(63, 13);
            this.lblServerPort.TabIndex = 0;
            this.lblServerPort.Text = "Server Port:";
            this.lblServerPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblHost
            // 
            this.lblHost.AutoSize = true;
            this.lblHost.Location = new System.Drawing.Point(20, 19);
            this.lblHost.Name = "lblHost";
            this.lblHost.Size = new System.Drawing.Size(66, 13);
            this.lblHost.TabIndex = 0;
            this.lblHost.Text = "Server Host:";
            this.lblHost.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ofdChooseIcon
            // 
            this.ofdChooseIcon.Filter = "Icons|*.ico|PNG|*.png|BMP|*.bmp";
            // 
            // gbxAddNew
            // 
            this.gbxAddNew.Controls.Add(this.lblConType);
            this.gbxAddNew.Controls.Add(this.cmbType);
            this.gbxAddNew.Controls.Add(this.btnAddServ);
            this.gbxAddNew.Controls.Add(this.txtDisplay);
            this.gbxAddNew.Controls.Add(this.txtPort);
            this.gbxAddNew.Controls.Add(this.txtHost);
            this.gbxAddNew.Controls.Add(this.label2);
            this.gbxAddNew.Controls.Add(this.label1);
            this.gbxAddNew.Controls.Add(this.lblAddHost);
            this.gbxAddNew.Location = new System.Drawing.Point(12, 318);
            this.gbxAddNew.Name = "gbxAddNew";
            this.gbxAddNew.Size = new System.Drawing.Size(545, 89);
            this.gbxAddNew.TabIndex = 2;
            this.gbxAddNew.TabStop = false;
            this.gbxAddNew.Text = "Add New";
            // 
            // lblConType
            // 
            this.lblConType.AutoSize = true;
            this.lblConType.Location = new System.Drawing.Point(169, 16);
            this.lblConType.Name = "lblConType";
            this.lblConType.Size = new System.Drawing.Size(91, 13);
            this.lblConType.TabIndex = 6;
            this.lblConType.Text = "Connection Type:";
            // 
            // cmbType
            // 
            this.cmbType.FormattingEnabled = true;
            this.cmbType.Items.AddRange(new object[] {
            "HTTP",
            "Connect Only"});
            this.cmbType.Location = new System.Drawing.Point(172, 33);
            this.cmbType.Name = "cmbType";
            this.cmbType.Size = new System.Drawing.Size(121, 21);
            this.cmbType.TabIndex = 5;
            // 
            // btnAddServ
            // 
            this.btnAddServ.Location = new System.Drawing.Point(464, 31);
            this.btnAddServ.Name = "btnAddServ";
            this.btnAddServ.Size = new System.Drawing.Size(75, 23);
            this.btnAddServ.TabIndex = 4;
            this.btnAddServ.Text = "Add";
            this.btnAddServ.UseVisualStyleBackColor = true;
            this.btnAddServ.Click += new System.EventHandler(this.btnAddServ_Click);
            // 
            // txtDisplay
            // 
            this.txtDisplay.Location = new System.Drawing.Point(56, 56);
            this.txtDisplay.Name = "txtDisplay";
            this.txtDisplay.Size = new System.Drawing.Size(100, 20);
            this.txtDisplay.TabIndex = 2;
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(56, 34);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(100, 20);
            this.txtPort.TabIndex = 1;
            // 
            // txtHost
            // 
            this.txtHost.Location = new System.Drawing.Point(56, 13);
            this.txtHost.Name = "txtHost";
            this.txtHost.Size = new System.Drawing.Size(100, 20);
            this.txtHost.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 63);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Display:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 41);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Port:";
            // 
            // lblAddHost
            // 
            this.lblAddHost.AutoSize = true;
            this.lblAddHost.Location = new System.Drawing.Point(18, 20);
            this.lblAddHost.Name = "lblAddHost";
            this.lblAddHost.Size = new System.Drawing.Size(32, 13);
            this.lblAddHost.TabIndex = 3;
            this.lblAddHost.Text = "Host:";
            // 
            // tmrTicker
            // 
            this.tmrTicker.Enabled = true;
            this.tmrTicker.Interval = 250;
            this.tmrTicker.Tick += new System.EventHandler(this.tmrTicker_Tick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnClear5);
            this.groupBox1.Controls.Add(this.btnFullLog);
            this.groupBox1.Controls.Add(this.lbxMiniLog);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Location = new System.Drawing.Point(251, 152);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(306, 160);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Logging";
            // 
            // btnClear5
            // 
            this.btnClear5.Location = new System.Drawing.Point(144, 131);
            this.btnClear5.Name = "btnClear5";
            this.btnClear5.Size = new System.Drawing.Size(75, 23);
            this.btnClear5.TabIndex = 3;
            this.btnClear5.Text = "Clear 5-Log";
            this.btnClear5.UseVisualStyleBackColor = true;
            this.btnClear5.Click += new System.EventHandler(this.btnClear5_Click);
            // 
            // btnFullLog
            // 
            this.btnFullLog.Location = new System.Drawing.Point(225, 131);
            this.btnFullLog.Name = "btnFullLog";
            this.btnFullLog.Size = new System.Drawing.Size(75, 23);
            this.btnFullLog.TabIndex = 2;
            this.btnFullLog.Text = "Full Log";
            this.btnFullLog.UseVisualStyleBackColor = true;
            this.btnFullLog.Click += new System.EventHandler(this.btnFullLog_Click);
            // 
            // lbxMiniLog
            // 
            this.lbxMiniLog.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lbxMiniLog.FormattingEnabled = true;
            this.lbxMiniLog.HorizontalScrollbar = true;
            this.lbxMiniLog.ItemHeight = 16;
            this.lbxMiniLog.Location = new System.Drawing.Point(11, 32);
            this.lbxMiniLog.Name = "lbxMiniLog";
            this.lbxMiniLog.Size = new System.Drawing.Size(289, 98);
            this.lbxMiniLog.Sorted = false;
            this.lbxMiniLog.TabIndex = 1;
            this.lbxMiniLog.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbxMiniLog_DrawItem);
            this.lbxMiniLog.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.lbxMiniLog_MeasureItem);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(74, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Last 5 events:";
            // 
            // menuBar
            // 
            this.menuBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.configurationToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuBar.Location = new System.Drawing.Point(0, 0);
            this.menuBar.Name = "menuBar";
            this.menuBar.Size = new System.Drawing.Size(569, 24);
            this.menuBar.TabIndex = 4;
            this.menuBar.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.loadToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.saveToolStripMenuItem.Text = "Save Servers";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // loadToolStripMenuItem
            // 
            this.loadToolStripMenuItem.Name = "loadToolStripMenuItem";
            this.loadToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.loadToolStripMenuItem.Text = "Load Servers";
            this.loadToolStripMenuItem.Click += new System.EventHandler(this.loadToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(146, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.programToolStripMenuItem});
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Size = new System.Drawing.Size(84, 20);
            this.configurationToolStripMenuItem.Text = "Configuration";
            // 
            // programToolStripMenuItem
            // 
            this.programToolStripMenuItem.Name = "programToolStripMenuItem";
            this.programToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.programToolStripMenuItem.Text = "Program...";
            this.programToolStripMenuItem.Click += new System.EventHandler(this.programToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // iconHandler
            // 
            this.iconHandler.ContextMenuStrip = this.cmTray;
            this.iconHandler.Icon = ((System.Drawing.Icon)(resources.GetObject("iconHandler.Icon")));
            this.iconHandler.Text = "NORRENIX SysAlive 3";
            this.iconHandler.Visible = true;
            this.iconHandler.DoubleClick += new System.EventHandler(this.iconHandler_DoubleClick);
            // 
            // cmTray
            // 
            this.cmTray.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.restoreToolStripMenuItem,
            this.toolStripSeparator2,
            this.exitToolStripMenuItem1});
            this.cmTray.Name = "cmTray";
            this.cmTray.Size = new System.Drawing.Size(124, 54);
            // 
            // restoreToolStripMenuItem
            // 
            this.restoreToolStripMenuItem.Name = "restoreToolStripMenuItem";
            this.restoreToolStripMenuItem.Size = new System.Drawing.Size(123, 22);
            this.restoreToolStripMenuItem.Text = "Restore";
            this.restoreToolStripMenuItem.Click += new System.EventHandler(this.restoreToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(120, 6);
            // 
            // exitToolStripMenuItem1
            // 
            this.exitToolStripMenuItem1.Name = "exitToolStripMenuItem1";
            this.exitToolStripMenuItem1.Size = new System.Drawing.Size(123, 22);
            this.exitToolStripMenuItem1.Text = "Exit";
            this.exitToolStripMenuItem1.Click += new System.EventHandler(this.exitToolStripMenuItem1_Click);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(569, 416);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gbxAddNew);
            this.Controls.Add(this.gbxDetails);
            this.Controls.Add(this.gbxServers);
            this.Controls.Add(this.menuBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuBar;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.Text = "SysAlive 3 - V1";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Resize += new System.EventHandler(this.frmMain_Resize);
            this.gbxServers.ResumeLayout(false);
            this.gbxDetails.ResumeLayout(false);
            this.gbxDetails.PerformLayout();
            this.gbxAddNew.ResumeLayout(false);
            this.gbxAddNew.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.menuBar.ResumeLayout(false);
            this.menuBar.PerformLayout();
            this.cmTray.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
		
		 
        // ------ Graphics Events ------

        private void lbxServer_MeasureItem(object sender, MeasureItemEventArgs e)
        { // Set basic item height
            // Row height is the larger of the font height (truncated to int) and the server icon's
            // height; for a 13 px font and a 16 px icon the row is 16 px tall.
            int stringheight = (int)lbxServer.Font.GetHeight();
            int imgheight = 0;
            if (((Server)lbxServer.Items[e.Index]).Icon != null)
            {
                imgheight = ((Server)lbxServer.Items[e.Index]).Icon.Height;
            }

            if (stringheight > imgheight)
            {
                e.ItemHeight = stringheight;
            }
            else
            {
                e.ItemHeight = imgheight;
            }
        }

        private void lbxServer_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The index is -1 when the control draws with no item, for example focus on an empty
            // list, so nothing is painted.
            if (e.Index != -1)
            {
                e.DrawBackground();
                e.DrawFocusRectangle();
                // Server items get an icon and coloured text; any other object is drawn as plain
                // text across the whole bounds.
                if (lbxServer.Items[e.Index] is Server)
                {
                    Server currentserver = (Server)lbxServer.Items[e.Index];
                    int imgWidth = 0;
                    if (currentserver.Icon != null)
                    {
                        imgWidth = currentserver.Icon.Width;
                        // The icon is drawn at its own size at the row's top-left corner, and the
                        // text starts right after its width.
                        e.Graphics.DrawIcon(currentserver.Icon, e.Bounds.Left, e.Bounds.Top);
                    }
                    int textHeight = e.Bounds.Height;
                    // Centres the text vertically in the row: a 16 px row with a 13 px font gives
                    // an offset of (16 - 13) / 2 = 1 px.
                    int textoffset = (textHeight - lbxServer.Font.Height) / 2;
                    // The text colour is taken from the Server's own BackColor property, not from
                    // the list box's ForeColor.
                    using (SolidBrush brush = new SolidBrush(currentserver.BackColor))
                    {
                        e.Graphics.DrawString(currentserver.ToString(),
                            lbxServer.Font, brush,
                            e.Bounds.Left + imgWidth, e.Bounds.Top + textoffset);
                    }
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(lbxServer.BackColor))
                    {
                        e.Graphics.DrawString(lbxServer.Items[e.Index].ToString(), lbxServer.Font, brush, e.Bounds);
                    }
                }
            }
        }

        // ------ End Graphics Events ------

        // ------ Basic Functionality ------

        /// <summary>
        /// Forcibly updates all servers with changes made from configuration menu.
        /// </summary>
        public void ForceUpdate()
        {
            // Pushes the program-wide timing and threshold settings onto every listed server, then
            // refreshes the popup's fade settings.
            foreach (Server server in lbxServer.Items)
            {
                server.Timeout = servertimeout;
                server.Alert = serveralert;
                server.Warn = serverwarn;
                // A server whose failure count already meets a lowered threshold is forced offline
                // at once; servers under the threshold keep their current state.
                if (server.Failures >= serveralert)
                {
                    server.Status = State.offline;
                }
                server.Delay = serverdelay;
                // A countdown longer than the new delay is redrawn at random between 1000 and
                // delay*1000 - 1 ms, since Random.Next excludes its upper bound; a delay of 60
                // gives 1000 to 59999.
                if (server.MilliSeconds > (serverdelay * 1000))
                {
                    server.MilliSeconds = rand.Next(1000, (serverdelay * 1000));
                }
            }
            // With the dialog disabled, the popup still receives its timing values but a start
            // opacity of 0.
            if (!dialogdisable)
            {
                AlertSys.ConfigUpdate(dialogstartopacity, dialogsecondstofade, dialogfacetime);
            }
            else
            {
                AlertSys.ConfigUpdate(0, dialogsecondstofade, dialogfacetime);
            }
        }

        private void btnAddServ_Click(object sender, System.EventArgs e)
        {
            string host = txtHost.Text;
            // Placeholder only: it is either replaced by the parsed port or the method returns.
            int port = -65535;
            try
            {
                // An empty, non-numeric or out-of-int-range entry makes Convert.ToInt32 throw, and
                // the add is abandoned with a message. No range check follows, so any int is
                // accepted as a port.
                port = Convert.ToInt32(txtPort.Text);
            }
            catch
            {
                MessageBox.Show("Error: The specified port value is invalid.");
                return;
            }
            string display = txtDisplay.Text;
            ServerType servertype = ServerType.ConnectOnly; // Default value
            // Only the text HTTP changes the type; Connect Only or no selection (a null
            // SelectedItem) keeps ConnectOnly.
            switch ((string)cmbType.SelectedItem)
            {
                case "HTTP":
                    servertype = ServerType.HTTP;
                    break;
            }
            Server newserver;
            // An empty display name uses the two-argument constructor and leaves naming to Server.
            if (display == "")
            {
                newserver = new Server(host, port);
            }
            else
            {
                newserver = new Server(display, host, port);
            }
            newserver.Icon = iconunknown;
            newserver.Servertype = servertype;
            newserver.Delay = serverdelay;
            newserver.Alert = serveralert;
            newserver.Warn = serverwarn;
            newserver.Timeout = servertimeout;
            // The first check is scheduled at a random point within one delay period, so servers
            // added in a row do not all connect on the same tick.
            newserver.MilliSeconds = rand.Next(1000, (serverdelay * 1000));
            lbxServer.Items.Add(newserver);
            // Logs the raw text box contents, so this must run before the boxes are cleared below.
            NewLog(iconsunburst, "Added " + txtHost.Text + ":" + txtPort.Text + ".");
            txtHost.Text = "";
            txtPort.Text = "";
            txtDisplay.Text = "";
        }

        #region DO NOT TOUCH!  Timer Events/Script
        private void tmrTicker_Tick(object sender, System.EventArgs e)
        {
                // At most once per minute, and only after a full minute has passed, SendEmail is
                // called; the 250 ms tick is only the polling rate for this.
                if (DateTime.Now - lastemail > new TimeSpan(0,1,0))
                {
                    SendEmail();
                    if (debugModeEnabled)
                    {
                        NewLog(iconcaution, "Seeing if I need to send emails...");
                    }
                    lastemail = DateTime.Now;
                }
            // repaint collects whether any row needs redrawing. showokay and showbad decide the
            // tray icon after the loop over every server.
            bool repaint = false;
            bool showokay = true;
            bool showbad = false;
            foreach(Server server in lbxServer.Items)
            {
                // Any failure at all takes the tray out of the okay state; reaching serveralert
                // failures turns it red instead of the warning colour.
                if (server.Failures > 0)
                {
                    showokay = false;
                    if ((server.Failures) >= serveralert)
                    {
                        showbad = true;
                    }
                }

                // Each tick removes 250 ms, so a 60000 ms countdown reaches zero after 240 ticks.
                server.MilliSeconds -= tmrTicker.Interval;
                if (server.MilliSeconds <= 0)
                {
                    // A countdown at or below zero starts a new check. Otherwise a server already
                    // checking is given its chance to time out.
                    server.BeginConnect();
                }
                else if (server.Status == State.checking)
                {
                    server.TimeoutCheck();
                }
                // StatusChanged is raised by Server and cleared here, so each change is acted on
                // once and the row is repainted.
                if (server.StatusChanged)
                {
                    repaint = true;
                    server.StatusChanged = false;
                    switch (server.Status)
                    {
                        case State.online:
                            server.Icon = icononline;
                            // PoppedOnline limits the come-online log entry and popup refresh to
                            // the first online transition; later online transitions remove the
                            // server from the popup instead.
                            if (!server.PoppedOnline)
                            {
                                AlertSys.ForceUpdate();
                                server.PoppedOnline = true;
                                NewLog(icononline,server.ToString() + " has come online.");
                            }
                            else
                            {
                                AlertSys.KillServer(server);
                            }
                            break;
                        case State.checking:
                            server.Icon = iconchecking;
                            break;
                        // On every offline transition the popup is refreshed, the offline sound
                        // plays and the server is added to the popup; only the log entry is
                        // limited by PoppedAlert.
                        case State.offline:
                            server.Icon = iconoffline;
                            AlertSys.ForceUpdate();
                            if (!server.PoppedAlert)
                            {
                                server.PoppedAlert = true;
                                NewLog(iconoffline, server.ToString() + " is offline (" + serveralert.ToString() + " attempts.)");
                            }
                            // suppress is true, so a missing sound file does not add a log entry
                            // on every transition.
                            playSound(soundoffline, true);
                            AlertSys.AddServer(server);
                            break;
                        case State.unknown:
                            server.Icon = iconunknown;
                            break;
                        // Unlike offline, the warning sound plays only together with the first
                        // warning log entry, gated by PoppedWarn, but the server is added to the
                        // popup on every warning transition.
                        case State.warn:
                            server.Icon = iconwarn;
                            AlertSys.ForceUpdate();
                            if (!server.PoppedWarn)
                            {
                                server.PoppedWarn = true;
                                playSound(soundwarning, true);
                                NewLog(iconwarn, server.ToString() + " is not responding.");
                            }
                            AlertSys.AddServer(server);
                            break;
                    }
                }
            }
            // Rows are redrawn only when some icon may have changed, because the owner-draw code
            // reads each server's Icon.
            if (repaint)
            {
                lbxServer.Invalidate();
            }
            // The detail labels are rebuilt from their prefixes on every tick, so they go back to
            // bare captions whenever nothing is selected.
            lblHost.Text = @"Server Host: ";
            lblServerPort.Text = @"Server Port: ";
            lblStatus.Text = @"Status: ";
            lblNextCheck.Text = @"Next Check In: ";
            if (lbxServer.SelectedIndex != -1)
            {
                Server instance = (Server)lbxServer.SelectedItem;
                lblHost.Text += instance.Host;
                lblServerPort.Text += instance.Port;
                // The countdown is shown in seconds with its fraction: 12750 ms shows as 12.75. A
                // negative value left between a check and its reset shows as 0.
                double SecondsLeft = Convert.ToDouble(instance.MilliSeconds) / 1000;
                if (SecondsLeft < 0)
                {
                    SecondsLeft = 0;
                }
                lblNextCheck.Text += SecondsLeft;
                switch (instance.Status)
                {
                    case State.checking:
                        lblStatus.Text += "Checking...";
                        break;
                    case State.online:
                        lblStatus.Text += "Online!";
                        break;
                    case State.warn:
                        lblStatus.Text += @"Warning - At " + instance.Failures
                            .ToString() + @" Failures (of " + serveralert.ToString() + ")";
                        break;
                    case State.unknown:
                        lblStatus.Text += "Unknown";
                        break;
                    case State.offline:
                        lblStatus.Text += "Offline - Exceeded " + serveralert.ToString() + " failure(s) (Total: " + instance.Failures + ")";
                        break;
                }
                switch (instance.Servertype)
                {
                    case ServerType.HTTP:
                        lblHost.Text += " [HTTP]";
                        break;
                    default:
                        lblHost.Text += " [Connect Only]";
                        break;
                }
            }
            // While any server has failures, the tray icon alternates with the gray frame on each
            // tick, so it flashes every 250 ms in red (alert reached) or the warning icon.
            if (showokay)
            {
                iconHandler.Icon = icontrayokay;
            }
            else
            {
                if (showbad)
                {
                    // A reference comparison works because iconHandler.Icon is only ever assigned
                    // from these same fields. Any other current icon, such as the okay icon,
                    // starts the cycle on the red frame.
                    if (iconHandler.Icon == icontraybad)
                    {
                        iconHandler.Icon = icontrayflash;
                    }
                    else if (iconHandler.Icon == icontrayflash)
                    {
                        iconHandler.Icon = icontraybad;
                    }
                    else
                    {
                        iconHandler.Icon = icontraybad;
                    }
                }
                else
                {
                    // Same two-frame cycle as above, using the warning icon in place of the red
                    // one.
                    if (iconHandler.Icon == icontraywarn)
                    {
                        iconHandler.Icon = icontrayflash;
                    }
                    else if (iconHandler.Icon == icontrayflash)
                    {
                        iconHandler.Icon = icontraywarn;
                    }
                    else
                    {
                        iconHandler.Icon = icontraywarn;
                    }
                }
            }
        }

        #endregion
         
        /// <summary>
        /// Plays a sound for SysAlive.  Does not suppress failure.
        /// </summary>
        /// <param name="filename">File path to the .wav to play.</param>
        private void playsound(string filename)
        {
            // Logs any load or play error; the caller gets no exception. SoundPlayer.Play plays
            // asynchronously, so this returns without waiting for the sound.
            if (usesounds)
            {
                try
                {
                    System.Media.SoundPlayer soundPlayer = new System.Media.SoundPlayer(filename);
                    soundPlayer.Play();
                }
                catch(Exception ae)
                {
                    NewLog(iconcaution, "Sound error: " + ae.Message);
                }
            }
        }

        /// <summary>
        /// Plays a sound for SysAlive.  Allows suppression of failures.
        /// </summary>
        /// <param name="filename">File path to the .wav to play.</param>
        /// <param name="suppress">Should a failure go unlogged?</param>
        private void playSound(string filename, bool suppress)
        {
            // Same as playsound but lets the caller stop errors from being logged; the tick passes
            // true for its alert sounds.
            if (usesounds)
            {
                try
                {
                    System.Media.SoundPlayer soundPlayer = new System.Media.SoundPlayer(filename);
                    soundPlayer.Play();
                }
                catch (Exception ae)
                {
                    if (!suppress)
                    {
                        NewLog(iconcaution, "Sound error: " + ae.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Plays a sound for SysAlive.  Ignoring whether or not usesounds is true, will play the specified
        /// sound.
        /// </summary>
        /// <param name="filename">File path to the .wav to play.</param>
        /// <param name="suppress">Should a failure go unlogged?</param>
        private void forcePlaySound(string filename, bool suppress)
        {
            // Same as playSound without the usesounds check, for sounds that must play even when
            // sounds are turned off.
            try
            {
                System.Media.SoundPlayer soundPlayer = new System.Media.SoundPlayer(filename);
                soundPlayer.Play();
            }
            catch (Exception ae)
            {
                if (!suppress)
                {
                    NewLog(iconcaution, "Sound error: " + ae.Message);
                }
            }
        }
        #region Logging Handlers

        /// <summary>
        /// Adds a new log value.  It is added to the mini log list, which keeps
        /// only the last 5 entries, and then appended to the log on the hard drive,
        /// which is based off the executable path.  It's stored in a "logs" subfolder
        /// and is named by date as day-month-year (i.e.:
        /// 17-7-2010.log
        /// should be the log for 7/17/2010)
        /// </summary>
        /// <param name="Ico">The icon to be used for the new log event (Gfx Dependent.)</param>
        /// <param name="Event">The log event (text) that describes this event.</param>
        private void NewLog(Icon Ico, string Event)
        {
            // Keeps at most 5 entries by dropping the first one. The list keeps the order entries
            // were added in, so index 0 is the oldest.
            while (lbxMiniLog.Items.Count >=5)
            {
                lbxMiniLog.Items.RemoveAt(0);
            }
            // LogItem's ToString text is both what the mini log draws and the line written to the
            // file.
            LogItem logitem = new LogItem(Ico,Event);
            lbxMiniLog.Items.Add(logitem);
            // The folder is built from the executable path here and from StartupPath in the write
            // below; for a Windows Forms executable both name the same folder.
            if (!Directory.Exists(Path.GetDirectoryName(Application.ExecutablePath) + @"/logs/"))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Application.ExecutablePath) + @"/logs/");
            }
            // The file name uses unpadded day-month-year, so day 5 of month 3 gives a name
            // starting 5-3-. AppendAllText creates the file on first use, and an I/O error goes up
            // to whichever handler called NewLog.
            File.AppendAllText(Application.StartupPath +@"/logs/" + DateTime.Now.Day.ToString() + @"-" + DateTime.Now.Month.ToString() + @"-" + DateTime.Now.Year.ToString() + @".log", logitem.ToString() + "\r\n");
        }

        /// <summary>
        /// Sends any outstanding email notices.  It collects a local list
        /// of all servers and then prepares the email work.
        /// It then starts off a threaded mail queue class, which does the mail
        /// sending for us.  Right now, it doesn't suppress email unable-to-send
        /// errors.
        /// </summary>
        public void SendEmail()
        {
            if (sendemails)
            {
                try
                {
                    // The worker thread receives an array of the Server references rather than the
                    // ListBox collection; the Server objects themselves stay shared with the
                    // timer.
                    Server[] servertoemail = new Server[lbxServer.Items.Count];
                    int z = 0;
                    foreach (Server server in lbxServer.Items)
                    {
                            servertoemail[z] = server;
                            z++;
                    }
                    // The queue also receives this form; everything about composing and sending
                    // the message happens inside threadedMailQueue.SendNow.
                    threadedMailQueue sendmail = new threadedMailQueue(
                        emailserver, emailport, emailfrom, emailto, emailsubject,
                        servertoemail, this);
                    // A new foreground thread starts on each call, at most once a minute from the
                    // tick. A send still running keeps the process alive until it ends.
                    Thread send = new Thread(new ThreadStart(sendmail.SendNow));
                    send.Start();
                }
                catch (Exception Except)
                {
                    // This catch covers only building the queue and starting the thread;
                    // exceptions thrown inside SendNow occur on the worker thread and are not
                    // caught here.
                    NewLog(iconcaution, "Unable to send email: " + Except.Message);
                }
            }
        }

        #endregion
        private void frmMain_Load(object sender, System.EventArgs e)
        {
            // Index 1 is Connect Only, the same type btnAddServ_Click falls back to.
            cmbType.SelectedIndex = 1;
            // The popup has to exist before LoadServers, which calls AlertSys.ClearServers and,
            // through ForceUpdate, AlertSys.ConfigUpdate.
            AlertSys = new frmOfflineWarnPopup();
            AlertSys.Show();
            NewLog(iconcaution, "Program started monitoring.");
            // Relative name, checked against the current directory, the same place LoadServers and
            // Saveservers use.
            if (File.Exists("servers.xml"))
            {
                LoadServers();
            }
        }

        private void btnErase_Click(object sender, System.EventArgs e)
        {
            if (lbxServer.SelectedIndex != -1)
            {
                DialogResult answer = MessageBox.Show("Are you sure you wish to erase this server from the checking list?", "Confirm Erase", MessageBoxButtons.YesNo);
                if (answer == DialogResult.Yes)
                {
                    NewLog(iconcaution, "Removed " + lbxServer.SelectedItem.ToString() + " from checklist.");
                    // The popup is told to drop the server while SelectedItem still refers to it,
                    // before the list removal clears the selection.
                    AlertSys.KillServer(lbxServer.SelectedItem);
                    lbxServer.Items.RemoveAt(lbxServer.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Mirrors lbxServer_DrawItem for LogItem entries but draws text in the list's ForeColor.
        /// </summary>
        private void lbxMiniLog_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index != -1)
            {
                e.DrawBackground();
                e.DrawFocusRectangle();
                if (lbxMiniLog.Items[e.Index] is LogItem)
                {
                    LogItem currentlog = (LogItem)lbxMiniLog.Items[e.Index];
                    int imgWidth = 0;
                    if (currentlog.Icon != null)
                    {
                        imgWidth = currentlog.Icon.Width;
                        e.Graphics.DrawIcon(currentlog.Icon, e.Bounds.Left, e.Bounds.Top);
                    }
                    int textHeight = e.Bounds.Height;
                    // Vertical centring as in the server list: row height minus font height,
                    // halved.
                    int textoffset = (textHeight - lbxMiniLog.Font.Height) / 2;
                    using (SolidBrush brush = new SolidBrush(lbxMiniLog.ForeColor))
                    {
                        e.Graphics.DrawString(currentlog.ToString(),
                            lbxMiniLog.Font, brush,
                            e.Bounds.Left + imgWidth, e.Bounds.Top + textoffset);
                    }
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(lbxMiniLog.ForeColor))
                    {
                        e.Graphics.DrawString(lbxMiniLog.Items[e.Index].ToString(), lbxMiniLog.Font, brush, e.Bounds);
                    }
                }
            }
        }

        private void lbxMiniLog_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            // Row height is the larger of the font height and the log icon's height, as in the
            // server list.
            int stringheight = (int)lbxMiniLog.Font.GetHeight();
            int imgheight = 0;
            if (((LogItem)lbxMiniLog.Items[e.Index]).Icon != null)
            {
                imgheight = ((LogItem)lbxMiniLog.Items[e.Index]).Icon.Height;
            }

            if (stringheight > imgheight)
            {
                e.ItemHeight = stringheight;
            }
            else
            {
                e.ItemHeight = imgheight;
            }
        }

        private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Marks the close as deliberate so frmMain_FormClosing logs it without asking for
            // confirmation.
            trueClose = true;
            this.Close();
        }

        #region File Loading Routines
        private void LoadServers()
        {
            // The popup is emptied even when servers.xml is missing, but the server list is
            // cleared only when the file exists.
            AlertSys.ClearServers();
            if (File.Exists("servers.xml"))
            {
                // The first loaded server is checked after 1 second; each later one is pushed back
                // by an equal share of the delay.
                int timecounter = 1000;
                lbxServer.Items.Clear();
                try
                {
                    // First Read Program Data 
                    XmlDocument xmlServerList = new XmlDocument();
                    // No resolver means external DTDs and entities referenced by the file are not
                    // fetched while loading.
                    xmlServerList.XmlResolver = null;
                    xmlServerList.Load(@"servers.xml");
                    // GetElementsByTagName is case sensitive, so the lowercase spelling is tried
                    // first and the mixed-case one only if none is found. The child tags inside
                    // are compared in lower case.
                    XmlNodeList ProgramData = xmlServerList.GetElementsByTagName(@"programdata");
                    if (ProgramData.Count == 0)
                    {
                        ProgramData = xmlServerList.GetElementsByTagName(@"ProgramData");
                    }
                    // With several programdata elements, later values overwrite earlier ones.
                    foreach (XmlNode oneProgramData in ProgramData)
                    {
                        foreach (XmlNode oneSetting in oneProgramData.ChildNodes)
                        {
                            string tagName = oneSetting.Name;
                            string value = oneSetting.InnerText;
                            // A numeric setting that fails to parse keeps its current value and
                            // adds a log entry; unknown tags are ignored.
                            switch (tagName.ToLower())
                            {
                                case "delay":
                                    try
                                    {
                                        serverdelay = Convert.ToInt32(value);
                                    }
                                    catch
                                    {
                                        this.NewLog(iconcaution,"During loading, Program Data delay was found to be invalid in the xml.  Defaulting...");
                                    }
                                    break;
                                case "alert":
                                    try
                                    {
                                        serveralert = Convert.ToInt32(value);
                                    }
                                    catch
                                    {
                                        this.NewLog(iconcaution,"During loading, Program Data alert was found to be invalid in the xml.  Defaulting...");
                                    }
                                    break;
                               case "timeout":
                                    try
                                    {
                                        servertimeout = Convert.ToInt32(value);
                                    }
                                    catch
                                    {
                                       this.NewLog(iconcaution,"During loading, Program Data timeout was found to be invalid in the xml.  Defaulting...");
                                    }
                                    break;
                                case "usedialog":
                                    // Compared exactly: only no in lower case disables the dialog,
                                    // and any other text, including No, enables it.
                                    switch (value)
                                    {
                                        case "no":
                                            {
                                                dialogdisable = true;
                                            }
                                            break;
                                        default:
                                            {
                                                dialogdisable = false;
                                            }
                                            break;
                                    }
                                    break;
                                case "facetime":
                                    try
                                    {
                                        dialogfacetime = Convert.ToDouble(value);
                                    }
                                    catch
                                    {
                                        this.NewLog(iconcaution, "During loading, Program Data facetime (dialog) was found to be invalid in the xml.  Defaulting...");
                                    }
                                    break;
                                case "fadetime":
                                    try
                                    {
                                        dialogsecondstofade = Convert.ToDouble(value);
                                    }
                                    catch
                                    {
                                        this.NewLog(iconcaution, "During loading, Program Data fadetime (dialog) was found to be invalid in the xml.  Defaulting...");
                                    }
                                    break;
                                case "startingopacity":
                                    try
                                    {
                                        dialogstartopacity = Convert.ToDouble(value);
                                    }
                                    catch
                                    {
                                        this.NewLog(iconcaution, "During loading, Program Data startingopacity (dialog) was found to be invalid in the xml.  Defaulting...");
                                    }
                                    break;
                                case "warningsound":
                                    soundwarning = value;
                                    break;
                                case "offlinesound":
                                    soundoffline = value;
                                    break;
                                case "sendemails":
                                    switch (value.ToLower())
                                    {
                                        case "yes":
                                            {
                                                sendemails = true;
                                            }
                                            break;
                                        default:
                                            {
                                                sendemails = false;
                                            }
                                            break;
                                    }
                                    break;
                                case "usesound":
                                    // Only "yes" and "no" change the flag. Any other value leaves
                                    // usesounds as it was.
                                    switch (value.ToLower())
                                    {
                                            case "yes":
                                            {
                                                usesounds = true;
                                            }
                                            break;
                                            case "no":
                                            {
                                                usesounds = false;
                                            }
                                            break;
                                    }
                                    break;
                                case "emailfrom":
                                    emailfrom = value;
                                    break;
                                case "emailto":
                                    emailto = value;
                                    break;
                                case "emailsubject":
                                    emailsubject = value;
                                    break;
                                case "emailserver":
                                    emailserver = value;
                                    break;
                                // Unlike the other numbers, a bad port shows a message box and
                                // resets to 25 instead of keeping the previous value.
                                case "emailport":
                                    try
                                    {
                                        emailport = Convert.ToInt32(value);
                                    }
                                    catch
                                    {
                                        MessageBox.Show("Unable to read the email port, defaulting to 25...");
                                        emailport = 25;
                                    }
                                    break;
                            }
                        }
                    }
                    // Runs while the server list is still empty, so here it only updates the
                    // popup's dialog settings; the servers below receive their settings directly.
                    ForceUpdate();
                    // Server entries are found anywhere in the document; Saveservers writes them
                    // as lowercase system elements inside systemdata.
                    XmlNodeList nodeList = xmlServerList.GetElementsByTagName(@"System");
                    if (nodeList.Count == 0)
                    {
                        nodeList = xmlServerList.GetElementsByTagName("system");
                    }
                    foreach (XmlNode oneServer in nodeList)
                    {
                        string host = "";
                        // -1 marks a missing or unparsable port, and such an entry is skipped
                        // below.
                        int port = -1;
                        string display = "";
                        ServerType servtype = ServerType.ConnectOnly;
                        XmlNodeList oneServerDetail = oneServer.ChildNodes;
                        foreach (XmlNode oneDetail in oneServerDetail)
                        {
                            string tagName = oneDetail.Name;
                            string value = oneDetail.InnerText;
                            switch (tagName.ToLower())
                            {
                                case "host":
                                    host = value;
                                    break;
                                // ip is accepted as another name for host; whichever comes last in
                                // the entry wins.
                                case "ip":
                                    host = value;
                                    break;
                                case "port":
                                    try
                                    {
                                        port = Convert.ToInt32(value);
                                    }
                                    catch
                                    {
                                        this.NewLog(iconcaution, "Found a problem in servers.xml, skipping...");
                                    }
                                    break;
                                case "display":
                                    display = value;
                                    break;
                                case "type":
                                    switch (value.ToLower())
                                    {
                                        case "http":
                                            {
                                                servtype = ServerType.HTTP;
                                            }
                                            break;
                                        case "connectonly":
                                            {
                                                servtype = ServerType.ConnectOnly;
                                            }
                                            break;
                                        default:
                                            {
                                                servtype = ServerType.ConnectOnly;
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }
                        // Both a host and a parsed port are required; entries lacking either are
                        // dropped silently.
                        if (port != -1 && host != "")
                        {
                            Server newserver;
                            if (display == "")
                            {
                                newserver = new Server(host, port);
                            }
                            else
                            {
                                newserver = new Server(display, host, port);
                            }
                            newserver.Icon = iconunknown;
                            newserver.Servertype = servtype;
                            newserver.MilliSeconds = timecounter;
                            // Stagger: with a delay of 60 and 4 entries the step is 15000 ms,
                            // giving 1000, 16000, 31000 and 46000. The count includes skipped
                            // entries, so gaps can be larger.
                            timecounter += ((this.serverdelay * 1000) / nodeList.Count);
                            newserver.Delay = serverdelay;
                            newserver.Alert = serveralert;
                            newserver.Warn = serverwarn;
                            newserver.Timeout = servertimeout;
                            lbxServer.Items.Add(newserver);
                        }
                    }
                }
                catch (Exception except)
                {
                    // Any exception ends the load; servers already added stay in the list and
                    // settings already read keep their new values.
                    MessageBox.Show(except.Message + "\n" + except.StackTrace);
                }
            }
        }
        private void Saveservers()
        {
            try
            {
                // Replaces any existing servers.xml in the current directory.
                StreamWriter wsw = File.CreateText("servers.xml");
                wsw.WriteLine("<?xml version='1.0'?>");
                wsw.WriteLine("<sysalive>");
                wsw.WriteLine("<programdata>");
                // Numbers are written with ToString in the current culture and read back by
                // Convert with the same culture, so decimals round-trip on the same machine.
                wsw.WriteLine("<delay>" + serverdelay.ToString() + "</delay>");
                wsw.WriteLine("<alert>" + serveralert.ToString() + "</alert>");
                wsw.WriteLine("<timeout>" + servertimeout.ToString() + "</timeout>");
                // Written as no or yes, which are the spellings LoadServers checks for.
                if (dialogdisable)
                {
                    wsw.WriteLine("<usedialog>no</usedialog>");
                }
                else
                {
                    wsw.WriteLine("<usedialog>yes</usedialog>");
                }
                wsw.WriteLine("<facetime>" + dialogfacetime.ToString() + "</facetime>");
                wsw.WriteLine("<fadetime>" + dialogsecondstofade.ToString() + "</fadetime>");
                wsw.WriteLine("<startingopacity>" + dialogstartopacity.ToString() + "</startingopacity>");
                // Text fields are XML escaped, so a value containing < or & still loads.
                wsw.WriteLine("<warningsound>" + SecurityElement.Escape(soundwarning) + "</warningsound>");
                wsw.WriteLine("<offlinesound>" + SecurityElement.Escape(soundoffline) + "</offlinesound>");
                // Written as yes or no, so LoadServers always receives a value that sets the flag.
                if (usesounds)
                {
                    wsw.WriteLine("<usesound>yes</usesound>");
                }
                else
                {
                    wsw.WriteLine("<usesound>no</usesound>");
                }
                if (sendemails)
                {
                    wsw.WriteLine("<sendemails>yes</sendemails>");
                }
                else
                {
                    wsw.WriteLine("<sendemails>no</sendemails>");
                }
                wsw.WriteLine("<emailfrom>" + SecurityElement.Escape(emailfrom) + "</emailfrom>");
                wsw.WriteLine("<emailto>" + SecurityElement.Escape(emailto)+ "</emailto>");
                wsw.WriteLine("<emailsubject>" + SecurityElement.Escape(emailsubject) + "</emailsubject>");
                wsw.WriteLine("<emailserver>" + SecurityElement.Escape(emailserver) + "</emailserver>");
                wsw.WriteLine("<emailport>" + emailport.ToString() + "</emailport>");
                wsw.WriteLine("</programdata>");
                // LoadServers does not look for this wrapper; it finds the system elements
                // wherever they are.
                wsw.WriteLine("<systemdata>");
                foreach (Server server in lbxServer.Items)
                {
                    wsw.WriteLine("<system>");
                    wsw.WriteLine("<host>" + SecurityElement.Escape(server.Host) + "</host>");
                    wsw.WriteLine("<port>" + server.Port + "</port>");
                    // The display tag stores the server's ToString text, the same text the list
                    // shows.
                    wsw.WriteLine("<display>" + SecurityElement.Escape(server.ToString()) + "</display>");
                    switch (server.Servertype)
                    {
                        case ServerType.HTTP:
                            wsw.WriteLine("<type>http</type>");
                            break;
                        default:
                            wsw.WriteLine("<type>connectonly</type>");
                            break;
                    }
                    wsw.WriteLine("</system>");
                }
                wsw.WriteLine("</systemdata>");
                wsw.WriteLine("</sysalive>");
                // Closing flushes the written text to disk.
                wsw.Close();
            }
            catch(Exception exc)
            {
                MessageBox.Show(exc.Message + "\n" + exc.StackTrace);
            }
        }

        private void loadToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            NewLog(iconcaution, "Reloading servers (User Request)");
            LoadServers();
        }

        private void saveToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            NewLog(iconcaution, "Saving servers (User Request)");
            Saveservers();
        }
        #endregion
        /// <summary>
        /// Opens today's log with the program the shell links to .log files; if no entry has been
        /// written today, nothing happens.
        /// </summary>
        private void btnFullLog_Click(object sender, System.EventArgs e)
        {
          
            if (File.Exists(Application.StartupPath + @"/logs/" + DateTime.Now.Day.ToString() + @"-" + DateTime.Now.Month.ToString() + @"-" + DateTime.Now.Year.ToString() + @".log"))
            {
                System.Diagnostics.Process.Start(Application.StartupPath + @"/logs/" + DateTime.Now.Day.ToString() + @"-" + DateTime.Now.Month.ToString() + @"-" + DateTime.Now.Year.ToString() + @".log");
            }
        }

        /// <summary>
        /// Deliberate exits and system shutdowns are logged without a prompt. Any other close, such
        /// as the title bar button, asks first and is cancelled unless the answer is Yes.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!trueClose)
            {
                if (e.CloseReason != CloseReason.WindowsShutDown)
                {
                    DialogResult answer = MessageBox.Show("Are you sure you wish to close SysAlive 3?", "Confirm Exit", MessageBoxButtons.YesNo);
                    if (answer != DialogResult.Yes)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        NewLog(iconcaution, "Program termination requested by user...");
                        NewLog(iconcaution, "Ceasing operation.");
                    }
                }
                else
                {
                    NewLog(iconcaution, "Operating System requested shutdown...");
                    NewLog(iconcaution, "Ceasing operation.");
                }
            }
            else
            {
                NewLog(iconcaution, "Program termination requested by user...");
                NewLog(iconcaution, "Ceasing operation.");
            }
        }

        /// <summary>
        /// Only the on-screen list is emptied; the day's log file keeps every entry.
        /// </summary>
        private void btnClear5_Click(object sender, System.EventArgs e)
        {
            lbxMiniLog.Items.Clear();
        }

        /// <summary>
        /// Show fails while configuration is null, or once the window has been closed and disposed,
        /// and the catch then builds a new window.
        /// </summary>
        private void programToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                configuration.Show();
            }
            catch
            {
                configuration = new frmProgramConfig(this);
                configuration.Show();
            }
        }

        /// <summary>
        /// Minimising hides the window so that only the tray icon remains. Any other resize brings
        /// the window forward by switching TopMost on and straight off.
        /// </summary>
        private void frmMain_Resize(object sender, System.EventArgs e)
        {
            if (FormWindowState.Minimized == WindowState)
            {
                Hide();
            }
            else
            {
                Focus();
                TopMost = true;
                TopMost = false;
            }
        }

        /// <summary>
        /// Same as the File menu Exit: marks the close as deliberate before closing.
        /// </summary>
        private void exitToolStripMenuItem1_Click(object sender, System.EventArgs e)
        {
            trueClose = true;
            Close();
        }

        /// <summary>
        /// Show must come before the state change so a window hidden on minimise reappears in
        /// normal size and in front.
        /// </summary>
        private void restoreToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            Show();
            WindowState = FormWindowState.Normal;
            Focus();
            TopMost = true;
            TopMost = false;
        }

        /// <summary>
        /// Same restore sequence as the tray menu's Restore item.
        /// </summary>
        private void iconHandler_DoubleClick(object sender, System.EventArgs e)
        {
            Show();
            WindowState = FormWindowState.Normal;
            Focus();
            TopMost = true;
            TopMost = false;
        }

        /// <summary>
        /// Same lazy pattern as the configuration window: a new About window is built when none
        /// exists or the last one was disposed.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                About.Show();
            }
            catch
            {
                About = new frmAbout();
                About.Show();
            }
        }

	}
}
