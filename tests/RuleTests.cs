/*
 * Checks the rules beneath the jobs directly, calling Server's private state changes by reflection
 * and setting frmMain's fields. It covers the failure count against Warn and Alert, tag parsing
 * and fallbacks in Load, and the warning line of the debug-mode mail report.
 */
using System.Linq;
using System.Net;
using netDumbster.smtp;
using Xunit;

namespace SysAlive_3.Tests
{
    /// <summary>The rules the jobs rest on, each on a path no job test takes.</summary>
    public class RuleTests : Harness
    {
        [Fact]
        public void ConsecutiveFailuresReachWarnThenOfflineAndOnlineResets()
        {
            // With Warn 2 and Alert 3, one failure stays unknown, two reach warn and three reach
            // offline.
            Server server = new Server("db.test", 5432) { Warn = 2, Alert = 3 };

            Call(server, "SetOffline");
            Assert.Equal(State.unknown, server.Status);
            Call(server, "SetOffline");
            Assert.Equal(State.warn, server.Status);
            Call(server, "SetOffline");
            Assert.Equal(State.offline, server.Status);

            // One success resets the count, so the next failure is the first again. It leaves the
            // state online with Failures at 1.
            Call(server, "SetOnline");
            Call(server, "SetOffline");
            Assert.Equal(State.online, server.Status);
            Assert.Equal(1, server.Failures);
        }

        [Fact]
        public void LoadReadsTagsAndKeepsOldValueForBadNumber()
        {
            Start();
            Main.serverdelay = 45;
            Main.serverwarn = 2;
            // usedialog "no" sets dialogdisable, and uppercase YES still turns sendemails on. The
            // bad delay keeps 45 and adds a mini-log note.
            System.IO.File.WriteAllText("servers.xml", Xml("<usedialog>no</usedialog><sendemails>YES</sendemails><delay>soon</delay>",
                "<system><host>db.test</host><port>5432</port></system>"));
            Click(Main, "loadToolStripMenuItem_Click");

            Assert.True(Main.dialogdisable);
            Assert.True(Main.sendemails);
            Assert.Equal(45, Main.serverdelay);
            Assert.Contains(MiniLog(), l => l.EndsWith("] During loading, Program Data delay was found to be invalid in the xml.  Defaulting..."));
            Server server = Servers().Single();
            // The loaded server takes delay 45 and warn 2 from the program settings.
            Assert.Equal(new[] { 45, 2 }, new[] { server.Delay, server.Warn });
        }

        [Fact]
        public void MailShowsWarningCountAgainstAlertInDebugMode()
        {
            using (SimpleSmtpServer smtp = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build())
            {
                Start();
                Main.debugModeEnabled = true;
                Main.serveralert = 4;
                Server server = new Server("Slow", "db.test", 5432);
                // Two failures against an alert of 4 leave the server warning, not offline.
                Call(server, "SetOffline");
                Call(server, "SetOffline");

                new threadedMailQueue("127.0.0.1", smtp.Configuration.Port, "monitor@test.local", "admin@test.local", "Report",
                    new[] { server }, Main).SendNow();

                // In debug mode the report line shows the failure count against serveralert: 2 of
                // 4.
                Assert.Contains("[Slow] : Warning - At 2 of 4", smtp.ReceivedEmail.Single().Data);
            }
        }
    }
}
