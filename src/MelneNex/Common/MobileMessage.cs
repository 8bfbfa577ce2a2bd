using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;

namespace MelneNex.Common
{
    /// <summary>
    /// Text messages: each one is posted (mobile, content, username) to the gateway whose address is
    /// the appSetting MobileMessageGateway. Without that setting nothing is sent.
    /// </summary>
    public class MobileMessage
    {
        /// <summary>Sends the message; false when there is no gateway or it does not answer "OK".</summary>
        public bool Send(string mobile, string content, string userName)
        {
            string gateway = ConfigurationManager.AppSettings["MobileMessageGateway"];
            if (string.IsNullOrEmpty(gateway)) return false;
            try
            {
                using (WebClient client = new WebClient())
                {
                    NameValueCollection form = new NameValueCollection();
                    form["mobile"] = mobile ?? "";
                    form["content"] = content ?? "";
                    form["username"] = userName ?? "";
                    return Encoding.UTF8.GetString(client.UploadValues(gateway, form)).Trim() == "OK";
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
