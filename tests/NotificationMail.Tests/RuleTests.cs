/*
 * Unit tests for the parsing, time and name-matching rules, called straight on Notify methods
 * instead of through a program run. They cover reading notify.dat into NotifyFileInfo, the
 * password encryption, the fifteen-minute age rule for notification files and audit-log folders,
 * and matching server names against the server lists.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Xunit;

namespace NotificationMail.Tests
{
    /// <summary>The rules the jobs rest on, called on a Notify whose constructor (the whole module) is not run.</summary>
    public class RuleTests
    {
        /// <summary>
        /// GetUninitializedObject leaves every field at its default value. xUnit builds a new
        /// RuleTests for each test, so each test gets a fresh Notify.
        /// </summary>
        private readonly Notify m_notify = (Notify)FormatterServices.GetUninitializedObject(typeof(Notify));

        /// <summary>
        /// Each call makes a new folder, so two calls with the same name give different paths; the
        /// folders are not deleted.
        /// </summary>
        private static string Temp(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), "notify-rules-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        [Fact]
        public void NotifyDat_EachTagLandsInItsField()
        {
            string path = Temp("notify.dat");
            // Port 2525, ALERT_FLAG written in capitals, a recipient list broken by a line break
            // after its semicolon, and the domain flag rewritten as tRuE.
            File.WriteAllText(path, ProgramRun.NotifyDat(true, false, true, false, 2525,
                login: "alerts", pwd: SysazoEncryption.EncryptString("s3cret!"), alertFlag: "TRUE", rcpt: "ops@example.test;\r\nadmin@example.test")
                .Replace("<DOMAIN_AUDIT_FLAG>True", "<DOMAIN_AUDIT_FLAG>tRuE"));
            string alertFlag = "";

            // Exactly one account section is expected, and the ALERT_FLAG text comes back through
            // the ref parameter with its case unchanged.
            string section = Assert.Single(m_notify.GetAlertSections(path, ref alertFlag));
            var info = new NotifyFileInfo();
            string error = "";

            Assert.Equal("TRUE", alertFlag);
            Assert.True(m_notify.UpdateNotifyInfo(ref info, section, ref error));
            Assert.Equal("alerts@example.test", info.m_strFromAlert);
            Assert.Equal("alerts", info.m_strLogonName);
            // The encrypted PWD value comes back decrypted.
            Assert.Equal("s3cret!", info.m_strPassword);
            Assert.Equal("127.0.0.1", info.m_strServerIP);
            Assert.False(info.m_bSSLFlag);
            Assert.Equal(2525, info.m_iPort);
            // The line break inside RCPT is dropped, leaving a single semicolon-separated list.
            Assert.Equal("ops@example.test;admin@example.test", info.m_strToAlert);
            Assert.Equal("Audit", info.m_strAlertType);
            Assert.Equal("Mail", info.m_strActionAlert);
            // tRuE still reads as true, so the flag is parsed regardless of case.
            Assert.True(info.m_bDomainAuditFlag);
            Assert.False(info.m_bFsaNetappAuditFlag);
            Assert.True(info.m_bSqlInsertFlag);
            Assert.False(info.m_bDiskMemoryFlag);
            Assert.Equal(1, info.m_iTimerSentNotify);
            Assert.False(m_notify.m_bIsWithoutCred);
        }

        [Fact]
        public void NotifyDat_EmptyLoginAndPasswordSendWithoutCredentials()
        {
            string path = Temp("notify.dat");
            File.WriteAllText(path, ProgramRun.NotifyDat(true, true, true, true, 2525));
            string alertFlag = "";
            var info = new NotifyFileInfo();
            string error = "";

            Assert.True(m_notify.UpdateNotifyInfo(ref info, Assert.Single(m_notify.GetAlertSections(path, ref alertFlag)), ref error));

            // Empty LOGIN and PWD tags switch sending to no credentials.
            Assert.True(m_notify.m_bIsWithoutCred);
        }

        [Fact]
        public void SysazoEncryption_RoundTripsAndMatchesKnownValue()
        {
            // Pins the encrypted form of one input, so any change to the scheme fails here; the
            // last line round-trips a space and punctuation.
            Assert.Equal("90C5D4A5B4B1B5", SysazoEncryption.EncryptString("s3cret!"));
            Assert.Equal("s3cret!", SysazoEncryption.DecryptString("90C5D4A5B4B1B5"));
            Assert.Equal("P@ss w0rd;", SysazoEncryption.DecryptString(SysazoEncryption.EncryptString("P@ss w0rd;")));
        }

        [Fact]
        public void FifteenMinuteRules_FreshPassesStaleAndMissingFail()
        {
            // The checks look under FSA/Notification beside the executing assembly. The test
            // writes its files there with GUID names to avoid clashes and deletes them at the end.
            string notification = Path.Combine(m_notify.GetExecutingDirectoryName(), "FSA", "Notification");
            string insertionFailed = Path.Combine(notification, "Insertion_Failed");
            Directory.CreateDirectory(insertionFailed);
            string fresh = "FRESH" + Guid.NewGuid().ToString("N");
            string stale = "STALE" + Guid.NewGuid().ToString("N");
            foreach (string folder in new[] { notification, insertionFailed })
            {
                File.WriteAllText(Path.Combine(folder, fresh + ".txt"), "");
                File.WriteAllText(Path.Combine(folder, stale + ".txt"), "");
                // 14 minutes falls inside the fifteen-minute window and 16 minutes falls outside
                // it.
                File.SetLastWriteTime(Path.Combine(folder, fresh + ".txt"), DateTime.Now.AddMinutes(-14));
                File.SetLastWriteTime(Path.Combine(folder, stale + ".txt"), DateTime.Now.AddMinutes(-16));
            }
            string auditLogs = Temp("AUDITLOGS");
            string staleAuditLogs = Temp("AUDITLOGS");
            Directory.CreateDirectory(auditLogs);
            Directory.CreateDirectory(staleAuditLogs);
            Directory.SetLastWriteTime(staleAuditLogs, DateTime.Now.AddMinutes(-16));
            var failure = new FileServerFailureInfo();
            DateTime modified = DateTime.Now;

            // In FSA/Notification, a fresh file passes while a stale or missing one fails;
            // Insertion_Failed gives the same results.
            Assert.True(m_notify.IsFileExistOrNoModifyFSA(fresh, ref failure, ref modified));
            Assert.False(m_notify.IsFileExistOrNoModifyFSA(stale, ref failure, ref modified));
            Assert.False(m_notify.IsFileExistOrNoModifyFSA("MISSING" + fresh, ref failure, ref modified));
            Assert.True(m_notify.IsFileExistForDBFSA(fresh));
            Assert.False(m_notify.IsFileExistForDBFSA(stale));
            Assert.False(m_notify.IsFileExistForDBFSA("MISSING" + fresh));
            // Audit-log folders follow the same rule by their own write time, and a folder that
            // does not exist fails.
            Assert.True(m_notify.IsAuditLogFolderModified(auditLogs));
            Assert.False(m_notify.IsAuditLogFolderModified(staleAuditLogs));
            Assert.False(m_notify.IsAuditLogFolderModified(auditLogs + "-missing"));

            foreach (string folder in new[] { notification, insertionFailed })
            {
                File.Delete(Path.Combine(folder, fresh + ".txt"));
                File.Delete(Path.Combine(folder, stale + ".txt"));
            }
        }

        [Fact]
        public void ServerNames_BothFilesJoinedAndMatchedRegardlessOfCase()
        {
            string domainController = Temp("ADDCinfo.dat");
            string client = Temp("ClientExchSrvinfo.dat");
            File.WriteAllText(domainController, "DC01\r\nDC02\r\n");
            File.WriteAllText(client, "exch01\r\n");

            // Names from both files end up in one array.
            string[] names = m_notify.ReadAdDcAndClientInfoFile(domainController, client);

            // dc02 matches DC02 and EXCH01 matches exch01, while a name found in neither file does
            // not match.
            Assert.True(m_notify.CheckMatchServerNameFromFileAndReg("dc02", names));
            Assert.True(m_notify.CheckMatchServerNameFromFileAndReg("EXCH01", names));
            Assert.False(m_notify.CheckMatchServerNameFromFileAndReg("DC03", names));
        }
    }
}
