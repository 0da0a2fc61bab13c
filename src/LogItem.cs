/*
 * Holds one log entry: an icon and an event text, stamped with the local time when it is created
 * and shown as the timestamp followed by the text.
 */
using System;
using System.Drawing;
using System.Net.Sockets;

namespace SysAlive_3
{
    internal class LogItem
    {
        private Icon icon;
        private String timestamp;
        private String logevent;

        public LogItem(Icon Ico, String Event)
        {
            this.icon = Ico;
            this.logevent = Event;
            // Day comes before month, and no year is kept.
            this.timestamp = DateTime.Now.ToString("[dd/MM HH:mm:ss]");
        }

        public Icon Icon
        {
            get { return this.icon; }
        }

        public override String ToString()
        {
            return this.timestamp + " " + this.logevent;
        }
    }
}
