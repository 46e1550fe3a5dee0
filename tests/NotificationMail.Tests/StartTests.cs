using System;
using System.IO;
using Xunit;

namespace NotificationMail.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_MailsLicenceAlertToEveryRecipient_KeepsCopyAndRecordsIt()
        {
            using (var run = new ProgramRun())
            {
                run.StartSmtp();
                run.WriteFile(@"Notifications/notify.dat", ProgramRun.NotifyDat(false, false, true, false, run.Port, body: DeliveryTests.Body));
                // Type 1 is expected to show as "NetApp 7 Mode".
                run.WriteHosts(Tuple.Create("FILESRV01", 0), Tuple.Create("NETAPP01", 1));
                run.WriteFile("FSA/Notification/FSALicInfo.txt", "");

                run.Run();

                var mail = Assert.Single(run.Mails());
                // Recipients arrive in the order RCPT lists them.
                Assert.Equal(new[] { "ops@example.test", "admin@example.test" }, mail.Item1);
                Assert.Contains("License may be expired or not valid for all file server(s).", mail.Item2);
                Assert.Contains(">FILESRV01<", mail.Item2);
                Assert.Contains(">NETAPP01<", mail.Item2);
                Assert.Contains("NetApp 7 Mode", mail.Item2);
                Assert.Contains(DeliveryTests.BodyHtml, mail.Item2);
                string copy = MimeKit.MimeMessage.Load(Assert.Single(run.SentItems)).HtmlBody;
                Assert.Contains("FILESRV01", copy);
                Assert.Contains(DeliveryTests.BodyHtml, copy);
                // The alert row keeps RCPT as written, semicolons included.
                Assert.Equal("ops@example.test;admin@example.test", Assert.Single(run.AlertRows()));
            }
        }

        [Theory]
        [InlineData(null, null, "Notify.dat file does not exist,so application is closed")]
        [InlineData("<ALERT_FLAG>true", "<ALERT_FLAG>false", "Return with error  : ")]
        [InlineData("<PORT>", "<PORT>x", "Exception - UpdateNotifyInfo : ")]
        [InlineData("<PWD>", "<PWD>not-hex", "Exception - UpdateNotifyInfo : ")]
        public void Start_WithUnusableNotifyDat_LogsAndEndsWithoutWaitingForExit(string setting, string changedTo, string logLine)
        {
            using (var run = new ProgramRun())
            {
                if (setting != null)
                {
                    run.WriteFile(@"Notifications/notify.dat", ProgramRun.NotifyDat(true, true, true, true, run.Port).Replace(setting, changedTo));
                }

                run.Start();

                // No exit is typed, so the program must end by itself within 8 seconds.
                Assert.True(run.WaitForExit(8), "the program waited for exit");
                Assert.Contains(logLine, run.Log);
            }
        }
    }
}
