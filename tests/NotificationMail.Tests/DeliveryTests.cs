/*
 * Runs the program end to end to check how an alert mail leaves it. It covers sending through an
 * SMTP login, sending through two accounts in one notify.dat, and saving to the outbox when no
 * server answers. Each test has its own ProgramRun with only the insertion check on and one host
 * in FSDB.db.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace NotificationMail.Tests
{
    public class DeliveryTests
    {
        /// <summary>
        /// Bracketed link markup in the notify.dat body; BodyHtml is the anchor the tests expect it
        /// to be rendered as.
        /// </summary>
        internal const string Body = "Check before the deadline: [[http://example.test/report][Report]]";
        internal const string BodyHtml = "Check before the deadline: <a href=\"http://example.test/report\">Report</a>";

        [Fact]
        public void Delivery_WithLogin_ReachesSmtpServer()
        {
            using (var run = new ProgramRun())
            {
                run.StartSmtp();
                run.WriteFile(@"Notifications/notify.dat", ProgramRun.NotifyDat(false, false, true, false, run.Port,
                    login: "alerts", pwd: SysazoEncryption.EncryptString("s3cret!"), body: Body));
                run.WriteHosts(Tuple.Create("FILESRV01", 0));
                run.WriteFile("FSA/Notification/FSALicInfo.txt", "");

                run.Run();

                string html = Assert.Single(run.Mails()).Item2;
                Assert.Contains(">FILESRV01<", html);
                Assert.Contains(BodyHtml, html);
                // The .eml copy saved under Sent items must hold the same rendered body as the
                // mail received.
                Assert.Contains(BodyHtml, MimeKit.MimeMessage.Load(Assert.Single(run.SentItems)).HtmlBody);
                Assert.Empty(run.Outbox);
                Assert.Single(run.AlertRows());
            }
        }

        [Fact]
        public void Delivery_WithTwoAccounts_MailsThroughEachAccountToItsOwnRecipients()
        {
            using (var run = new ProgramRun())
            {
                run.StartSmtp();
                string second = ProgramRun.NotifyDat(false, false, true, false, run.Port, rcpt: "second@example.test");
                // The first text ends with a line break, and the second is cut at its
                // EMAIL_ACCOUNT tag, which drops its ALERT_FLAG line. The file therefore has one
                // ALERT_FLAG and two account sections.
                run.WriteFile(@"Notifications/notify.dat", ProgramRun.NotifyDat(false, false, true, false, run.Port, rcpt: "first@example.test")
                    + second.Substring(second.IndexOf("<EMAIL_ACCOUNT>")));
                run.WriteHosts(Tuple.Create("FILESRV01", 0));
                run.WriteFile("FSA/Notification/FSALicInfo.txt", "");

                run.Run();

                // Each mail must have exactly one recipient, and sorting keeps the check
                // independent of send order.
                Assert.Equal(new[] { "first@example.test", "second@example.test" }, run.Mails().Select(mail => Assert.Single(mail.Item1)).OrderBy(address => address));
            }
        }

        [Theory]
        [InlineData("alerts")]
        [InlineData("")]
        public void Delivery_WhenSmtpServerIsDown_SavesAlertInOutboxAndRecordsIt(string login)
        {
            // StartSmtp is never called, so nothing listens on run.Port and sending fails, with or
            // without a login.
            using (var run = new ProgramRun())
            {
                run.WriteFile(@"Notifications/notify.dat", ProgramRun.NotifyDat(false, false, true, false, run.Port,
                    login: login, pwd: login == "" ? "" : SysazoEncryption.EncryptString("s3cret!"), body: Body));
                run.WriteHosts(Tuple.Create("FILESRV01", 0));
                run.WriteFile("FSA/Notification/FSALicInfo.txt", "");

                run.Run();

                string eml = Assert.Single(run.Outbox);
                Assert.StartsWith("NOTIFY_Failed{", Path.GetFileName(eml));
                Assert.Contains(">FILESRV01<", MimeKit.MimeMessage.Load(eml).HtmlBody);
                Assert.Contains(BodyHtml, MimeKit.MimeMessage.Load(eml).HtmlBody);
                Assert.Empty(run.SentItems);
                // The alert is recorded in LocalNotify.db even though it was never delivered.
                Assert.Single(run.AlertRows());
            }
        }
    }
}
