/*
 * Tracks whether one host and port can be reached. BeginConnect starts an asynchronous TCP
 * connect, and ConnectedRun, on its callback, decides between online and a failure, either from
 * the connect alone or from whether a fetched HTTP page holds a body tag. It then marks the server
 * ready and resets the millisecond countdown. Failures add up in a counter that moves the status
 * to warn and then to offline at set thresholds, while the Popped flags record which notifications
 * were already raised and are cleared when the state flips. TimeoutCheck lets a caller abandon a
 * connect that runs longer than the timeout.
 */
using System;
using System.Drawing;
using System.Net.Sockets;

namespace SysAlive_3
{
    internal class Server
    {
        private Icon myIcon;
        private Color bgColor = Color.Black;

        private String display = "";
        private bool poppedAlertSysonline;
        private bool poppedemail = false;
        private String host;
        private int port;
        /// <summary>
        /// Seconds between checks; ConnectedRun turns it into the MilliSeconds countdown.
        /// </summary>
        private int CheckTime = 60;
        /// <summary>
        /// Seconds, used for TimeoutCheck and as the HTTP request timeout.
        /// </summary>
        private int timeout = 10;
        private bool ready;
        private bool poppedonline = true;
        private TcpClient client;
        private State status = State.unknown;
        private ServerType type;
        private int fail;
        /// <summary>
        /// Failure counts at which the status becomes offline (alert) or warn (warn).
        /// </summary>
        private int alert = 5;
        private int warn = 1;
        private int msCheck;
        DateTime lastactiontime = DateTime.Now;
        private bool checkd;
        private bool poppedwarn;
        private bool poppedalert;
        private bool statechanged;
        private DateTime startconn;

        /// <summary>
        /// Ready is set here so that the first BeginConnect is allowed to start.
        /// </summary>
        public void DataSet(String Display, String Host, int Port)
        {
            this.display = Display;
            this.host = Host;
            this.port = Port;
            this.ready = true;
            startconn = DateTime.Now;
        }

        /// <summary>
        /// The display text becomes host, a colon and the port, so port 80 gives "host:80".
        /// </summary>
        public Server(String host, int port)
        {
            this.DataSet(host + ":" + port.ToString(), host, port);
        }

        public Server(String DisplayText, String host, int port)
        {
            this.DataSet(DisplayText, host, port);
        }

        /// <summary>
        /// Ready stays false until ConnectedRun finishes, so calls made while a check is running
        /// start nothing new, though they still reset startconn, and TimeoutCheck then measures
        /// from the latest call.
        /// </summary>
        public void BeginConnect()
        {
            try
            {
                this.startconn = DateTime.Now;

                if (this.ready)
                {
                    this.statechanged = true;
                    this.status = State.checking;
                    this.ready = false;
                    this.client = new TcpClient();
                    // The client is passed as the async state, so the callback works on the
                    // instance that began this connect.
                    this.client.BeginConnect(this.host, this.port, new AsyncCallback(this.ConnectedRun), this.client);
                }
            }
            catch
            {
                // A connect that cannot even be begun, such as for a port out of range, counts as
                // a failure, and the server is checked again after the usual delay.
                this.SetOffline();
                this.ready = true;
                this.msCheck = this.CheckTime * 1000;
            }
        }

        /// <summary>
        /// Clears the warn, alert and email flags so those notifications can be raised again on the
        /// next failure.
        /// </summary>
        private void SetOnline()
        {
            this.lastactiontime = DateTime.Now;
            poppedalert = false;
            poppedwarn = false;
            statechanged = true;

            this.fail = 0;
            this.status = State.online;
            this.poppedemail = false;
        }

        /// <summary>
        /// With the defaults warn 1 and alert 5, the first failure sets warn and the fifth sets
        /// offline; a count below warn leaves the status as it was, often checking.
        /// </summary>
        private void SetOffline()
        {
            this.lastactiontime = DateTime.Now;
            poppedAlertSysonline = false;
            poppedonline = false;
            this.fail++;

            if (this.fail >= this.warn)
            {
                this.statechanged = true;
                this.status = State.warn;
            }

            if (this.fail >= this.alert)
            {
                this.status = State.offline;
            }
        }

        /// <summary>
        /// Compares the time since the last BeginConnect with the timeout; after 10 seconds by
        /// default it closes the client and counts one failure.
        /// </summary>
        public void TimeoutCheck()
        {
            TimeSpan t = new TimeSpan(0, 0, this.timeout);

            if ((DateTime.Now - startconn) > t)
            {
                this.client.Close();

                this.SetOffline();
            }
        }

