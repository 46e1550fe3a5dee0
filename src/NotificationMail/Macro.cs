/*
 * Groups shared string constants for the notification mail code: folder and file name fragments,
 * error message texts and an item separator. They are compile-time values with no state or
 * behaviour.
 */
using System;
using System.IO;

namespace NotificationMail
{
    public static class Macro
    {
        #region Constant

        /// <summary>
        /// A fragment that starts with an escaped backslash joins by plain concatenation onto a
        /// directory path without a trailing separator, e.g. "C:\\Data" + this gives
        /// "C:\\Data\\FSA_NOTIFY_TMP".
        /// </summary>
        public const string STR_FSA_NOTOFY_TEMP = "\\FSA_NOTIFY_TMP";
        public const string STR_NOTIFY_FOLDER_NAME = "\\Notifications";
        /// <summary>
        /// This name has no leading backslash, so combining it with a folder needs Path.Combine or
        /// an added separator.
        /// </summary>
        public const string STR_NOTIFY_TIME_FILENAME = "NotifyTime.txt";
        public const string STR_NOTIFY_LOG_FOLDER_NAME = "\\NotificationsLogs";
        public const string STR_NOTIFY_FILE_NAME = "\\notify.dat";
        public const string STR_REG_AGENT_COMM = "Active Directory";
        public const string STR_REG_GP_AUDIT = "Group Policy";
        public const string STR_REG_DB_DOMAIN_AUDIT = "DT_INST";
        public const string STR_FSA_LIC_FILE = "\\FSALicInfo.txt";
        public const string STR_NOTIFY_FILE_LOC = "\\Sent items";
        public const string STR_NOTIFY_FILE_LOC_FAILED = "\\Outbox";
        /// <summary>
        /// Holds two nested folder levels in one fragment.
        /// </summary>
        public const string STR_NOTIFY_PATH_REPORT_SUCC = "\\License Alerts\\AlertReports";
        public const string STRING = "String";

        public const string KEY = "<ENCRYPTION_KEY_PLACEHOLDER>";
        public const string IV = "<ENCRYPTION_IV_PLACEHOLDER>";
        public const string ITEMSEP = "<LEP_SEP>";

        public const string STR_DISK_SPACE_ERROR = "Auditing stopped";
        public const string STR_DOMAIN_AUDIT_ERROR = "Connection failed";
        /// <summary>
        /// The trailing space is part of the value, so text appended after it stays separated.
        /// </summary>
        public const string STR_DB_AUDITING_FAILED = "Data insertion failed ";

        /// <summary>
        /// Where all log files are written.
        /// </summary>
        public const string LOGS = "Logs";

        /// <summary>
        /// ADDC file name for notify in license.
        /// </summary>
        public const string ADDC_File_For_Notify = "ADDCinfo.dat";
        /// <summary>
        /// Also a bare file name with no leading backslash.
        /// </summary>
        public const string Client_File_For_Notify = "ClientExchSrvinfo.dat";

        #endregion
    }
}
