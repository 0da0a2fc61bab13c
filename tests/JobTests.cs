/*
 * Checks each job of the program end to end by driving frmMain through Harness. Tests fill its
 * controls, call its handlers and its timer tick by reflection, then read back labels, list boxes,
 * public fields and what was appended to today's log. Network checks use real loopback ports: a
 * FreePort port with nothing listening plays a down server, and Listening or an HttpListener
 * brings it up. Harness.Answer clicks through message boxes so handlers that ask or warn do not
 * block. Mail is caught by a netDumbster SMTP server on a random loopback port.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using netDumbster.smtp;
using Xunit;

namespace SysAlive_3.Tests
{
    /// <summary>One test for each job of the program, driven through frmMain.</summary>
    public class JobTests : Harness
    {
        [Fact]
        public void StartLogsAndLoadsServersXml()
        {
            // The delay tag sets serverdelay. The single system entry becomes the only listed
            // server, shown as host:port because no display name is given.
            Start(Xml("<delay>45</delay>", "<system><host>web.test</host><port>80</port><type>http</type></system>"));

            // Single proves the start message is the only mini-log entry. Logged must equal it
            // plus CRLF, so starting appends exactly that one line to today's log file.
            string started = MiniLog().Single();
            Assert.EndsWith("] Program started monitoring.", started);
            Assert.Equal(started + "\r\n", Logged());
            Assert.Equal(45, Main.serverdelay);
            Assert.Equal("web.test:80", Servers().Single().ToString());
        }

        [Fact]
        public void AddListsServerAndRejectsBadPort()
        {
            Start();
            Server server = Add("web.test", 8080, "HTTP", "Web");

            // "HTTP" in the combo box maps to ServerType.HTTP, and ToString shows the display name
            // instead of host:port.
            Assert.Equal(new object[] { "web.test", 8080, "Web", ServerType.HTTP },
                new object[] { server.Host, server.Port, server.ToString(), server.Servertype });
            Assert.Contains(MiniLog(), l => l.EndsWith("] Added web.test:8080."));

            // A non-numeric port opens an error box, answered OK, and adds nothing: the list still
            // holds only the first server.
            Get<TextBox>(Main, "txtPort").Text = "eighty";
            Assert.Equal(new[] { "Error: The specified port value is invalid." },
                Answer(DialogResult.OK, () => Click(Main, "btnAddServ_Click")));
            Assert.Single(Servers());
        }

        [Fact]
        public void ConnectOnlyGoesWarnOfflineAndOnline()
        {
            Start();
            // With serveralert 2, the first failed check only warns and the second marks the
            // server offline. Nothing listens on the FreePort port, so each connect fails.
            Main.serveralert = 2;
            int port = FreePort();
            Server server = Add("127.0.0.1", port, display: "Box");

            Check(server);
            Assert.Equal(State.warn, server.Status);
            Assert.Contains(MiniLog(), l => l.EndsWith("] Box is not responding."));

            Check(server);
            Assert.Equal(State.offline, server.Status);
            Assert.Contains(MiniLog(), l => l.EndsWith("] Box is offline (2 attempts.)"));

            // The port is open only for this one check, so the connect succeeds and the server
            // comes back online.
            Listening(port, () => Check(server));
            Assert.Equal(State.online, server.Status);
            Assert.Contains(MiniLog(), l => l.EndsWith("] Box has come online."));
        }

        [Fact]
        public void HttpNeedsBodyInPage()
        {
            Start();
            int port = FreePort();
            // The listener thread captures page, so reassigning it later changes what the next
            // request receives without restarting the listener.
            string page = "<html><body>up</body></html>";
            HttpListener http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            // GetContext throws once http.Close runs in the finally block, and the empty catch
            // then ends the loop. IsBackground keeps the thread from holding the process open.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = http.GetContext();
                        byte[] body = Encoding.ASCII.GetBytes(page);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch
                {
                }
            }) { IsBackground = true }.Start();
            try
            {
                // This page contains a body element, so the first check counts as online.
                Server server = Add("127.0.0.1", port, "HTTP");
                Check(server);
                Assert.Equal(State.online, server.Status);

                // A page without a body element counts as a failure. Under the default settings
                // one failure already puts the server in warn.
                page = "<html>maintenance</html>";
                Check(server);
                Assert.Equal(1, server.Failures);
                Assert.Equal(State.warn, server.Status);
            }
            finally
            {
                http.Close();
            }
        }

        [Fact]
        public void DetailsShowSelectedServer()
        {
            Start();
            // Nothing listens on this port, so the HTTP check fails once and the labels show a
            // warning.
            Server web = Add("127.0.0.1", FreePort(), "HTTP");
            ListBox list = Get<ListBox>(Main, "lbxServer");
            list.SelectedItem = web;
            Check(web);

            Assert.Equal("Server Host: 127.0.0.1 [HTTP]", Get<Label>(Main, "lblHost").Text);
            Assert.Equal("Server Port: " + web.Port, Get<Label>(Main, "lblServerPort").Text);
            // One failure against the default alert of 5 reads as "At 1 Failures (of 5)".
            Assert.Equal("Status: Warning - At 1 Failures (of 5)", Get<Label>(Main, "lblStatus").Text);
            // 59.75 is 0.25 under the default 60-second delay. It is read after Check's closing
            // Tick.
            Assert.Equal("Next Check In: 59.75", Get<Label>(Main, "lblNextCheck").Text);

            // Selecting a server that was never checked and ticking once refreshes the labels. Its
            // type reads Connect Only and its status Unknown.
            list.SelectedItem = Add("db.test", 5432);
            Tick();
            Assert.Equal("Server Host: db.test [Connect Only]", Get<Label>(Main, "lblHost").Text);
            Assert.Equal("Status: Unknown", Get<Label>(Main, "lblStatus").Text);
        }

        [Fact]
        public void EraseAsksAndDropsServerFromPopup()
        {
            Start();
            Server server = Add("127.0.0.1", FreePort(), display: "Gone");
            // With default settings one failure is only a warning, yet the server already appears
            // in the AlertSys popup.
            Check(server);
            Assert.Contains(server, Popup());
            Get<ListBox>(Main, "lbxServer").SelectedItem = server;

            // The erase button asks first. Answering No leaves the server listed.
            Assert.Equal(new[] { "Are you sure you wish to erase this server from the checking list?" },
                Answer(DialogResult.No, () => Click(Main, "btnErase_Click")));
            Assert.Contains(server, Servers());

            // Yes removes the server from both the main list and the popup. The log names it by
            // its display name.
            Answer(DialogResult.Yes, () => Click(Main, "btnErase_Click"));
            Assert.Empty(Servers());
            Assert.Empty(Popup());
            Assert.Contains(MiniLog(), l => l.EndsWith("] Removed Gone from checklist."));
        }

        [Fact]
        public void LogsKeepFiveAndAppendToFile()
        {
            Start();
            // Six adds plus the start message give seven lines. The file gets all seven, while the
            // mini log keeps only five, the newest among them.
            for (int i = 1; i <= 6; i++)
            {
                Add("host" + i, i);
            }

            Assert.Equal(5, MiniLog().Count);
            Assert.Contains(MiniLog(), l => l.EndsWith("] Added host6:6."));
            string[] lines = Logged().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(7, lines.Length);
            Assert.EndsWith("] Added host6:6.", lines.Last());

            // Clearing empties the mini log on screen.
            Click(Main, "btnClear5_Click");
            Assert.Empty(MiniLog());
        }

        [Fact]
        public void SaveThenLoadRestoresSettingsAndServers()
        {
            Start();
            // The subject and display name contain & and <, so the round trip shows these
            // characters survive being written to and read back from XML.
            Main.serverdelay = 45;
            Main.serveralert = 7;
            Main.dialogdisable = true;
            Main.sendemails = true;
            Main.emailserver = "smtp.test";
            Main.emailport = 2525;
            Main.emailsubject = "Up & <down>";
            Add("web.test", 8080, "HTTP", "R&D <web>");
            Add("db.test", 5432);
            Click(Main, "saveToolStripMenuItem_Click");

            // Every setting is reset before loading, so the asserts can only pass if Load restored
            // them. The empty Answer result shows Load opens no message box.
            Main.serverdelay = 60;
            Main.serveralert = 5;
            Main.dialogdisable = false;
            Main.sendemails = false;
            Main.emailserver = "";
            Main.emailport = 25;
            Main.emailsubject = "";
            Assert.Empty(Answer(DialogResult.OK, () => Click(Main, "loadToolStripMenuItem_Click")));

            Assert.Equal(new object[] { 45, 7, true, true, "smtp.test", 2525, "Up & <down>" },
                new object[] { Main.serverdelay, Main.serveralert, Main.dialogdisable, Main.sendemails, Main.emailserver, Main.emailport, Main.emailsubject });
            // The expected order puts db.test first, although web.test was added first. Both
            // servers carry delay 45, and Connect Only reads back as the enum name ConnectOnly.
            Assert.Equal(new[] { "db.test:5432 db.test 5432 ConnectOnly 45", "R&D <web> web.test 8080 HTTP 45" },
                Servers().Select(s => s + " " + s.Host + " " + s.Port + " " + s.Servertype + " " + s.Delay));

            // An ip tag is accepted in place of host. A system whose port is not a number is
            // skipped with a mini-log note rather than failing the load. Single shows the load
            // replaced the two earlier servers.
            File.WriteAllText("servers.xml", Xml("",
                "<system><ip>127.0.0.1</ip><port>22</port></system><system><host>bad.test</host><port>ssh</port></system>"));
            Click(Main, "loadToolStripMenuItem_Click");
            Assert.Equal("127.0.0.1", Servers().Single().Host);
            Assert.Contains(MiniLog(), l => l.EndsWith("] Found a problem in servers.xml, skipping..."));
        }

        [Fact]
        public void ConfigurationLoadsClampsAndCancels()
        {
            Start();
            Main.serveralert = 8;
            Server server = Add("db.test", 5432);
            // The dialog opens with the program's current values: alert 8, and the defaults warn
            // 1, delay 60 and timeout 10.
            frmProgramConfig config = OpenConfiguration();
            Assert.Equal(new[] { "8", "1", "60", "10" },
                new[] { "txtAlert", "txtWarn", "txtDelay", "txtTimeout" }.Select(n => Get<TextBox>(config, n).Text));

            Get<TextBox>(config, "txtAlert").Text = "45";
            Get<TextBox>(config, "txtWarn").Text = "0";
            Get<TextBox>(config, "txtDelay").Text = "10";
            Get<TextBox>(config, "txtTimeout").Text = "soon";
            Get<TrackBar>(config, "trkFadeTime").Value = 35;
            Get<TrackBar>(config, "trkStartOpacity").Value = 80;
            Get<TrackBar>(config, "trkFaceTime").Value = 50;
            // Only the timeout that cannot be parsed raises a message. The other out-of-range
            // values are moved into range without one.
            Assert.Equal(new[] { "Unable to verify Server Timeout as a valid integer, retaining original value." },
                Answer(DialogResult.OK, () => Click(config, "btnSave_Click")));
            // Worked numbers: alert 45 drops to 30, warn 0 rises to 1, delay 10 rises to 30, and
            // the unparsable timeout keeps 10.
            Assert.Equal(new[] { 30, 1, 30, 10 }, new[] { Main.serveralert, Main.serverwarn, Main.serverdelay, Main.servertimeout });
            // Trackbar values become seconds and opacity: 35 gives 3.5 seconds to fade, 80 gives
            // 0.8 opacity and 50 gives 5.0 seconds.
            Assert.Equal(new[] { 3.5, 0.8, 5.0 }, new[] { Main.dialogsecondstofade, Main.dialogstartopacity, Main.dialogfacetime });
            // Saving also pushes the new values onto servers that are already listed.
            Assert.Equal(new[] { 30, 1, 30, 10 }, new[] { server.Alert, server.Warn, server.Delay, server.Timeout });

            config = OpenConfiguration();
            Get<TextBox>(config, "txtAlert").Text = "2";
            Get<TextBox>(config, "txtWarn").Text = "9";
            Get<TextBox>(config, "txtDelay").Text = "100";
            Get<TextBox>(config, "txtTimeout").Text = "70";
            Click(config, "btnSave_Click");
            // Here alert 2 rises to 5, warn 9 falls to 5, delay 100 is kept and timeout 70 falls
            // to 60.
            Assert.Equal(new[] { 5, 5, 100, 60 }, new[] { Main.serveralert, Main.serverwarn, Main.serverdelay, Main.servertimeout });
            // A server added after saving takes the saved warn value.
            Assert.Equal(5, Add("web.test", 80).Warn);

            config = OpenConfiguration();
            Get<TextBox>(config, "txtAlert").Text = "20";
            // Cancel discards the edited text, so serveralert stays at the value saved earlier.
            Click(config, "btnCancel_Click");
            Assert.Equal(5, Main.serveralert);
        }

        [Fact]
        public void PopupListsFailedServerUntilSecondOnlineCheck()
        {
            Start();
            // With alert 1, a single failure marks the server offline.
            Main.serveralert = 1;
            int port = FreePort();
            Server server = Add("127.0.0.1", port, display: "Flaky");
            Check(server);
            Assert.Equal(State.offline, server.Status);
            Assert.Equal(new object[] { server }, Popup());

            Listening(port, () =>
            {
                Check(server);
                Assert.Contains(MiniLog(), l => l.EndsWith("] Flaky has come online."));
                // After the first good check the log reports the server online, but the popup
                // still lists it.
                Assert.Equal(new object[] { server }, Popup());

                Check(server);
                Assert.Equal(State.online, server.Status);
                // Only the second online check removes the server from the popup.
                Assert.Empty(Popup());
            });
        }

        [Fact]
        public void SoundSettingsReachProgramAndWarnGoesOn()
        {
            Start();
            frmProgramConfig config = OpenConfiguration();
            // Clearing the warning sound and saving leaves soundwarning empty, while the offline
            // sound keeps its file.
            Click(config, "btnWarningClear_Click");
            Click(config, "btnSave_Click");
            Assert.Equal(new[] { "", "sounds/offline.wav" }, new[] { Main.soundwarning, Main.soundoffline });

            Server server = Add("127.0.0.1", FreePort(), display: "Quiet");
            Check(server);
            // A warning is still logged with no warning sound set.
            Assert.Contains(MiniLog(), l => l.EndsWith("] Quiet is not responding."));
        }

        [Fact]
        public void EmailReportsNewlyOfflineServerOnly()
        {
            // netDumbster listens on a random loopback port, and using shuts it down after the
            // test.
            using (SimpleSmtpServer smtp = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build())
            {
                Start();
                Main.sendemails = true;
                Main.emailserver = "127.0.0.1";
                Main.emailport = smtp.Configuration.Port;
                Main.emailfrom = "monitor@test.local";
                Main.emailto = "admin@test.local";
                Main.emailsubject = "Report";
                Main.serveralert = 2;
                Server server = Add("127.0.0.1", FreePort(), display: "Mail");

                // With alert 2, the first check only warns. The forced mail tick sends nothing
                // within the 1.5-second wait.
                Check(server);
                MailTick();
                Thread.Sleep(1500);
                Assert.Equal(0, smtp.ReceivedEmailCount);

                // The second check marks the server offline. The mail leaves on another thread, so
                // the loop polls up to 100 times, 100 ms apart, about 10 seconds in all.
                Check(server);
                MailTick();
                for (int i = 0; i < 100 && smtp.ReceivedEmailCount == 0; i++)
                {
                    Thread.Sleep(100);
                }
                SmtpMessage mail = smtp.ReceivedEmail.Single();
                Assert.Equal("Report", mail.Subject);
                // The body names the server by its display name in brackets, followed by its
                // state.
                Assert.Contains("[Mail] : Offline", mail.Data);

                Server second = Add("127.0.0.1", FreePort(), display: "Second");
                Check(second);
                Check(second);
                // With emailauth on, the send asks for a secure connection that the test server
                // does not offer. The failure surfaces as a message box and the count stays at 1.
                Main.emailauth = true;
                Assert.Equal(new[] { "Server does not support secure connections." }, Answer(DialogResult.OK, () => Report(smtp.Configuration.Port)));
                Assert.Equal(1, smtp.ReceivedEmailCount);
                Main.emailauth = false;
                // Report sends every listed server, so the newly offline Second appears in the
                // next mail.
                Report(smtp.Configuration.Port);
                Assert.Contains(smtp.ReceivedEmail, m => m.Data.Contains("[Second] : Offline"));

                // A malformed from address fails the send and is shown in a message box instead of
                // being thrown.
                Main.emailfrom = "not an address";
                Assert.Equal(new[] { "The specified string is not in the form required for an e-mail address." }, Answer(DialogResult.OK, () => Report(smtp.Configuration.Port)));
            }
        }

        /// <summary>Sends the report as SendEmail's thread does, here on the test's thread.</summary>
        private void Report(int port)
        {
            new threadedMailQueue("127.0.0.1", port, Main.emailfrom, Main.emailto, Main.emailsubject, Servers().ToArray(), Main).SendNow();
        }

        /// <summary>Ticks as the timer does once the minute since the last e-mail has passed.</summary>
        private void MailTick()
        {
            // Sets the private lastemail two minutes back, so the next tick finds more than the
            // minute gone and may send.
            typeof(frmMain).GetField("lastemail", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Main, DateTime.Now.AddMinutes(-2));
            Tick();
        }

        [Fact]
        public void TrayIconFlashesByWorstServer()
        {
            Start();
            Main.serveralert = 2;
            int port = FreePort();
            Server server = Add("127.0.0.1", port);
            NotifyIcon tray = Get<NotifyIcon>(Main, "iconHandler");
            // Each call advances one tick and returns the tray icon that tick left showing.
            Func<Icon> next = () => { Tick(); return tray.Icon; };

            Check(server);
            // While the worst server is warning, ticks alternate the tray between the warn icon
            // and the flash icon.
            Assert.Equal(new[] { Main.icontraywarn, Main.icontrayflash, Main.icontraywarn },
                new[] { tray.Icon, next(), next() });

            Check(server);
            // Once the server is offline, the alternation uses the bad icon instead of the warn
            // icon.
            Assert.Equal(new[] { Main.icontraybad, Main.icontrayflash, Main.icontraybad },
                new[] { tray.Icon, next(), next() });

            Listening(port, () => Check(server));
            // Same checks that the very icon object held by icontrayokay is shown once every
            // server is online.
            Assert.Same(Main.icontrayokay, tray.Icon);
        }

        [Fact]
        public void CloseAsksButExitDoesNot()
        {
            Start();
            // Closing the window asks for confirmation, and answering No keeps it open.
            Assert.Equal(new[] { "Are you sure you wish to close SysAlive 3?" },
                Answer(DialogResult.No, () => Main.Close()));
            Assert.True(Main.Visible);

            // Exit closes without asking, disposes the form and logs the user's termination
            // request.
            Assert.Empty(Answer(DialogResult.No, () => Click(Main, "exitToolStripMenuItem_Click")));
            Assert.True(Main.IsDisposed);
            Assert.Contains("] Program termination requested by user...\r\n", Logged());
        }

        [Fact]
        public void AboutOpensAgainAfterClosing()
        {
            Start();
            Click(Main, "aboutToolStripMenuItem_Click");
            frmAbout first = Get<frmAbout>(Main, "About");
            Assert.True(first.Visible);
            first.Close();

            // The menu creates a new About window after the first one was closed, instead of
            // showing the closed one again.
            Click(Main, "aboutToolStripMenuItem_Click");
            frmAbout second = Get<frmAbout>(Main, "About");
            Assert.NotSame(first, second);
            Assert.True(second.Visible);
            second.Close();
        }
    }
}