        /// <summary>
        /// Runs on the callback thread of the asynchronous connect, not on the caller's thread.
        /// </summary>
        private void ConnectedRun(IAsyncResult ar)
        {
            this.checkd = true;
            try
            {
                TcpClient client = (TcpClient)ar.AsyncState;

                if (!client.Connected)
                {
                    this.SetOffline();
                    client.Close();
                }
                else
                {
                    String htmlString = "";
                    // For a server type other than these two cases the status stays checking,
                    // because neither SetOnline nor SetOffline is called.
                    switch (this.type)
                    {
                	    case ServerType.HTTP:
                		    // A second connection is made by the web request; a failed download
                		    // returns the failure text, which holds no body tag and so counts as
                		    // offline.
                		    htmlString = this.DownloadWebPage("http://" + this.host + ":" + this.port);
                		    if (htmlString.Contains("<body"))
                			    this.SetOnline();
                		    else
                			    this.SetOffline();
                            break;
                	    case ServerType.ConnectOnly:
                		    this.SetOnline();
                		    break;
                    }
                    // Any exception here, including one from EndConnect, is swallowed, and the
                    // lines after the catch still run.
                    client.EndConnect(ar);
                    client.Close();
                }
            }
            catch
            {
            }
            // Ready is restored and the countdown rearmed on every path, so the next check can
            // start; a 60 second delay gives 60000.
            this.ready = true;
            this.msCheck = this.CheckTime * 1000;
        }

        public override String ToString()
        {
            return this.display;
        }

        public bool PoppedWarn
        {
            get { return poppedwarn; }
            set { poppedwarn = value; }
        }

        public bool PoppedAlert
        {
            get { return poppedalert; }
            set { poppedalert = value; }
        }

        public DateTime LastActionTime
        {
            get { return this.lastactiontime; }
            set { this.lastactiontime = value; }
        }

        public bool PoppedOnline
        {
            get { return this.poppedonline; }
            set { this.poppedonline = value; }
        }

        public String Host
        {
            get { return this.host; }
            set { this.host = value; }
        }

        public bool PoppedEmail
        {
            get { return this.poppedemail; }
            set { this.poppedemail = value; }
        }

        public int Port
        {
            get { return this.port; }
            set { this.port = value; }
        }

        public Icon Icon
        {
            get { return this.myIcon; }
            set { this.myIcon = value; }
        }

        public Color BackColor
        {
            get { return this.bgColor; }
            set { this.bgColor = value; }
        }

        public int MilliSeconds
        {
            get { return this.msCheck; }
            set { this.msCheck = value; }
        }

        public int Delay
        {
            get { return this.CheckTime; }
            set { this.CheckTime = value; }
        }

        public bool Ready
        {
            get { return this.ready; }
        }

        public int Failures
        {
            get { return this.fail; }
        }

        public int Warn
        {
            get { return this.warn; }
            set { this.warn = value; }
        }

        public ServerType Servertype
        {
            get { return this.type; }
            set { this.type = value; }
        }

        public bool FirstCheckDone
        {
            get { return checkd; }
        }

        public bool PoppedAlertSysOnline
        {
            get { return poppedAlertSysonline; }
            set { poppedAlertSysonline = value; }
        }

        public State Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        public bool StatusChanged
        {
            get { return this.statechanged; }
            set { this.statechanged = value; }
        }

        public int Timeout
        {
            get { return this.timeout; }
            set { this.timeout = value; }
        }

        public int Alert
        {
            get { return this.alert; }
            set { this.alert = value; }
        }

        /// <summary>
        /// Returns the whole response body as text, or the fixed failure text on any exception, so
        /// callers test the content rather than catch errors.
        /// </summary>
        public String DownloadWebPage(String Url)
        {
            System.Net.HttpWebRequest request;
            System.Net.WebResponse response = null;

            try
            {
                // Create a new request to the above mentioned URL.
                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Url);
                request.UserAgent = "NORRENIX SysAlive 3";
                // Set some reasonable limits on resources used by this request
                request.Timeout = this.timeout * 1000;

                response = request.GetResponse();

                System.IO.Stream resStream = response.GetResponseStream();
                System.IO.StreamReader reader = new System.IO.StreamReader(resStream);
                String ret = reader.ReadToEnd();

                reader.Close();
                resStream.Close();
                response.Close();

                return ret;
            }
            catch
            {
                // A read that fails partway, such as on a dropped connection, also counts as a
                // failed page, and the response is released.
                if (response != null) { response.Close(); }
                return "HTTP Get Failed.";
            }
        }
    }
}
