/*
 * Runs as a single instance per named mutex, constructing Notify only when no other holder of that
 * mutex exists. It also declares property-only record types, named for alerts, notification
 * settings and domain and file-server audit results, and a static pair of string transforms. No
 * type here keeps shared state except the static mutex. EncryptString turns text into a reversed
 * hex string, and DecryptString undoes that reversal before parsing, so the two must be used as a
 * pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace NotificationMail
{
	internal class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			try
			{
				// A zero timeout makes WaitOne return at once, so a second instance exits silently
				// with exit code 0 instead of waiting. The named mutex lives outside the process,
				// so the check spans every process that opens the same name.
				if (mutex.WaitOne(TimeSpan.Zero, true))
				{
					new Notify();
					// This is reached only if the Notify constructor returns normally. If it
					// throws, the catch runs without releasing the mutex, and the operating system
					// frees it as abandoned when the process ends.
					mutex.ReleaseMutex();
				}
			}
			catch (Exception ex)
			{
				// Only the message is written, not the stack trace, and the nonzero exit code is
				// the caller's sign of failure.
				Console.Error.WriteLine(ex.Message);
				Environment.ExitCode = 1;
			}
		}

		/// <summary>
		/// Static field initialisers run before Main, so the mutex exists by the time WaitOne is
		/// called. Passing false means the mutex is created without being owned, and ownership
		/// comes only from WaitOne.
		/// </summary>
		private static Mutex mutex = new Mutex(false, "{8F6F0AC4-B9A1-45fd-A8CF-72F04E6BDE8F}");
	}
}

namespace NotificationMail
{
    public class ExchangeAlertInfoDB
    {
        public DateTime m_dtAlertTime { get; set; }

        public string m_strSendAlertTime { get; set; }

        public string m_strEmailBody { get; set; }

        public string m_strSubjectForAlert { get; set; }

        public int m_iStatusAlert { get; set; }

        public string m_strFailedAlertMsg { get; set; }

        public string m_strFromAlert { get; set; }

        public string m_strToAlert { get; set; }

        public string m_strAlertType { get; set; }

        public string m_strActionAlert { get; set; }

        public string m_strErrorMsg { get; set; }

        /// <summary>
        /// m_strSendAlertTime is a string kept alongside the DateTime m_dtAlertTime, and nothing
        /// here keeps the two in step.
        /// </summary>
        public string m_strReserve2 { get; set; }

        public int m_iReserver { get; set; }

        public bool m_bReserve1 { get; set; }

        public bool m_bReserve2 { get; set; }
    }
}

namespace NotificationMail
{
    public class NotifyFileInfo
    {
        public bool m_bAlertFlag { get; set; }

        public string m_strEmailAccount { get; set; }

        public string m_strLogonName { get; set; }

        public string m_strPassword { get; set; }

        public string m_strServerIP { get; set; }

        public string m_strEmailBody { get; set; }

        public string m_strSubjectForAlert { get; set; }

        public int m_iStatusAlert { get; set; }

        public string m_strFailedAlertMsg { get; set; }

        public string m_strFromAlert { get; set; }

        public string m_strToAlert { get; set; }

        public string m_strAlertType { get; set; }

        public string m_strActionAlert { get; set; }

        public bool m_bDomainAuditFlag { get; set; }

        public bool m_bFsaNetappAuditFlag { get; set; }

        public bool m_bSqlInsertFlag { get; set; }

        public bool m_bDiskMemoryFlag { get; set; }

        public bool m_bSSLFlag { get; set; }

        public int m_iPort { get; set; }

        public bool m_bReserve1 { get; set; }

        public string m_strErrorModule { get; set; }

        public string m_strDomainNameForError { get; set; }

        public int m_iTimerSentNotify { get; set; }
    }
}

namespace NotificationMail
{
    public class FailedDomainAuditInfo
	{
		/// <summary>
		/// Unlike DomainAuditDetails, these lists have no initialiser and stay null until assigned.
		/// </summary>
		public List<GroupPolicyServerList> m_listGroupPolicyServer { get; set; }

		public List<ServerList> m_listServerList { get; set; }

		public string m_strServerName { get; set; }

		public string m_strServerError { get; set; }

		public string m_strDBError { get; set; }
	}
}

namespace NotificationMail
{
    public class FailedDBDomainAuditInfo
	{
		public string m_strServerName { get; set; }

		public string m_strServerError { get; set; }

		public string m_strDBError { get; set; }
	}
}

namespace NotificationMail
{
    public class DomainAuditDetails
    {
        /// <summary>
        /// These lists start empty, so callers can Add without a null check.
        /// </summary>
        public List<GroupPolicyServerList> m_listGroupPolicyServer { get; set; } = new List<GroupPolicyServerList>();

        public List<ServerList> m_listServerList { get; set; } = new List<ServerList>();

        public string m_strDomainName { get; set; }

        public string m_strDbErrorForADExch { get; set; }

        public string m_strDbErrorForGP { get; set; }

        public string m_strReserve1 { get; set; }

        public bool m_bIsDomainSrvStop { get; set; }

        public int m_iReserver { get; set; }

        public bool m_bReserve1 { get; set; }
    }
}

namespace NotificationMail
{

    /// <summary>
    /// ServerList, GroupPolicyServerList and FailedDBDomainAuditInfo have the same three properties
    /// but are separate types and cannot be assigned to one another.
    /// </summary>
    public class ServerList
    {
        public string m_strServerName { get; set; }

        public string m_strServerError { get; set; }

        public string m_strDBError { get; set; }
    }
}

namespace NotificationMail
{

    public class GroupPolicyServerList
    {
        public string m_strServerName { get; set; }

        public string m_strServerError { get; set; }

        public string m_strDBError { get; set; }
    }
}

namespace NotificationMail
{

    public class NotifyTimerInfo
    {
        public int m_iHour { get; set; }

        public int m_iMinutes { get; set; }

        public int m_iSecond { get; set; }
    }
}

namespace NotificationMail
{
    public class NetAppFileServerInfo
    {
        public string m_strFileServerName { get; set; }

        public int m_iHostType { get; set; }
    }
}

namespace NotificationMail
{

    public class FsaDbInsertFailedInfo
    {
        public string m_strFailFileServer { get; set; }

        public int m_iHostType { get; set; }
    }
}

namespace NotificationMail
{

    public class FileServerFailureInfo
    {
        public string m_strFailFileServer { get; set; }

        public int m_iHostType { get; set; }
    }
}

namespace NotificationMail
{

    public class FileServerAuditSuccessInfo
    {
        public string m_strSuccessFileServer { get; set; }

        public string m_strDomainName { get; set; }

        public string m_strUserName { get; set; }

        public int m_iAgentStatus { get; set; }

        public int m_iAuditStatus { get; set; }

        public int m_iReserve { get; set; }

        public string m_strReserve1 { get; set; }

        public string m_strReserve2 { get; set; }
    }
}


namespace NotificationMail
{
    public class FileServerSuccessInfo
    {
        public string m_strFileServer { get; set; }

        public int m_iHostType { get; set; }
    }
}

namespace NotificationMail
{

    public static class SysazoEncryption
    {
        /// <summary>
        /// Each char is XORed with 9000 and cast to byte, which keeps only the low eight bits. For
        /// example, 'A' (0x41) gives 0x2369, which becomes byte 0x69 and the text "69". Only chars
        /// below 256 come back unchanged through DecryptString.
        /// </summary>
        public static string EncryptString(string input)
        {
            string result = string.Empty;
            int length = input.Length;
            for (int i = 0; i < length; i++)
            {
                int num = input[i];
                num ^= 9000;
                byte b = (byte)num;
                // Repeated string concatenation builds a new string on each pass, so the cost
                // grows with the square of the input length.
                result += b.ToString("X2");
            }
            // The whole hex text is reversed, digits included. "AB" gives "696A", which becomes
            // "A696".
            result = new string(result.Reverse().ToArray());
            return result;
        }

        public static string DecryptString(string input)
        {
            string text = "";
            // This reverses the text back first, so "A696" becomes "696A" and each two-digit pair
            // is in order again.
            input = new string(input.Reverse().ToArray());
            while (input.Length > 0)
            {
                // With an odd length, the final single digit is parsed alone as one byte.
                string s = (input.Length > 1) ? input.Substring(0, 2) : input;
                input = ((input.Length > 2) ? input.Substring(2) : "");
                // A non-hex pair makes Convert.ToByte throw FormatException, and this method does
                // not catch it.
                byte b = Convert.ToByte(s, 16);
                int num = b;
                // XOR is its own inverse, so 0x69 goes back to 0x41 ('A') once the cast drops the
                // high bits.
                num ^= 9000;
                byte b2 = (byte)num;
                text += (char)b2;
            }
            return text;
        }
    }
}
