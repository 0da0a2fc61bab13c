using System;
using System.Collections.Generic;
using System.Net;

namespace SysAlive_3
{
    /// <summary>
    /// Builds one report from a snapshot of the servers and sends it by SMTP, with optional login
    /// over TLS.
    /// </summary>
    class threadedMailQueue
    {
        string Server;
        int Port;
        string From;
        string To;
        string Subject;
        Server[] Allserv;
        frmMain myMom;

        public threadedMailQueue(string server, int port, string from, string to, string subject, Server[] allservs, frmMain meemom)
        {
            Server = server;
            Port = port;
            From = from;
            To = to;
            Subject = subject;
            Allserv = allservs;
            myMom = meemom;
        }
        public void SendNow()
        {
            System.Net.Mail.SmtpClient smtp;
            System.Net.Mail.MailMessage msg;
            List<Server> newlyoffline = new List<Server>();
            try
            {
                // If the client or message cannot be built, for example from a malformed address,
                // the report is dropped and the reason shown, as for a failed send.
                smtp = new System.Net.Mail.SmtpClient(Server, Port);
                msg = new System.Net.Mail.MailMessage(From, To);
            }
            catch (Exception ecks)
            {
                System.Windows.Forms.MessageBox.Show(ecks.Message);
                return;
            }
            msg.Subject = Subject;

            bool goodtogo = false;
            msg.Body = "SysAlive 3 Offline Report: " + DateTime.Now.ToLongDateString() + "  " + DateTime.Now.ToLongTimeString() + "\r\n\r\n";
            if (myMom.debugModeEnabled) { msg.Body += "-=Debug Mode Enabled, listing all servers=-\r\n\r\n"; }
            foreach (Server isserver in Allserv)
            {
                if (isserver.Status == State.offline || isserver.Status == State.warn)
                {
                    if (isserver.Status == State.offline)
                    {
                        // PoppedEmail latches true once a server is reported offline, so only a
                        // server that has newly gone offline triggers a send; SetOnline clears
                        // the flag when the server recovers.
                        if (isserver.PoppedEmail == false) { goodtogo = true; newlyoffline.Add(isserver); }
                        // The flag is cleared again below if the send fails, so the outage is
                        // reported by the next mail.
                        isserver.PoppedEmail = true;
                    }
                    msg.Body = msg.Body + "[" + isserver.ToString() + "] : ";
                    switch (isserver.Status)
                    {
                        case State.offline:
                            msg.Body += "Offline\r\n";
                            break;

                        case State.warn:
                            // Shows the failure count against the alert limit, such as "At 2 of
                            // 3".
                            msg.Body += "Warning - At " + isserver.Failures.ToString() + " of " + myMom.serveralert + "\r\n";
                            break;

                        // Unreachable, since this branch only handles offline and warn servers.
                        default:
                            msg.Body += "Okay\r\n";
                            break;
                    }
                }
                else
                {
                    if (myMom.debugModeEnabled)
                    {
                        msg.Body = msg.Body + isserver.ToString() + " ";
                        switch (isserver.Status)
                        {
                            case State.offline:
                                msg.Body += "Offline\r\n";
                                break;

                            case State.warn:
                                msg.Body += "Warning\r\n";
                                break;

                            case State.online:
                                msg.Body += "Online\r\n";
                                break;

                            case State.checking:
                                msg.Body += "Unknown\r\n";
                                break;

                            case State.unknown:
                                msg.Body += "Unknown\r\n";
                                break;

                            default:
                                msg.Body += "Okay\r\n";
                                break;
                        }
                    }
                }
            }
            // Without a newly offline server, warnings alone never send mail unless debug mode is
            // on, and then every server is listed.
            if (goodtogo || myMom.debugModeEnabled)
            {
                try
                {
                    msg.Body += "\r\nEnd Report.";
                    if (myMom.emailauth)
                    {
                        // The login is sent only once STARTTLS has secured the connection.
                        smtp.EnableSsl = true;
                        smtp.Credentials = new NetworkCredential(myMom.emailusername, myMom.emailpassword);
                    }
                    smtp.Send(msg);
                }
                catch (Exception ecks)
                {
                    foreach (Server isserver in newlyoffline) { isserver.PoppedEmail = false; }
                    // Send failures are shown to the user instead of being thrown to the caller.
                    System.Windows.Forms.MessageBox.Show(ecks.Message);
                }
            }
            msg.Dispose();
            smtp.Dispose();
        }
    }
}
