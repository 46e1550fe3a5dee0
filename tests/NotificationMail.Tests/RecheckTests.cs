/*
 * Checks that a running program notices notify.dat changing. A new recipient list is logged as an
 * update while the program keeps running. Setting ALERT_FLAG to false makes the program log and
 * end without exit being typed.
 */
using System.Threading;
using Xunit;

namespace NotificationMail.Tests
{
    public class RecheckTests
    {
        [Fact]
        public void Recheck_NotesChangedNotifyDatThenExitsWhenAlertsAreTurnedOff()
        {
            using (var run = new ProgramRun())
            {
                run.WriteFile(@"Notifications/notify.dat", ProgramRun.NotifyDat(false, false, false, false, run.Port));
                run.Start();
                // Gives the program time to read the first notify.dat before it is rewritten.
                Thread.Sleep(2000);

                run.WriteFile(@"Notifications/notify.dat", ProgramRun.NotifyDat(false, false, false, false, run.Port, rcpt: "ops@example.test"));
                // Polls the log once a second, for up to 45 seconds.
                for (int i = 0; i < 45 && !run.Log.Contains("Notify File Updated...."); i++)
                {
                    Thread.Sleep(1000);
                }
                Assert.Contains("Notify File Updated....", run.Log);
                Assert.False(run.HasExited);

                run.WriteFile(@"Notifications/notify.dat", ProgramRun.NotifyDat(false, false, false, false, run.Port, alertFlag: "false"));
                Assert.True(run.WaitForExit(45), "the program did not end by itself");
                Assert.Contains("Uncheck all notification......", run.Log);
            }
        }
    }
}
