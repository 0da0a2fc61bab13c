/*
 * Borderless, topmost popup at the lower right of the primary screen, listing servers whose state
 * has changed. Callers add or remove items, and each add, as well as each server newly seen online
 * on a timer tick, refreshes lastupdate. UpdateFormSize, run on load, on every add and on every
 * tick, fits the form to the list's items, keeps it at full opacity for facetime seconds after the
 * last update, then fades it over secondstofade seconds and hides it. ConfigUpdate replaces these
 * three settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace SysAlive_3
{
    public partial class frmOfflineWarnPopup : System.Windows.Forms.Form
    {
        /// <summary>
        /// Form height with an empty list, added back on every resize.
        /// </summary>
        private int startheight;
        private DateTime lastupdate;
        /// <summary>
        /// Starts at tick zero, so the first update is always newer and triggers a redraw.
        /// </summary>
        private DateTime lastredraw = new DateTime(0);

        private double startopacity = 1;
        private double secondstofade = 2;
        /// <summary>
        /// Seconds the popup stays at starting opacity after the last update.
        /// </summary>
        private double facetime = 10;

        public frmOfflineWarnPopup()
        {
            InitializeComponent();
            this.startheight = this.Height;
        }

        public void ClearServers()
        {
            this.lbxOffline.Items.Clear();
        }
            
        public void AddServer(object s)
        {
            // A server already listed is not added twice, yet lastupdate is still refreshed, so
            // adding it again restarts the visible period.
            if (this.lbxOffline.Items.IndexOf(s) == -1)
                this.lbxOffline.Items.Add(s);

            this.lastupdate = DateTime.Now;
            this.UpdateFormSize();
        }

        /// <summary>
        /// The form is not resized here; the next timer tick does that.
        /// </summary>
        public void KillServer(object s)
        {
            this.lbxOffline.Items.Remove(s);
        }
        
        public double StartingOpacity
        {
            get { return this.startopacity; }
            set { this.startopacity = value; }
        }

        public double SecondsToFade
        {
            get { return this.secondstofade; }
            set { this.secondstofade = value; }
        }

        public void ConfigUpdate(double dialogstartopacity, double dialogsecondstofade, double dialogfacetime)
        {
            this.startopacity = dialogstartopacity;
            this.secondstofade = dialogsecondstofade;
            this.facetime = dialogfacetime;

            // Only an exact zero hides the form; any other value shows it.
            if (this.startopacity == 0)
                this.Hide();
            else
                this.Show();
        }

        private void lbxOffline_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            if (e.Index != -1)
            {
                e.DrawBackground();
                e.DrawFocusRectangle();

                // A server row draws its icon at the left edge and its text just after it, centred
                // vertically: a 32 pixel row with a 13 pixel font gives an offset of (32-13)/2 =
                // 9.
                if (this.lbxOffline.Items[e.Index] is Server)
                {
                    Server s = (Server)this.lbxOffline.Items[e.Index];

                    int iconwidth = 0;
                    
                    if (s.Icon != null)
                    {
                        iconwidth = s.Icon.Width;
                        e.Graphics.DrawIcon(s.Icon, e.Bounds.Left, e.Bounds.Top);
                    }

                    int textoffset = (e.Bounds.Height - this.lbxOffline.Font.Height)/2;
                    using (SolidBrush brush = new SolidBrush(this.lbxOffline.ForeColor))
                        e.Graphics.DrawString(s.ToString(), this.lbxOffline.Font, brush, e.Bounds.Left + iconwidth, e.Bounds.Top + textoffset);
                }
                else
                    using (SolidBrush brush = new SolidBrush(this.lbxOffline.BackColor))
                        e.Graphics.DrawString(this.lbxOffline.Items[e.Index].ToString(), this.lbxOffline.Font, brush, e.Bounds);
            }
        }

        /// <summary>
        /// Row height is the larger of font height and icon height, so a 13 pixel font with a 16
        /// pixel icon gives 16; every item is cast to Server here.
        /// </summary>
        private void lbxOffline_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
        {
            int stringheight = (int)this.lbxOffline.Font.GetHeight();
            int iconheight = 0;
            if (((Server)this.lbxOffline.Items[e.Index]).Icon != null)
                iconheight = ((Server)this.lbxOffline.Items[e.Index]).Icon.Height;

            if (stringheight > iconheight)
                e.ItemHeight = stringheight;
            else
                e.ItemHeight = iconheight;
        }

        /// <summary>
        /// A listed server found online with its flag clear refreshes lastupdate once; SetOffline
        /// clears the flag again, so each return to online counts once.
        /// </summary>
        private void tmrUpdate_Tick(object sender, EventArgs e)
        {
            foreach (object o in this.lbxOffline.Items)
            {
                Server s = (Server)o;

                if (s.Status != State.offline &&
                    s.Status != State.warn &&
                    s.Status != State.checking)
                {
                    if(s.Status == State.online)
                    {
                        if (!s.PoppedAlertSysOnline)
                        {
                            this.lastupdate = DateTime.Now;
                            s.PoppedAlertSysOnline = true;
                        }
                    }
                }
            }

            this.UpdateFormSize();
        }

        /// <summary>
        /// Only restarts the visible period; showing and redrawing happen on the next
        /// UpdateFormSize.
        /// </summary>
        public void ForceUpdate()
        {
            this.lastupdate = DateTime.Now;
        }

        [DllImport("User32", EntryPoint = "SetForegroundWindow")]
        private static extern int SetForegroundWindow(int hwnd);
        
        private void UpdateFormSize()
        {
            int height = 0;
            int i;
            // After the loop i equals the item count, so zero means the list is empty.
            for (i = 0; i < this.lbxOffline.Items.Count; i++)
            {
                height += this.lbxOffline.GetItemHeight(i);
            }


            if (i == 0)
            {
                this.Opacity = 0;
                this.Hide();
            }
            else if ((DateTime.Now - this.lastupdate) < new TimeSpan(0, 0, 0, 0, Convert.ToInt32(this.facetime * 1000)))
            {
                this.Opacity = this.startopacity;
            }
            else
            {
                // 1000 / Interval is integer division; with start opacity 1, 2 seconds to fade and
                // a 100 ms interval, each tick removes 1 / (2 * 10) = 0.05, reaching zero after 20
                // ticks.
                this.Opacity = (this.Opacity - (this.startopacity / (this.secondstofade * (1000 / this.tmrUpdate.Interval))));
                if(this.Opacity <= 0)
                {
                    this.Opacity = 0;
                    this.Hide();
                }
            }


            this.Height = height + this.startheight + 4;

            // A newer update while opacity is above zero shows and repaints the form; this is what
            // brings a faded, hidden popup back, since the branch above has already restored the
            // starting opacity.
            if (this.lastupdate > this.lastredraw && this.Opacity != 0)
            {
                this.lastredraw = DateTime.Now;
                this.lbxOffline.Invalidate();

                this.Show();
                this.Invalidate();
            }

            // Moved on every call so the bottom right corner stays anchored while the height
            // changes.
            Rectangle r = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            this.Location = new Point(r.Right - this.Width, r.Bottom - this.Height);
        }

        private void frmOfflineWarnPopup_Load(object sender, EventArgs e)
        {
            this.UpdateFormSize();
        }

        /// <summary>
        /// Any selection is cleared at once, so rows never remain selected.
        /// </summary>
        private void lbxOffline_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.lbxOffline.SelectedIndex != -1)
            {
                this.lbxOffline.SelectedIndex = -1;
            }
        }
    }
}
