/*
 * Runs a console-hosted notification service that checks several failure sources and mails what it
 * finds. The sources are the registry, marker files and folders, a copied SQLite host database and
 * Windows service states. Settings come from notify.dat as one `<LEP_SEP>`-joined section per mail
 * account, and each alert is sent once per section through System.Net.Mail, with Chilkat as the
 * fallback. Construction drives everything: StartNotification does a first pass, starts two
 * System.Timers timers and then blocks on console input. In each pass the shared lists are loaded
 * first, then a table builder writes m_strMessageBodyTable just before OnSendNotification sends
 * it, so every builder must stay paired with its send. Sent and failed messages are archived as
 * .eml files, and each send attempt adds a row to a local SQLite table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Net.Mail;
using System.Net.Mime;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayer;
using Microsoft.Win32;
using System.Data.SQLite;
using System.ServiceProcess;
using System.Web;
using System.Timers;
using System.Threading;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace NotificationMail
{
    /// <summary>
    /// Holds all state for one notification run in instance fields. The methods pass data mostly
    /// through these fields rather than through return values, so the order in which a pass fills
    /// the lists before building tables matters. Both timer handlers are marked Synchronized, which
    /// locks on this instance, so a periodic pass and a settings check never run at the same time.
    /// </summary>
    public class Notify
    {
        /// <summary>
        /// Active settings. They are replaced wholesale when notify.dat is read, then rewritten
        /// field by field by UpdateNotifyInfo for each account section inside OnSendNotification,
        /// so after a send loop they hold the last section's values. m_strDomainNameForError and
        /// m_strErrorModule are set by the registry scan and feed the %DOMAIN_NAME% and
        /// %MODULE_FAILED% placeholders.
        /// </summary>
        private NotifyFileInfo m_objNotiFyFileInfo = new NotifyFileInfo();
        /// <summary>
        /// Static, so shared by every Notify instance. SetTimer replaces both timers whenever the
        /// settings change; this one drives MonitorContinuouslyNotify.
        /// </summary>
        private static System.Timers.Timer timerMonitorConnections;
        /// <summary>
        /// Fires TimerForCheckFileUpdate every 30 seconds to detect edits to notify.dat.
        /// </summary>
        private static System.Timers.Timer timerForNotifyFileUpdate;
        /// <summary>
        /// Filled only by ReadAndSendDomainNotification, with every info.dat path found below the
        /// root directory.
        /// </summary>
        private string[] m_strDirDomainArr;

        /// <summary>
        /// One entry per mail-account block in notify.dat. Each entry is a single string of values
        /// joined by `&lt;LEP_SEP&gt;` in the order GetAlertSections met the tags, and
        /// UpdateNotifyInfo reads it back by position. ReadNotifyFileInfo replaces this list on
        /// every read, including the 30-second check.
        /// </summary>
        public List<string> m_objListAlert = new List<string>();
        /// <summary>
        /// Domain audit details read from the registry. They are reloaded each pass when the
        /// domain, disk or SQL flag is set, and the AD, disk-space and DB-error table builders all
        /// iterate them.
        /// </summary>
        List<DomainAuditDetails> m_pListAllDomainAuditInfo = new List<DomainAuditDetails>();
        private List<FailedDomainAuditInfo> m_pListFailedDomainAuditInfo = new List<FailedDomainAuditInfo>();
        private List<FailedDBDomainAuditInfo> m_pListFailedDBDomainAuditInfo = new List<FailedDBDomainAuditInfo>();
        /// <summary>
        /// Hosts read from the copied file-server database. They are loaded when the FSA or SQL
        /// flag is set and are read by both failure-list builders and by the licence table.
        /// </summary>
        private List<NetAppFileServerInfo> m_pAllListNetAppFileServerInfo = new List<NetAppFileServerInfo>();
        /// <summary>
        /// Filled by GetFailureListForFSA and rendered by getHtmlInTable with argument 1.
        /// </summary>
        private List<FileServerFailureInfo> m_pListFileServerFailureInfo = new List<FileServerFailureInfo>();
        private List<FileServerSuccessInfo> m_pListFileServerSuccessInfo = new List<FileServerSuccessInfo>();
        /// <summary>
        /// Filled by GetDbInsertFailureListForFSA and rendered by getHtmlInTable with argument 2.
        /// </summary>
        private List<FsaDbInsertFailedInfo> m_pListFsaDbInsertFailedInfo = new List<FsaDbInsertFailedInfo>();

        /// <summary>
        /// SQL Server connection details for CreateDataBase, CreateDbTables and
        /// InsertSendAlertInformationInDB; ReadDBInfo replaces them from a settings file. The field
        /// starts as an empty DatabaseInfo, so the null checks in the create methods pass even if
        /// ReadDBInfo never ran.
        /// </summary>
        DatabaseInfo m_DBInfo = new DatabaseInfo();

        public string m_strAlertAllValues = "";
        public string m_strAlertFilePathName = "";
        public string m_strSenderEmailAddress = "";
        /// <summary>
        /// HTML table for the alert being sent. Each table builder writes it immediately before
        /// OnSendNotification, and every sender appends it after the body template's paragraphs. A
        /// stale value is therefore sent by any path that calls OnSendNotification without
        /// rebuilding it first.
        /// </summary>
        public string m_strMessageBodyTable = "";
        public string m_strLoginUserName = "";
        public string m_strLoginPassword = "";
        public string m_strLoginserverIp = "";
        public string m_strReceiverEmailAddress = "";
        /// <summary>
        /// These subject, time and content fields, together with the from, to, cc and bcc fields
        /// below, supply the %SUBJECT%, %TIME%, %CONTENT%, %FROM%, %TO%, %CC% and %BCC%
        /// placeholders in every sender. They start as empty strings, which then appear as empty
        /// bold tags.
        /// </summary>
        public string m_strSubjectForSendAlertOnly = "";
        public string m_strEmailSentAtForAlert = "";
        public string m_strContentTypeForAlert = "";
        public string m_strActionForAlert = "";
        public string m_strAlertTypeForAlert = "";
        public string m_strFromEmailaddress = "";
        public string m_strToRecipientEmailAddress = "";
        public string m_strCCRecipientEmailAddress = "";
        public string m_strBCCRecipientEmailAddress = "";
        public string m_strEmailDir = "";
        public string m_strEmailDirFailed = "";
        /// <summary>
        /// Set by UpdateNotifyInfo when both the login and the decrypted password are empty.
        /// OnSendNotification reads it once, before its loop, to choose between the anonymous and
        /// the credentialed path.
        /// </summary>
        public bool m_bIsWithoutCred = false;
        /// <summary>
        /// Mirrors the ALERT_FLAG value of the last notify.dat read; while it is false
        /// OnSendNotification sends nothing and ReadNotifyFileInfo parses no sections.
        /// </summary>
        public bool m_bIsAlertEnabled = false;
        int m_iPort = 25;

        /// <summary>
        /// Folder for NotificationAlert.log. StartNotification sets it, and WriteErrorLogForAlert
        /// sets it lazily when logging happens earlier, as it can from the constructor's catch.
        /// </summary>
        public string m_LogFolderpath;

        /// <summary>
        /// Used only by ReadFileServerAndNetAppInfo for the copied host database, and closed in
        /// that method's finally block on every call.
        /// </summary>
        public SQLiteConnection sqlLite_Connection;
        /// <summary>
        /// Connection to LocalNotify.db. ConnectLocalDBSqLite opens it; CreateLocalTable,
        /// InsertLocalDatabase and ReadDataLocalSqLiteDB use it, and the last of these closes it.
        /// </summary>
        public SQLiteConnection m_sqlLite_Connection;

        public SQLiteCommand sqlLite_Command;
        public SQLiteTransaction sqlLite_Transact;
        public SQLiteDataReader sql_DataReader;

        /// <summary>
        /// Constructing the object runs the whole service. StartNotification does the first pass,
        /// starts the timers and then loops on console input, so the constructor returns only after
        /// the user types exit or after startup stops early. A missing notify.dat ends the process
        /// from inside the call. Exceptions that escape startup are logged rather than rethrown.
        /// </summary>
        public Notify()
        {
            try
            {
                // Removes a log file at the root of drive C before anything else runs. The log
                // this class writes is NotificationAlert.log under the
                // Notifications\NotificationsLogs folder, not this file.
                if (File.Exists(@"C:\NotificationAlert.log"))
                {
                    File.Delete(@"C:\NotificationAlert.log");
                }

                #region Setup Licensing
                // Chilkat is unlocked here, before StartNotification reaches any MailMan or Email
                // use in the send methods. The returned flag stays only in the local success.
                Chilkat.Http http = new Chilkat.Http();
                bool success;
                success = http.UnlockComponent("YOUR_CHILKAT_UNLOCK_CODE");
                #endregion Setup Licensing

                StartNotification();
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
        }

        /// <summary>
        /// Every path in this class is built from this root. If GetDefaultLASDir fails it returns
        /// an empty string, and all derived paths then start with a bare backslash.
        /// </summary>
        public string GetExecutingDirectoryName()
        {
            return GetDefaultLASDir();
        }

        /// <summary>
        /// Creates the database named in m_DBInfo by connecting to master, because the target
        /// catalog may not exist yet. If the database already exists, or the name is null (which
        /// becomes an empty quoted name), SQL Server rejects the statement and the catch only logs
        /// the message.
        /// </summary>
        public void CreateDataBase()
        {
            try
            {
                if (m_DBInfo != null)
                {
                    // connect DB using master
                    SqlConnectionStringBuilder sqlConStrBuilder = new SqlConnectionStringBuilder();
                    sqlConStrBuilder.DataSource = m_DBInfo.ServerName;

                    // default database can't be found to catch master here
                    sqlConStrBuilder.InitialCatalog = "master";

                    sqlConStrBuilder.IntegratedSecurity = m_DBInfo.WindowsAuthentication;
                    // With Windows authentication the user and password are blanked so that only
                    // integrated security is used; otherwise SQL credentials from m_DBInfo are
                    // used.
                    sqlConStrBuilder.UserID = (m_DBInfo.WindowsAuthentication) ? string.Empty : m_DBInfo.UserName;
                    sqlConStrBuilder.Password = (m_DBInfo.WindowsAuthentication) ? string.Empty : m_DBInfo.Password;

                    // SqlClient accepts SSPI as equivalent to True. The trailing semicolon is
                    // trimmed so the appended keyword forms one clean pair, giving a 300-second
                    // connect timeout; commands get 180 seconds.
                    string strOrignalConnectionString = sqlConStrBuilder.ConnectionString.Replace("Integrated Security=True", "Integrated Security=SSPI");

                    using (SqlConnection sqlConn = new SqlConnection(strOrignalConnectionString.TrimEnd(';') + ";Connection TimeOut=300"))
                    {
                        using (SqlCommand objDBCommand = new SqlCommand())
                        {
                            objDBCommand.Connection = sqlConn;
                            objDBCommand.CommandTimeout = 180;

                            // A newly constructed connection is Closed, so this block always runs;
                            // the State test only matters if the connection were reused.
                            if (sqlConn.State != ConnectionState.Open)
                            {
                                sqlConn.Open();
                                // The name is wrapped in double quotes with any embedded double
                                // quote doubled, so a name like a"b becomes "a""b" and stays a
                                // single identifier.
                                string strCreateDatabaseQuery = "CREATE DATABASE \"" + (m_DBInfo.DatabaseName ?? "").Replace("\"", "\"\"") + "\"";
                                objDBCommand.CommandText = strCreateDatabaseQuery;
                                objDBCommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
        }

        /// <summary>
        /// Makes sure the database exists, then creates tblNotificationAlert in it if no dbo-owned
        /// object of that name exists. CreateDataBase logs and continues on failure, so an existing
        /// database does not stop the table step.
        /// </summary>
        public void CreateDbTables()
        {
            try
            {
                CreateDataBase();
                if (m_DBInfo != null)
                {
                    SqlConnectionStringBuilder sqlConStrBuilder = new SqlConnectionStringBuilder();
                    sqlConStrBuilder.DataSource = m_DBInfo.ServerName;
                    sqlConStrBuilder.InitialCatalog = m_DBInfo.DatabaseName;

                    sqlConStrBuilder.IntegratedSecurity = m_DBInfo.WindowsAuthentication;
                    sqlConStrBuilder.UserID = (m_DBInfo.WindowsAuthentication) ? string.Empty : m_DBInfo.UserName;
                    sqlConStrBuilder.Password = (m_DBInfo.WindowsAuthentication) ? string.Empty : m_DBInfo.Password;

                    string strOrignalConnectionString = sqlConStrBuilder.ConnectionString.Replace("Integrated Security=True", "Integrated Security=SSPI");

                    using (SqlConnection sqlConn = new SqlConnection(strOrignalConnectionString.TrimEnd(';') + ";Connection TimeOut=300"))
                    {
                        using (SqlCommand objDBCommand = new SqlCommand())
                        {
                            objDBCommand.Connection = sqlConn;
                            objDBCommand.CommandTimeout = 180;

                            if (sqlConn.State != ConnectionState.Open)
                            {
                                sqlConn.Open();

                                string tableName = "tblNotificationAlert";
                                // Errors from the table script are discarded here without logging.
                                // Connection failures happen before this try and fall to the outer
                                // catch, which does log them.
                                try
                                {
                                    // The IF NOT EXISTS test looks in sysobjects for this name
                                    // with uid 1, the dbo schema, so running the script again
                                    // leaves an existing table untouched. The column names match
                                    // the INSERT in InsertSendAlertInformationInDB. Apart from the
                                    // identity Id, AlertType is the only NOT NULL column, so a
                                    // record without an alert type cannot be stored.
                                    string strCreateTable = "IF NOT EXISTS( SELECT [id] FROM dbo.sysobjects WHERE name = N'" + tableName + @"' AND uid = 1 ) 
BEGIN 
CREATE TABLE [dbo].[" + tableName + @"] ([Id] [int] IDENTITY(1,1) NOT NULL, 
 [_When][datetime] NULL, " +
"    [EmailBody]  [nvarchar](MAX) NULL, " +
"    [Subject]  [nvarchar](2048) NULL, " +
"    [Status]  [int] NULL , " +
"    [Message] [nvarchar](MAX) NULL, " +
"    [_From]  [nvarchar](1024) NULL, " +
"    [_To]  [nvarchar](MAX) NULL, " +
"    [AlertType]  [nvarchar](150) NOT NULL, "+
"    [_Action]  [nvarchar](1048) NULL, " +
"    [ReservedStr1]  [nvarchar](2048) NULL, " +
"    [ReservedStr2] [nvarchar] (MAX) NULL, "+
"    [ReservedInt1]  int NULL, " +
"    [ReservedInt2]  int NULL, " +
"    [ReservedDateTime] [datetime] NULL , " +
" CONSTRAINT [PK_" + tableName + "] PRIMARY KEY CLUSTERED " +
"( " +
"[Id] ASC " +
") WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) " +
") " +
"END " +
"";

                                    objDBCommand.CommandText = strCreateTable;
                                    objDBCommand.ExecuteNonQuery();
                                }
                                catch (Exception) { }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
        }

        /// <summary>
        /// Opens, or creates, LocalNotify.db inside the given folder and keeps the open connection
        /// in m_sqlLite_Connection for the local table, insert and read methods. It returns true
        /// once Open succeeds, even if the following table creation fails. If Open throws, the
        /// field keeps its previous value and false is returned.
        /// </summary>
        public bool ConnectLocalDBSqLite(string strLocalDbFilePath)
        {
            bool bStatus = false;
            try
            {
                // Example: the folder C:\Root\Notifications gives the database file
                // C:\Root\Notifications\LocalNotify.db.
                string strConnectionString = "URI=file:" + strLocalDbFilePath + "\\" + "LocalNotify.db;cache=shared;Compress=True;";
                SQLiteConnection objLocalDbConnection = new SQLiteConnection(strConnectionString);
                objLocalDbConnection.Open();
                m_sqlLite_Connection = objLocalDbConnection;
                bStatus = true;
                CreateLocalTable();
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
            return bStatus;
        }

        /// <summary>
        /// Creates the local table with no IF NOT EXISTS, so once the table exists each call throws
        /// and the catch only logs the message. StartNotification calls this again right after
        /// ConnectLocalDBSqLite has already done so, which is such a case. The local layout names
        /// its error column ErrorMessage and has fewer reserved columns than the SQL Server table.
        /// </summary>
        public void CreateLocalTable()
        {
            try
            {
                //Create Table tblNotificationAlert in LocalDB

                string stm = "CREATE TABLE tblNotificationAlert" +
                    "(ID INTEGER PRIMARY KEY," +
                    "_When TEXT ," +
                    "EmailBody TEXT ," +
                    "Subject TEXT ," +
                    "Status int ," +
                    "ErrorMessage TEXT," +
                    "_From TEXT," +
                    "_To TEXT," +
                    "AlertType TEXT," +
                    "_Action TEXT," +
                    "ReservedStr1 TEXT," +
                    "ReservedInt1 int"+
                    ")";

                // If ConnectLocalDBSqLite never succeeded, m_sqlLite_Connection is still null
                // here; the resulting NullReferenceException is caught and logged.
                SQLiteCommand cmd = m_sqlLite_Connection.CreateCommand();
                cmd.CommandText = stm;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
        }

        /// <summary>
        /// Adds one row per send attempt to the local table. Status, AlertType and _Action are not
        /// written, so the row holds only the time, body, subject, error text and addresses.
        /// </summary>
        public void InsertLocalDatabase(ExchangeAlertInfoDB objExchangeAlertInfo)
        {
            try
            {
                SQLiteCommand cmd = m_sqlLite_Connection.CreateCommand();

                cmd.CommandText = "INSERT INTO tblNotificationAlert(_When, EmailBody,Subject,ErrorMessage,_From,_To)  VALUES (@When, @EmailBody, @Subject, @ErrorMessage, @From, @To)";
                // Convert.ToString formats the DateTime with the current culture, so the stored
                // _When text follows the machine's regional settings.
                cmd.Parameters.AddWithValue("@When", Convert.ToString(objExchangeAlertInfo.m_dtAlertTime));
                // The senders store the body with single quotes doubled for SQL literals.
                // Parameters need no escaping, so doubled quotes are folded back here: it''s is
                // stored as it's.
                cmd.Parameters.AddWithValue("@EmailBody", (objExchangeAlertInfo.m_strEmailBody ?? "").Replace("''", "'"));
                cmd.Parameters.AddWithValue("@Subject", objExchangeAlertInfo.m_strSubjectForAlert ?? "");
                cmd.Parameters.AddWithValue("@ErrorMessage", objExchangeAlertInfo.m_strErrorMsg ?? "");
                cmd.Parameters.AddWithValue("@From", objExchangeAlertInfo.m_strFromAlert ?? "");
                cmd.Parameters.AddWithValue("@To", objExchangeAlertInfo.m_strToAlert ?? "");
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
        }

        /// <summary>
        /// Prints the ID of each local row to the console and then closes m_sqlLite_Connection.
        /// After this call, InsertLocalDatabase needs ConnectLocalDBSqLite to reopen the
        /// connection.
        /// </summary>
        public void ReadDataLocalSqLiteDB()
        {
            try
            {
                SQLiteDataReader sqlDataReader;

                SQLiteCommand cmd = m_sqlLite_Connection.CreateCommand();
                cmd.CommandText = "SELECT * FROM tblNotificationAlert";

                sqlDataReader = cmd.ExecuteReader();

                while (sqlDataReader.Read())
                {
                    int iID = sqlDataReader.GetInt32(0);
                    // Ordinal 1 in the local layout is the _When column, so this reads the time
                    // text whatever the local variable is called.
                    string strEmailBody = sqlDataReader.GetString(1);

                    Console.WriteLine(iID);
                }

                m_sqlLite_Connection.Close();
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
        }




        private bool ReadDBInfo(string DataBaseInfoPath)
        {
            #region Read and Set DB Info
            bool bResult = false;
            try
            {
                Thread.Sleep(10);
                string[] strArry = System.IO.File.ReadAllLines(DataBaseInfoPath, Encoding.Unicode);
                if (strArry.Length > 5)
                {
                    m_DBInfo = new DatabaseInfo();
                    m_DBInfo.ServerName = strArry[1];
                    WriteErrorLogForAlert("DB Server Name : " + m_DBInfo.ServerName);
                    m_DBInfo.WindowsAuthentication = true;
                    if (int.Parse(strArry[2]) == 0)
                    {
                        m_DBInfo.WindowsAuthentication = false;
                        m_DBInfo.UserName = strArry[3];
                        m_DBInfo.Password = SysazoEncryption.DecryptString(strArry[4]);
                    }
                    m_DBInfo.DatabaseName = strArry[5];
                    WriteErrorLogForAlert("DB Name : " + m_DBInfo.DatabaseName);
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
            #endregion Read and Set DB Info
            return bResult;
        }

        /// <summary>
        /// Derives the product root from the assembly folder by removing a \Notifications\x64 or
        /// \Notifications\x32 segment, with x64 checked first. For example,
        /// C:\Root\Notifications\x64 becomes C:\Root. A folder with neither segment is returned
        /// unchanged, and any exception yields an empty string.
        /// </summary>
        public string GetDefaultLASDir()
        {
            string strResult = "";
            try
            {
                strResult = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string strNotifyFolder_x32 = "\\Notifications\\x32";
                string strNotifyFolder_x64 = "\\Notifications\\x64";

                if (strResult.Contains(strNotifyFolder_x64))
                {
                    strResult = strResult.Replace(strNotifyFolder_x64, "");
                }
                else if (strResult.Contains(strNotifyFolder_x32))
                {
                    strResult = strResult.Replace(strNotifyFolder_x32, "");
                }

            }
            catch (Exception)
            {
            }
            return strResult;
        }

        /// <summary>
        /// Copies FSDB.db to NotiFyFsdb.db in the same DBSetting folder, overwriting an older copy,
        /// so the query in ReadFileServerAndNetAppInfo opens the copy rather than FSDB.db itself. A
        /// missing source or a locked target is logged, and any existing copy stays as it was.
        /// </summary>
        public void CopyFileFromOneToAnother()
        {
            try
            {
                string strMainFsDBFilePath = GetExecutingDirectoryName() + @"\FSA\DBSetting\" + "FSDB.db";

                string destFile = GetExecutingDirectoryName() + @"\FSA\DBSetting\" + "NotiFyFsdb.db";

                System.IO.File.Copy(strMainFsDBFilePath, destFile, true);
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
        }

        /// <summary>
        /// Performs the first full pass and then blocks. The order matters: folders and the local
        /// database come first so that sends can archive and record; notify.dat must parse before
        /// any flag is read; each list is loaded before the builders that iterate it; and SetTimer
        /// runs only after the first pass. If notify.dat yields no valid section, the method
        /// returns before SetTimer and no periodic pass is ever scheduled.
        /// </summary>
        void StartNotification()
        {
            try
            {
                string strDBDefaultDir = GetExecutingDirectoryName();
                m_LogFolderpath = strDBDefaultDir + "\\Notifications\\NotificationsLogs";

                WriteErrorLogForAlert("*************** Start Notifications Module successfully ********************");
                bool bStatus = false;

                // Sent items receives .eml copies of delivered mail and Outbox receives copies of
                // failed mail. CreateDirectory does nothing when the folder already exists.
                m_strEmailDir = strDBDefaultDir + "\\License Alerts\\AlertReports\\Sent items";
                Directory.CreateDirectory(m_strEmailDir);

                m_strEmailDirFailed = strDBDefaultDir + "\\License Alerts\\AlertReports\\Outbox";
                Directory.CreateDirectory(m_strEmailDirFailed);

                WriteErrorLogForAlert("DB File Path : " + strDBDefaultDir + "\\DefaultSQL.dat");
                String strLocalDbPath = strDBDefaultDir + "\\Notifications";
                // The local SQLite database lives in <root>\Notifications. If it cannot be opened,
                // sends still happen, but their local records only produce logged errors.
                bStatus = ConnectLocalDBSqLite(strLocalDbPath);
                if (bStatus)
                {
                    CreateLocalTable();
                }
                else
                {
                    WriteErrorLogForAlert("DB reading failed...");

                }

                DateTime dtCurTime = DateTime.Now;
                bool bResultFlag = false;
                string strErrorMsg = "";
                string strNotifyFile = GetExecutingDirectoryName() + @"\Notifications" + @"\" + "notify.dat";
                // A missing notify.dat ends the whole process with exit code 0; there is no retry.
                if (File.Exists(strNotifyFile))
                {
                    m_objNotiFyFileInfo = ReadNotifyFileInfo(strNotifyFile, ref bResultFlag, ref strErrorMsg);
                }
                else
                {
                    WriteErrorLogForAlert("path for Notify.dat : " + strNotifyFile);
                    WriteErrorLogForAlert("Notify.dat file does not exist,so application is closed");
                    Environment.Exit(0);
                }





                // bResultFlag is true only when alerts are enabled and the last account section
                // parsed without error; otherwise startup stops here and no timers are started.
                if (!bResultFlag)
                {
                    WriteErrorLogForAlert("Return with error  : " + strErrorMsg);
                    return;
                }


                // The domain list is loaded if any of three flags is set, because the AD
                // connection table, the disk-space table and both DB-error tables all iterate
                // m_pListAllDomainAuditInfo.
                if (m_objNotiFyFileInfo.m_bDomainAuditFlag || m_objNotiFyFileInfo.m_bDiskMemoryFlag || m_objNotiFyFileInfo.m_bSqlInsertFlag)
                {
                    if (m_pListAllDomainAuditInfo.Count > 0)
                    {
                        m_pListAllDomainAuditInfo.Clear();
                        m_pListAllDomainAuditInfo = new List<DomainAuditDetails>();
                    }
                    List<DomainAuditDetails> pListAllDomainAuditInfo = GetAllDomainAuditList();
                    m_pListAllDomainAuditInfo = pListAllDomainAuditInfo;
                }

                if (m_objNotiFyFileInfo.m_bDomainAuditFlag)
                {
                    SendDomainAuditNotification();
                }

                // Each block below writes m_strMessageBodyTable and sends only when its builder
                // reported at least one row, so an empty table never produces mail.
                if (m_objNotiFyFileInfo.m_bDiskMemoryFlag)
                {
                    bool bIsListAvailable = false;
                    m_strMessageBodyTable = "";
                    m_strMessageBodyTable = getHtmlInTableForADDiskSpace(ref bIsListAvailable);
                    if (bIsListAvailable)
                    {
                        OnSendNotification();
                    }
                }

                if (m_objNotiFyFileInfo.m_bSqlInsertFlag)
                {
                    #region NotificationsLogic
                    bool bIsListAvailable = false;
                    m_strMessageBodyTable = "";
                    // Active Directory and Group Policy insertion failures are sent as two
                    // separate messages, each with its own table.
                    m_strMessageBodyTable = getHtmlInTableDBErrorAD(ref bIsListAvailable);
                    if (bIsListAvailable)
                    {
                        WriteErrorLogForAlert(" sending Alert For AD exchange Database...");
                        OnSendNotification();
                    }

                    bIsListAvailable = false;
                    m_strMessageBodyTable = "";
                    m_strMessageBodyTable = getHtmlInTableDBErrorGP(ref bIsListAvailable);
                    if (bIsListAvailable)
                    {
                        OnSendNotification();
                    }
                    #endregion NotificationsLogic
                }

                // File servers are loaded for both the FSA failure check and the SQL insertion
                // check, since both failure lists walk m_pAllListNetAppFileServerInfo.
                if (m_objNotiFyFileInfo.m_bFsaNetappAuditFlag || m_objNotiFyFileInfo.m_bSqlInsertFlag)
                {
                    if (m_pAllListNetAppFileServerInfo.Count > 0)
                    {
                        m_pAllListNetAppFileServerInfo.Clear();
                        m_pAllListNetAppFileServerInfo = new List<NetAppFileServerInfo>();
                    }
                    List<NetAppFileServerInfo> pListNetAppFileServerInfo = new List<NetAppFileServerInfo>();
                    ReadFileServerAndNetAppInfo(ref pListNetAppFileServerInfo);
                    m_pAllListNetAppFileServerInfo = pListNetAppFileServerInfo;
                }

                // The licence check ignores the flags: mail goes out whenever FSALicInfo.txt
                // exists and the host list is non-empty. When neither the FSA flag nor the SQL
                // flag is set, the host list is still empty at this point, so
                // GetHtmlForFSALicExpired reports no data and nothing is sent. Periodic passes do
                // not repeat this check.
                bool bFileFlag = false;
                bFileFlag = CheckFileServerLicDetails();
                if (bFileFlag)
                {
                    SendNotificationForLicExpired();
                }

                if (m_objNotiFyFileInfo.m_bFsaNetappAuditFlag)
                {
                    if (m_pListFileServerFailureInfo.Count > 0)
                    {
                        m_pListFileServerFailureInfo.Clear();
                        m_pListFileServerFailureInfo = new List<FileServerFailureInfo>();
                    }
                    List<FileServerFailureInfo> pListFileServerFailureInfo = new List<FileServerFailureInfo>();
                    // GetFailureListForFSA appends to a fresh local list, which then replaces the
                    // field before getHtmlInTable reads it.
                    GetFailureListForFSA(ref pListFileServerFailureInfo);
                    m_pListFileServerFailureInfo = pListFileServerFailureInfo;
                    GetAndSendNotificationForFSA();
                }

                if (m_objNotiFyFileInfo.m_bSqlInsertFlag)
                {
                    if (m_pListFsaDbInsertFailedInfo.Count > 0)
                    {
                        m_pListFsaDbInsertFailedInfo.Clear();
                        m_pListFsaDbInsertFailedInfo = new List<FsaDbInsertFailedInfo>();
                    }
                    List<FsaDbInsertFailedInfo> pListFsaDbInsertFailedInfo = new List<FsaDbInsertFailedInfo>();

                    // The insertion-failure list is rebuilt from the current host list before
                    // ReadAndSendNetAppFileSerDBUsingSrv renders it.
                    GetDbInsertFailureListForFSA(ref pListFsaDbInsertFailedInfo);
                    m_pListFsaDbInsertFailedInfo = pListFsaDbInsertFailedInfo;
                    ReadAndSendNetAppFileSerDBUsingSrv();
                }


                // Timers start only after the first pass, so the first periodic pass begins one
                // full interval later.
                SetTimer();


                // Keeps the constructor's thread alive while the timers fire on thread-pool
                // threads. Each round sleeps 10 seconds and then reads a line; only the exact text
                // exit ends the loop. At end of input ReadLine returns null, which does not equal
                // exit, so the loop keeps running.
                string strEnter;
                do
                {
                    Thread.Sleep(10000);
                    // Execution will stop here until the user types "exit"
                    Console.WriteLine("Use CTRL+C to exit");
                    strEnter = Console.ReadLine();
                }
                while (strEnter != "exit");
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
        }

        /// <summary>
        /// Treats the mere presence of FSALicInfo.txt under FSA\Notification as the licence-problem
        /// signal; the file's contents are not read.
        /// </summary>
        public bool CheckFileServerLicDetails()
        {
            bool bResult = false;
            try
            {
                string strFileSerInfoPath = "";

                strFileSerInfoPath = GetExecutingDirectoryName() + @"\FSA\Notification\FSALicInfo.txt";
                if (File.Exists(strFileSerInfoPath))
                {
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Sends one alert naming all domains when the service with the hard-coded name is stopped;
        /// the scan stops at the first match. %DOMAIN_NAME% and %MODULE_FAILED% pick up the values
        /// set here, and the table is whatever the last builder left in m_strMessageBodyTable.
        /// </summary>
        public void SendDomainAuditSvcStatus()
        {
            try
            {
                ServiceController[] svcArry = ServiceController.GetServices();
                foreach (ServiceController svc in svcArry)
                {
                    if (svc.ServiceName == "SysazoDSPSvc")
                    {
                        if (svc.Status == ServiceControllerStatus.Stopped)
                        {
                            m_objNotiFyFileInfo.m_strDomainNameForError = "All";
                            m_objNotiFyFileInfo.m_strErrorModule = "Domain Auditing service stopped.";
                            OnSendNotification();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
        }

        /// <summary>
        /// The interval is the TIME field in hours, converted to milliseconds, with 0 meaning
        /// 21,600,000 ms (6 hours). For example, TIME 2 gives 1000*2*60*60 = 7,200,000 ms. The
        /// product is computed in int before widening, so 596 hours (2,145,600,000 ms) is the
        /// largest value that fits. A negative value makes the Timer constructor throw; the
        /// exception is logged and neither timer is created.
        /// </summary>
        void SetTimer()
        {
            try
            {
                long dueTime = 0;
                if (m_objNotiFyFileInfo.m_iTimerSentNotify == 0)
                {
                    dueTime = 21600000;
                }
                else
                {
                    dueTime = 1000 * m_objNotiFyFileInfo.m_iTimerSentNotify * 60 * 60;
                }
                timerMonitorConnections = new System.Timers.Timer(dueTime);

                // AutoReset defaults to true, so Elapsed recurs every interval. The tick handler
                // still stops and restarts this timer around each pass.
                timerMonitorConnections.Elapsed += timerMonitorConnections_Tick;
                timerMonitorConnections.Enabled = true;

                // The settings check runs every 30 seconds, independent of the notification
                // interval.
                timerForNotifyFileUpdate = new System.Timers.Timer(30000);
                timerForNotifyFileUpdate.Elapsed += TimerForCheckFileUpdate;
                timerForNotifyFileUpdate.Enabled = true;
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }

        }

        /// <summary>
        /// Compares a freshly read settings object with the active one; any difference in the
        /// listed flags, status, interval or strings returns true and is logged. Strings compare
        /// ordinally and case-insensitively, so a change only in letter case is not seen. The SSL
        /// flag and the port are not compared. Both objects hold only the last account section's
        /// values, so changes in earlier sections are not compared.
        /// </summary>
        public bool IsNotifyFileChanged(NotifyFileInfo objNotiFyFileInfo)
        {
            bool bResult = false;
            try
            {
                if (objNotiFyFileInfo.m_bAlertFlag != m_objNotiFyFileInfo.m_bAlertFlag ||
                        objNotiFyFileInfo.m_bDiskMemoryFlag != m_objNotiFyFileInfo.m_bDiskMemoryFlag ||
                        objNotiFyFileInfo.m_bDomainAuditFlag != m_objNotiFyFileInfo.m_bDomainAuditFlag ||
                        objNotiFyFileInfo.m_bFsaNetappAuditFlag != m_objNotiFyFileInfo.m_bFsaNetappAuditFlag ||
                        objNotiFyFileInfo.m_bSqlInsertFlag != m_objNotiFyFileInfo.m_bSqlInsertFlag ||
                        objNotiFyFileInfo.m_iStatusAlert != m_objNotiFyFileInfo.m_iStatusAlert ||
                        objNotiFyFileInfo.m_iTimerSentNotify != m_objNotiFyFileInfo.m_iTimerSentNotify ||
                        !string.Equals(objNotiFyFileInfo.m_strActionAlert, m_objNotiFyFileInfo.m_strActionAlert, StringComparison.OrdinalIgnoreCase) ||
                        !string.Equals(objNotiFyFileInfo.m_strAlertType, m_objNotiFyFileInfo.m_strAlertType, StringComparison.OrdinalIgnoreCase) ||
                        !string.Equals(objNotiFyFileInfo.m_strEmailAccount, m_objNotiFyFileInfo.m_strEmailAccount, StringComparison.OrdinalIgnoreCase) ||
                        !string.Equals(objNotiFyFileInfo.m_strEmailBody, m_objNotiFyFileInfo.m_strEmailBody, StringComparison.OrdinalIgnoreCase) ||
                        !string.Equals(objNotiFyFileInfo.m_strFromAlert, m_objNotiFyFileInfo.m_strFromAlert, StringComparison.OrdinalIgnoreCase) ||
                        !string.Equals(objNotiFyFileInfo.m_strLogonName, m_objNotiFyFileInfo.m_strLogonName, StringComparison.OrdinalIgnoreCase) ||
                        !string.Equals(objNotiFyFileInfo.m_strPassword, m_objNotiFyFileInfo.m_strPassword, StringComparison.OrdinalIgnoreCase) ||
                        !string.Equals(objNotiFyFileInfo.m_strServerIP, m_objNotiFyFileInfo.m_strServerIP, StringComparison.OrdinalIgnoreCase) ||
                        !string.Equals(objNotiFyFileInfo.m_strSubjectForAlert, m_objNotiFyFileInfo.m_strSubjectForAlert, StringComparison.OrdinalIgnoreCase) ||
                        !string.Equals(objNotiFyFileInfo.m_strToAlert, m_objNotiFyFileInfo.m_strToAlert, StringComparison.OrdinalIgnoreCase)

                        )
                {
                    bResult = true;
                    WriteErrorLogForAlert("Notify File Updated....");
                }

            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Runs every 30 seconds. When notify.dat is gone, or its ALERT_FLAG is not true, the
        /// process exits. When a compared setting has changed, the new settings become active and
        /// both timers are rebuilt so a new interval applies. Reading the file also refreshes
        /// m_objListAlert and m_bIsAlertEnabled on every tick, whether or not anything changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void TimerForCheckFileUpdate(object sender, ElapsedEventArgs e)
        {
            try
            {
                NotifyFileInfo objNotiFyFileInfo = new NotifyFileInfo();
                bool bResultFlag = false;
                string strErrorMsg = "";
                string strNotifyFile = GetExecutingDirectoryName() + @"\Notifications" + @"\" + "notify.dat";
                if (File.Exists(strNotifyFile))
                {
                    objNotiFyFileInfo = ReadNotifyFileInfo(strNotifyFile, ref bResultFlag, ref strErrorMsg);
                }
                else
                {
                    WriteErrorLogForAlert("Notify.dat file does not exist,so application is closed");
                    Environment.Exit(0);
                }

                // An ALERT_FLAG other than true, or a file with no account block, leaves
                // m_bAlertFlag false and ends the process. Turning off all notifications in
                // notify.dat therefore stops the service within about 30 seconds.
                if (!objNotiFyFileInfo.m_bAlertFlag)
                {
                    WriteErrorLogForAlert("Uncheck all notification......");
                    Environment.Exit(0);
                }
                else
                {
                    bool bIsChanged = false;
                    bIsChanged = IsNotifyFileChanged(objNotiFyFileInfo);
                    if (bIsChanged)
                    {
                        m_objNotiFyFileInfo = objNotiFyFileInfo;

                        // Both old timers are stopped before SetTimer creates replacements, so the
                        // previous interval does not keep firing beside the new one.
                        timerMonitorConnections.Stop();
                        timerForNotifyFileUpdate.Stop();

                        SetTimer();
                    }
                }
            }
            catch (Exception ex)
            {
                string strErrMsg = ex.Message;
                WriteErrorLogForAlert("TimerForCheckFileUpdate : " + strErrMsg);
            }
        }

        /// <summary>
        /// Stops the timer while the pass runs so a long pass cannot overlap the next Elapsed
        /// event. Start then begins a fresh full interval measured from the end of the pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void timerMonitorConnections_Tick(object sender, ElapsedEventArgs e)
        {
            try
            {
                timerMonitorConnections.Stop();
                MonitorContinuouslyNotify();
                timerMonitorConnections.Start();
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
        }

        /// <summary>
        /// One periodic pass. It mirrors the first pass in StartNotification but leaves out the
        /// licence check, the timer setup and the console loop. It rereads notify.dat into
        /// m_objNotiFyFileInfo, reloads the lists and sends each enabled alert. A failed parse
        /// skips the whole pass until the next tick.
        /// </summary>
        private void MonitorContinuouslyNotify()
        {
            try
            {
                bool bResultFlag = false;
                string strErrorMsg = "";
                string strNotifyFile = GetExecutingDirectoryName() + @"\Notifications" + @"\" + "notify.dat";
                if (File.Exists(strNotifyFile))
                {
                    m_objNotiFyFileInfo = ReadNotifyFileInfo(strNotifyFile, ref bResultFlag, ref strErrorMsg);
                }
                else
                {
                    WriteErrorLogForAlert("Notify.dat file does not exist,so application is closed");
                    Environment.Exit(0);
                }

                if (!bResultFlag)
                {
                    WriteErrorLogForAlert("Return with error code : " + strErrorMsg);
                    return;
                }

                // As at startup, the domain list is fetched when any feature that reads it is
                // enabled.
                if (m_objNotiFyFileInfo.m_bDomainAuditFlag || m_objNotiFyFileInfo.m_bDiskMemoryFlag || m_objNotiFyFileInfo.m_bSqlInsertFlag)
                {
                    if (m_pListAllDomainAuditInfo.Count > 0)
                    {
                        m_pListAllDomainAuditInfo.Clear();
                        m_pListAllDomainAuditInfo = new List<DomainAuditDetails>();
                    }
                    List<DomainAuditDetails> pListAllDomainAuditInfo = GetAllDomainAuditList();
                    m_pListAllDomainAuditInfo = pListAllDomainAuditInfo;
                }

                if (m_objNotiFyFileInfo.m_bDomainAuditFlag)
                {
                    SendDomainAuditNotification();
                }

                if (m_objNotiFyFileInfo.m_bDiskMemoryFlag)
                {
                    bool bIsListAvailable = false;
                    m_strMessageBodyTable = "";
                    m_strMessageBodyTable = getHtmlInTableForADDiskSpace(ref bIsListAvailable);
                    if (bIsListAvailable)
                    {
                        OnSendNotification();
                    }
                }

                if (m_objNotiFyFileInfo.m_bSqlInsertFlag)
                {
                    #region NotificationsLogic
                    bool bIsListAvailable = false;
                    m_strMessageBodyTable = "";
                    m_strMessageBodyTable = getHtmlInTableDBErrorAD(ref bIsListAvailable);
                    if (bIsListAvailable)
                    {
                        OnSendNotification();
                    }

                    bIsListAvailable = false;
                    m_strMessageBodyTable = "";
                    m_strMessageBodyTable = getHtmlInTableDBErrorGP(ref bIsListAvailable);
                    if (bIsListAvailable)
                    {
                        OnSendNotification();
                    }
                    #endregion NotificationsLogic
                }

                // The host list must be refreshed here before both failure lists below, since they
                // iterate it.
                if (m_objNotiFyFileInfo.m_bFsaNetappAuditFlag || m_objNotiFyFileInfo.m_bSqlInsertFlag)
                {
                    if (m_pAllListNetAppFileServerInfo.Count > 0)
                    {
                        m_pAllListNetAppFileServerInfo.Clear();
                        m_pAllListNetAppFileServerInfo = new List<NetAppFileServerInfo>();
                    }
                    List<NetAppFileServerInfo> pListNetAppFileServerInfo = new List<NetAppFileServerInfo>();
                    ReadFileServerAndNetAppInfo(ref pListNetAppFileServerInfo);
                    m_pAllListNetAppFileServerInfo = pListNetAppFileServerInfo;
                }

                if (m_objNotiFyFileInfo.m_bFsaNetappAuditFlag)
                {
                    if (m_pListFileServerFailureInfo.Count > 0)
                    {
                        m_pListFileServerFailureInfo.Clear();
                        m_pListFileServerFailureInfo = new List<FileServerFailureInfo>();
                    }
                    List<FileServerFailureInfo> pListFileServerFailureInfo = new List<FileServerFailureInfo>();
                    GetFailureListForFSA(ref pListFileServerFailureInfo);
                    m_pListFileServerFailureInfo = pListFileServerFailureInfo;
                    GetAndSendNotificationForFSA();
                }

                if (m_objNotiFyFileInfo.m_bSqlInsertFlag)
                {
                    if (m_pListFsaDbInsertFailedInfo.Count > 0)
                    {
                        m_pListFsaDbInsertFailedInfo.Clear();
                        m_pListFsaDbInsertFailedInfo = new List<FsaDbInsertFailedInfo>();
                    }
                    List<FsaDbInsertFailedInfo> pListFsaDbInsertFailedInfo = new List<FsaDbInsertFailedInfo>();

                    GetDbInsertFailureListForFSA(ref pListFsaDbInsertFailedInfo);
                    m_pListFsaDbInsertFailedInfo = pListFsaDbInsertFailedInfo;
                    ReadAndSendNetAppFileSerDBUsingSrv();
                }
            }
            catch (Exception ex)
            {
                string strErrMsg = ex.Message;
                WriteErrorLogForAlert("MonitorContinuouslyNotify : " + strErrMsg);
            }

        }

        /// <summary>
        /// Returns the last write time of FSA\Notification\&lt;server&gt;.txt. For a missing file,
        /// File.GetLastWriteTime returns a fixed early default time instead of throwing.
        /// </summary>
        public DateTime GetModifyFileTimeFSA(string strFsaServerName)
        {
            DateTime dtLastModifyTime;
            string strFileSrvInfoFolder = GetExecutingDirectoryName() + @"\" + @"FSA\Notification\";
            strFileSrvInfoFolder = strFileSrvInfoFolder + strFsaServerName + ".txt";
            dtLastModifyTime = System.IO.File.GetLastWriteTime(strFileSrvInfoFolder);
            return dtLastModifyTime;
        }

        /// <summary>
        /// Builds the AD connection-failure table and sends it once per account section if at least
        /// one row was added.
        /// </summary>
        private void SendDomainAuditNotification()
        {
            bool bIsListAvailable = false;
            m_strMessageBodyTable = "";
            m_strMessageBodyTable = getHtmlInTableForAD(ref bIsListAvailable);
            if (bIsListAvailable)
            {
                WriteErrorLogForAlert("Enter for sending Alert For AD Exchange...");
                OnSendNotification();
            }
        }

        /// <summary>
        /// Builds the licence table over all known hosts and sends it only when that table has
        /// rows.
        /// </summary>
        private void SendNotificationForLicExpired()
        {
            bool bIsListAvailable = false;
            m_strMessageBodyTable = "";
            m_strMessageBodyTable = GetHtmlForFSALicExpired(ref bIsListAvailable);
            if (bIsListAvailable)
            {
                OnSendNotification();
            }
        }

        /// <summary>
        /// Argument 1 selects the stalled-auditing table built from m_pListFileServerFailureInfo.
        /// </summary>
        private void GetAndSendNotificationForFSA()
        {
            bool bIsListAvailable = false;
            m_strMessageBodyTable = "";
            m_strMessageBodyTable = getHtmlInTable(1, ref bIsListAvailable);
            if (bIsListAvailable)
            {
                OnSendNotification();
            }
        }

        /// <summary>
        /// Reads the first four bytes of the file as an Int32 in machine byte order. A missing file
        /// gives 0. A file shorter than four bytes throws; the exception is logged and the initial
        /// value 1 is returned.
        /// </summary>
        internal int CheckAuditStatus(string strFileName)
        {
            int iKey = 1;
            try
            {
                if (File.Exists(strFileName))
                {
                    byte[] buffer = File.ReadAllBytes(strFileName);
                    iKey = BitConverter.ToInt32(buffer, 0);
                }
                else
                {
                    iKey = 0;
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
            return iKey;
        }

        /// <summary>
        /// Sends the database-insertion failure table built from m_pListFsaDbInsertFailedInfo, so
        /// GetDbInsertFailureListForFSA must run first.
        /// </summary>
        private void ReadAndSendNetAppFileSerDBUsingSrv()
        {
            try
            {
                bool bIsListAvailable = false;
                m_strMessageBodyTable = "";
                m_strMessageBodyTable = getHtmlInTable(2, ref bIsListAvailable);
                if (bIsListAvailable)
                {
                    OnSendNotification();
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
        }

        /// <summary>
        /// Opens FSDB.db as text, reads its first line into a local variable and returns. The str
        /// argument is not read, and a missing file is logged through the catch.
        /// </summary>
        private void ReadAndSendNetAppUsingFsdbFile(string str)
        {
            try
            {
                string strDBPath = GetExecutingDirectoryName() + @"\FSA\DBSetting\" + "FSDB.db";

                StreamReader sr = new StreamReader(strDBPath);
                string str1 = sr.ReadLine();
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when FSA\Notification\&lt;server&gt;.txt exists and was last written
        /// within the past 15 minutes. A file written 10 minutes ago gives 10 &lt;= 15 and true;
        /// one written 20 minutes ago gives false. A write time in the future also gives false.
        /// dtModifyDateTime receives the write time whenever the file exists; objFSAFailure is not
        /// touched.
        /// </summary>
        public bool IsFileExistOrNoModifyFSA(string strFsaServerName, ref FileServerFailureInfo objFSAFailure, ref DateTime dtModifyDateTime)
        {
            bool bFileFlag = false;
            try
            {
                string strFileSrvInfoFolder = GetExecutingDirectoryName() + @"\" + @"FSA\Notification\";
                strFileSrvInfoFolder = strFileSrvInfoFolder + strFsaServerName + ".txt";
                FileInfo fiFileInfo = new FileInfo(strFileSrvInfoFolder);
                if (File.Exists(strFileSrvInfoFolder))
                {
                    TimeSpan ts;
                    ts = new TimeSpan();
                    dtModifyDateTime = fiFileInfo.LastWriteTime;
                    DateTime dtCurDateTime = DateTime.Now;
                    if (dtCurDateTime > dtModifyDateTime)
                    {
                        ts = dtCurDateTime - dtModifyDateTime;
                        if (ts.TotalMinutes <= 15)
                        {
                            bFileFlag = true;
                        }
                        else
                        {
                            bFileFlag = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
            return bFileFlag;
        }

        /// <summary>
        /// Applies the same 15-minute test to the Insertion_Failed subfolder, but here a recent
        /// file marks a failure: GetDbInsertFailureListForFSA lists a server when this returns
        /// true.
        /// </summary>
        public bool IsFileExistForDBFSA(string strFsaServerName)
        {
            bool bFileFlag = false;
            try
            {
                string strFileSrvInfoFolder = GetExecutingDirectoryName() + @"\" + @"FSA\Notification\Insertion_Failed";
                strFileSrvInfoFolder = strFileSrvInfoFolder + @"\" + strFsaServerName + ".txt";
                FileInfo fiFileInfo = new FileInfo(strFileSrvInfoFolder);
                if (File.Exists(strFileSrvInfoFolder))
                {
                    TimeSpan ts;
                    ts = new TimeSpan();
                    DateTime dtModifyDateTime = fiFileInfo.LastWriteTime;
                    DateTime dtCurDateTime = DateTime.Now;
                    if (dtCurDateTime > dtModifyDateTime)
                    {
                        ts = dtCurDateTime - dtModifyDateTime;
                        if (ts.TotalMinutes <= 15)
                        {
                            bFileFlag = true;
                        }
                        else
                        {
                            bFileFlag = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
            return bFileFlag;
        }

        /// <summary>
        /// Applies the 15-minute test to a directory's own last write time. That time moves when
        /// entries inside the directory are created, deleted or renamed, not when an existing
        /// file's content changes. A missing directory returns false.
        /// </summary>
        public bool IsAuditLogFolderModified(string strAuditLogFolder)
        {
            bool bFileFlag = false;
            try
            {
                if (Directory.Exists(strAuditLogFolder))
                {
                    TimeSpan ts;
                    ts = new TimeSpan();
                    DateTime dtModifyDateTime = System.IO.Directory.GetLastWriteTime(strAuditLogFolder);
                    DateTime dtCurDateTime = DateTime.Now;
                    if (dtCurDateTime > dtModifyDateTime)
                    {
                        ts = dtCurDateTime - dtModifyDateTime;
                        if (ts.TotalMinutes <= 15)
                        {
                            bFileFlag = true;
                        }
                        else
                        {
                            bFileFlag = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
            return bFileFlag;
        }

        /// <summary>
        /// Collects the servers whose insertion-failure marker under Insertion_Failed was written
        /// in the last 15 minutes. Results are appended to the caller's list, which both passes
        /// supply empty.
        /// </summary>
        public void GetDbInsertFailureListForFSA(ref List<FsaDbInsertFailedInfo> pListFsaDbInsertFailedInfo)
        {

            try
            {
                ServiceController[] svcArry = ServiceController.GetServices();
                foreach (ServiceController svc in svcArry)
                {
                    if (svc.ServiceName == "SysazoFSASrv")
                    {
                        if (svc.Status == ServiceControllerStatus.Running || svc.Status == ServiceControllerStatus.StartPending)
                        {
                            break;
                        }
                    }
                }

                // A failure record is created for every host but added only when that host's
                // marker is recent. The host type is copied so the table can label the row.
                foreach (NetAppFileServerInfo objNetAppFileServerInfo in m_pAllListNetAppFileServerInfo)
                {
                    FsaDbInsertFailedInfo objFSAFailure = new FsaDbInsertFailedInfo();
                    string strFsaServerName = objNetAppFileServerInfo.m_strFileServerName;
                    bool bIsFileExist = false;

                    bIsFileExist = IsFileExistForDBFSA(strFsaServerName);
                    if (bIsFileExist)
                    {
                        objFSAFailure.m_strFailFileServer = objNetAppFileServerInfo.m_strFileServerName;
                        objFSAFailure.m_iHostType = objNetAppFileServerInfo.m_iHostType;
                        pListFsaDbInsertFailedInfo.Add(objFSAFailure);
                    }
                }
            }
            catch (Exception ex)
            {
                string strErrorMsg = ex.Message;
                WriteErrorLogForAlert(strErrorMsg);
            }

        }

        /// <summary>
        /// Decides for each host whether its auditing looks stalled. For host type 2 the result
        /// depends on the monitor service with the hard-coded name: if that service is neither
        /// Running nor StartPending, every such host is listed; otherwise a host is listed when its
        /// AUDITLOGS folder was not touched in 15 minutes. Other host types are listed when
        /// FSA\Notification\&lt;server&gt;.txt is missing or older than 15 minutes.
        /// </summary>
        public void GetFailureListForFSA(ref List<FileServerFailureInfo> pListFileServerFailureInfo)
        {
            bool bsvcStartFlagFSM = false;
            try
            {
                ServiceController[] svcArry = ServiceController.GetServices();
                foreach (ServiceController svc in svcArry)
                {
                    // The service state is sampled once, before the host loop, so all type 2 hosts
                    // in this pass share one verdict.
                    if (svc.ServiceName == "SysazoFSMonSvc")
                    {
                        if (svc.Status == ServiceControllerStatus.Running || svc.Status == ServiceControllerStatus.StartPending)
                        {
                            bsvcStartFlagFSM = true;
                            break;
                        }

                    }
                }
               
                foreach (NetAppFileServerInfo objNetAppFileServerInfo in m_pAllListNetAppFileServerInfo)
                {
                    FileServerFailureInfo objFSAFailure = new FileServerFailureInfo();
                    string strFsaServerName = objNetAppFileServerInfo.m_strFileServerName;
                    bool bIsFileExist = false;
                    DateTime dtModifyDateTime = DateTime.Now;
                    if (objNetAppFileServerInfo.m_iHostType == 2)
                    {
                        if (!bsvcStartFlagFSM)
                        {
                            objFSAFailure.m_strFailFileServer = objNetAppFileServerInfo.m_strFileServerName;
                            objFSAFailure.m_iHostType = objNetAppFileServerInfo.m_iHostType;
                            pListFileServerFailureInfo.Add(objFSAFailure);
                        }
                        else
                        {
                            string strFileFolder = "";
                            strFileFolder = GetExecutingDirectoryName();
                            // TrimEnd avoids a doubled backslash when the root ends with one. A
                            // missing AUDITLOGS folder counts as not modified, so that host is
                            // listed.
                            strFileFolder = strFileFolder.TrimEnd('\\') + @"\FSA\FSMONAgent\NetApp Listener";
                            string strlogPath = strFileFolder + @"\" + strFsaServerName + @"\" + @"AUDITLOGS";
                            bool bIsAuditLogModified = false;
                            bIsAuditLogModified = IsAuditLogFolderModified(strlogPath);
                            if (!bIsAuditLogModified)
                            {
                                objFSAFailure.m_strFailFileServer = objNetAppFileServerInfo.m_strFileServerName;
                                objFSAFailure.m_iHostType = objNetAppFileServerInfo.m_iHostType;
                                pListFileServerFailureInfo.Add(objFSAFailure);
                            }
                        }
                    }
                    else
                    {
                        bIsFileExist = IsFileExistOrNoModifyFSA(strFsaServerName, ref objFSAFailure, ref dtModifyDateTime);
                        if (!bIsFileExist)
                        {
                            objFSAFailure.m_strFailFileServer = objNetAppFileServerInfo.m_strFileServerName;
                            objFSAFailure.m_iHostType = objNetAppFileServerInfo.m_iHostType;
                            pListFileServerFailureInfo.Add(objFSAFailure);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string strErrorMsg = ex.Message;
                WriteErrorLogForAlert(strErrorMsg);
            }

        }

        /// <summary>
        /// Refreshes NotiFyFsdb.db from FSDB.db, then reads host names and host types from the copy
        /// through a join, so hosts without a matching AgentHostsInfo row are left out. Rows are
        /// appended to the ref list, and the returned SqlConnection is the initial null. If the
        /// copy fails, the error is logged and the existing copy, if there is one, is queried.
        /// </summary>
        public SqlConnection ReadFileServerAndNetAppInfo(ref List<NetAppFileServerInfo> pListNetAppFileServerInfo)
        {
            CopyFileFromOneToAnother();

            SqlConnection sqlDBConnection = null;
            try
            {

                string strMainFsDBFilePath = GetExecutingDirectoryName() + @"\FSA\DBSetting\" + "NotiFyFsdb.db";


                sqlLite_Connection = new SQLiteConnection("Data Source=" + strMainFsDBFilePath + ";Version=3;New=False;Compress=True;");
                sqlLite_Connection.Open();
                sqlLite_Command = sqlLite_Connection.CreateCommand();
                sqlLite_Command.CommandText = "Select HostsList.Host_Name, AgentHostsInfo.HostType from HostsList JOIN AgentHostsInfo ON HostsList.Host_Name = AgentHostsInfo.Host_Name ;";
                sql_DataReader = sqlLite_Command.ExecuteReader();

                if (sql_DataReader.HasRows)
                {
                    while (sql_DataReader.Read())
                    {
                        NetAppFileServerInfo objNetAppFileServerInfo = new NetAppFileServerInfo();
                        objNetAppFileServerInfo.m_strFileServerName = sql_DataReader.GetString(0);
                        // GetInt32 needs HostType to hold an integer. A text value throws, and the
                        // list keeps the rows read before it.
                        objNetAppFileServerInfo.m_iHostType = sql_DataReader.GetInt32(1);
                        pListNetAppFileServerInfo.Add(objNetAppFileServerInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
            finally
            {
                // The finally block closes the reader, command and connection even after an error.
                // The null-conditional calls cover a first call that fails before these fields
                // were assigned.
                sql_DataReader?.Close();
                sqlLite_Command?.Dispose();
                sqlLite_Connection?.Close();
            }
            return sqlDBConnection;
        }

        /// <summary>
        /// Parses notify.dat into a new settings object and, as side effects, replaces
        /// m_objListAlert and m_bIsAlertEnabled. Every account section is applied in turn to the
        /// same object, so it ends with the last section's values, and bReadStatus reports only on
        /// that last section. With alerts disabled or no sections, bReadStatus keeps the caller's
        /// value, which is false at every call site.
        /// </summary>
        private NotifyFileInfo ReadNotifyFileInfo(string strFilePath, ref bool bReadStatus, ref string strError)
        {
            NotifyFileInfo objNotiFyFileInfo = new NotifyFileInfo();
            try
            {
                string strALERT_FLAG = "";
                List<string> listAlert = GetAlertSections(strFilePath, ref strALERT_FLAG);
                m_objListAlert = listAlert;

                if (strALERT_FLAG.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    m_bIsAlertEnabled = true;
                    objNotiFyFileInfo.m_bAlertFlag = m_bIsAlertEnabled;
                }
                else
                {
                    m_bIsAlertEnabled = false;
                    objNotiFyFileInfo.m_bAlertFlag = m_bIsAlertEnabled;
                }

                // strError is cleared once before the loop, so after several sections it holds
                // only the message from the most recent failure, if any.
                strError = "";
                foreach (string strAlert in m_objListAlert)
                {
                    if (m_bIsAlertEnabled)
                    {
                        bReadStatus = UpdateNotifyInfo(ref objNotiFyFileInfo, strAlert, ref strError);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
            return objNotiFyFileInfo;
        }

        /// <summary>
        /// Finds every info.dat below the root at any depth and passes the paths to
        /// GetAllDomainRegistryValues, which keeps only registry domains whose names occur in one
        /// of those paths. A search error leaves the array null, which yields an empty list.
        /// </summary>
        private List<DomainAuditDetails> GetAllDomainAuditList()
        {
            string strCurrentPath = GetExecutingDirectoryName();
            string[] strDirDomainsArr = null;

            try
            {
                if (Directory.Exists(strCurrentPath))
                {
                    strDirDomainsArr = Directory.GetFiles(strCurrentPath, "info.dat", SearchOption.AllDirectories);
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }

            return GetAllDomainRegistryValues(strDirDomainsArr);
        }

        /// <summary>
        /// Sends one alert per failing server rather than one table. Within each registry domain
        /// whose name appears in an info.dat path, it alerts for every AD server whose error starts
        /// with Connection failed, every AD server starting with Auditing stopped when the disk
        /// flag is set, and every Group Policy server with Connection failed. The inner loop runs
        /// once per matching path, so a domain matching two info.dat paths sends its alerts twice.
        /// </summary>
        void ReadAndSendDomainNotification()
        {
            string strCurrentPath = GetExecutingDirectoryName();


            try
            {
                if (Directory.Exists(strCurrentPath))
                {
                    m_strDirDomainArr = Directory.GetFiles(strCurrentPath, "info.dat", SearchOption.AllDirectories);
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }

            try
            {
                List<DomainAuditDetails> pListDomainAuditInfo = ReadDomainRegistryValues();
                foreach (DomainAuditDetails objDomainAuditInfo in pListDomainAuditInfo)
                {
                    {
                        if (m_strDirDomainArr != null)
                        {
                            foreach (string strDomainName in m_strDirDomainArr)
                            {
                                if (strDomainName.Contains(objDomainAuditInfo.m_strDomainName))
                                {
                                    foreach (ServerList objServerList in objDomainAuditInfo.m_listServerList)
                                    {
                                        if (objServerList.m_strServerError.StartsWith("Connection failed", StringComparison.OrdinalIgnoreCase))
                                        {
                                            // Setting m_strDomainNameForError just before each
                                            // send makes %DOMAIN_NAME% show this domain in that
                                            // message.
                                            m_objNotiFyFileInfo.m_strDomainNameForError = objDomainAuditInfo.m_strDomainName;
                                            OnSendNotification();
                                        }

                                        if (m_objNotiFyFileInfo.m_bDiskMemoryFlag && objServerList.m_strServerError.StartsWith("Auditing stopped", StringComparison.OrdinalIgnoreCase))
                                        {
                                            m_objNotiFyFileInfo.m_strDomainNameForError = objDomainAuditInfo.m_strDomainName;
                                            OnSendNotification();
                                        }
                                    }

                                    foreach (GroupPolicyServerList objGroupPolicyServerList in objDomainAuditInfo.m_listGroupPolicyServer)
                                    {
                                        if (objGroupPolicyServerList.m_strServerError.StartsWith("Connection failed", StringComparison.OrdinalIgnoreCase))
                                        {
                                            m_objNotiFyFileInfo.m_strDomainNameForError = objDomainAuditInfo.m_strDomainName;
                                            OnSendNotification();
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
        }

        /// <summary>
        /// Case-sensitive substring test against full paths, so domain AB also matches a path
        /// containing ABC, or one where AB is only part of a parent folder name. A null array
        /// returns false.
        /// </summary>
        public bool DomainIsExist(string[] strDirDomainArr, string strDomainName)
        {
            bool bStatus = false;
            try
            {
                if (strDirDomainArr != null)
                {
                    foreach (string strDomainNameArr in strDirDomainArr)
                    {
                        if (strDomainNameArr.Contains(strDomainName))
                        {
                            bStatus = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
            return bStatus;
        }

        /// <summary>
        /// Builds the domain list from the WOW6432Node ActLogs key under HKLM, making one
        /// DomainAuditDetails for each subkey that DomainIsExist finds. Each module's AG_COMM
        /// values give its Group Policy or Active Directory servers, and the DT_INST value under
        /// DT_INST gives its database error. Any exception, including a missing ActLogs key, ends
        /// the scan and returns the domains gathered so far.
        /// </summary>
        public List<DomainAuditDetails> GetAllDomainRegistryValues(string[] strDirDomainArr)
        {
            List<DomainAuditDetails> pListDomainAuditInfo = new List<DomainAuditDetails>();
            bool bSvcStopFlag = false;
            try
            {
                // When the domain audit service with the hard-coded name is stopped, the shared
                // settings get All and a fixed module text for the placeholders, and every domain
                // is marked through m_bIsDomainSrvStop.
                ServiceController[] svcArry = ServiceController.GetServices();
                foreach (ServiceController svc in svcArry)
                {
                    // Every step sleeps 10 ms, so scan time grows with the number of services,
                    // domains and values; for example, 300 services alone add about 3 seconds.
                    Thread.Sleep(10);
                    if (svc.ServiceName == "SysazoDSPSvc")
                    {
                        if (svc.Status == ServiceControllerStatus.Stopped)
                        {
                            m_objNotiFyFileInfo.m_strDomainNameForError = "All";
                            m_objNotiFyFileInfo.m_strErrorModule = "Domain Auditing service stopped.";
                            bSvcStopFlag = true;
                            break;
                        }
                    }
                }

                RegistryKey readSysazoObj = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\SysazoAuditor Suite\SysazoAuditor Suite\ActLogs");
                foreach (string strDomainName in readSysazoObj.GetSubKeyNames())
                {
                    Thread.Sleep(10);
                    DomainAuditDetails objDomainAuditInfo = new DomainAuditDetails();

                    objDomainAuditInfo.m_strDomainName = strDomainName;
                    objDomainAuditInfo.m_bIsDomainSrvStop = bSvcStopFlag;

                    // Registry domains that no info.dat path mentions are skipped entirely, so
                    // they never reach any table.
                    if (DomainIsExist(strDirDomainArr, objDomainAuditInfo.m_strDomainName))
                    {
                        RegistryKey readDomain_Obj = readSysazoObj.OpenSubKey(strDomainName);
                        foreach (string strAuditModule in readDomain_Obj.GetSubKeyNames())
                        {
                            Thread.Sleep(10);
                            List<ServerList> pServerList = new List<ServerList>();
                            List<GroupPolicyServerList> pListGroupPolicyServer = new List<GroupPolicyServerList>();

                            if (strAuditModule.Equals("Group Policy", StringComparison.InvariantCultureIgnoreCase))
                            {
                                RegistryKey readAG_COMM_Obj = readDomain_Obj.OpenSubKey(strAuditModule + "\\AG_COMM");
                                if (readAG_COMM_Obj == null)
                                {
                                    // continue skips only this module. A domain with no AG_COMM
                                    // under Group Policy can still get its Active Directory
                                    // servers on a later iteration.
                                    continue;
                                }
                                RegistryKey readDT_INST_Obj = readDomain_Obj.OpenSubKey(strAuditModule + "\\DT_INST");
                                // Each AG_COMM value name is a server name, and its string data is
                                // that server's error text; non-string data leaves the error field
                                // as GroupPolicyServerList initialises it. The single DT_INST
                                // value is copied onto every server and onto the domain.
                                foreach (string valueNameAG_COMM in readAG_COMM_Obj.GetValueNames())
                                {
                                    Thread.Sleep(10);
                                    GroupPolicyServerList objGroupPolicyServerList = new GroupPolicyServerList();
                                    {
                                        if (readDT_INST_Obj != null)
                                        {
                                            foreach (string valueNameDT_INST in readDT_INST_Obj.GetValueNames())
                                            {
                                                if (valueNameDT_INST.Equals("DT_INST", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    string DBErrorForGP = Convert.ToString(readDT_INST_Obj.GetValue(valueNameDT_INST));
                                                    objGroupPolicyServerList.m_strDBError = DBErrorForGP;
                                                    objDomainAuditInfo.m_strDbErrorForGP = DBErrorForGP;
                                                }
                                            }
                                        }

                                        if (readAG_COMM_Obj.GetValue(valueNameAG_COMM) is string)
                                        {
                                            string errorInfo = Convert.ToString(readAG_COMM_Obj.GetValue(valueNameAG_COMM));
                                            objGroupPolicyServerList.m_strServerError = errorInfo;
                                        }
                                        objGroupPolicyServerList.m_strServerName = valueNameAG_COMM;
                                        pListGroupPolicyServer.Add(objGroupPolicyServerList);
                                    }
                                }
                                objDomainAuditInfo.m_listGroupPolicyServer = pListGroupPolicyServer;
                                readAG_COMM_Obj.Close();
                                readDT_INST_Obj?.Close();
                            }

                            // Same layout for Active Directory, except that the DT_INST text goes
                            // to m_strDbErrorForADExch, which getHtmlInTableDBErrorAD reads.
                            if (strAuditModule.Equals("Active Directory", StringComparison.InvariantCultureIgnoreCase))
                            {
                                RegistryKey readAG_COMM_Obj = readDomain_Obj.OpenSubKey(strAuditModule + "\\AG_COMM");
                                if (readAG_COMM_Obj == null)
                                {
                                    continue;
                                }
                                RegistryKey readDT_INST_Obj = readDomain_Obj.OpenSubKey(strAuditModule + "\\DT_INST");
                                foreach (string valueNameAG_COMM in readAG_COMM_Obj.GetValueNames())
                                {
                                    Thread.Sleep(10);
                                    ServerList objServerList = new ServerList();
                                    {
                                        if (readDT_INST_Obj != null)
                                        {
                                            foreach (string valueNameDT_INST in readDT_INST_Obj.GetValueNames())
                                            {
                                                Thread.Sleep(10);
                                                if (valueNameDT_INST.Equals("DT_INST", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    string DBErrorNameDTINST = Convert.ToString(readDT_INST_Obj.GetValue(valueNameDT_INST));
                                                    objServerList.m_strDBError = DBErrorNameDTINST;
                                                    objDomainAuditInfo.m_strDbErrorForADExch = DBErrorNameDTINST;
                                                }
                                            }
                                        }

                                        if (readAG_COMM_Obj.GetValue(valueNameAG_COMM) is string)
                                        {
                                            string ErrorMsg = Convert.ToString(readAG_COMM_Obj.GetValue(valueNameAG_COMM));
                                            objServerList.m_strServerError = ErrorMsg;
                                        }
                                        objServerList.m_strServerName = valueNameAG_COMM;
                                        pServerList.Add(objServerList);
                                    }
                                }
                                objDomainAuditInfo.m_listServerList = pServerList;
                                readAG_COMM_Obj.Close();
                                readDT_INST_Obj?.Close();
                            }
                        }
                        // Domains that pass the filter are added even when neither module key
                        // exists, leaving their server lists as constructed.
                        readDomain_Obj.Close();
                        pListDomainAuditInfo.Add(objDomainAuditInfo);
                    }
                }
                readSysazoObj.Close();
            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert(ex.Message);
            }
            return pListDomainAuditInfo;
        }

        /// <summary>
        /// Unfiltered variant of GetAllDomainRegistryValues: every ActLogs subkey becomes an entry,
        /// no service check is made, and the domain-level DB error fields are not set. There is no
        /// try block, so a missing key throws to the caller; ReadAndSendDomainNotification logs it.
        /// </summary>
        public List<DomainAuditDetails> ReadDomainRegistryValues()
        {
            List<DomainAuditDetails> pListDomainAuditInfo = new List<DomainAuditDetails>();
            RegistryKey readSysazoObj = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\SysazoAuditor Suite\SysazoAuditor Suite\ActLogs");
            foreach (string strDomainName in readSysazoObj.GetSubKeyNames())
            {
                Thread.Sleep(10);
                DomainAuditDetails objDomainAuditInfo = new DomainAuditDetails();

                objDomainAuditInfo.m_strDomainName = strDomainName;
                RegistryKey readDomain_Obj = readSysazoObj.OpenSubKey(strDomainName);
                foreach (string strAuditModule in readDomain_Obj.GetSubKeyNames())
                {
                    Thread.Sleep(10);
                    List<ServerList> pServerList = new List<ServerList>();
                    List<GroupPolicyServerList> pListGroupPolicyServer = new List<GroupPolicyServerList>();

                    if (strAuditModule.Equals("Group Policy", StringComparison.InvariantCultureIgnoreCase))
                    {
                        RegistryKey readAG_COMM_Obj = readDomain_Obj.OpenSubKey(strAuditModule + "\\AG_COMM");
                        if (readAG_COMM_Obj == null)
                        {
                            continue;
                        }
                        RegistryKey readDT_INST_Obj = readDomain_Obj.OpenSubKey(strAuditModule + "\\DT_INST");
                        foreach (string valueNameAG_COMM in readAG_COMM_Obj.GetValueNames())
                        {
                            Thread.Sleep(10);
                            GroupPolicyServerList objGroupPolicyServerList = new GroupPolicyServerList();
                            if (readDT_INST_Obj != null)
                            {
                                foreach (string valueNameDT_INST in readDT_INST_Obj.GetValueNames())
                                {
                                    Thread.Sleep(10);
                                    if (valueNameDT_INST.Equals("DT_INST", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        string DBErrorForGP = Convert.ToString(readDT_INST_Obj.GetValue(valueNameDT_INST));
                                        objGroupPolicyServerList.m_strDBError = DBErrorForGP;
                                    }
                                }
                            }

                            if (readAG_COMM_Obj.GetValue(valueNameAG_COMM) is string)
                            {
                                string errorInfo = Convert.ToString(readAG_COMM_Obj.GetValue(valueNameAG_COMM));
                                objGroupPolicyServerList.m_strServerError = errorInfo;
                            }
                            objGroupPolicyServerList.m_strServerName = valueNameAG_COMM;
                            pListGroupPolicyServer.Add(objGroupPolicyServerList);
                        }
                        objDomainAuditInfo.m_listGroupPolicyServer = pListGroupPolicyServer;
                        readAG_COMM_Obj.Close();
                        readDT_INST_Obj?.Close();
                    }

                    if (strAuditModule.Equals("Active Directory", StringComparison.InvariantCultureIgnoreCase))
                    {
                        RegistryKey readAG_COMM_Obj = readDomain_Obj.OpenSubKey(strAuditModule + "\\AG_COMM");
                        if (readAG_COMM_Obj == null)
                        {
                            continue;
                        }
                        RegistryKey readDT_INST_Obj = readDomain_Obj.OpenSubKey(strAuditModule + "\\DT_INST");
                        foreach (string valueNameAG_COMM in readAG_COMM_Obj.GetValueNames())
                        {
                            Thread.Sleep(10);
                            ServerList objServerList = new ServerList();
                            if (readDT_INST_Obj != null)
                            {
                                foreach (string valueNameDT_INST in readDT_INST_Obj.GetValueNames())
                                {
                                    Thread.Sleep(10);
                                    if (valueNameDT_INST.Equals("DT_INST", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        string DBErrorNameDTINST = Convert.ToString(readDT_INST_Obj.GetValue(valueNameDT_INST));
                                        objServerList.m_strDBError = DBErrorNameDTINST;
                                    }
                                }
                            }

                            if (readAG_COMM_Obj.GetValue(valueNameAG_COMM) is string)
                            {
                                string ErrorMsg = Convert.ToString(readAG_COMM_Obj.GetValue(valueNameAG_COMM));
                                objServerList.m_strServerError = ErrorMsg;
                            }
                            objServerList.m_strServerName = valueNameAG_COMM;
                            pServerList.Add(objServerList);
                        }
                        objDomainAuditInfo.m_listServerList = pServerList;
                        readAG_COMM_Obj.Close();
                        readDT_INST_Obj?.Close();
                    }
                }
                readDomain_Obj.Close();
                pListDomainAuditInfo.Add(objDomainAuditInfo);
            }
            readSysazoObj.Close();
            return pListDomainAuditInfo;
        }

        /// <summary>
        /// Handler for SmtpClient.SendCompleted, which the framework raises when an asynchronous
        /// send finishes. It prints the outcome to the console with the UserState token, and its
        /// own exceptions are discarded.
        /// </summary>
        private void SendCompletedCallback(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // Get the unique identifier for this asynchronous operation.
                String token = (string)e.UserState;

                if (e.Cancelled)
                {
                    Console.WriteLine("[{0}] Send canceled.", token);
                }
                if (e.Error != null)
                {
                    Console.WriteLine("[{0}] {1}", token, e.Error.ToString());
                }
                else
                {
                    Console.WriteLine("Message sent.");
                }
            }
            catch (Exception)
            {
            }

        }

        #region Styles
        /// <summary>
        /// Wraps the HTML body in a UTF-8 text/html alternate view and attaches the logo and line
        /// images, so the cid: references in the banner resolve inside the message. If the
        /// resources cannot be added, the view is returned without them.
        /// </summary>
        private static AlternateView GetEmbeddedImage(String body)
        {
            ICollection<LinkedResource> resources = GetLinkedResources();

            // Now create the HTML view.
            AlternateView htmlView = AlternateView.CreateAlternateViewFromString(body, Encoding.UTF8, "text/html");

            try
            {
                // add images and resources to html
                foreach (LinkedResource resource in resources)
                {
                    htmlView.LinkedResources.Add(resource);
                }
            }
            catch (Exception)
            {
            }

            return htmlView;
        }

        public string ToHtml(string s)
        {
            return ToHtml(s, false);
        }

        /// <summary>
        /// Turns plain text into HTML paragraphs. The text is cut at each blank line (two CRLF
        /// pairs), each piece is trimmed, empty pieces are dropped, and the rest go through
        /// EncodeParagraph. For example, A followed by two blank lines and then B gives two
        /// paragraphs, A and B. A null argument throws NullReferenceException.
        /// </summary>
        public string ToHtml(string s, bool nofollow)
        {
            StringBuilder sb = new StringBuilder();

            int start = 0;
            while (start < s.Length)
            {
                int startPh = start;
                start = s.IndexOf(_paraBreak, startPh);
                if (start < 0)
                {
                    start = s.Length;
                }
                string ph = s.Substring(startPh, start - startPh).Trim();

                if (ph.Length > 0)
                {
                    EncodeParagraph(ph, sb, nofollow);
                }

                // Skipping the separator's length moves past the blank line; after the last piece,
                // start exceeds Length and the loop stops.
                start += _paraBreak.Length;
            }

            return sb.ToString();
        }

        /// <summary>
        /// HtmlEncode escapes every angle bracket, including the `&lt;b&gt;` tags the senders
        /// inserted for placeholders. The senders afterwards turn &amp;lt; and &amp;gt; back into
        /// brackets, so those tags and any markup in the template render.
        /// </summary>
        private void EncodeParagraph(string s, StringBuilder sb, bool nofollow)
        {
            sb.AppendLine("<p>");

            s = HttpUtility.HtmlEncode(s);
            s = s.Replace(Environment.NewLine, "<br />\r\n");
            EncodeLinks(s, sb, nofollow);

            sb.AppendLine("\r\n</p>");
        }

        /// <summary>
        /// Copies the text and turns [[target]] into a link whose href and label are both target,
        /// or [[target][label]] into one with a separate label. An unclosed [[ links everything to
        /// the end of the text. For example, see [[page][here]] now gives see `&lt;a
        /// href="page"&gt;here&lt;/a&gt;` now.
        /// </summary>
        private static void EncodeLinks(string s, StringBuilder sb, bool nofollow)
        {
            int start = 0;
            while (start < s.Length)
            {
                int startLink = start;

                start = s.IndexOf("[[", start);
                if (start < 0)
                {
                    start = s.Length;
                }

                //normal text before the beginning of link section
                sb.Append(s.Substring(startLink, start - startLink));
                if (start < s.Length)
                {
                    startLink = start + 2;
                    start = s.IndexOf("]]", startLink);
                    if (start < 0)
                    {
                        start = s.Length;
                    }
                    string link = s.Substring(startLink, start - startLink);

                    string linkText;
                    int linkSeparator = link.IndexOf("][");
                    if (linkSeparator >= 0)
                    {
                        linkText = link.Substring(linkSeparator + 2);
                        link = link.Substring(0, linkSeparator);
                    }
                    else
                    {
                        linkText = link;
                    }

                    // The nofollow variant adds rel="nofollow" to the anchor; ToHtml with one
                    // argument always passes false.
                    sb.Append(String.Format(nofollow ? _linkNoFollow : _link, link, linkText));

                    // Steps over the closing ]] so scanning resumes after the link.
                    start += 2;
                }
            }
        }


        /// <summary>
        /// Loads the two PNG files embedded as manifest resources and gives them fixed content IDs
        /// that match the banner's cid: references. A missing resource makes the LinkedResource
        /// constructor throw, and the returned list then holds only the images added before that.
        /// </summary>
        private static ICollection<LinkedResource> GetLinkedResources()
        {
            List<LinkedResource> resources = new List<LinkedResource>();

            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                var ImageStreamForLogo = assembly.GetManifestResourceStream("NotificationMail.Resources.SysazoLogo.png");

                LinkedResource resource = new LinkedResource(ImageStreamForLogo, "image/png");
                resource.ContentId = "SysazoLogo";
                resource.TransferEncoding = TransferEncoding.Base64;
                resources.Add(resource);

                var ImageStreamForLine = assembly.GetManifestResourceStream("NotificationMail.Resources.line.png");

                LinkedResource resource1 = new LinkedResource(ImageStreamForLine, "image/png");
                resource1.ContentId = "line";
                resource1.TransferEncoding = TransferEncoding.Base64;
                resources.Add(resource1);
            }
            catch (Exception)
            {
            }

            return resources;
        }
        #endregion styles

        /// <summary>
        /// Paragraph separator used by ToHtml, and the two anchor formats used by EncodeLinks,
        /// where {0} is the target and {1} the label.
        /// </summary>
        private static string _paraBreak = "\r\n\r\n";
        private static string _link = "<a href=\"{0}\">{1}</a>";
        private static string _linkNoFollow = "<a href=\"{0}\" rel=\"nofollow\">{1}</a>";



        /// <summary>
        /// Sends through Chilkat with the active settings and the fixed subject Critical
        /// Notification!, then archives the message: to Outbox on failure, to Sent items on
        /// success. OnSendNotification calls it when the anonymous System.Net.Mail send fails, so
        /// the logon fields passed here are the empty ones that chose that path.
        /// </summary>
        public void SaveEmlForFailedReport()
        {
            try
            {
                Chilkat.MailMan mailman = new Chilkat.MailMan();
                mailman.SmtpHost = m_objNotiFyFileInfo.m_strServerIP;
                mailman.SmtpPort = m_objNotiFyFileInfo.m_iPort;
                mailman.StartTLS = m_objNotiFyFileInfo.m_bSSLFlag;
                mailman.SmtpUsername = m_objNotiFyFileInfo.m_strLogonName;
                mailman.SmtpPassword = m_objNotiFyFileInfo.m_strPassword;

                var assembly = Assembly.GetExecutingAssembly();
                Stream ImageStreamForLogo = assembly.GetManifestResourceStream("NotificationMail.Resources.SysazoLogo.png");


                Stream ImageStreamForLine = assembly.GetManifestResourceStream("NotificationMail.Resources.line.png");

                //Add file to email
                byte[] img_data;
                // Each embedded image is read fully into memory because AddRelatedData takes a
                // byte array. A missing resource gives a null stream, and the resulting exception
                // ends the method through the catch.
                using (BinaryReader reader = new BinaryReader(ImageStreamForLogo))
                {
                    img_data = reader.ReadBytes((int)ImageStreamForLogo.Length);
                }

                byte[] img_data2;
                using (BinaryReader reader2 = new BinaryReader(ImageStreamForLine))
                {
                    img_data2 = reader2.ReadBytes((int)ImageStreamForLine.Length);
                }

                Chilkat.Email email = new Chilkat.Email();
                email.From = m_objNotiFyFileInfo.m_strFromAlert;
                String contentId = email.AddRelatedData("images/SysazoLogo.png", img_data);
                bool success = email.LastMethodSuccess;
                String contentId2 = email.AddRelatedData("images/line.png", img_data2);
                bool success2 = email.LastMethodSuccess;

                // Recipients are split on semicolons, and empty pieces from a trailing or doubled
                // semicolon are skipped. A null recipient string throws.
                string[] lstAddress = Regex.Split(m_objNotiFyFileInfo.m_strToAlert, ";");
                foreach (string objAddress in lstAddress)
                {
                    if (!String.IsNullOrEmpty(objAddress))
                    {
                        email.AddTo("", objAddress);
                    }
                }

                string strEmailbody = m_objNotiFyFileInfo.m_strEmailBody;
                string strsubstring = strEmailbody;

                // Placeholder expansion: splitting on % leaves each token as its own element, and
                // an element equal to a known token name, in any letter case, is replaced by its
                // value in bold. For example, Sent %TIME% to %TO% gives Sent, the bold time, to,
                // then the bold recipient. Pieces are rejoined without separators, so percent
                // signs vanish (50% done becomes 50 done), unknown tokens remain as bare words,
                // and plain text equal to a token name is replaced too.
                string[] splitedBody = strsubstring.Split('%');
                for (int i = 0; i < splitedBody.Count(); i++)
                {
                    if (splitedBody[i] != "")
                    {
                        String val = splitedBody[i];
                        if (val.Equals("FROM", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strFromEmailaddress + "</b>";
                        }
                        else if (val.Equals("TO", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strToRecipientEmailAddress + "</b>";

                        }
                        else if (val.Equals("CC", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strCCRecipientEmailAddress + "</b>";

                        }
                        else if (val.Equals("BCC", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strBCCRecipientEmailAddress + "</b>";
                        }
                        else if (val.Equals("SUBJECT", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strSubjectForSendAlertOnly + "</b>";

                        }
                        else if (val.Equals("CONTENT", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strContentTypeForAlert + "</b>";

                        }
                        else if (val.Equals("TIME", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strEmailSentAtForAlert + "</b>";

                        }
                        else if (val.Equals("MODULE_FAILED", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_objNotiFyFileInfo.m_strErrorModule + "</b>";

                        }
                        else if (val.Equals("DOMAIN_NAME", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_objNotiFyFileInfo.m_strDomainNameForError + "</b>";
                        }
                    }
                }


                string strEmailBodynew = "";
                foreach (var val in splitedBody)
                {
                    strEmailBodynew += val;
                }
                // Drops a comma followed by an empty substituted value, so %TO%,%CC% with an empty
                // CC value leaves only the bold TO value.
                strEmailBodynew = strEmailBodynew.Replace(",<b></b>", "");

                string result = ToHtml(strEmailBodynew);
                // Reverses the escaping done in EncodeParagraph for angle brackets only; other
                // entities such as &amp; stay escaped.
                result = result.Replace("&lt;", "<").Replace("&gt;", ">");

                // Banner markup with two images referenced by cid; in the final body the
                // paragraphs and then the table from m_strMessageBodyTable follow it.
                string FirstTablePart = "<br/><html><body><br><img src=\"cid:SysazoLogo\"  width:40% ; padding:0px; margin:0px auto><br><img src=\"cid:line\"  width:40% ; padding:0px; margin:0px auto></body></html>";

                string body = FirstTablePart + result + m_strMessageBodyTable + "<div></div></body></html>";
                Chilkat.StringBuilder sbHtml = new Chilkat.StringBuilder();
                sbHtml.Append(body);
                // AddRelatedData returned the content IDs that Chilkat assigned, so the fixed
                // names in the banner are rewritten to them. The logo name is replaced wherever it
                // occurs, the line image only in its cid: form.
                sbHtml.Replace("SysazoLogo", contentId);
                sbHtml.Replace("cid:line", "cid:" + contentId2);
                email.SetHtmlBody(sbHtml.GetAsString());

                string strSubject = "";

                strSubject = "Critical Notification!";

                email.Subject = strSubject;
                // A false result sends the message to Outbox as NOTIFY_Failed{guid}.eml, a true
                // one to Sent items as NOTIFY_{guid}.eml; the fresh GUID keeps each file name
                // unique.
                var bEmailStatus = mailman.SendEmail(email);
                if (!bEmailStatus)
                {
                    WriteErrorLogForAlert("Chilkat Method failed to send email.....");
                    String emlFilenameFailed = "";
                    emlFilenameFailed = "NOTIFY_Failed{" + Guid.NewGuid().ToString() + "}" + ".eml";
                     String emlFilePathFailed = Path.Combine(m_strEmailDirFailed, emlFilenameFailed);
                    email.SaveEml(emlFilePathFailed);
                }
                else
                {
                    String emlFilename = "";
                    emlFilename = "NOTIFY_" + "{" + Guid.NewGuid().ToString() + "}" + ".eml";

                    String emlFilePath = Path.Combine(m_strEmailDir, emlFilename);
                    email.SaveEml(emlFilePath);
                }

            }
            catch (Exception ex)
            {
                WriteErrorLogForAlert("Exception in SaveEmlForFailedReport : " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the same message as SendEmailUsingChilkat but does not send it. bEmailStatus
        /// decides whether the .eml goes to Sent items or Outbox and becomes the return value. The
        /// method also fills the record with addresses, alert type, action, the quote-doubled body,
        /// time and status, and the System.Net.Mail senders call it after a successful send to keep
        /// a copy.
        /// </summary>
        public bool SaveEmailInEML(ExchangeAlertInfoDB objExchangeAlertInfo, ref string strError1, bool bEmailStatus)
        {
            bool bStatus = false;

            try
            {

                objExchangeAlertInfo.m_strFromAlert = m_objNotiFyFileInfo.m_strFromAlert;
                objExchangeAlertInfo.m_strToAlert = m_objNotiFyFileInfo.m_strToAlert;
                objExchangeAlertInfo.m_strFailedAlertMsg = "";
                objExchangeAlertInfo.m_strAlertType = m_objNotiFyFileInfo.m_strAlertType;
                objExchangeAlertInfo.m_strActionAlert = m_objNotiFyFileInfo.m_strActionAlert;


                Chilkat.MailMan mailman = new Chilkat.MailMan();
                mailman.SmtpHost = m_objNotiFyFileInfo.m_strServerIP;
                mailman.SmtpPort = m_objNotiFyFileInfo.m_iPort;
                mailman.StartTLS = m_objNotiFyFileInfo.m_bSSLFlag;
                mailman.SmtpUsername = m_objNotiFyFileInfo.m_strLogonName;
                mailman.SmtpPassword = m_objNotiFyFileInfo.m_strPassword;

                // This fixed subject is what InsertLocalDatabase records, even when the message
                // was sent with a different subject line.
                objExchangeAlertInfo.m_strSubjectForAlert = "Notification Email!";

                var assembly = Assembly.GetExecutingAssembly();
                var ImageStreamForLogo = assembly.GetManifestResourceStream("NotificationMail.Resources.SysazoLogo.png");

                var ImageStreamForLine = assembly.GetManifestResourceStream("NotificationMail.Resources.line.png");

                //Add file to email
                byte[] img_data;
                using (BinaryReader reader = new BinaryReader(ImageStreamForLogo))
                {
                    img_data = reader.ReadBytes((int)ImageStreamForLogo.Length);
                }

                byte[] img_data2;
                using (BinaryReader reader2 = new BinaryReader(ImageStreamForLine))
                {
                    img_data2 = reader2.ReadBytes((int)ImageStreamForLine.Length);
                }

                Chilkat.Email email = new Chilkat.Email();
                email.From = m_objNotiFyFileInfo.m_strFromAlert;
                string[] lstAddress = Regex.Split(m_objNotiFyFileInfo.m_strToAlert, ";");
                foreach (string objAddress in lstAddress)
                {
                    if (!String.IsNullOrEmpty(objAddress))
                    {
                        email.AddTo("", objAddress);
                    }
                }

                string strEmailbody = m_objNotiFyFileInfo.m_strEmailBody;
                string strsubstring = strEmailbody;

                string[] splitedBody = strsubstring.Split('%');
                for (int i = 0; i < splitedBody.Count(); i++)
                {
                    if (splitedBody[i] != "")
                    {
                        String val = splitedBody[i];
                        if (val.Equals("FROM", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strFromEmailaddress + "</b>";
                        }
                        else if (val.Equals("TO", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strToRecipientEmailAddress + "</b>";

                        }
                        else if (val.Equals("CC", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strCCRecipientEmailAddress + "</b>";

                        }
                        else if (val.Equals("BCC", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strBCCRecipientEmailAddress + "</b>";
                        }
                        else if (val.Equals("SUBJECT", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strSubjectForSendAlertOnly + "</b>";

                        }
                        else if (val.Equals("CONTENT", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strContentTypeForAlert + "</b>";

                        }
                        else if (val.Equals("TIME", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strEmailSentAtForAlert + "</b>";

                        }
                        else if (val.Equals("MODULE_FAILED", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_objNotiFyFileInfo.m_strErrorModule + "</b>";

                        }
                        else if (val.Equals("DOMAIN_NAME", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_objNotiFyFileInfo.m_strDomainNameForError + "</b>";
                        }
                    }
                }


                string strEmailBodynew = "";
                foreach (var val in splitedBody)
                {
                    strEmailBodynew += val;
                }

                strEmailBodynew = strEmailBodynew.Replace(",<b></b>", "");

                string result = ToHtml(strEmailBodynew);

                // The stored body is the expanded template before HTML conversion, with single
                // quotes doubled for the SQL Server INSERT; InsertLocalDatabase folds them back.
                objExchangeAlertInfo.m_strEmailBody = strEmailBodynew.Replace("'", "''");

                string contentId = email.AddRelatedData("images/SysazoLogo.png", img_data);
                bool success = email.LastMethodSuccess;
                String contentId2 = email.AddRelatedData("images/line.png", img_data2);
                bool success2 = email.LastMethodSuccess;

                result = result.Replace("&lt;", "<").Replace("&gt;", ">");

                string FirstTablePart = "<br/><html><body><br><img src=\"cid:SysazoLogo\"  width:40% ; padding:0px; margin:0px auto><br><img src=\"cid:line\"  width:40% ; padding:0px; margin:0px auto></body></html>";

                string body = FirstTablePart + result + m_strMessageBodyTable + "<div></div></body></html>";
                Chilkat.StringBuilder sbHtml = new Chilkat.StringBuilder();
                sbHtml.Append(body);
                sbHtml.Replace("SysazoLogo", contentId);
                sbHtml.Replace("cid:line", "cid:" + contentId2);
                email.SetHtmlBody(sbHtml.GetAsString());

                string strSubject = "";

                strSubject = objExchangeAlertInfo.m_strAlertType + " Notification!";


                email.Subject = strSubject;
                if (!bEmailStatus)
                {
                    bStatus = false;
                    WriteErrorLogForAlert("Chilkat Method failed to send email.....");
                    String emlFilenameFailed = "";
                    emlFilenameFailed = "NOTIFY_Failed{" + Guid.NewGuid().ToString() + "}" + ".eml";
                    String emlFilePathFailed = Path.Combine(m_strEmailDirFailed, emlFilenameFailed);
                    email.SaveEml(emlFilePathFailed);
                }
                else
                {
                    bStatus = true;
                    String emlFilename = "";
                    emlFilename = "NOTIFY_" + "{" + Guid.NewGuid().ToString() + "}" + ".eml";
                    String emlFilePath = Path.Combine(m_strEmailDir, emlFilename);
                    email.SaveEml(emlFilePath);
                }

                DateTime dtCurDateTime = DateTime.Now;
                objExchangeAlertInfo.m_dtAlertTime = dtCurDateTime;


                // Timestamp text in the form yyyy_MM_dd_HH_mm_ss_tt: a 24-hour hour followed by
                // the culture's AM/PM designator, which may be empty.
                // InsertSendAlertInformationInDB splits it on underscores and uses the first six
                // parts.
                string strCurTime = dtCurDateTime.ToString("yyyy") + "_" + dtCurDateTime.ToString("MM") + "_" + dtCurDateTime.ToString("dd") + "_" + dtCurDateTime.ToString("HH") + "_" + dtCurDateTime.ToString("mm") + "_" + dtCurDateTime.ToString("ss") + "_" + dtCurDateTime.ToString("tt");
                objExchangeAlertInfo.m_strSendAlertTime = strCurTime;
                objExchangeAlertInfo.m_iStatusAlert = 1;
            }
            catch (Exception ex)
            {
                strError1 = ex.Message;
                WriteErrorLogForAlert("Exception in SaveEmailInEML : " + strError1);
            }

            return bStatus;
        }


        /// <summary>
        /// Chilkat send path, used by OnSendNotification when the credentialed System.Net.Mail send
        /// fails. StartTLS follows the SSL flag, and the logon fields come from the active section.
        /// It returns the SendEmail result; on any exception the record gets status 0 and the
        /// current time, and strError carries the message.
        /// </summary>
        public bool SendEmailUsingChilkat(ref ExchangeAlertInfoDB objExchangeAlertInfo, ref string strError)
        {
            bool bStatus = false;
            try
            {
                objExchangeAlertInfo.m_strFromAlert = m_objNotiFyFileInfo.m_strFromAlert;
                objExchangeAlertInfo.m_strToAlert = m_objNotiFyFileInfo.m_strToAlert;
                objExchangeAlertInfo.m_strFailedAlertMsg = "";
                objExchangeAlertInfo.m_strAlertType = m_objNotiFyFileInfo.m_strAlertType;
                objExchangeAlertInfo.m_strActionAlert = m_objNotiFyFileInfo.m_strActionAlert;

                Chilkat.MailMan mailman = new Chilkat.MailMan();
                mailman.SmtpHost = m_objNotiFyFileInfo.m_strServerIP;
                mailman.SmtpPort = m_objNotiFyFileInfo.m_iPort;
                mailman.StartTLS = m_objNotiFyFileInfo.m_bSSLFlag;
                mailman.SmtpUsername = m_objNotiFyFileInfo.m_strLogonName;
                mailman.SmtpPassword = m_objNotiFyFileInfo.m_strPassword;

                objExchangeAlertInfo.m_strSubjectForAlert = "Notification Email!";

                var assembly = Assembly.GetExecutingAssembly();
                var ImageStreamForLogo = assembly.GetManifestResourceStream("NotificationMail.Resources.SysazoLogo.png");

                var ImageStreamForLine = assembly.GetManifestResourceStream("NotificationMail.Resources.line.png");

                //Add file to email
                byte[] img_data;
                using (BinaryReader reader = new BinaryReader(ImageStreamForLogo))
                {
                    img_data = reader.ReadBytes((int)ImageStreamForLogo.Length);
                }

                byte[] img_data2;
                using (BinaryReader reader2 = new BinaryReader(ImageStreamForLine))
                {
                    img_data2 = reader2.ReadBytes((int)ImageStreamForLine.Length);
                }

                Chilkat.Email email = new Chilkat.Email();
                email.From = m_objNotiFyFileInfo.m_strFromAlert;
                string[] lstAddress = Regex.Split(m_objNotiFyFileInfo.m_strToAlert, ";");
                foreach (string objAddress in lstAddress)
                {
                    if (!String.IsNullOrEmpty(objAddress))
                    {
                        email.AddTo("", objAddress);
                    }
                }

                string strEmailbody = m_objNotiFyFileInfo.m_strEmailBody;
                string strsubstring = strEmailbody;

                string[] splitedBody = strsubstring.Split('%');
                for (int i = 0; i < splitedBody.Count(); i++)
                {
                    if (splitedBody[i] != "")
                    {
                        String val = splitedBody[i];
                        if (val.Equals("FROM", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strFromEmailaddress + "</b>";
                        }
                        else if (val.Equals("TO", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strToRecipientEmailAddress + "</b>";

                        }
                        else if (val.Equals("CC", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strCCRecipientEmailAddress + "</b>";

                        }
                        else if (val.Equals("BCC", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strBCCRecipientEmailAddress + "</b>";
                        }
                        else if (val.Equals("SUBJECT", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strSubjectForSendAlertOnly + "</b>";

                        }
                        else if (val.Equals("CONTENT", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strContentTypeForAlert + "</b>";

                        }
                        else if (val.Equals("TIME", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strEmailSentAtForAlert + "</b>";

                        }
                        else if (val.Equals("MODULE_FAILED", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_objNotiFyFileInfo.m_strErrorModule + "</b>";

                        }
                        else if (val.Equals("DOMAIN_NAME", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_objNotiFyFileInfo.m_strDomainNameForError + "</b>";
                        }
                    }
                }


                string strEmailBodynew = "";
                foreach (var val in splitedBody)
                {
                    strEmailBodynew += val;
                }

                strEmailBodynew = strEmailBodynew.Replace(",<b></b>", "");

                string result = ToHtml(strEmailBodynew);

                objExchangeAlertInfo.m_strEmailBody = strEmailBodynew.Replace("'", "''");

                // Content IDs are known only after these calls, so the HTML with its cid:
                // references is assembled and rewritten afterwards.
                string contentId = email.AddRelatedData("images/SysazoLogo.png", img_data);
                bool success = email.LastMethodSuccess;
                String contentId2 = email.AddRelatedData("images/line.png", img_data2);
                bool success2 = email.LastMethodSuccess;

                result = result.Replace("&lt;", "<").Replace("&gt;", ">");

                string FirstTablePart = "<br/><html><body><br><img src=\"cid:SysazoLogo\"  width:40% ; padding:0px; margin:0px auto><br><img src=\"cid:line\"  width:40% ; padding:0px; margin:0px auto></body></html>";

                string body = FirstTablePart + result + m_strMessageBodyTable + "<div></div></body></html>";
                Chilkat.StringBuilder sbHtml = new Chilkat.StringBuilder();
                sbHtml.Append(body);
                sbHtml.Replace("SysazoLogo", contentId);
                sbHtml.Replace("cid:line", "cid:" + contentId2);
                email.SetHtmlBody(sbHtml.GetAsString());

                string strSubject = "";

                strSubject = objExchangeAlertInfo.m_strAlertType + " Notification!";


                email.Subject = strSubject;
                // On failure the message is saved in Outbox and false is returned; on success it
                // goes to Sent items.
                var bEmailStatus = mailman.SendEmail(email);
                if (!bEmailStatus)
                {
                    bStatus = false;
                    WriteErrorLogForAlert("Chilkat Method failed to send email.....");
                    String emlFilenameFailed = "";
                    emlFilenameFailed = "NOTIFY_Failed{" + Guid.NewGuid().ToString() + "}" + ".eml";
                    String emlFilePathFailed = Path.Combine(m_strEmailDirFailed, emlFilenameFailed);
                    email.SaveEml(emlFilePathFailed);
                }
                else
                {
                    bStatus = true;
                    String emlFilename = "";
                    emlFilename = "NOTIFY_" + "{" + Guid.NewGuid().ToString() + "}" + ".eml";
                    String emlFilePath = Path.Combine(m_strEmailDir, emlFilename);
                    email.SaveEml(emlFilePath);
                }

                DateTime dtCurDateTime = DateTime.Now;
                objExchangeAlertInfo.m_dtAlertTime = dtCurDateTime;


                string strCurTime = dtCurDateTime.ToString("yyyy") + "_" + dtCurDateTime.ToString("MM") + "_" + dtCurDateTime.ToString("dd") + "_" + dtCurDateTime.ToString("HH") + "_" + dtCurDateTime.ToString("mm") + "_" + dtCurDateTime.ToString("ss") + "_" + dtCurDateTime.ToString("tt");
                objExchangeAlertInfo.m_strSendAlertTime = strCurTime;
                objExchangeAlertInfo.m_iStatusAlert = 1;
            }
            catch (Exception ex)
            {

                strError = ex.Message;
                WriteErrorLogForAlert("Exception in SendEmailUsingChilkat : " + strError);
                DateTime dtCurDateTime = DateTime.Now;
                objExchangeAlertInfo.m_dtAlertTime = dtCurDateTime;
                string strCurTime = dtCurDateTime.ToString("yyyy") + "_" + dtCurDateTime.ToString("MM") + "_" + dtCurDateTime.ToString("dd") + "_" + dtCurDateTime.ToString("HH") + "_" + dtCurDateTime.ToString("mm") + "_" + dtCurDateTime.ToString("ss") + "_" + dtCurDateTime.ToString("tt");
                objExchangeAlertInfo.m_strSendAlertTime = strCurTime;
                objExchangeAlertInfo.m_iStatusAlert = 0;
            }
            return bStatus;
        }

        /// <summary>
        /// Credentialed System.Net.Mail send. EnableSsl follows the SSL flag, and SmtpClient
        /// applies it as STARTTLS on the given port. The body goes in as an HTML alternate view
        /// carrying the embedded images. After Send returns, SaveEmailInEML stores a copy in Sent
        /// items. Any exception, including an invalid From address, sets status 0 and returns
        /// false, so OnSendNotification tries Chilkat next.
        /// </summary>
        public bool SendWitCredUsingSMTP(ref ExchangeAlertInfoDB objExchangeAlertInfo, ref string strError)
        {
            bool bStatus = false;
            SmtpClient sc = null;
            MailMessage m = null;
            try
            {

                objExchangeAlertInfo.m_strFromAlert = m_objNotiFyFileInfo.m_strFromAlert;
                objExchangeAlertInfo.m_strToAlert = m_objNotiFyFileInfo.m_strToAlert;
                objExchangeAlertInfo.m_strFailedAlertMsg = "";
                objExchangeAlertInfo.m_strAlertType = m_objNotiFyFileInfo.m_strAlertType;
                objExchangeAlertInfo.m_strActionAlert = m_objNotiFyFileInfo.m_strActionAlert;

                objExchangeAlertInfo.m_strSubjectForAlert = "Notification Email!";

                // define SMTP client
                sc = new SmtpClient(m_objNotiFyFileInfo.m_strServerIP, m_objNotiFyFileInfo.m_iPort);
                if (m_objNotiFyFileInfo.m_bSSLFlag)
                {
                    sc.EnableSsl = true;
                }
                else
                {
                    sc.EnableSsl = false;
                }


                // add from,to mailaddresses
                m = new MailMessage();
                // Credentials are set even when they are empty strings; OnSendNotification routes
                // empty logons to SendWithOutCred instead of here.
                NetworkCredential credential = new NetworkCredential(m_objNotiFyFileInfo.m_strLogonName, m_objNotiFyFileInfo.m_strPassword);
                sc.Credentials = credential;
                m.From = new MailAddress(m_objNotiFyFileInfo.m_strFromAlert);
                string[] lstAddress = Regex.Split(m_objNotiFyFileInfo.m_strToAlert, ";");
                foreach (string objAddress in lstAddress)
                {
                    if (!String.IsNullOrEmpty(objAddress))
                    {
                        m.To.Add(objAddress);
                    }
                }

                m.IsBodyHtml = true;

                string strEmailbody = m_objNotiFyFileInfo.m_strEmailBody;
                string strsubstring = strEmailbody;

                string[] splitedBody = strsubstring.Split('%');
                for (int i = 0; i < splitedBody.Count(); i++)
                {
                    if (splitedBody[i] != "")
                    {
                        String val = splitedBody[i];
                        if (val.Equals("FROM", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strFromEmailaddress + "</b>";
                        }
                        else if (val.Equals("TO", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strToRecipientEmailAddress + "</b>";

                        }
                        else if (val.Equals("CC", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strCCRecipientEmailAddress + "</b>";

                        }
                        else if (val.Equals("BCC", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strBCCRecipientEmailAddress + "</b>";
                        }
                        else if (val.Equals("SUBJECT", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strSubjectForSendAlertOnly + "</b>";

                        }
                        else if (val.Equals("CONTENT", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strContentTypeForAlert + "</b>";

                        }
                        else if (val.Equals("TIME", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strEmailSentAtForAlert + "</b>";

                        }
                        else if (val.Equals("MODULE_FAILED", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_objNotiFyFileInfo.m_strErrorModule + "</b>";

                        }
                        else if (val.Equals("DOMAIN_NAME", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_objNotiFyFileInfo.m_strDomainNameForError + "</b>";
                        }
                    }
                }


                string strEmailBodynew = "";
                foreach (var val in splitedBody)
                {
                    strEmailBodynew += val;
                }

                strEmailBodynew = strEmailBodynew.Replace(",<b></b>", "");

                string result = ToHtml(strEmailBodynew);

                objExchangeAlertInfo.m_strEmailBody = strEmailBodynew.Replace("'", "''");

                result = result.Replace("&lt;", "<").Replace("&gt;", ">");

                string FirstTablePart = "<br/><html><body><br><img src=\"cid:SysazoLogo\"  width:40% ; padding:0px; margin:0px auto><br><img src=\"cid:line\"  width:40% ; padding:0px; margin:0px auto></body></html>";

                string body = FirstTablePart + result + m_strMessageBodyTable + "<div></div></body></html>";

                // The alternate view carries both the HTML and its linked images; IsBodyHtml above
                // applies to the Body property, which stays empty.
                m.AlternateViews.Add(GetEmbeddedImage(body));

                m.BodyEncoding = Encoding.UTF8;

                string strSubject = "";

                strSubject = objExchangeAlertInfo.m_strAlertType + " Notification!";


                m.Subject = strSubject;
                m.SubjectEncoding = Encoding.UTF8;

                //send the message 
                sc.DeliveryMethod = SmtpDeliveryMethod.Network;
                // Send is synchronous, so reaching the next line means the server accepted the
                // message; the SendCompleted handler concerns asynchronous sends.
                sc.SendCompleted += new SendCompletedEventHandler(SendCompletedCallback);
                sc.Send(m);
                bStatus = true;
                string strOutput = "";
                // SaveEmailInEML rewrites the record's addresses, subject and body before the time
                // and status are set here.
                SaveEmailInEML(objExchangeAlertInfo, ref strOutput, bStatus);

                DateTime dtCurDateTime = DateTime.Now;
                objExchangeAlertInfo.m_dtAlertTime = dtCurDateTime;


                string strCurTime = dtCurDateTime.ToString("yyyy") + "_" + dtCurDateTime.ToString("MM") + "_" + dtCurDateTime.ToString("dd") + "_" + dtCurDateTime.ToString("HH") + "_" + dtCurDateTime.ToString("mm") + "_" + dtCurDateTime.ToString("ss") + "_" + dtCurDateTime.ToString("tt");
                objExchangeAlertInfo.m_strSendAlertTime = strCurTime;
                objExchangeAlertInfo.m_iStatusAlert = 1;
            }
            catch (Exception ex)
            {

                strError = ex.Message;
                WriteErrorLogForAlert("Exception in SendWitCredUsingSMTP : " + strError);


                DateTime dtCurDateTime = DateTime.Now;
                objExchangeAlertInfo.m_dtAlertTime = dtCurDateTime;


                string strCurTime = dtCurDateTime.ToString("yyyy") + "_" + dtCurDateTime.ToString("MM") + "_" + dtCurDateTime.ToString("dd") + "_" + dtCurDateTime.ToString("HH") + "_" + dtCurDateTime.ToString("mm") + "_" + dtCurDateTime.ToString("ss") + "_" + dtCurDateTime.ToString("tt");
                objExchangeAlertInfo.m_strSendAlertTime = strCurTime;

                objExchangeAlertInfo.m_iStatusAlert = 0;
            }
            finally
            {
                // Disposing the message also releases its alternate views and their linked image
                // streams; the client is disposed after it.
                m?.Dispose();
                sc?.Dispose();
            }

            return bStatus;
        }

        /// <summary>
        /// Table of domains whose Group Policy DT_INST text starts with Data insertion failed
        /// followed by a space. The counter starts at 1 and is written before it is incremented, so
        /// two matching domains give rows 1 and 2, a final value of 3, and bListAvailable true. On
        /// an exception the method returns null with bListAvailable false, and no mail is sent.
        /// </summary>
        public string getHtmlInTableDBErrorGP(ref bool bListAvailable)
        {
            bListAvailable = false;

            string strAssemHTMLTable;

            string strTable = "<div><font>Data insertion failed records for Group Policy: </font></div><br><br>";

            string strTableStart = "<table style=\"border-collapse:collapse; text-align:center;\" >";
            string strTableEnd = "</table>";

            string strTRHeadingStart = "<tr style =\"background-color:#6FA1D2; color:#ffffff;\">";
            string strTR_heading_end = "</tr>";

            string strTRHtmlData = "<tr style =\"color:#555555;\">";
            string strTR_data_end = "</tr>";

            string strTd = "<td style=\" border-color:#5c87b2; border-style:solid; border-width:thin; padding: 5px;\">";
            string strTdEnd = "</td>";

            strAssemHTMLTable = strTable;
            strAssemHTMLTable += strTableStart;
            strAssemHTMLTable += strTRHeadingStart;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Sr. No. " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Server Name " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Error " + strTdEnd;
            strAssemHTMLTable += strTR_heading_end;

            int iCounter = 1;
            try
            {

                foreach (DomainAuditDetails objDomainAuditInfo in m_pListAllDomainAuditInfo)
                {
                    if (!string.IsNullOrEmpty(objDomainAuditInfo.m_strDbErrorForGP))
                    {
                        if (objDomainAuditInfo.m_strDbErrorForGP.StartsWith("Data insertion failed ", StringComparison.OrdinalIgnoreCase))
                        {
                            strAssemHTMLTable += strTRHtmlData;
                            strAssemHTMLTable = strAssemHTMLTable + strTd + iCounter + strTdEnd;
                            strAssemHTMLTable = strAssemHTMLTable + strTd + objDomainAuditInfo.m_strDomainName + strTdEnd;
                            strAssemHTMLTable = strAssemHTMLTable + strTd + objDomainAuditInfo.m_strDbErrorForGP + strTdEnd;
                            strAssemHTMLTable += strTR_data_end;
                            iCounter++;
                        }
                    }

                }
                if (iCounter > 1)
                {
                    bListAvailable = true;
                }

                strAssemHTMLTable += strTableEnd;

                strAssemHTMLTable += "<br><font>Thanks</font>";
                strAssemHTMLTable += "<br><br>Sysazo Team";

            }
            catch (Exception)
            {
                return null;
            }
            return strAssemHTMLTable;
        }
        /// <summary>
        /// Same table for the Active Directory DT_INST text stored in m_strDbErrorForADExch. The
        /// Server Name column shows the domain name.
        /// </summary>
        public string getHtmlInTableDBErrorAD(ref bool bListAvailable)
        {
            bListAvailable = false;

            string strAssemHTMLTable;

            string strTable = "<div><font>Data insertion failed records for exchange AD: </font></div><br><br>";

            string strTableStart = "<table style=\"border-collapse:collapse; text-align:center;\" >";
            string strTableEnd = "</table>";

            string strTRHeadingStart = "<tr style =\"background-color:#6FA1D2; color:#ffffff;\">";
            string strTR_heading_end = "</tr>";

            string strTRHtmlData = "<tr style =\"color:#555555;\">";
            string strTR_data_end = "</tr>";

            string strTd = "<td style=\" border-color:#5c87b2; border-style:solid; border-width:thin; padding: 5px;\">";
            string strTdEnd = "</td>";

            strAssemHTMLTable = strTable;
            strAssemHTMLTable += strTableStart;
            strAssemHTMLTable += strTRHeadingStart;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Sr. No. " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Server Name " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Error " + strTdEnd;
            strAssemHTMLTable += strTR_heading_end;

            int iCounter = 1;
            try
            {

                foreach (DomainAuditDetails objDomainAuditInfo in m_pListAllDomainAuditInfo)
                {
                    if (!string.IsNullOrEmpty(objDomainAuditInfo.m_strDbErrorForADExch))
                    {
                        if (objDomainAuditInfo.m_strDbErrorForADExch.StartsWith("Data insertion failed ", StringComparison.OrdinalIgnoreCase))
                        {
                            strAssemHTMLTable += strTRHtmlData;
                            strAssemHTMLTable = strAssemHTMLTable + strTd + iCounter + strTdEnd;
                            strAssemHTMLTable = strAssemHTMLTable + strTd + objDomainAuditInfo.m_strDomainName + strTdEnd;
                            strAssemHTMLTable = strAssemHTMLTable + strTd + objDomainAuditInfo.m_strDbErrorForADExch + strTdEnd;
                            strAssemHTMLTable += strTR_data_end;
                            iCounter++;
                        }
                    }

                }
                if (iCounter > 1)
                {
                    bListAvailable = true;
                }

                strAssemHTMLTable += strTableEnd;

                strAssemHTMLTable += "<br><font>Thanks</font>";
                strAssemHTMLTable += "<br><br>Sysazo Team";

            }
            catch (Exception)
            {
                return null;
            }
            return strAssemHTMLTable;
        }

        /// <summary>
        /// Lists each Active Directory server whose AG_COMM text starts with Auditing stopped;
        /// Group Policy servers are not checked. If a domain's server list or a server's error text
        /// is null, the exception makes the method return null.
        /// </summary>
        public string getHtmlInTableForADDiskSpace(ref bool bListAvailable)
        {
            bListAvailable = false;

            string strAssemHTMLTable;

            string strTable = "<div><font>Disk Space failed records: </font></div><br><br>";

            string strTableStart = "<table style=\"border-collapse:collapse; text-align:center;\" >";
            string strTableEnd = "</table>";

            string strTRHeadingStart = "<tr style =\"background-color:#6FA1D2; color:#ffffff;\">";
            string strTR_heading_end = "</tr>";

            string strTRHtmlData = "<tr style =\"color:#555555;\">";
            string strTR_data_end = "</tr>";

            string strTd = "<td style=\" border-color:#5c87b2; border-style:solid; border-width:thin; padding: 5px;\">";
            string strTdEnd = "</td>";

            strAssemHTMLTable = strTable;
            strAssemHTMLTable += strTableStart;
            strAssemHTMLTable += strTRHeadingStart;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Sr. No. " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Server Name " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Error " + strTdEnd;
            strAssemHTMLTable += strTR_heading_end;

            int iCounter = 1;
            try
            {

                foreach (DomainAuditDetails objDomainAuditInfo in m_pListAllDomainAuditInfo)
                {
                    foreach (ServerList objServerList in objDomainAuditInfo.m_listServerList)
                    {
                        if (objServerList.m_strServerError.StartsWith("Auditing stopped", StringComparison.OrdinalIgnoreCase))
                        {
                            strAssemHTMLTable += strTRHtmlData;
                            strAssemHTMLTable = strAssemHTMLTable + strTd + iCounter + strTdEnd;
                            strAssemHTMLTable = strAssemHTMLTable + strTd + objServerList.m_strServerName + strTdEnd;
                            strAssemHTMLTable = strAssemHTMLTable + strTd + objServerList.m_strServerError + strTdEnd;
                            strAssemHTMLTable += strTR_data_end;
                            iCounter++;
                        }
                    }


                }
                if (iCounter > 1)
                {
                    bListAvailable = true;
                }

                strAssemHTMLTable += strTableEnd;

                strAssemHTMLTable += "<br><font>Thanks</font>";
                strAssemHTMLTable += "<br><br>Sysazo Team";

            }
            catch (Exception)
            {
                return null;
            }
            return strAssemHTMLTable;
        }

        /// <summary>
        /// Lists AD and Group Policy servers whose error starts with Connection failed. Only
        /// servers named in the domain's ADDCinfo.dat or ClientExchSrvinfo.dat under
        /// &lt;root&gt;\&lt;domain&gt; are included; registry entries for other servers are left
        /// out. One counter runs across both server lists, so numbering continues from the AD rows
        /// into the Group Policy rows.
        /// </summary>
        public string getHtmlInTableForAD(ref bool bListAvailable)
        {
            bListAvailable = false;

            string strAssemHTMLTable;

            string strTable = "<div><font>Active directory, Exchange server or Group policy failed record(s): </font></div><br><br>";

            string strTableStart = "<table style=\"border-collapse:collapse; text-align:center;\" >";
            string strTableEnd = "</table>";

            string strTRHeadingStart = "<tr style =\"background-color:#6FA1D2; color:#ffffff;\">";
            string strTR_heading_end = "</tr>";

            string strTRHtmlData = "<tr style =\"color:#555555;\">";
            string strTR_data_end = "</tr>";

            string strTd = "<td style=\" border-color:#5c87b2; border-style:solid; border-width:thin; padding: 5px;\">";
            string strTdEnd = "</td>";

            strAssemHTMLTable = strTable;
            strAssemHTMLTable += strTableStart;
            strAssemHTMLTable += strTRHeadingStart;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Sr. No. " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Server Name " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Error " + strTdEnd;
            strAssemHTMLTable += strTR_heading_end;

            int iCounter = 1;

            try
            {
                foreach (DomainAuditDetails objDomainAuditInfo in m_pListAllDomainAuditInfo)
                {

                    // The per-domain folder is the root joined with the registry domain name, so
                    // the name must match the folder name on disk.
                    string strCurrentPath = GetExecutingDirectoryName() + @"\" + objDomainAuditInfo.m_strDomainName;
                    string[] strServerNamesFromFile = null;
                    string strADDCinfoFile = strCurrentPath + @"\" + "ADDCinfo.dat";
                    string strClientInfoFile = strCurrentPath + @"\" + "ClientExchSrvinfo.dat";
                    strServerNamesFromFile = ReadAdDcAndClientInfoFile(strADDCinfoFile, strClientInfoFile);

                    foreach (ServerList objServerList in objDomainAuditInfo.m_listServerList)
                    {
                        if (objServerList.m_strServerError.StartsWith("Connection failed", StringComparison.OrdinalIgnoreCase))
                        {
                            bool bFlag = CheckMatchServerNameFromFileAndReg(objServerList.m_strServerName, strServerNamesFromFile);
                            if (bFlag)
                            {
                                strAssemHTMLTable += strTRHtmlData;
                                strAssemHTMLTable = strAssemHTMLTable + strTd + iCounter + strTdEnd;
                                strAssemHTMLTable = strAssemHTMLTable + strTd + objServerList.m_strServerName + strTdEnd;
                                strAssemHTMLTable = strAssemHTMLTable + strTd + objServerList.m_strServerError + strTdEnd;
                                strAssemHTMLTable += strTR_data_end;
                                iCounter++;
                            }
                        }
                    }


                    foreach (GroupPolicyServerList objServerList in objDomainAuditInfo.m_listGroupPolicyServer)
                    {
                        if (objServerList.m_strServerError.StartsWith("Connection failed", StringComparison.OrdinalIgnoreCase))
                        {
                            bool bFlag = CheckMatchServerNameFromFileAndReg(objServerList.m_strServerName, strServerNamesFromFile);
                            if (bFlag)
                            {
                                strAssemHTMLTable += strTRHtmlData;
                                strAssemHTMLTable = strAssemHTMLTable + strTd + iCounter + strTdEnd;
                                strAssemHTMLTable = strAssemHTMLTable + strTd + objServerList.m_strServerName + strTdEnd;
                                strAssemHTMLTable = strAssemHTMLTable + strTd + objServerList.m_strServerError + strTdEnd;
                                strAssemHTMLTable += strTR_data_end;
                                iCounter++;
                            }
                        }
                    }

                }
                if (iCounter > 1)
                {
                    bListAvailable = true;
                }

                strAssemHTMLTable += strTableEnd;

                strAssemHTMLTable += "<br><font>Thanks</font>";
                strAssemHTMLTable += "<br><br>Sysazo Team";

            }
            catch (Exception)
            {
                return null;
            }
            return strAssemHTMLTable;
        }

        /// <summary>
        /// Group Policy-only version of getHtmlInTableForAD with the same file filter; unlike the
        /// other builders it logs its exception before returning null.
        /// </summary>
        public string getHtmlInTableForGP(ref bool bListAvailable)
        {
            bListAvailable = false;

            string strAssemHTMLTable;

            string strTable = "<div><font>Group policy failed records: </font></div><br><br>";

            string strTableStart = "<table style=\"border-collapse:collapse; text-align:center;\" >";
            string strTableEnd = "</table>";

            string strTRHeadingStart = "<tr style =\"background-color:#6FA1D2; color:#ffffff;\">";
            string strTR_heading_end = "</tr>";

            string strTRHtmlData = "<tr style =\"color:#555555;\">";
            string strTR_data_end = "</tr>";

            string strTd = "<td style=\" border-color:#5c87b2; border-style:solid; border-width:thin; padding: 5px;\">";
            string strTdEnd = "</td>";

            strAssemHTMLTable = strTable;
            strAssemHTMLTable += strTableStart;
            strAssemHTMLTable += strTRHeadingStart;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Sr. No. " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Server Name " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Error " + strTdEnd;
            strAssemHTMLTable += strTR_heading_end;

            int iCounter = 1;

            try
            {
                foreach (DomainAuditDetails objDomainAuditInfo in m_pListAllDomainAuditInfo)
                {
                    string strCurrentPath = GetExecutingDirectoryName() + @"\" + objDomainAuditInfo.m_strDomainName;
                    string[] strServerNamesFromFile = null;
                    string strADDCinfoFile = strCurrentPath + @"\" + "ADDCinfo.dat";
                    string strClientInfoFile = strCurrentPath + @"\" + "ClientExchSrvinfo.dat";
                    strServerNamesFromFile = ReadAdDcAndClientInfoFile(strADDCinfoFile, strClientInfoFile);

                    foreach (GroupPolicyServerList objServerList in objDomainAuditInfo.m_listGroupPolicyServer)
                    {
                        if (objServerList.m_strServerError.StartsWith("Connection failed", StringComparison.OrdinalIgnoreCase))
                        {
                            bool bFlag = CheckMatchServerNameFromFileAndReg(objServerList.m_strServerName, strServerNamesFromFile);
                            if (bFlag)
                            {
                                strAssemHTMLTable += strTRHtmlData;
                                strAssemHTMLTable = strAssemHTMLTable + strTd + iCounter + strTdEnd;
                                strAssemHTMLTable = strAssemHTMLTable + strTd + objServerList.m_strServerName + strTdEnd;
                                strAssemHTMLTable = strAssemHTMLTable + strTd + objServerList.m_strServerError + strTdEnd;
                                strAssemHTMLTable += strTR_data_end;
                                iCounter++;
                            }
                        }

                    }

                }
                if (iCounter > 1)
                {
                    bListAvailable = true;
                }

                strAssemHTMLTable += strTableEnd;

                strAssemHTMLTable += "<br><font>Thanks</font>";
                strAssemHTMLTable += "<br><br>Sysazo Team";

            }
            catch (Exception ex)
            {
                string strError = ex.Message;
                WriteErrorLogForAlert("Exception in getHtmlInTableForGP with : " + strError);
                return null;
            }
            return strAssemHTMLTable;
        }

        /// <summary>
        /// Exact, culture-invariant, case-insensitive match that stops at the first hit. A null
        /// array would throw, but ReadAdDcAndClientInfoFile always returns at least one element.
        /// </summary>
        public bool CheckMatchServerNameFromFileAndReg(string strServerNameFromReg, string[] objServerNameFromFile)
        {
            bool bFlag = false;
            foreach (string valueAgComm in objServerNameFromFile)
            {
                if (valueAgComm.Equals(strServerNameFromReg, StringComparison.InvariantCultureIgnoreCase))
                {
                    bFlag = true;
                    break;
                }
            }
            return bFlag;
        }

        /// <summary>
        /// Joins the two files' text and splits it on CRLF, with NUL characters removed first. A
        /// missing file counts as empty; with both missing the result is a single empty string,
        /// which matches no real server name. If the first file does not end with CRLF, its last
        /// line runs into the second file's first line: DC1 and EX1 become DC1EX1.
        /// </summary>
        public string[] ReadAdDcAndClientInfoFile(string strAdDcFilePath, string strClientInfoFilePath)
        {
            string[] DCServer = null;
            string strADDCinfo = "";

            if (File.Exists(strAdDcFilePath))
            {
                strADDCinfo = File.ReadAllText(strAdDcFilePath).Replace("\0", "");
            }

            string strClientInfo = "";

            if (File.Exists(strClientInfoFilePath))
            {
                strClientInfo = File.ReadAllText(strClientInfoFilePath).Replace("\0", "");
            }

            string strfullList = strADDCinfo + strClientInfo;
            DCServer = Regex.Split(strfullList, "\r\n");
            return DCServer;
        }

        /// <summary>
        /// Maps host types 0, 1 and 2 to fixed display labels; any other value gives an empty
        /// string, leaving the Type cell blank.
        /// </summary>
        public string GetHostTypeInString(int iHostType)
        {
            string strHostType = "";

            switch (iHostType)
            {
                case 0:
                    strHostType = "Windows Server";
                    break;
                case 1:
                    strHostType = "NetApp 7 Mode";
                    break;
                case 2:
                    strHostType = "NetApp Cluster";
                    break;
            }

            return strHostType;
        }

        /// <summary>
        /// Lists every host in m_pAllListNetAppFileServerInfo, since the licence marker applies to
        /// all file servers. bIsDataAvail is true when at least one host is listed; with an empty
        /// host list the caller sends nothing.
        /// </summary>
        public string GetHtmlForFSALicExpired(ref bool bIsDataAvail)
        {
            bIsDataAvail = false;

            string strAssemHTMLTable;

            string strTable = "";
            strTable = "<div><font>The Auditing may be Stopped for the Following File Server(s). : </font></div><br><br>";
            strTable += "License may be expired or not valid for all file server(s).";

            string strTableStart = "<table style=\"border-collapse:collapse; text-align:center;\" >";
            string strTableEnd = "</table>";

            string strTRHeadingStart = "<tr style =\"background-color:#6FA1D2; color:#ffffff;\">";
            string strTR_heading_end = "</tr>";

            string strTRHtmlData = "<tr style =\"color:#555555;\">";
            string strTR_data_end = "</tr>";

            string strTd = "<td style=\" border-color:#5c87b2; border-style:solid; border-width:thin; padding: 5px;\">";
            string strTdEnd = "</td>";

            strAssemHTMLTable = strTable;
            strAssemHTMLTable += strTableStart;
            strAssemHTMLTable += strTRHeadingStart;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Sr. No. " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Server Name " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Type " + strTdEnd;
            strAssemHTMLTable += strTR_heading_end;

            int iCounter = 1;
            foreach (NetAppFileServerInfo objNetAppFileServerInfo in m_pAllListNetAppFileServerInfo)
            {
                strAssemHTMLTable += strTRHtmlData;
                strAssemHTMLTable = strAssemHTMLTable + strTd + iCounter + strTdEnd;
                strAssemHTMLTable = strAssemHTMLTable + strTd + objNetAppFileServerInfo.m_strFileServerName + strTdEnd;
                strAssemHTMLTable = strAssemHTMLTable + strTd + GetHostTypeInString(objNetAppFileServerInfo.m_iHostType) + strTdEnd;
                strAssemHTMLTable += strTR_data_end;
                iCounter++;
            }

            strAssemHTMLTable += strTableEnd;
            if (iCounter > 1)
            {
                bIsDataAvail = true;
            }

            strAssemHTMLTable += "<br><font>Thanks</font>";
            strAssemHTMLTable += "<br><br>Sysazo Team";
            return strAssemHTMLTable;
        }

        /// <summary>
        /// Shared builder for the file-server tables. Argument 1 renders
        /// m_pListFileServerFailureInfo with troubleshooting text, and argument 2 renders
        /// m_pListFsaDbInsertFailedInfo with a short heading. Any other value produces no heading
        /// and only the header row without a closing table tag, and reports no data.
        /// </summary>
        public string getHtmlInTable(int iAuditingFor, ref bool bIsDataAvail)
        {
            bIsDataAvail = false;

            string strAssemHTMLTable;

            string strTable = "";
            if (iAuditingFor == 1)
            {
                strTable = "<div><font><br>The auditing may be stopped for the following File Server(s):- </font></div><br><br>";
                strTable += "1. License may be expired or exceeded file server count from purchased license count.";
                strTable += "<br>2. SysazoFSAsrv service may be deleted, disabled or stopped on sysazo machine.";
                strTable += "<br>3. Required machine resources are not available.";
                strTable += "<br><br><p><font>For Windows File Server:- </font>";
                strTable += "<br>1. Agent may be not installed, installed from another sysazo machine or auditing stopped.";
                strTable += "<br>2. Agent Service SysazoFSAAgentSrv may be deleted, disabled or stopped on file server.";
                strTable += "<br>3. Connectivity between file server and sysazo machine.";
                strTable += "<br>4. Port(by default 3000) may be not open both way on sysazo machine and file server.";
                strTable += "<br>5. Driver installation failed.";
                strTable += "<br>6. User(by default SYSTEM) does not have modify rights on agent installation folder.";
                strTable += "<br><br><p><font>For NetApp 7-Mode:- </font> ";
                strTable += "<br>1. Agent may be not installed, installed from another sysazo machine or auditing stopped.";
                strTable += "<br>2. Agent Service SysazoFSAAgent may be deleted, disabled or stopped on agent machine.";
                strTable += "<br>3. Connectivity between NetaApp 7-Mode filer and agent machine.";
                strTable += "<br>4. Connectivity between agent machine and sysazo machine.";
                strTable += "<br>5. Port(by default 3000) may be not open both way on sysazo machine and agent machine.";
                strTable += "<br>6. Connection break between fpolicy on NetaApp 7-Mode filer and agent machine.";
                strTable += "<br>7. User does not have rights to modify on agent installation folder on agent machine.";
                strTable += "<br><br><p><font>For NetApp Cluster Mode:- </font> ";
                strTable += "<br>1. When network is unavailable.";
                strTable += "<br>2. Connectivity between NetApp Cluster Mode filer and sysazo machine.";
                strTable += "<br>3. When NetApp Cluster Mode filer is under maintenance.<br>";
            }
            else if (iAuditingFor == 2)
            {
                strTable = "<font>The Insertion to database may be failed for the Following File Server(s). : </font><br><br>";
            }

            string strTableStart = "<table style=\"border-collapse:collapse; text-align:center;\" >";
            string strTableEnd = "</table>";

            string strTRHeadingStart = "<tr style =\"background-color:#6FA1D2; color:#ffffff;\">";
            string strTR_heading_end = "</tr>";

            string strTRHtmlData = "<tr style =\"color:#555555;\">";
            string strTR_data_end = "</tr>";

            string strTd = "<td style=\" border-color:#5c87b2; border-style:solid; border-width:thin; padding: 5px;\">";
            string strTdEnd = "</td>";

            strAssemHTMLTable = strTable;
            strAssemHTMLTable += strTableStart;
            strAssemHTMLTable += strTRHeadingStart;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Sr. No. " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Server Name " + strTdEnd;
            strAssemHTMLTable = strAssemHTMLTable + strTd + "Type " + strTdEnd;
            strAssemHTMLTable += strTR_heading_end;

            int iCounter = 1;
            if (iAuditingFor == 1)
            {
                foreach (FileServerFailureInfo objFileInfo in m_pListFileServerFailureInfo)
                {
                    strAssemHTMLTable += strTRHtmlData;
                    strAssemHTMLTable = strAssemHTMLTable + strTd + iCounter + strTdEnd;
                    strAssemHTMLTable = strAssemHTMLTable + strTd + objFileInfo.m_strFailFileServer + strTdEnd;
                    strAssemHTMLTable = strAssemHTMLTable + strTd + GetHostTypeInString(objFileInfo.m_iHostType) + strTdEnd;
                    strAssemHTMLTable += strTR_data_end;
                    iCounter++;
                }
                strAssemHTMLTable += strTableEnd;
            }
            else if (iAuditingFor == 2)
            {
                iCounter = 1;
                foreach (FsaDbInsertFailedInfo objFileInfo in m_pListFsaDbInsertFailedInfo)
                {
                    strAssemHTMLTable += strTRHtmlData;
                    strAssemHTMLTable = strAssemHTMLTable + strTd + iCounter + strTdEnd;
                    strAssemHTMLTable = strAssemHTMLTable + strTd + objFileInfo.m_strFailFileServer + strTdEnd;
                    strAssemHTMLTable = strAssemHTMLTable + strTd + GetHostTypeInString(objFileInfo.m_iHostType) + strTdEnd;
                    strAssemHTMLTable += strTR_data_end;
                    iCounter++;
                }
                strAssemHTMLTable += strTableEnd;
            }

            // For either list, one entry raises the counter to 2, which is enough to mark data
            // available.
            if (iCounter > 1)
            {
                bIsDataAvail = true;
            }

            strAssemHTMLTable += "<br><font>Thanks</font>";
            strAssemHTMLTable += "<br><br>Sysazo Team";
            return strAssemHTMLTable;
        }

        /// <summary>
        /// Anonymous System.Net.Mail send, used when both login and password are empty. Before
        /// connecting it sets ServicePointManager.SecurityProtocol to TLS 1.0, 1.1 and 1.2, a
        /// process-wide setting that also applies to every later connection. On success a copy goes
        /// to Sent items. On failure the exception message is stored in the record, the status
        /// becomes 0, and OnSendNotification falls back to SaveEmlForFailedReport.
        /// </summary>
        public bool SendWithOutCred(ref ExchangeAlertInfoDB objExchangeAlertInfo)
        {
            bool bStatus = false;
            SmtpClient sc = null;
            MailMessage m = null;
            try
            {

                // define SMTP client
                sc = new SmtpClient(m_objNotiFyFileInfo.m_strServerIP, m_objNotiFyFileInfo.m_iPort);

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                if (m_objNotiFyFileInfo.m_bSSLFlag)
                {
                    sc.EnableSsl = true;
                }
                else
                {
                    sc.EnableSsl = false;
                }

                // add from,to mailaddresses
                m = new MailMessage();

                m.From = new MailAddress(m_objNotiFyFileInfo.m_strFromAlert);

                objExchangeAlertInfo.m_strFromAlert = m_objNotiFyFileInfo.m_strFromAlert;
                objExchangeAlertInfo.m_strToAlert = m_objNotiFyFileInfo.m_strToAlert;
                objExchangeAlertInfo.m_strFailedAlertMsg = "";
                objExchangeAlertInfo.m_strAlertType = m_objNotiFyFileInfo.m_strAlertType;
                objExchangeAlertInfo.m_strActionAlert = m_objNotiFyFileInfo.m_strActionAlert;


                string[] lstAddress = Regex.Split(m_objNotiFyFileInfo.m_strToAlert, ";");
                foreach (string objAddress in lstAddress)
                {
                    if (!String.IsNullOrEmpty(objAddress))
                    {
                        m.To.Add(objAddress);
                    }
                }

                m.IsBodyHtml = true;


                string strsubstring = m_objNotiFyFileInfo.m_strEmailBody;

                string[] splitedBody = strsubstring.Split('%');
                for (int i = 0; i < splitedBody.Count(); i++)
                {
                    if (splitedBody[i] != "")
                    {
                        String val = splitedBody[i];
                        if (val.Equals("FROM", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strFromEmailaddress + "</b>";
                        }
                        else if (val.Equals("TO", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Only the TO value has its single quotes doubled here, so a quote in
                            // it shows as two in the sent body. SaveEmailInEML later rebuilds the
                            // stored body without this step.
                            splitedBody[i] = "<b>" + m_strToRecipientEmailAddress.Replace("'", "''") + "</b>";
                        }
                        else if (val.Equals("CC", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strCCRecipientEmailAddress + "</b>";
                        }
                        else if (val.Equals("BCC", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strBCCRecipientEmailAddress + "</b>";
                        }
                        else if (val.Equals("SUBJECT", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strSubjectForSendAlertOnly + "</b>";
                        }
                        else if (val.Equals("CONTENT", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strContentTypeForAlert + "</b>";
                        }
                        else if (val.Equals("TIME", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_strEmailSentAtForAlert + "</b>";
                        }
                        else if (val.Equals("MODULE_FAILED", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_objNotiFyFileInfo.m_strErrorModule + "</b>";
                        }
                        else if (val.Equals("DOMAIN_NAME", StringComparison.InvariantCultureIgnoreCase))
                        {
                            splitedBody[i] = "<b>" + m_objNotiFyFileInfo.m_strDomainNameForError + "</b>";
                        }
                    }
                }


                string strEmailBodynew = "";
                foreach (var val in splitedBody)
                {
                    strEmailBodynew += val;
                }

                strEmailBodynew = strEmailBodynew.Replace(",<b></b>", "");

                string result = ToHtml(strEmailBodynew);

                objExchangeAlertInfo.m_strEmailBody = strEmailBodynew.Replace("'", "''");

                result = result.Replace("&lt;", "<").Replace("&gt;", ">");

                string FirstTablePart = "<br/><html><body><br><img src=\"cid:SysazoLogo\"  width:40% ; padding:0px; margin:0px auto><br><img src=\"cid:line\"  width:40% ; padding:0px; margin:0px auto></body></html>";

                string body = FirstTablePart + result + m_strMessageBodyTable + "<div></div></body></html>";

                m.AlternateViews.Add(GetEmbeddedImage(body));

                m.BodyEncoding = Encoding.UTF8;

                string strSubject = "";

                // The sent subject differs from the recorded one. m_strSubjectForAlert is set
                // below, and SaveEmailInEML then overwrites it with its own fixed text before the
                // record is stored.
                strSubject = objExchangeAlertInfo.m_strAlertType + " Alert : Potential Data Leakage!";


                m.Subject = strSubject;

                objExchangeAlertInfo.m_strSubjectForAlert = "Notification Alert!";

                m.SubjectEncoding = Encoding.UTF8;

                //send the message 
                sc.DeliveryMethod = SmtpDeliveryMethod.Network;
                sc.SendCompleted += new SendCompletedEventHandler(SendCompletedCallback);
                sc.Send(m);
                string strOutput = "";
                SaveEmailInEML(objExchangeAlertInfo, ref strOutput, true);

                DateTime dtCurDateTime = DateTime.Now;

                objExchangeAlertInfo.m_dtAlertTime = dtCurDateTime;


                string strCurTime = dtCurDateTime.ToString("yyyy") + "_" + dtCurDateTime.ToString("MM") + "_" + dtCurDateTime.ToString("dd") + "_" + dtCurDateTime.ToString("HH") + "_" + dtCurDateTime.ToString("mm") + "_" + dtCurDateTime.ToString("ss") + "_" + dtCurDateTime.ToString("tt");
                objExchangeAlertInfo.m_strSendAlertTime = strCurTime;

                objExchangeAlertInfo.m_iStatusAlert = 1;
                bStatus = true;
            }
            catch (Exception ex)
            {

                DateTime dtCurDateTime = DateTime.Now;

                objExchangeAlertInfo.m_dtAlertTime = dtCurDateTime;

                string strCurTime = dtCurDateTime.ToString("yyyy") + "_" + dtCurDateTime.ToString("MM") + "_" + dtCurDateTime.ToString("dd") + "_" + dtCurDateTime.ToString("HH") + "_" + dtCurDateTime.ToString("mm") + "_" + dtCurDateTime.ToString("ss") + "_" + dtCurDateTime.ToString("tt");
                objExchangeAlertInfo.m_strSendAlertTime = strCurTime;

                // Only this path keeps the exception text in the record, where InsertLocalDatabase
                // stores it as ErrorMessage.
                objExchangeAlertInfo.m_strFailedAlertMsg = ex.Message;

                objExchangeAlertInfo.m_iStatusAlert = 0;

                string strException = ex.Message;
                WriteErrorLogForAlert("Error - SendAlertEmails due to : " + strException);


            }
            finally
            {
                m?.Dispose();
                sc?.Dispose();
            }
            return bStatus;
        }

        /// <summary>
        /// Writes a send record to tblNotificationAlert on SQL Server by formatting text into the
        /// statement rather than using parameters. The senders' time string is split on
        /// underscores, and its first six parts become year-month-day hour:minute:second; fewer
        /// than six parts throw IndexOutOfRangeException, which is logged. The body is inserted as
        /// given, since the senders already doubled its quotes; the other text fields are doubled
        /// here, and ReservedStr1 is always N/A.
        /// </summary>
        public void InsertSendAlertInformationInDB(ExchangeAlertInfoDB objExchangeAlertInfo)
        {

            try
            {
                string[] strSplit = objExchangeAlertInfo.m_strSendAlertTime.Split('_');
                string strCurDateTime = string.Format("{0}-{1}-{2} {3}:{4}:{5}", strSplit[0], strSplit[1], strSplit[2], strSplit[3], strSplit[4], strSplit[5]);

                SqlConnectionStringBuilder sqlConStrBuilder = new SqlConnectionStringBuilder();
                sqlConStrBuilder.DataSource = m_DBInfo.ServerName;
                sqlConStrBuilder.InitialCatalog = m_DBInfo.DatabaseName;

                sqlConStrBuilder.IntegratedSecurity = m_DBInfo.WindowsAuthentication;
                sqlConStrBuilder.UserID = (m_DBInfo.WindowsAuthentication) ? string.Empty : m_DBInfo.UserName;
                sqlConStrBuilder.Password = (m_DBInfo.WindowsAuthentication) ? string.Empty : m_DBInfo.Password;

                string strOrignalConnectionString = sqlConStrBuilder.ConnectionString.Replace("Integrated Security=True", "Integrated Security=SSPI");

                using (SqlConnection sqlConn = new SqlConnection(strOrignalConnectionString.TrimEnd(';') + ";Connection TimeOut=300"))
                {
                    using (SqlCommand objDBCommand = new SqlCommand())
                    {
                        objDBCommand.Connection = sqlConn;
                        objDBCommand.CommandTimeout = 180;

                        if (sqlConn.State != ConnectionState.Open)
                        {
                            sqlConn.Open();
                            string strAlertQuery = @"INSERT INTO [tblNotificationAlert] (_When, EmailBody, Subject, Status, Message, _From, _To ,AlertType,_Action,ReservedStr1)
                                                                     Values ({0}, N'{1}', N'{2}',  {3} , N'{4}', N'{5}', N'{6}', '{7}' ,N'{8}',N'{9}')";
                            // A literal NULL time is inserted unquoted; any other value is wrapped
                            // in single quotes with embedded quotes doubled.
                            string strCommand = string.Format(strAlertQuery, (strCurDateTime == "NULL") ? strCurDateTime : ("'" + strCurDateTime.Replace("'", "''") + "'")
                                                                            , objExchangeAlertInfo.m_strEmailBody, objExchangeAlertInfo.m_strSubjectForAlert.Replace("'", "''"), objExchangeAlertInfo.m_iStatusAlert, objExchangeAlertInfo.m_strFailedAlertMsg.Replace("'", "''"), objExchangeAlertInfo.m_strFromAlert.Replace("'", "''"), objExchangeAlertInfo.m_strToAlert.Replace("'", "''"), objExchangeAlertInfo.m_strAlertType.Replace("'", "''"), objExchangeAlertInfo.m_strActionAlert.Replace("'", "''"), "N/A");


                            objDBCommand.CommandText = strCommand;
                            objDBCommand.ExecuteNonQuery();

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string strErr = ex.Message;
                WriteErrorLogForAlert("Failed :InsertSendAlertInformationInDB " + strErr);
            }
        }


        /// <summary>
        /// Converts the byte length to megabytes by dividing by 1024 twice; 3,670,016 bytes gives
        /// 3.5. Any error, such as a missing file, returns 0.
        /// </summary>
        double GetFileSizeInMB(string str_FilePath)
        {
            double MBsize = 0.0;
            try
            {
                FileInfo fInfo = new FileInfo(str_FilePath);
                long len = fInfo.Length; 
                MBsize = ((len / 1024f) / 1024f);
            }
            catch (Exception)
            {
            }
            return MBsize;
        }

        /// <summary>
        /// Appends a timestamped line to NotificationAlert.log, setting the folder from the root on
        /// first use. The folder is not created here, so nothing is written until it exists. After
        /// each write, any .log file in the folder larger than 3 MB is deleted, the current log
        /// included, so it restarts empty. All exceptions are swallowed, so logging never
        /// interrupts a caller.
        /// </summary>
        public void WriteErrorLogForAlert(string Error)
        {
            try
            {
                if (String.IsNullOrEmpty(m_LogFolderpath))
                {
                    string strDBDefaultDir = GetExecutingDirectoryName();
                    m_LogFolderpath = strDBDefaultDir + "\\Notifications\\NotificationsLogs";
                }

                if (System.IO.Directory.Exists(m_LogFolderpath))
                {
                    System.IO.File.AppendAllText(m_LogFolderpath + "\\NotificationAlert" + ".log", System.DateTime.Now.ToString() + "      " + Error + Environment.NewLine);
                    var filesEnumerable = System.IO.Directory.EnumerateFiles(m_LogFolderpath,"*.log");
                    foreach (var _Filepath in filesEnumerable)
                    {
                        if (System.IO.File.Exists(_Filepath) && GetFileSizeInMB(_Filepath) > 3)
                        {
                            System.IO.File.Delete(_Filepath);
                        }


                    }
                }

            }
            catch { }

        }


        /// <summary>
        /// Sends the current alert once per account section in m_objListAlert. Each section is
        /// parsed again into m_objNotiFyFileInfo, so every send uses that section's server, logon
        /// and recipients, and a section that fails to parse is skipped. The branch is chosen from
        /// m_bIsWithoutCred before the loop, so in a file mixing both kinds, every section follows
        /// the kind of the section parsed last. One record object is reused, and each attempt adds
        /// a local database row.
        /// </summary>
        private void OnSendNotification()
        {
            bool bStatus = false;
            ExchangeAlertInfoDB objExchangeAlertInfo = new ExchangeAlertInfoDB();

            if (m_bIsWithoutCred)
            {
                foreach (string strAlertSection in m_objListAlert)
                {
                    string strError = "";
                    if (m_bIsAlertEnabled && UpdateNotifyInfo(ref m_objNotiFyFileInfo, strAlertSection, ref strError))
                    {
                        bStatus = SendWithOutCred(ref objExchangeAlertInfo);
                        if (bStatus)
                        {
                            WriteErrorLogForAlert("Without admin credentials Notification sent successfully .......");
                        }
                        else
                        {
                            // When the anonymous send fails, Chilkat makes a second attempt and
                            // archives the result in Sent items or Outbox.
                            SaveEmlForFailedReport();
                        }
                        InsertLocalDatabase(objExchangeAlertInfo);
                    }
                }
            }
            else
            {
                foreach (string strAlertSection in m_objListAlert)
                {
                    string strError = "";
                    if (m_bIsAlertEnabled && UpdateNotifyInfo(ref m_objNotiFyFileInfo, strAlertSection, ref strError))
                    {
                        bStatus = SendWitCredUsingSMTP(ref objExchangeAlertInfo, ref strError);
                        if (bStatus)
                        {
                            WriteErrorLogForAlert("Notification sent successfully.......");
                        }
                        else
                        {
                            // The credentialed fallback is Chilkat with the same settings; its
                            // result replaces bStatus but is not logged here.
                            bStatus = SendEmailUsingChilkat(ref objExchangeAlertInfo, ref strError);
                        }
                        InsertLocalDatabase(objExchangeAlertInfo);
                    }

                }

            }
        }

        /// <summary>
        /// Maps one `&lt;LEP_SEP&gt;`-joined section onto the settings by position: 0 sender, 1
        /// login, 2 encrypted password, 3 server, 4 SSL flag, 5 port, 6 recipients, 7 alert type, 8
        /// action, 9 domain audit flag, 10 FSA flag, 11 SQL insertion flag, 12 disk flag, 13 disk
        /// size, 14 interval in hours, 15 body. Fewer than 16 fields, or a non-numeric port, size
        /// or interval, throws and returns false, leaving the fields already set in place. Each
        /// flag is true only for the text true in any letter case.
        /// </summary>
        public bool UpdateNotifyInfo(ref NotifyFileInfo objNotiFyFileInfo, string strAlert, ref string strError)
        {
            bool bFlag = false;
            try
            {
                bFlag = true;
                string[] strALERT_FLAGAll = Regex.Split(strAlert, "<LEP_SEP>");

                string strEMAIL_ACCOUNT = strALERT_FLAGAll[0];
                string strLOGIN = strALERT_FLAGAll[1];
                string strPWD = strALERT_FLAGAll[2];
                string strSERVER = strALERT_FLAGAll[3];

                //Setup all the relevant strings here
                objNotiFyFileInfo.m_strFromAlert = strEMAIL_ACCOUNT;
                objNotiFyFileInfo.m_strLogonName = strLOGIN;
                objNotiFyFileInfo.m_strPassword = SysazoEncryption.DecryptString(strPWD);
                objNotiFyFileInfo.m_strServerIP = strSERVER;
                m_bIsWithoutCred = false;

                // Credential-less mode needs both the login and the decrypted password to be
                // empty. The flag is shared, so the section parsed last decides it.
                if (strLOGIN == "" && objNotiFyFileInfo.m_strPassword == "")
                {
                    m_bIsWithoutCred = true;
                }

                string strSSL_FLAG = strALERT_FLAGAll[4];
                if (strSSL_FLAG.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    objNotiFyFileInfo.m_bSSLFlag = true;
                }
                else
                {
                    objNotiFyFileInfo.m_bSSLFlag = false;
                }

                objNotiFyFileInfo.m_iPort = int.Parse(strALERT_FLAGAll[5]);
                objNotiFyFileInfo.m_strToAlert = strALERT_FLAGAll[6];
                objNotiFyFileInfo.m_strAlertType = strALERT_FLAGAll[7];
                objNotiFyFileInfo.m_strActionAlert = strALERT_FLAGAll[8];

                string strDOMAIN_AUDIT_FLAG = strALERT_FLAGAll[9];
                if (strDOMAIN_AUDIT_FLAG.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    objNotiFyFileInfo.m_bDomainAuditFlag = true;
                }
                else
                {
                    objNotiFyFileInfo.m_bDomainAuditFlag = false;
                }

                string strFSANETAPP_AUDIT_FLAG = strALERT_FLAGAll[10];
                if (strFSANETAPP_AUDIT_FLAG.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    objNotiFyFileInfo.m_bFsaNetappAuditFlag = true;
                }
                else
                {
                    objNotiFyFileInfo.m_bFsaNetappAuditFlag = false;
                }

                string strSQL_INSERTION_FLAG = strALERT_FLAGAll[11];
                if (strSQL_INSERTION_FLAG.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    objNotiFyFileInfo.m_bSqlInsertFlag = true;
                }
                else
                {
                    objNotiFyFileInfo.m_bSqlInsertFlag = false;
                }

                string strDISK_MEMORY_FLAG = strALERT_FLAGAll[12];
                if (strDISK_MEMORY_FLAG.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    objNotiFyFileInfo.m_bDiskMemoryFlag = true;
                }
                else
                {
                    objNotiFyFileInfo.m_bDiskMemoryFlag = false;
                }

                // Index 13 is parsed only to require an integer; its value is not stored.
                int.Parse(strALERT_FLAGAll[13]);

                // This value feeds SetTimer, where 0 means the default interval.
                objNotiFyFileInfo.m_iTimerSentNotify = int.Parse(strALERT_FLAGAll[14]);
                objNotiFyFileInfo.m_strEmailBody = strALERT_FLAGAll[15];

            }
            catch (Exception ex)
            {
                bFlag = false;
                string strErr = ex.Message;
                WriteErrorLogForAlert("Exception - UpdateNotifyInfo : " + strErr);
            }
            return bFlag;

        }
        /// <summary>
        /// Older ten-field layout with the same first nine positions as UpdateNotifyInfo and the
        /// body at index 9. It always returns an empty string and hides parse errors, which leave
        /// the fields already set in place.
        /// </summary>
        public string GetStringAndUpdate(ref NotifyFileInfo objNotiFyFileInfo, string strAlert)
        {
            String strResult = "";

            try
            {
                string[] strALERT_FLAGAll = Regex.Split(strAlert, "<LEP_SEP>");

                string strEMAIL_ACCOUNT = strALERT_FLAGAll[0];
                string strLOGIN = strALERT_FLAGAll[1];
                string strPWD = strALERT_FLAGAll[2];
                string strSERVER = strALERT_FLAGAll[3];

                //Setup all the relevant strings here
                objNotiFyFileInfo.m_strFromAlert = strEMAIL_ACCOUNT;
                objNotiFyFileInfo.m_strLogonName = strLOGIN;
                objNotiFyFileInfo.m_strPassword = SysazoEncryption.DecryptString(strPWD);
                objNotiFyFileInfo.m_strServerIP = strSERVER;
                m_bIsWithoutCred = false;

                if (objNotiFyFileInfo.m_strLogonName == "" && objNotiFyFileInfo.m_strPassword == "")
                {
                    m_bIsWithoutCred = true;
                }

                string strSSL_FLAG = strALERT_FLAGAll[4];
                if (strSSL_FLAG.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    objNotiFyFileInfo.m_bSSLFlag = true;
                }
                else
                {
                    objNotiFyFileInfo.m_bSSLFlag = false;
                }

                objNotiFyFileInfo.m_iPort = int.Parse(strALERT_FLAGAll[5]);
                objNotiFyFileInfo.m_strToAlert = strALERT_FLAGAll[6];
                objNotiFyFileInfo.m_strAlertType = strALERT_FLAGAll[7];
                objNotiFyFileInfo.m_strActionAlert = strALERT_FLAGAll[8];
                objNotiFyFileInfo.m_strEmailBody = strALERT_FLAGAll[9];

            }
            catch (Exception)
            {
            }
            return strResult;
        }

        /// <summary>
        /// Flattens a whole file into one `&lt;LEP_SEP&gt;`-joined string without splitting it into
        /// account sections, testing each line by its opening tag. RCPT takes everything between
        /// the file's first `&lt;RCPT&gt;` and last `&lt;/RCPT&gt;` with newlines removed, and BODY
        /// everything between the first `&lt;BODY&gt;` and the last `&lt;/BODY&gt;`, so with
        /// several accounts these spans cover them all. On an error the text built so far is
        /// returned.
        /// </summary>
        public string GetValues(string strAlertFilePathName)
        {
            String strAllAlertSection = "";
            try
            {
                string fileString = System.IO.File.ReadAllText(strAlertFilePathName);

                fileString = fileString.Replace("\0", "");

                // The lines come from a second read that keeps NUL characters, while fileString,
                // used for RCPT and BODY, has them removed.
                string[] readAllLines = System.IO.File.ReadAllLines(strAlertFilePathName);

                for (int i = 0; i < readAllLines.Count(); i++)
                {
                    if (readAllLines[i] != "")
                    {
                        if (readAllLines[i].StartsWith("<ALERT_FLAG"))
                        {
                            strAllAlertSection += readAllLines[i].Replace("<ALERT_FLAG>", "").Replace("</ALERT_FLAG>", "<LEP_SEP>");
                        }
                        else if (readAllLines[i].StartsWith("<EMAIL_ACCOUNT"))
                        {
                            strAllAlertSection += readAllLines[i].Replace("<EMAIL_ACCOUNT>", "").Replace("</EMAIL_ACCOUNT>", "<LEP_SEP>");
                        }
                        else if (readAllLines[i].StartsWith("<SENDER"))
                        {
                            strAllAlertSection += readAllLines[i].Replace("<SENDER>", "").Replace("</SENDER>", "<LEP_SEP>");
                        }
                        else if (readAllLines[i].StartsWith("<LOGIN"))
                        {
                            strAllAlertSection += readAllLines[i].Replace("<LOGIN>", "").Replace("</LOGIN>", "<LEP_SEP>");
                        }
                        else if (readAllLines[i].StartsWith("<PWD"))
                        {
                            strAllAlertSection += readAllLines[i].Replace("<PWD>", "").Replace("</PWD>", "<LEP_SEP>");
                        }
                        else if (readAllLines[i].StartsWith("<SERVER"))
                        {
                            strAllAlertSection += readAllLines[i].Replace("<SERVER>", "").Replace("</SERVER>", "<LEP_SEP>");
                        }
                        else if (readAllLines[i].StartsWith("<SSL_FLAG"))
                        {
                            strAllAlertSection += readAllLines[i].Replace("<SSL_FLAG>", "").Replace("</SSL_FLAG>", "<LEP_SEP>");
                        }
                        else if (readAllLines[i].StartsWith("<PORT"))
                        {
                            strAllAlertSection += readAllLines[i].Replace("<PORT>", "").Replace("</PORT>", "<LEP_SEP>");
                        }
                        else if (readAllLines[i].StartsWith("<RCPT"))
                        {
                            int start = fileString.IndexOf("<RCPT>") + "<RCPT>".Length;
                            int end = fileString.LastIndexOf("</RCPT>");
                            string strText = fileString.Substring(start, end - start);

                            strText = strText.Replace(Environment.NewLine, "");

                            strAllAlertSection += strText + "<LEP_SEP>";
                        }
                        else if (readAllLines[i].StartsWith("<BODY"))
                        {
                            int start = fileString.IndexOf("<BODY>") + "<BODY>".Length;
                            int end = fileString.LastIndexOf("</BODY>");
                            string strText = fileString.Substring(start, end - start);

                            strAllAlertSection += strText;
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
            return strAllAlertSection;
        }

        /// <summary>
        /// Splits notify.dat into account blocks at each `&lt;EMAIL_ACCOUNT&gt;` and returns one
        /// `&lt;LEP_SEP&gt;`-joined section per block. The text before the first block supplies
        /// ALERT_FLAG, with tags, CRLFs and spaces removed; for example, `&lt;ALERT_FLAG&gt; true
        /// &lt;/ALERT_FLAG&gt;` gives true. With no block, the flag keeps its incoming value. A
        /// section is added only when its BODY line is reached, so BODY must come last in a block,
        /// and a block without it contributes nothing.
        /// </summary>
        public List<string> GetAlertSections(string strAlertFilePathName, ref string ALERT_FLAG)
        {
            Thread.Sleep(10);
            String strAllAlertSection = "";
            List<string> listAllAlert = new List<string>();
            try
            {
                string fileString = System.IO.File.ReadAllText(strAlertFilePathName).Replace("\0", "");

                // The tag is used as a regular-expression pattern but contains no metacharacters,
                // so the split is on its literal text. Element 0 is the text before the first
                // block.
                string[] mailAccount = Regex.Split(fileString, "<EMAIL_ACCOUNT>");
                if (mailAccount.Count() > 1)
                {
                    ALERT_FLAG = mailAccount[0].Replace("<ALERT_FLAG>", "").Replace("</ALERT_FLAG>", "").Replace("\r\n", "");
                    ALERT_FLAG = ALERT_FLAG.Replace(" ", "");
                }

                for (int curMailAccount = 1; curMailAccount < mailAccount.Count(); curMailAccount++)
                {
                    // Within a block each non-blank line is matched by its opening tag, and a line
                    // that starts with no known tag adds nothing. Field positions follow the order
                    // of the tags in the file, and UpdateNotifyInfo reads them by index.
                    string[] readAllLines = Regex.Split(mailAccount[curMailAccount], "\r\n");

                    for (int i = 0; i < readAllLines.Count(); i++)
                    {
                        if (readAllLines[i] != "")
                        {
                            if (readAllLines[i].StartsWith("<ALERT_FLAG"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<ALERT_FLAG>", "").Replace("</ALERT_FLAG>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<EMAIL_ACCOUNT"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<EMAIL_ACCOUNT>", "").Replace("</EMAIL_ACCOUNT>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<SENDER"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<SENDER>", "").Replace("</SENDER>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<LOGIN"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<LOGIN>", "").Replace("</LOGIN>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<PWD"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<PWD>", "").Replace("</PWD>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<SERVER"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<SERVER>", "").Replace("</SERVER>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<SSL_FLAG"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<SSL_FLAG>", "").Replace("</SSL_FLAG>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<PORT"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<PORT>", "").Replace("</PORT>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<RCPT"))
                            {
                                // Recipients may span several lines. The text between the block's
                                // first `<RCPT>` and last `</RCPT>` is taken whole with CRLFs
                                // removed, so first; on one line and second on the next become
                                // first;second.
                                int start = mailAccount[curMailAccount].IndexOf("<RCPT>") + "<RCPT>".Length;
                                int end = mailAccount[curMailAccount].LastIndexOf("</RCPT>");
                                string strText = mailAccount[curMailAccount].Substring(start, end - start);

                                strText = strText.Replace("\r\n", "");

                                strAllAlertSection += strText + "<LEP_SEP>";
                            }
                            else if (readAllLines[i].StartsWith("<BODY"))
                            {
                                // The body keeps its line breaks and gets a trailing newline; with
                                // no `<LEP_SEP>` after it, it becomes the last field. The
                                // remaining body lines are still scanned, so one that starts with
                                // a known tag is appended to the next section.
                                int start = mailAccount[curMailAccount].IndexOf("<BODY>") + "<BODY>".Length;
                                int end = mailAccount[curMailAccount].LastIndexOf("</BODY>");
                                string strText = mailAccount[curMailAccount].Substring(start, end - start);

                                strAllAlertSection += strText + Environment.NewLine;
                                listAllAlert.Add(strAllAlertSection);
                                // Resetting the accumulator here is what separates sections, so
                                // each account's values start from an empty string.
                                strAllAlertSection = "";
                            }
                            else if (readAllLines[i].StartsWith("<ALERTTYPE"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<ALERTTYPE>", "").Replace("</ALERTTYPE>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<ACTION"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<ACTION>", "").Replace("</ACTION>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<DOMAIN_AUDIT_FLAG"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<DOMAIN_AUDIT_FLAG>", "").Replace("</DOMAIN_AUDIT_FLAG>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<FSANETAPP_AUDIT_FLAG"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<FSANETAPP_AUDIT_FLAG>", "").Replace("</FSANETAPP_AUDIT_FLAG>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<SQL_INSERTION_FLAG"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<SQL_INSERTION_FLAG>", "").Replace("</SQL_INSERTION_FLAG>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<DISK_MEMORY_FLAG"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<DISK_MEMORY_FLAG>", "").Replace("</DISK_MEMORY_FLAG>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<DISK_MEMORY_SIZE"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<DISK_MEMORY_SIZE>", "").Replace("</DISK_MEMORY_SIZE>", "<LEP_SEP>");
                            }
                            else if (readAllLines[i].StartsWith("<TIME>"))
                            {
                                strAllAlertSection += readAllLines[i].Replace("<TIME>", "").Replace("</TIME>", "<LEP_SEP>");
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
            return listAllAlert;
        }

    }
}
