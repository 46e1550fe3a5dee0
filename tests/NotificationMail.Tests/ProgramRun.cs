/*
 * Drives the built program as a child process for the end-to-end tests. Each ProgramRun gets its
 * own program folder and registry folder, plus helpers that lay down notify.dat, FSDB.db and aged
 * files. It can also start a fake SMTP server on a port chosen at construction. Run, or Start and
 * then WaitForExit, launches the program, and Mails, SentItems, Outbox, AlertRows, Log and
 * OpenFiles read back what it did. Dispose kills the process, stops SMTP and deletes both folders.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MimeKit;
using netDumbster.smtp;
using Xunit;

namespace NotificationMail.Tests
{
    /// <summary>
    /// The built program copied into a temp folder of its own, with its data files, started under Mono
    /// as its users run it (MONO_IOMAP=all), with its registry kept in a temp folder.
    /// </summary>
    internal sealed class ProgramRun : IDisposable
    {
        /// <summary>
        /// A GUID per instance gives each run a folder of its own.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "notify-" + Guid.NewGuid().ToString("N"));
        public readonly string RegistryPath;
        /// <summary>
        /// Chosen at construction so notify.dat can name the port before StartSmtp binds it. A run
        /// without StartSmtp gets a port that nobody listens on.
        /// </summary>
        public readonly int Port = FreePort();
        private SimpleSmtpServer m_smtp;
        private Process m_process;
        /// <summary>
        /// Set by the first line of standard output, which Run treats as the program's prompt.
        /// </summary>
        private readonly ManualResetEvent m_prompted = new ManualResetEvent(false);

        public ProgramRun()
        {
            RegistryPath = Dir + "-registry";
            Directory.CreateDirectory(RegistryPath);
            Directory.CreateDirectory(Path.Combine(Dir, "Notifications", "NotificationsLogs"));
            // Copies each file of the test output folder, which holds the built program and its
            // libraries; subfolders are not copied.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                File.Copy(file, Path.Combine(Dir, Path.GetFileName(file)));
            }
        }

        public string Log
        {
            get
            {
                string path = Path.Combine(Dir, "Notifications", "NotificationsLogs", "NotificationAlert.log");
                // Empty until the program first logs, so callers can poll Contains before the file
                // exists.
                return File.Exists(path) ? File.ReadAllText(path) : "";
            }
        }

        public string[] SentItems => EmlFiles("Sent items");

        public string[] Outbox => EmlFiles("Outbox");

        /// <summary>
        /// Throws NullReferenceException if Start was never called.
        /// </summary>
        public bool HasExited => m_process.HasExited;

        /// <summary>`ls -l` of the program's open files, taken at its first prompt, after its checks ran.</summary>
        public string OpenFiles { get; private set; }

        /// <summary>
        /// Booleans are written with bool.ToString, so the flag tags hold True or False.
        /// </summary>
        public static string NotifyDat(bool domainAudit, bool fileServerAudit, bool sqlInsertion, bool diskMemory,
            int port, string login = "", string pwd = "", string alertFlag = "true", string rcpt = "ops@example.test;admin@example.test", string body = "")
        {
            // The lines are joined with CRLF, and the trailing empty string ends the text with a
            // line break, so a second account section can be appended directly.
            return string.Join("\r\n", new[]
            {
                "<ALERT_FLAG>" + alertFlag + "</ALERT_FLAG>",
                "<EMAIL_ACCOUNT>",
                "<SENDER>alerts@example.test</SENDER>",
                "<LOGIN>" + login + "</LOGIN>",
                "<PWD>" + pwd + "</PWD>",
                "<SERVER>127.0.0.1</SERVER>",
                "<SSL_FLAG>false</SSL_FLAG>",
                "<PORT>" + port + "</PORT>",
                "<RCPT>" + rcpt + "</RCPT>",
                "<ALERTTYPE>Audit</ALERTTYPE>",
                "<ACTION>Mail</ACTION>",
                "<DOMAIN_AUDIT_FLAG>" + domainAudit + "</DOMAIN_AUDIT_FLAG>",
                "<FSANETAPP_AUDIT_FLAG>" + fileServerAudit + "</FSANETAPP_AUDIT_FLAG>",
                "<SQL_INSERTION_FLAG>" + sqlInsertion + "</SQL_INSERTION_FLAG>",
                "<DISK_MEMORY_FLAG>" + diskMemory + "</DISK_MEMORY_FLAG>",
                "<DISK_MEMORY_SIZE>10</DISK_MEMORY_SIZE>",
                "<TIME>1</TIME>",
                "<BODY>" + body + "</BODY>",
                "</EMAIL_ACCOUNT>",
                ""
            });
        }

        /// <summary>Writes a file below the program's folder, last written the given minutes ago.</summary>
        public void WriteFile(string relativePath, string text, int minutesOld = 0)
        {
            string path = Path.Combine(Dir, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            // Set after writing, because the write itself stamps the current time; with minutesOld
            // set to 20, the file looks 20 minutes old.
            File.SetLastWriteTime(path, DateTime.Now.AddMinutes(-minutesOld));
        }

        /// <summary>FSA/DBSetting/FSDB.db with HostsList and AgentHostsInfo.</summary>
        public void WriteHosts(params Tuple<string, int>[] hosts)
        {
            Directory.CreateDirectory(Path.Combine(Dir, "FSA", "DBSetting"));
            // SQLite creates the file when it opens it. CREATE TABLE fails if the tables already
            // exist, so call this once per run.
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(Dir, "FSA", "DBSetting", "FSDB.db")))
            {
                connection.Open();
                Execute(connection, "CREATE TABLE HostsList(Host_Name TEXT); CREATE TABLE AgentHostsInfo(Host_Name TEXT, HostType INTEGER);");
                foreach (Tuple<string, int> host in hosts)
                {
                    // Each host gets one row in each table, and its type is stored only in
                    // AgentHostsInfo.
                    Execute(connection, "INSERT INTO HostsList VALUES('" + host.Item1 + "'); INSERT INTO AgentHostsInfo VALUES('" + host.Item1 + "', " + host.Item2 + ");");
                }
            }
        }

        public void StartSmtp()
        {
            // Must run before the program sends anything, and before Mails, which reads m_smtp.
            m_smtp = Configuration.Configure().WithAddress(IPAddress.Loopback).WithPort(Port).Build();
        }

        /// <summary>Each mail the SMTP server received: its recipients and its HTML.</summary>
        public List<Tuple<string[], string>> Mails()
        {
            // Re-parses each raw message with MimeKit to get its HTML part instead of the raw
            // encoded text.
            return m_smtp.ReceivedEmail.Select(mail => Tuple.Create(
                mail.ToAddresses.Select(address => address.Address).ToArray(),
                MimeMessage.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(mail.Data))).HtmlBody)).ToList();
        }

        /// <summary>The _To column of each row of tblNotificationAlert in LocalNotify.db.</summary>
        public List<string> AlertRows()
        {
            var rows = new List<string>();
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(Dir, "Notifications", "LocalNotify.db")))
            {
                connection.Open();
                SQLiteCommand command = connection.CreateCommand();
                command.CommandText = "SELECT _To FROM tblNotificationAlert";
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add(reader.GetString(0));
                    }
                }
            }
            return rows;
        }

        public void Start()
        {
            // The executable path is quoted in case the temp folder path contains spaces.
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "NotificationMail.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = Dir
            };
            // Makes Mono ignore case and accept backslashes in file paths.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = RegistryPath;
            m_process = Process.Start(info);
            // Attached before BeginOutputReadLine, so the first output line is not missed.
            m_process.OutputDataReceived += (sender, e) => m_prompted.Set();
            m_process.BeginOutputReadLine();
        }

        public bool WaitForExit(int seconds)
        {
            return m_process.WaitForExit(seconds * 1000);
        }

        /// <summary>Starts the program, types `exit` at its prompt, and waits for it to end.</summary>
        public void Run()
        {
            Start();
            Assert.True(m_prompted.WaitOne(90000), "the program did not prompt");
            // Lists /proc/PID/fd on Linux while the program waits at its prompt; each entry links
            // to a file the program has open.
            Process ls = Process.Start(new ProcessStartInfo("ls", "-l /proc/" + m_process.Id + "/fd") { UseShellExecute = false, RedirectStandardOutput = true });
            OpenFiles = ls.StandardOutput.ReadToEnd();
            ls.WaitForExit();
            m_process.StandardInput.WriteLine("exit");
            m_process.StandardInput.Flush();
            Assert.True(WaitForExit(90), "the program did not end on exit");
        }

        public void Dispose()
        {
            // Kills a program still running, for example after an assertion in Run failed, so the
            // folders can be deleted.
            if (m_process != null && !m_process.HasExited)
            {
                m_process.Kill();
            }
            if (m_smtp != null)
            {
                m_smtp.Stop();
            }
            foreach (string folder in new[] { Dir, RegistryPath })
            {
                // DirectoryNotFoundException derives from IOException, so a folder that is already
                // gone is ignored.
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        private string[] EmlFiles(string folder)
        {
            string path = Path.Combine(Dir, "License Alerts", "AlertReports", folder);
            // Empty when the program never created the folder.
            return Directory.Exists(path) ? Directory.GetFiles(path, "*.eml") : new string[0];
        }

        private static void Execute(SQLiteConnection connection, string sql)
        {
            SQLiteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            // Runs every statement of a multi-statement string, such as the ones WriteHosts
            // passes.
            command.ExecuteNonQuery();
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port. The listener stops at once,
            // leaving the port free for the SMTP server or unused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
