/*
 * A settings dialog that reads the monitoring, notification-dialog, sound and email values from
 * the frmMain passed to its constructor, shows them in controls on Load, and writes them back to
 * that same object when Save is clicked. Load only reads from the parent and Cancel only closes,
 * so nothing changes until Save runs. The two sound paths are held in string fields rather than
 * controls; the Choose, Clear and Play buttons work on those fields and Save copies them to the
 * parent. Trackbars hold scaled integers, tenths of a second or percent, which Load and Save
 * convert to and from doubles.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SysAlive_3
{
	public class frmProgramConfig : Form
	{
		private IContainer components;

		private GroupBox gbxServer;

		/// <summary>
		/// Replaced on Load by the parent's value; an empty string means no sound is chosen, and
		/// Play then shows the blank-sound prompt.
		/// </summary>
		private string soundwarningpath = "sounds/warning.wav";

		private string soundofflinepath = "sounds/offline.wav";

		private GroupBox groupBox1;

		private Button btnCancel;

		private Button btnSave;

		private TextBox txtAlert;

		private TextBox txtTimeout;

		private TextBox txtDelay;

		private Label label2;

		private Label label1;

		private Label label4;

		private TrackBar trkStartOpacity;

		private CheckBox chkUseDialog;

		private Label lblStartingOpacity;

		private Label label5;

		private Label label3;

		private TrackBar trkFadeTime;

		private Label lblFadeTime;

		private Label lblFaceTime;

		private Label label6;

		private TrackBar trkFaceTime;

		private GroupBox gbxSounds;

		private Label label8;

		private Label label7;

		private Button btnOfflinePlay;

		private Button btnOfflineChoose;

		private Button btnWarningPlay;

		private Button btnWarningChoose;

		private OpenFileDialog ofdSound;

		private CheckBox chkUseSounds;

		private GroupBox groupBox3;

		private Label label12;

		private Label label11;

		private Label label10;

		private Label label14;

		private Label label13;

		private TextBox txtEmailPort;

		private TextBox txtEmailServer;

		private TextBox txtEmailSubject;

		private TextBox txtEmailTo;

		private TextBox txtEmailFrom;

		private CheckBox chkEmail;

		private Button btnOfflineClear;

		private Button btnWarningClear;

		private TextBox txtWarn;

		private Label label9;

		private Label label15;

		private TextBox txtEmailName;

		private Label label16;

		private TextBox txtEmailPass;

		private CheckBox chkEmailAuth;

		/// <summary>
		/// Parent form that supplies every value on Load and receives the edited values on Save;
		/// set only by the constructor.
		/// </summary>
		private frmMain myMom;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Trackbar ranges fix what Load may assign: trkFaceTime 10–100 (1.0–10.0 s), trkFadeTime
		/// 10–50 (1.0–5.0 s), trkStartOpacity 0–100 percent. The email group box starts hidden, yet
		/// its fields are still loaded and saved.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(frmProgramConfig));
			this.gbxServer = new System.Windows.Forms.GroupBox();
			this.txtWarn = new System.Windows.Forms.TextBox();
			this.txtAlert = new System.Windows.Forms.TextBox();
			this.txtTimeout = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.txtDelay = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lblFadeTime = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblFaceTime = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.trkFaceTime = new System.Windows.Forms.TrackBar();
			this.lblStartingOpacity = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.trkFadeTime = new System.Windows.Forms.TrackBar();
			this.trkStartOpacity = new System.Windows.Forms.TrackBar();
			this.chkUseDialog = new System.Windows.Forms.CheckBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.gbxSounds = new System.Windows.Forms.GroupBox();
			this.btnOfflineClear = new System.Windows.Forms.Button();
			this.btnWarningClear = new System.Windows.Forms.Button();
			this.chkUseSounds = new System.Windows.Forms.CheckBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.btnOfflinePlay = new System.Windows.Forms.Button();
			this.btnOfflineChoose = new System.Windows.Forms.Button();
			this.btnWarningPlay = new System.Windows.Forms.Button();
			this.btnWarningChoose = new System.Windows.Forms.Button();
			this.ofdSound = new System.Windows.Forms.OpenFileDialog();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.chkEmailAuth = new System.Windows.Forms.CheckBox();
			this.label16 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.chkEmail = new System.Windows.Forms.CheckBox();
			this.txtEmailPass = new System.Windows.Forms.TextBox();
			this.txtEmailName = new System.Windows.Forms.TextBox();
			this.txtEmailPort = new System.Windows.Forms.TextBox();
			this.txtEmailServer = new System.Windows.Forms.TextBox();
			this.txtEmailSubject = new System.Windows.Forms.TextBox();
			this.txtEmailTo = new System.Windows.Forms.TextBox();
			this.txtEmailFrom = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.gbxServer.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trkFaceTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trkFadeTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trkStartOpacity)).BeginInit();
			this.gbxSounds.SuspendLayout();
			this.groupBox3.SuspendLayout();
			base.SuspendLayout();
			this.gbxServer.Controls.Add(this.txtWarn);
			this.gbxServer.Controls.Add(this.txtAlert);
			this.gbxServer.Controls.Add(this.txtTimeout);
			this.gbxServer.Controls.Add(this.label9);
			this.gbxServer.Controls.Add(this.txtDelay);
			this.gbxServer.Controls.Add(this.label4);
			this.gbxServer.Controls.Add(this.label2);
			this.gbxServer.Controls.Add(this.label1);
			this.gbxServer.Location = new System.Drawing.Point(12, 12);
			this.gbxServer.Name = "gbxServer";
			this.gbxServer.Size = new System.Drawing.Size(230, 122);
			this.gbxServer.TabIndex = 0;
			this.gbxServer.TabStop = false;
			this.gbxServer.Text = "Server Stuff";
			this.txtWarn.Location = new System.Drawing.Point(124, 65);
			this.txtWarn.Name = "txtWarn";
			this.txtWarn.Size = new System.Drawing.Size(100, 20);
			this.txtWarn.TabIndex = 1;
			this.txtAlert.Location = new System.Drawing.Point(124, 92);
			this.txtAlert.Name = "txtAlert";
			this.txtAlert.Size = new System.Drawing.Size(100, 20);
			this.txtAlert.TabIndex = 1;
			this.txtTimeout.Location = new System.Drawing.Point(124, 39);
			this.txtTimeout.Name = "txtTimeout";
			this.txtTimeout.Size = new System.Drawing.Size(100, 20);
			this.txtTimeout.TabIndex = 1;
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(45, 68);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(73, 13);
			this.label9.TabIndex = 0;
			this.label9.Text = "Warn (max 5):";
			this.txtDelay.Location = new System.Drawing.Point(124, 13);
			this.txtDelay.Name = "txtDelay";
			this.txtDelay.Size = new System.Drawing.Size(100, 20);
			this.txtDelay.TabIndex = 1;
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(16, 95);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(102, 13);
			this.label4.TabIndex = 0;
			this.label4.Text = "Alert (max 30 min 5):";
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(27, 42);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(91, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Timeout (max 60):";
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(40, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Delay (min 30):";
			this.groupBox1.Controls.Add(this.lblFadeTime);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.lblFaceTime);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.trkFaceTime);
			this.groupBox1.Controls.Add(this.lblStartingOpacity);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.trkFadeTime);
			this.groupBox1.Controls.Add(this.trkStartOpacity);
			this.groupBox1.Controls.Add(this.chkUseDialog);
			this.groupBox1.Location = new System.Drawing.Point(12, 143);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(230, 236);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Notification Dialog";
			this.lblFadeTime.AutoSize = true;
			this.lblFadeTime.Location = new System.Drawing.Point(77, 121);
			this.lblFadeTime.Name = "lblFadeTime";
			this.lblFadeTime.Size = new System.Drawing.Size(73, 13);
			this.lblFadeTime.TabIndex = 3;
			this.lblFadeTime.Text = "2.00 Seconds";
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(11, 121);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(60, 13);
			this.label3.TabIndex = 2;
			this.label3.Text = "Fade Time:";
			this.lblFaceTime.AutoSize = true;
			this.lblFaceTime.Location = new System.Drawing.Point(87, 57);
			this.lblFaceTime.Name = "lblFaceTime";
			this.lblFaceTime.Size = new System.Drawing.Size(73, 13);
			this.lblFaceTime.TabIndex = 3;
			this.lblFaceTime.Text = "2.00 Seconds";
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(11, 57);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(70, 13);
			this.label6.TabIndex = 2;
			this.label6.Text = "Display Time:";
			this.trkFaceTime.Location = new System.Drawing.Point(6, 76);
			this.trkFaceTime.Maximum = 100;
			this.trkFaceTime.Minimum = 10;
			this.trkFaceTime.Name = "trkFaceTime";
			this.trkFaceTime.Size = new System.Drawing.Size(202, 45);
			this.trkFaceTime.TabIndex = 10;
			this.trkFaceTime.TickFrequency = 10;
			this.trkFaceTime.Value = 20;
			this.trkFaceTime.Scroll += new System.EventHandler(this.trkFaceTime_Scroll);
			this.lblStartingOpacity.AutoSize = true;
			this.lblStartingOpacity.Location = new System.Drawing.Point(102, 172);
			this.lblStartingOpacity.Name = "lblStartingOpacity";
			this.lblStartingOpacity.Size = new System.Drawing.Size(33, 13);
			this.lblStartingOpacity.TabIndex = 3;
			this.lblStartingOpacity.Text = "100%";
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(11, 172);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(85, 13);
			this.label5.TabIndex = 2;
			this.label5.Text = "Starting Opacity:";
			this.trkFadeTime.Location = new System.Drawing.Point(6, 137);
			this.trkFadeTime.Maximum = 50;
			this.trkFadeTime.Minimum = 10;
			this.trkFadeTime.Name = "trkFadeTime";
			this.trkFadeTime.Size = new System.Drawing.Size(202, 45);
			this.trkFadeTime.TabIndex = 10;
			this.trkFadeTime.TickFrequency = 100;
			this.trkFadeTime.Value = 20;
			this.trkFadeTime.Scroll += new System.EventHandler(this.trkFadeTime_Scroll);
			this.trkStartOpacity.Location = new System.Drawing.Point(6, 188);
			this.trkStartOpacity.Maximum = 100;
			this.trkStartOpacity.Name = "trkStartOpacity";
			this.trkStartOpacity.Size = new System.Drawing.Size(202, 45);
			this.trkStartOpacity.TabIndex = 10;
			this.trkStartOpacity.TickFrequency = 5;
			this.trkStartOpacity.Value = 100;
			this.trkStartOpacity.Scroll += new System.EventHandler(this.trkStartOpacity_Scroll);
			this.chkUseDialog.Checked = true;
			this.chkUseDialog.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUseDialog.Location = new System.Drawing.Point(6, 19);
			this.chkUseDialog.Name = "chkUseDialog";
			this.chkUseDialog.Size = new System.Drawing.Size(202, 35);
			this.chkUseDialog.TabIndex = 0;
			this.chkUseDialog.Text = "Use the AlertSys dialog when servers are down";
			this.chkUseDialog.UseVisualStyleBackColor = true;
			this.btnCancel.Location = new System.Drawing.Point(7, 542);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(101, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.btnSave.Location = new System.Drawing.Point(141, 542);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(101, 23);
			this.btnSave.TabIndex = 3;
			this.btnSave.Text = "Save Settings";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.gbxSounds.Controls.Add(this.btnOfflineClear);
			this.gbxSounds.Controls.Add(this.btnWarningClear);
			this.gbxSounds.Controls.Add(this.chkUseSounds);
			this.gbxSounds.Controls.Add(this.label8);
			this.gbxSounds.Controls.Add(this.label7);
			this.gbxSounds.Controls.Add(this.btnOfflinePlay);
			this.gbxSounds.Controls.Add(this.btnOfflineChoose);
			this.gbxSounds.Controls.Add(this.btnWarningPlay);
			this.gbxSounds.Controls.Add(this.btnWarningChoose);
			this.gbxSounds.Location = new System.Drawing.Point(12, 385);
			this.gbxSounds.Name = "gbxSounds";
			this.gbxSounds.Size = new System.Drawing.Size(230, 151);
			this.gbxSounds.TabIndex = 4;
			this.gbxSounds.TabStop = false;
			this.gbxSounds.Text = "Sounds";
			this.btnOfflineClear.Location = new System.Drawing.Point(124, 116);
			this.btnOfflineClear.Name = "btnOfflineClear";
			this.btnOfflineClear.Size = new System.Drawing.Size(44, 23);
			this.btnOfflineClear.TabIndex = 4;
			this.btnOfflineClear.Text = "Clear";
			this.btnOfflineClear.UseVisualStyleBackColor = true;
			this.btnOfflineClear.Click += new System.EventHandler(this.btnOfflineClear_Click);
			this.btnWarningClear.Location = new System.Drawing.Point(124, 74);
			this.btnWarningClear.Name = "btnWarningClear";
			this.btnWarningClear.Size = new System.Drawing.Size(44, 23);
			this.btnWarningClear.TabIndex = 4;
			this.btnWarningClear.Text = "Clear";
			this.btnWarningClear.UseVisualStyleBackColor = true;
			this.btnWarningClear.Click += new System.EventHandler(this.btnWarningClear_Click);
			this.chkUseSounds.Checked = true;
			this.chkUseSounds.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkUseSounds.Location = new System.Drawing.Point(9, 19);
			this.chkUseSounds.Name = "chkUseSounds";
			this.chkUseSounds.Size = new System.Drawing.Size(194, 33);
			this.chkUseSounds.TabIndex = 3;
			this.chkUseSounds.Text = "Use Sounds to alert when systems are down or not responding";
			this.chkUseSounds.UseVisualStyleBackColor = true;
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(16, 121);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(40, 13);
			this.label8.TabIndex = 2;
			this.label8.Text = "Offline:";
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(6, 79);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(50, 13);
			this.label7.TabIndex = 2;
			this.label7.Text = "Warning:";
			this.btnOfflinePlay.Location = new System.Drawing.Point(174, 116);
			this.btnOfflinePlay.Name = "btnOfflinePlay";
			this.btnOfflinePlay.Size = new System.Drawing.Size(50, 23);
			this.btnOfflinePlay.TabIndex = 1;
			this.btnOfflinePlay.Text = "Play";
			this.btnOfflinePlay.UseVisualStyleBackColor = true;
			this.btnOfflinePlay.Click += new System.EventHandler(this.btnOfflinePlay_Click);
			this.btnOfflineChoose.Location = new System.Drawing.Point(62, 116);
			this.btnOfflineChoose.Name = "btnOfflineChoose";
			this.btnOfflineChoose.Size = new System.Drawing.Size(56, 23);
			this.btnOfflineChoose.TabIndex = 1;
			this.btnOfflineChoose.Text = "Choose";
			this.btnOfflineChoose.UseVisualStyleBackColor = true;
			this.btnOfflineChoose.Click += new System.EventHandler(this.btnOfflineChoose_Click);
			this.btnWarningPlay.Location = new System.Drawing.Point(174, 74);
			this.btnWarningPlay.Name = "btnWarningPlay";
			this.btnWarningPlay.Size = new System.Drawing.Size(50, 23);
			this.btnWarningPlay.TabIndex = 0;
			this.btnWarningPlay.Text = "Play";
			this.btnWarningPlay.UseVisualStyleBackColor = true;
			this.btnWarningPlay.Click += new System.EventHandler(this.btnWarningPlay_Click);
			this.btnWarningChoose.Location = new System.Drawing.Point(62, 74);
			this.btnWarningChoose.Name = "btnWarningChoose";
			this.btnWarningChoose.Size = new System.Drawing.Size(56, 23);
			this.btnWarningChoose.TabIndex = 0;
			this.btnWarningChoose.Text = "Choose";
			this.btnWarningChoose.UseVisualStyleBackColor = true;
			this.btnWarningChoose.Click += new System.EventHandler(this.btnWarningChoose_Click);
			this.ofdSound.Filter = "Wav Files|*.wav";
			this.groupBox3.Controls.Add(this.chkEmailAuth);
			this.groupBox3.Controls.Add(this.label16);
			this.groupBox3.Controls.Add(this.label15);
			this.groupBox3.Controls.Add(this.chkEmail);
			this.groupBox3.Controls.Add(this.txtEmailPass);
			this.groupBox3.Controls.Add(this.txtEmailName);
			this.groupBox3.Controls.Add(this.txtEmailPort);
			this.groupBox3.Controls.Add(this.txtEmailServer);
			this.groupBox3.Controls.Add(this.txtEmailSubject);
			this.groupBox3.Controls.Add(this.txtEmailTo);
			this.groupBox3.Controls.Add(this.txtEmailFrom);
			this.groupBox3.Controls.Add(this.label14);
			this.groupBox3.Controls.Add(this.label13);
			this.groupBox3.Controls.Add(this.label12);
			this.groupBox3.Controls.Add(this.label11);
			this.groupBox3.Controls.Add(this.label10);
			this.groupBox3.Location = new System.Drawing.Point(248, 12);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(324, 210);
			this.groupBox3.TabIndex = 5;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Email Notification";
			this.groupBox3.Visible = false;
			this.chkEmailAuth.AutoSize = true;
			this.chkEmailAuth.Location = new System.Drawing.Point(31, 182);
			this.chkEmailAuth.Name = "chkEmailAuth";
			this.chkEmailAuth.Size = new System.Drawing.Size(122, 17);
			this.chkEmailAuth.TabIndex = 4;
			this.chkEmailAuth.Text = "Needs Uname/Pass";
			this.chkEmailAuth.UseVisualStyleBackColor = true;
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(180, 185);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(56, 13);
			this.label16.TabIndex = 3;
			this.label16.Text = "Password:";
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(178, 159);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(58, 13);
			this.label15.TabIndex = 3;
			this.label15.Text = "Username:";
			this.chkEmail.AutoSize = true;
			this.chkEmail.Location = new System.Drawing.Point(19, 19);
			this.chkEmail.Name = "chkEmail";
			this.chkEmail.Size = new System.Drawing.Size(196, 17);
			this.chkEmail.TabIndex = 2;
			this.chkEmail.Text = "Send emails when servers are down";
			this.chkEmail.UseVisualStyleBackColor = true;
			this.txtEmailPass.Location = new System.Drawing.Point(242, 182);
			this.txtEmailPass.Name = "txtEmailPass";
			this.txtEmailPass.PasswordChar = '*';
			this.txtEmailPass.Size = new System.Drawing.Size(73, 20);
			this.txtEmailPass.TabIndex = 1;
			this.txtEmailName.Location = new System.Drawing.Point(242, 156);
			this.txtEmailName.Name = "txtEmailName";
			this.txtEmailName.Size = new System.Drawing.Size(73, 20);
			this.txtEmailName.TabIndex = 1;
			this.txtEmailPort.Location = new System.Drawing.Point(96, 156);
			this.txtEmailPort.Name = "txtEmailPort";
			this.txtEmailPort.Size = new System.Drawing.Size(73, 20);
			this.txtEmailPort.TabIndex = 1;
			this.txtEmailServer.Location = new System.Drawing.Point(96, 128);
			this.txtEmailServer.Name = "txtEmailServer";
			this.txtEmailServer.Size = new System.Drawing.Size(219, 20);
			this.txtEmailServer.TabIndex = 1;
			this.txtEmailSubject.Location = new System.Drawing.Point(96, 102);
			this.txtEmailSubject.Name = "txtEmailSubject";
			this.txtEmailSubject.Size = new System.Drawing.Size(219, 20);
			this.txtEmailSubject.TabIndex = 1;
			this.txtEmailTo.Location = new System.Drawing.Point(96, 76);
			this.txtEmailTo.Name = "txtEmailTo";
			this.txtEmailTo.Size = new System.Drawing.Size(219, 20);
			this.txtEmailTo.TabIndex = 1;
			this.txtEmailFrom.Location = new System.Drawing.Point(96, 50);
			this.txtEmailFrom.Name = "txtEmailFrom";
			this.txtEmailFrom.Size = new System.Drawing.Size(219, 20);
			this.txtEmailFrom.TabIndex = 1;
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(28, 159);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(62, 13);
			this.label14.TabIndex = 0;
			this.label14.Text = "SMTP Port:";
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(16, 131);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(74, 13);
			this.label13.TabIndex = 0;
			this.label13.Text = "SMTP Server:";
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(5, 109);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(85, 13);
			this.label12.TabIndex = 0;
			this.label12.Text = "Desired Subject:";
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(26, 83);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(64, 13);
			this.label11.TabIndex = 0;
			this.label11.Text = "To Address:";
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(16, 57);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(74, 13);
			this.label10.TabIndex = 0;
			this.label10.Text = "From Address:";
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(248, 568);
			base.Controls.Add(this.groupBox3);
			base.Controls.Add(this.gbxSounds);
			base.Controls.Add(this.btnSave);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.groupBox1);
			base.Controls.Add(this.gbxServer);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			base.Icon = (System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
			base.Name = "frmProgramConfig";
			this.Text = "SysAlive 3 Configuration";
			base.Load += new System.EventHandler(this.frmProgramConfig_Load);
			this.gbxServer.ResumeLayout(false);
			this.gbxServer.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trkFaceTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trkFadeTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trkStartOpacity)).EndInit();
			this.gbxSounds.ResumeLayout(false);
			this.gbxSounds.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			base.ResumeLayout(false);
		}

		public frmProgramConfig(frmMain parent)
		{
			InitializeComponent();
			// Load dereferences this field, so the parent must be supplied before the form is
			// shown.
			this.myMom = parent;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			base.Close();
		}

		private void frmProgramConfig_Load(object sender, EventArgs e)
		{
            int alert = this.myMom.serveralert;
            int delay = this.myMom.serverdelay;
            int timeout = this.myMom.servertimeout;
			this.txtEmailFrom.Text = this.myMom.emailfrom;
			this.txtEmailTo.Text = this.myMom.emailto;
			this.txtEmailSubject.Text = this.myMom.emailsubject;
			this.txtEmailServer.Text = this.myMom.emailserver;
			int port = this.myMom.emailport;
			this.txtEmailPort.Text = port.ToString();
            this.txtAlert.Text = alert.ToString();
            this.txtDelay.Text = delay.ToString();
            this.txtTimeout.Text = timeout.ToString();
			// TrackBar.Value throws when given a number outside Minimum–Maximum, so a parent value
			// such as a 6.0 s fade (60) would fail here; 0.85 opacity becomes 85.
			this.trkStartOpacity.Value = System.Convert.ToInt32(this.myMom.dialogstartopacity * 100.0);
			this.trkFadeTime.Value = System.Convert.ToInt32(this.myMom.dialogsecondstofade * 10.0);
			this.lblStartingOpacity.Text = this.trkStartOpacity.Value.ToString() + "%";
			// Same formatting as the Scroll handlers, so a value of 25 reads "2.5 Seconds" both at
			// start and after dragging.
			this.lblFadeTime.Text = (this.trkFadeTime.Value / 10.0).ToString() + " Seconds";
			this.trkFaceTime.Value = System.Convert.ToInt32(this.myMom.dialogfacetime * 10.0);
			this.lblFaceTime.Text = (this.trkFaceTime.Value / 10.0).ToString() + " Seconds";
			// The parent stores a disable flag, so the checkbox shows its inverse.
			this.chkUseDialog.Checked = ! this.myMom.dialogdisable;
			this.chkUseSounds.Checked = this.myMom.usesounds;
			this.chkEmail.Checked = this.myMom.sendemails;
            this.soundwarningpath = this.myMom.soundwarning;
            this.soundofflinepath = this.myMom.soundoffline;
			this.chkEmailAuth.Checked = this.myMom.emailauth;
			this.txtEmailName.Text = this.myMom.emailusername;
			this.txtEmailPass.Text = this.myMom.emailpassword;
			this.txtWarn.Text = this.myMom.serverwarn.ToString();
		}

		/// <summary>
		/// Writes straight into the parent field by field. Each numeric box is parsed and clamped;
		/// if parsing throws, the value saved before the attempt is put back and a message is
		/// shown. Saving continues with the next field either way.
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e)
		{
            int previous = this.myMom.serveralert;
			try
			{
                this.myMom.serveralert = System.Convert.ToInt32(this.txtAlert.Text);
                // Clamp to 5–30: "42" saves 30 and "2" saves 5.
                if (this.myMom.serveralert > 30)
				{
                    this.myMom.serveralert = 30;
				}
                if (this.myMom.serveralert < 5)
				{
                    this.myMom.serveralert = 5;
				}
			}
			catch
			{
                this.myMom.serveralert = previous;
				MessageBox.Show("Unable to verify Server Alert as a valid integer, retaining original value.");
			}
            previous = this.myMom.serverwarn;
			try
			{
                this.myMom.serverwarn = System.Convert.ToInt32(this.txtWarn.Text);
                // Clamp to 1–5.
                if (this.myMom.serverwarn > 5)
				{
                    this.myMom.serverwarn = 5;
				}
                if (this.myMom.serverwarn < 1)
				{
                    this.myMom.serverwarn = 1;
				}
			}
			catch
			{
                this.myMom.serverwarn = previous;
				MessageBox.Show("Unable to verify Server Warna s a valid integer, retaining original value.");
			}
            previous = this.myMom.serverdelay;
			try
			{
                this.myMom.serverdelay = System.Convert.ToInt32(this.txtDelay.Text);
                // Only a lower bound of 30 applies; larger values pass unchanged.
                if (this.myMom.serverdelay < 30)
				{
                    this.myMom.serverdelay = 30;
				}
			}
			catch
			{
                this.myMom.serverdelay = previous;
				MessageBox.Show("Unable to verify Server Delay as a valid integer, retaining original value.");
			}
            previous = this.myMom.servertimeout;
			try
			{
                this.myMom.servertimeout = System.Convert.ToInt32(this.txtTimeout.Text);
                // Clamp to 10–60, although the label mentions only the upper limit.
                if (this.myMom.servertimeout > 60)
				{
                    this.myMom.servertimeout = 60;
				}
                if (this.myMom.servertimeout < 10)
				{
                    this.myMom.servertimeout = 10;
				}
			}
			catch
			{
                this.myMom.servertimeout = previous;
				MessageBox.Show("Unable to verify Server Timeout as a valid integer, retaining original value.");
			}
			// Converts the trackbar integers back: fade 25 gives 2.5 s and opacity 85 gives 0.85.
			this.myMom.dialogsecondstofade = this.trkFadeTime.Value / 10.0;
			this.myMom.dialogstartopacity = this.trkStartOpacity.Value / 100.0;
			this.myMom.dialogfacetime = this.trkFaceTime.Value / 10.0;
			this.myMom.dialogdisable = ! this.chkUseDialog.Checked;
			// Called once the four dialog values are assigned and before the sound and email
			// values are.
			this.myMom.ForceUpdate();
            this.myMom.soundoffline = this.soundofflinepath;
            this.myMom.soundwarning = this.soundwarningpath;
			this.myMom.usesounds = this.chkUseSounds.Checked;
			this.myMom.sendemails = this.chkEmail.Checked;
			this.myMom.emailsubject = this.txtEmailSubject.Text;
			this.myMom.emailfrom = this.txtEmailFrom.Text;
			this.myMom.emailto = this.txtEmailTo.Text;
			this.myMom.emailserver = this.txtEmailServer.Text;
			// Set to 25 first, so a failed parse below leaves port 25, as the message states.
			this.myMom.emailport = 25;
			this.myMom.emailpassword = this.txtEmailPass.Text;
			this.myMom.emailusername = this.txtEmailName.Text;
			this.myMom.emailauth = this.chkEmailAuth.Checked;
			try
			{
				this.myMom.emailport = System.Convert.ToInt32(this.txtEmailPort.Text);
			}
			catch
			{
				MessageBox.Show("Unable to verify the email port as a valid integer, defaulting to 25...");
			}
			base.Close();
		}

		/// <summary>
		/// Keeps the label in step while the thumb is dragged; Load sets the same text at start.
		/// </summary>
		private void trkStartOpacity_Scroll(object sender, EventArgs e)
		{
			this.lblStartingOpacity.Text = this.trkStartOpacity.Value.ToString() + "%";
		}

		/// <summary>
		/// Shows tenths as seconds: 35 becomes "3.5 Seconds".
		/// </summary>
		private void trkFadeTime_Scroll(object sender, EventArgs e)
		{
			this.lblFadeTime.Text = (this.trkFadeTime.Value / 10.0).ToString() + " Seconds";
		}

		/// <summary>
		/// Same tenths-to-seconds display as the fade time, over a range of 1.0–10.0 s.
		/// </summary>
		private void trkFaceTime_Scroll(object sender, EventArgs e)
		{
			this.lblFaceTime.Text = (this.trkFaceTime.Value / 10.0).ToString() + " Seconds";
		}

		/// <summary>
		/// Cancelling the picker clears the path instead of keeping the previous choice. Reset
		/// clears the dialog's settings, so RestoreDirectory and the filter are set again on every
		/// call.
		/// </summary>
		private void btnWarningChoose_Click(object sender, EventArgs e)
		{
			this.ofdSound.RestoreDirectory = true;
			this.ofdSound.Filter = "Wav Files|*.wav";
			DialogResult dialogResult = this.ofdSound.ShowDialog();
			if (dialogResult == DialogResult.Cancel)
			{
                this.soundwarningpath = "";
			}
			else
			{
                this.soundwarningpath = this.ofdSound.FileName;
			}
			this.ofdSound.Reset();
		}

		/// <summary>
		/// Follows the same steps as the warning picker, but for the offline path; cancelling also
		/// clears that path.
		/// </summary>
		private void btnOfflineChoose_Click(object sender, EventArgs e)
		{
			this.ofdSound.RestoreDirectory = true;
			this.ofdSound.Filter = "Wav Files|*.wav";
			DialogResult dialogResult = this.ofdSound.ShowDialog();
			if (dialogResult == DialogResult.Cancel)
			{
                this.soundofflinepath = "";
			}
			else
			{
                this.soundofflinepath = this.ofdSound.FileName;
			}
			this.ofdSound.Reset();
		}

		/// <summary>
		/// Plays the warning path as it now stands on this form, including changes not yet saved.
		/// Any exception from building or playing the sound is caught: an empty path gets a prompt
		/// to choose a file, and any other failure shows the exception text.
		/// </summary>
		private void btnWarningPlay_Click(object sender, EventArgs e)
		{
			try
			{
                System.Media.SoundPlayer soundPlayer = new System.Media.SoundPlayer(this.soundwarningpath);
				soundPlayer.Play();
			}
			catch (System.Exception ex)
			{
                if (this.soundwarningpath == "")
				{
                    MessageBox.Show("The warning sound is currently blank; hit Choose to select one.", "No sound specified.", MessageBoxButtons.OK);
				}
				else
				{
                    MessageBox.Show(ex.Message, "Sound Play Error", MessageBoxButtons.OK);
				}
			}
		}

		/// <summary>
		/// Same flow as the warning Play button, using the offline path.
		/// </summary>
		private void btnOfflinePlay_Click(object sender, EventArgs e)
		{
			try
			{
				System.Media.SoundPlayer soundPlayer = new System.Media.SoundPlayer(this.soundofflinepath);
				soundPlayer.Play();
			}
			catch (System.Exception ex)
			{
                if (this.soundofflinepath == "")
				{
                    MessageBox.Show("The warning sound is currently blank; hit Choose to select one.", "No sound specified.", MessageBoxButtons.OK);
				}
				else
				{
                    MessageBox.Show(ex.Message, "Sound Play Error", MessageBoxButtons.OK);
				}
			}
		}

		/// <summary>
		/// Only empties the field; the parent keeps its old path until Save copies this field
		/// across.
		/// </summary>
		private void btnWarningClear_Click(object sender, EventArgs e)
		{
            this.soundwarningpath = "";
		}

		/// <summary>
		/// As with the warning Clear button, the parent's offline path is replaced only when Save
		/// runs.
		/// </summary>
		private void btnOfflineClear_Click(object sender, EventArgs e)
		{
            this.soundofflinepath = "";
		}
	}
}
