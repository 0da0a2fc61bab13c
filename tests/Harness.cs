using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SysAlive_3.Tests
{
    /// <summary>
    /// Runs each test in its own working directory holding the program's icons and sounds, and
    /// drives frmMain by hand: its timer is stopped and tmrTicker_Tick is called by the test.
    /// </summary>
    public abstract class Harness : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly string oldDir = Environment.CurrentDirectory;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sysalive-" + Guid.NewGuid().ToString("N"));
        private readonly long logStart;
        protected frmMain Main;

        protected Harness()
        {
            logStart = File.Exists(LogPath()) ? new FileInfo(LogPath()).Length : 0;
            foreach (string sub in new[] { "icons", "sounds" })
            {
                Directory.CreateDirectory(Path.Combine(dir, sub));
                foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sub)))
                {
                    File.Copy(file, Path.Combine(dir, sub, Path.GetFileName(file)));
                }
            }
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            if (Main != null)
            {
                Get<Form>(Main, "AlertSys").Dispose();
                Main.Dispose();
            }
            Environment.CurrentDirectory = oldDir;
            Directory.Delete(dir, true);
        }

        protected void Start(string xml = null)
        {
            if (xml != null)
            {
                File.WriteAllText("servers.xml", xml);
            }
            Main = new frmMain();
            Get<System.Windows.Forms.Timer>(Main, "tmrTicker").Enabled = false;
            Main.Show();
        }

        /// <summary>Clicks Configuration > Program... and returns the dialog it opened.</summary>
        protected frmProgramConfig OpenConfiguration()
        {
            Click(Main, "programToolStripMenuItem_Click");
            return Get<frmProgramConfig>(Main, "configuration");
        }

        protected static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, Any).GetValue(o);
        }

        protected static object Call(object o, string name, params object[] args)
        {
            try
            {
                return o.GetType().GetMethod(name, Any).Invoke(o, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Calls a control's event handler as its click would.</summary>
        protected static void Click(object form, string handler)
        {
            Call(form, handler, null, EventArgs.Empty);
        }

        protected void Tick()
        {
            Click(Main, "tmrTicker_Tick");
        }

        protected List<string> MiniLog()
        {
            return Get<ListBox>(Main, "lbxMiniLog").Items.Cast<object>().Select(i => i.ToString()).ToList();
        }

        private static string LogPath()
        {
            DateTime now = DateTime.Now;
            return Application.StartupPath + "/logs/" + now.Day + "-" + now.Month + "-" + now.Year + ".log";
        }

        /// <summary>What this test appended to today's log file.</summary>
        protected string Logged()
        {
            return File.ReadAllText(LogPath()).Substring((int)logStart);
        }

        protected static string Xml(string programdata, string systems)
        {
            return "<?xml version='1.0'?><sysalive><programdata>" + programdata + "</programdata><systemdata>" + systems + "</systemdata></sysalive>";
        }

        internal List<Server> Servers()
        {
            return Get<ListBox>(Main, "lbxServer").Items.Cast<Server>().ToList();
        }

        protected List<object> Popup()
        {
            return Get<ListBox>(Get<Form>(Main, "AlertSys"), "lbxOffline").Items.Cast<object>().ToList();
        }

        /// <summary>Fills the Add New box and clicks Add; returns the server it listed.</summary>
        internal Server Add(string host, int port, string type = "Connect Only", string display = "")
        {
            Get<TextBox>(Main, "txtHost").Text = host;
            Get<TextBox>(Main, "txtPort").Text = port.ToString();
            Get<TextBox>(Main, "txtDisplay").Text = display;
            Get<ComboBox>(Main, "cmbType").SelectedItem = type;
            Click(Main, "btnAddServ_Click");
            return Servers().Last(s => s.Port == port);
        }

        /// <summary>
        /// Brings the server's countdown to zero, ticks to begin the check, waits for it to end
        /// and ticks again so the window takes in the new state.
        /// </summary>
        internal void Check(Server server)
        {
            server.MilliSeconds = 0;
            Tick();
            DateTime until = DateTime.Now.AddSeconds(20);
            while ((!server.Ready || server.MilliSeconds <= 0) && DateTime.Now < until)
            {
                Thread.Sleep(10);
            }
            Tick();
        }

        /// <summary>
        /// Runs the action while a timer answers every message box it opens; returns their texts.
        /// </summary>
        protected static List<string> Answer(DialogResult answer, Action action)
        {
            List<string> texts = new List<string>();
            HashSet<Form> answered = new HashSet<Form>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        if (box.GetType().Name == "MessageBoxForm")
                        {
                            if (answered.Add(box))
                            {
                                texts.Add(Get<string>(box, "msgbox_text"));
                            }
                            // Answered again on every tick, since an answer given while the box
                            // is still opening is lost.
                            box.DialogResult = answer;
                        }
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }

        /// <summary>Runs the action while a loopback listener accepts connections on the port.</summary>
        protected static void Listening(int port, Action action)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            try
            {
                action();
            }
            finally
            {
                listener.Stop();
            }
        }

        protected static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
