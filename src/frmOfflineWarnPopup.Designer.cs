namespace SysAlive_3
{
    partial class frmOfflineWarnPopup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbxOffline = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tmrUpdate = new System.Windows.Forms.Timer(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbxOffline
            // 
            this.lbxOffline.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbxOffline.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(24)))), ((int)(((byte)(24)))));
            this.lbxOffline.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbxOffline.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lbxOffline.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            this.lbxOffline.FormattingEnabled = true;
            this.lbxOffline.Location = new System.Drawing.Point(12, 64);
            this.lbxOffline.Name = "lbxOffline";
            this.lbxOffline.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.lbxOffline.Size = new System.Drawing.Size(235, 0);
            this.lbxOffline.TabIndex = 0;
            this.lbxOffline.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbxOffline_DrawItem);
            this.lbxOffline.SelectedIndexChanged += new System.EventHandler(this.lbxOffline_SelectedIndexChanged);
            this.lbxOffline.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.lbxOffline_MeasureItem);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.Yellow;
            this.label1.Location = new System.Drawing.Point(38, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(182, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "The following systems have updated:";
            // 
            // tmrUpdate
            // 
            this.tmrUpdate.Enabled = true;
            this.tmrUpdate.Tick += new System.EventHandler(this.tmrUpdate_Tick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Impact", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(4, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(250, 23);
            this.label2.TabIndex = 2;
            this.label2.Text = "SysAlive 3 AlertSys Notification";
            // 
            // frmOfflineWarnPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(24)))), ((int)(((byte)(24)))));
            this.ClientSize = new System.Drawing.Size(259, 67);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbxOffline);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmOfflineWarnPopup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SysAlive3 AlertSys";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmOfflineWarnPopup_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox lbxOffline;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Timer tmrUpdate;
        private System.Windows.Forms.Label label2;
    }
}
