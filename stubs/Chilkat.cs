// Stand-in for the Chilkat .NET library (Http, MailMan, Email, StringBuilder), which NuGet does not serve here.
// Email hands on to MimeKit. Chilkat's licence check stays in force: UnlockComponent accepts no code,
// and a MailMan that was never unlocked sends nothing (SendEmail returns false).
using MimeKit;
using MimeKit.Utils;

namespace Chilkat
{
    public class Http
    {
        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }
    }

    public class MailMan
    {
        public string SmtpHost { get; set; }

        public int SmtpPort { get; set; }

        public bool StartTLS { get; set; }

        public string SmtpUsername { get; set; }

        public string SmtpPassword { get; set; }

        public bool SendEmail(Email email)
        {
            return false;
        }
    }

    public class Email
    {
        private readonly MimeMessage m_message = new MimeMessage();
        private readonly BodyBuilder m_body = new BodyBuilder();

        public bool LastMethodSuccess { get; private set; }

        public string From
        {
            // Each set appends another sender to the From list through MimeKit, which throws on an
            // address it cannot parse, whereas Chilkat's From property replaces the single sender.
            set { m_message.From.Add(MailboxAddress.Parse(value)); }
        }

        public string Subject
        {
            set { m_message.Subject = value; }
        }

        public void AddTo(string friendlyName, string emailAddress)
        {
            m_message.To.Add(new MailboxAddress(friendlyName, emailAddress));
        }

        public string AddRelatedData(string fileName, byte[] inData)
        {
            MimeEntity resource = m_body.LinkedResources.Add(fileName, inData);
            resource.ContentId = MimeUtils.GenerateMessageId();
            LastMethodSuccess = true;
            return resource.ContentId;
        }

        public void SetHtmlBody(string html)
        {
            m_body.HtmlBody = html;
        }

        /// <summary>
        /// Returns nothing here, while Chilkat's SaveEml returns a success flag.
        /// </summary>
        public void SaveEml(string emlFilePath)
        {
            m_message.Body = m_body.ToMessageBody();
            m_message.WriteTo(emlFilePath);
        }
    }

    public class StringBuilder
    {
        private readonly System.Text.StringBuilder m_text = new System.Text.StringBuilder();

        public void Append(string value)
        {
            m_text.Append(value);
        }

        public void Replace(string value, string replacement)
        {
            m_text.Replace(value, replacement);
        }

        public string GetAsString()
        {
            return m_text.ToString();
        }
    }
}
