using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;

namespace MelneNex.Common
{
    /// <summary>
    /// Sends text messages through the SMS gateway whose address is the setting SmsGatewayUrl
    /// (web.config); an address starting with "/" is on this site. The gateway takes a form post of
    /// mobile, content and name and answers "OK".
    /// </summary>
    public class MobileMessage
    {
        /// <summary>Sends the content to the mobile number (name: who it is for); false when it was not sent.</summary>
        public bool Send(string mobile, string content, string name)
        {
            string url = ConfigurationManager.AppSettings["SmsGatewayUrl"] ?? "";
            if (url.StartsWith("/")) url = Fetch.webDomain + url;
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    NameValueCollection form = new NameValueCollection { { "mobile", mobile ?? "" }, { "content", content ?? "" }, { "name", name ?? "" } };
                    return Encoding.UTF8.GetString(client.UploadValues(url, form)).Trim() == "OK";
                }
            }
            catch (Exception ex)
            {
                StaticFun.WriteErrorLog(ex, "MobileMessage.Send to " + mobile);
                return false;
            }
        }
    }
}
