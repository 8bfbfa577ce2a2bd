// Stands in for the SMS gateway that MelneNex.Common.MobileMessage posts to (setting SmsGatewayUrl
// in web.config, /SmsGateway.ashx on this site): it sends nothing, it records each message as a
// line "time<TAB>mobile<TAB>name<TAB>content" in the file named by MELNENEX_SMS_LOG (start.sh sets
// RUN_DIR/sms.log), else App_Data/sms.log, and answers "OK".
using System;
using System.IO;
using System.Text;
using System.Web;

namespace SmsStandIn
{
    public class SmsGateway : IHttpHandler
    {
        static readonly object fileLock = new object();

        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest req = context.Request;
            string file = Environment.GetEnvironmentVariable("MELNENEX_SMS_LOG");
            if (string.IsNullOrEmpty(file)) file = context.Server.MapPath("~/App_Data/sms.log");
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + Clean(req.Form["mobile"]) + "\t" + Clean(req.Form["name"])
                + "\t" + Clean(req.Form["content"]) + "\n";
            lock (fileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.AppendAllText(file, line, new UTF8Encoding(false));
            }
            context.Response.ContentType = "text/plain";
            context.Response.Write("OK");
        }

        static string Clean(string s)
        {
            return (s ?? "").Replace("\t", " ").Replace("\r", " ").Replace("\n", " ");
        }
    }
}
