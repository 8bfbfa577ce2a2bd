using System;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace MelneNex.Common
{
    /// <summary>Sends mail through the SMTP server of the settings (MailSmtpServer, "host" or "host:port").</summary>
    public class Email
    {
        /// <summary>
        /// Sends an HTML mail; the user name and password are used when a user name is given.
        /// Returns false (and logs why) when it could not be sent.
        /// </summary>
        public bool SendEmail(string smtpServer, string userName, string password, string from, string body, string to, string subject)
        {
            try
            {
                string[] server = (smtpServer ?? "").Trim().Split(':');
                int port = server.Length > 1 ? int.Parse(server[1]) : 25;
                using (MailMessage mail = new MailMessage(from, to, subject ?? "", body ?? ""))
                using (SmtpClient client = new SmtpClient(server[0], port))
                {
                    mail.IsBodyHtml = true;
                    mail.BodyEncoding = mail.SubjectEncoding = Encoding.UTF8;
                    if (!string.IsNullOrEmpty(userName)) client.Credentials = new NetworkCredential(userName, password);
                    client.Send(mail);
                }
                return true;
            }
            catch (Exception ex)
            {
                StaticFun.WriteErrorLog(ex, "Email.SendEmail to " + to);
                return false;
            }
        }
    }
}
