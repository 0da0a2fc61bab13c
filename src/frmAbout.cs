/*
 * Shows a fixed-size About dialog holding one label with the program's name. The constructor
 * builds its whole layout by calling InitializeComponent.
 */
using System;
using System.Windows.Forms;

namespace SysAlive_3
{
    /// <summary>
    /// About window, opened from Help > About.
    /// </summary>
    public class frmAbout : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblProgram;

        public frmAbout()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lblProgram = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblProgram
            // 
            this.lblProgram.AutoSize = true;
            this.lblProgram.Location = new System.Drawing.Point(12, 20);
            this.lblProgram.Name = "lblProgram";
            this.lblProgram.Size = new System.Drawing.Size(88, 13);
            this.lblProgram.TabIndex = 0;
            this.lblProgram.Text = "SysAlive 3 - V1";
            // 
            // frmAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(234, 54);
            this.Controls.Add(this.lblProgram);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAbout";
            this.Text = "About SysAlive 3";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
