/*
 * Runs the program once for the whole AuditAlertTests class, with all four checks switched on. It
 * seeds registry values, per-domain server lists, a hosts database and notification files of
 * chosen ages, then starts the fake SMTP server and runs the program. Each test picks one mail by
 * a heading it contains and checks which servers appear in it. xUnit builds the fixture once per
 * class, so every test reads the same six mails and no test may change the run.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace NotificationMail.Tests
{
    /// <summary>
    /// One run with every check on: domain corp.test in the registry, its server lists beside the program,
    /// domain gponly.test with Group Policy alone, domain nogpcomm.test whose Group Policy key has no AG_COMM, and file servers in FSDB.db with their FSA/Notification files.
    /// </summary>
    public sealed class AuditRunFixture : IDisposable
    {
        /// <summary>
        /// Every SetValues key is appended straight to this prefix, so the trailing backslash
        /// separates it from the domain name that begins each key.
        /// </summary>
        private const string ActLogs = @"SOFTWARE\WOW6432Node\SysazoAuditor Suite\SysazoAuditor Suite\ActLogs\";

        internal readonly ProgramRun Run = new ProgramRun();

        public AuditRunFixture()
        {
            // The test process keeps its registry where the program will read it.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Run.RegistryPath);
            // DC01 failed and DC02 started. DC03 stopped for disk space, and DC09 failed but
            // appears in no server list. Only DC01 should reach the domain mail, and only DC03 the
            // disk-space mail.
            SetValues(@"corp.test\Active Directory\AG_COMM", "DC01", "Connection failed: RPC server unavailable", "DC02", "Auditing started",
                "DC03", "Auditing stopped: not enough disk space", "DC09", "Connection failed: not in the lists");
            SetValues(@"corp.test\Active Directory\DT_INST", "DT_INST", "Data insertion failed for Active Directory");
            // The registry has GPSRV01 while ClientExchSrvinfo.dat has gpsrv01, so this server
            // showing up in the domain mail proves names match regardless of case.
            SetValues(@"corp.test\Group Policy\AG_COMM", "GPSRV01", "Connection failed: access denied");
            SetValues(@"corp.test\Group Policy\DT_INST", "DT_INST", "Data insertion failed for Group Policy");
            SetValues(@"gponly.test\Group Policy\AG_COMM", "GPSRV02", "Connection failed: access denied");
            // This domain has no Group Policy AG_COMM key and an empty DT_INST value. DC11 must
            // still be listed, and the total of six mails shows that the empty value adds none.
            SetValues(@"nogpcomm.test\Active Directory\AG_COMM", "DC11", "Connection failed: host offline");
            SetValues(@"nogpcomm.test\Group Policy\DT_INST", "DT_INST", "");

            Run.StartSmtp();
            Run.WriteFile(@"Notifications/notify.dat", ProgramRun.NotifyDat(true, true, true, true, Run.Port));
            Run.WriteFile("corp.test/info.dat", "");
            Run.WriteFile("corp.test/ADDCinfo.dat", "DC01\r\nDC02\r\nDC03\r\n");
            Run.WriteFile("corp.test/ClientExchSrvinfo.dat", "gpsrv01\r\n");
            Run.WriteFile("gponly.test/info.dat", "");
            Run.WriteFile("gponly.test/ClientExchSrvinfo.dat", "GPSRV02\r\n");
            Run.WriteFile("nogpcomm.test/info.dat", "");
            Run.WriteFile("nogpcomm.test/ADDCinfo.dat", "DC11\r\n");
            // WINMISSING and WINSTALE have type 0, which the audit mail labels as a Windows
            // server. CLUSTER01 has type 2, which it labels as a cluster, and gets no notification
            // file.
            Run.WriteHosts(Tuple.Create("WINFRESH", 0), Tuple.Create("WINMISSING", 0), Tuple.Create("WINSTALE", 0), Tuple.Create("CLUSTER01", 2));
            // Ages in minutes, measured against the fifteen-minute rule: WINFRESH's files are 1
            // minute old and WINSTALE's are 20, while WINMISSING has none.
            Run.WriteFile("FSA/Notification/WINFRESH.txt", "", 1);
            Run.WriteFile("FSA/Notification/WINSTALE.txt", "", 20);
            Run.WriteFile("FSA/Notification/Insertion_Failed/WINFRESH.txt", "", 1);
            Run.WriteFile("FSA/Notification/Insertion_Failed/WINSTALE.txt", "", 20);

            Run.Run();
        }

        /// <summary>The HTML of the one mail whose text holds the heading.</summary>
        public string Mail(string heading)
        {
            // Assert.Single fails when no mail, or more than one mail, contains the heading, so
            // each heading must be unique across the run.
            return Assert.Single(Run.Mails().Select(mail => mail.Item2), html => html.Contains(heading));
        }

        public void Dispose()
        {
            Run.Dispose();
        }

        private static void SetValues(string key, params string[] namesAndValues)
        {
            using (RegistryKey registryKey = Registry.LocalMachine.CreateSubKey(ActLogs + key))
            {
                // Arguments come in name and value pairs, and an odd count would index past the
                // end on the last name.
                for (int i = 0; i < namesAndValues.Length; i += 2)
                {
                    registryKey.SetValue(namesAndValues[i], namesAndValues[i + 1]);
                }
            }
        }
    }

    public class AuditAlertTests : IClassFixture<AuditRunFixture>
    {
        private readonly AuditRunFixture m_fixture;

        public AuditAlertTests(AuditRunFixture fixture)
        {
            m_fixture = fixture;
        }

        [Fact]
        public void DomainAudit_ListsFailedServersNamedInServerFiles()
        {
            string html = m_fixture.Mail("Active directory, Exchange server or Group policy failed record(s)");

            Assert.Contains(">DC01<", html);
            Assert.Contains(">GPSRV01<", html);
            Assert.Contains(">GPSRV02<", html);
            Assert.Contains(">DC11<", html);
            // DC09 failed but is in no server file; DC02 and DC03 did not fail to connect.
            Assert.DoesNotContain("DC09", html);
            Assert.DoesNotContain("DC02", html);
            Assert.DoesNotContain("DC03", html);
        }

        [Fact]
        public void DiskSpace_ListsServerWhoseAuditingStopped()
        {
            string html = m_fixture.Mail("Disk Space failed records");

            Assert.Contains(">DC03<", html);
            Assert.Contains("Auditing stopped: not enough disk space", html);
            Assert.DoesNotContain("DC01", html);
        }

        [Fact]
        public void DataInsertion_MailsDomainFailuresAndFileServerWithFreshFile()
        {
            Assert.Contains("Data insertion failed for Active Directory", m_fixture.Mail("Data insertion failed records for exchange AD"));
            Assert.Contains("Data insertion failed for Group Policy", m_fixture.Mail("Data insertion failed records for Group Policy"));
            string fileServers = m_fixture.Mail("The Insertion to database may be failed");
            // In Insertion_Failed, a recent file marks a failure: the 1-minute-old file is listed
            // and the 20-minute-old one is not.
            Assert.Contains(">WINFRESH<", fileServers);
            Assert.DoesNotContain("WINSTALE", fileServers);
        }

        [Fact]
        public void FileServerAudit_ListsMissingStaleAndClusterHostsWithTheirTypes()
        {
            string html = m_fixture.Mail("The auditing may be stopped for the following File Server(s)");

            Assert.Contains(">WINMISSING<", html);
            Assert.Contains(">WINSTALE<", html);
            Assert.Contains(">CLUSTER01<", html);
            Assert.Contains("NetApp Cluster", html);
            Assert.Contains("Windows Server", html);
            Assert.DoesNotContain("WINFRESH", html);
            // Six mails in all: domain, disk space, two domain insertion mails, file-server
            // insertion and file-server audit.
            Assert.Equal(6, m_fixture.Run.Mails().Count);
            // OpenFiles was captured while the program waited at its prompt, so this asserts the
            // database is no longer held open once the checks have run.
            Assert.DoesNotContain("NotiFyFsdb.db", m_fixture.Run.OpenFiles);
        }
    }
}
