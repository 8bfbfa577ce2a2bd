using System;
using System.Configuration;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace MelneNex.Common
{
    /// <summary>
    /// Sends mail with System.Net.Mail. The server is "host" or "host:port" (port 25 when none is
    /// given). A host named in the appSetting MailHostsOfSite (comma list, e.g. "smtp.163.com") stands
    /// for the site's own mail server: the mail goes to the setting MailSmtpServer instead.
    /// </summary>
    public class Email
    {
        /// <summary>Sends an HTML mail; false (and a line in the error log) when it can't be sent.</summary>
        public bool SendEmail(string smtpServer, string userName, string password, string from, string body, string to, string subject)
        {
            try
            {
                string server = Route((smtpServer ?? "").Trim());
                string host = server;
                int port = 25;
                int colon = server.LastIndexOf(':');
                if (colon > 0)
                {
                    port = int.Parse(server.Substring(colon + 1));
                    host = server.Substring(0, colon);
                }
                using (MailMessage mail = new MailMessage(from, to, subject ?? "", body ?? ""))
                using (SmtpClient client = new SmtpClient(host, port))
                {
                    mail.IsBodyHtml = true;
                    mail.BodyEncoding = Encoding.UTF8;
                    mail.SubjectEncoding = Encoding.UTF8;
                    if (!string.IsNullOrEmpty(userName)) client.Credentials = new NetworkCredential(userName, password);
                    client.Send(mail);
                }
                return true;
            }
            catch (Exception ex)
            {
                StaticFun.WriteErrorLog(ex, "Email.SendEmail to " + to + " through " + smtpServer);
                return false;
            }
        }

        private static string Route(string server)
        {
            string host = server.Split(':')[0];
            foreach (string name in (ConfigurationManager.AppSettings["MailHostsOfSite"] ?? "").Split(','))
                if (name.Trim() != "" && string.Equals(name.Trim(), host, StringComparison.OrdinalIgnoreCase))
                    return StaticFun.IsNull(StaticFunApp.SiteConfig["MailSmtpServer"]);
            return server;
        }
    }
}
