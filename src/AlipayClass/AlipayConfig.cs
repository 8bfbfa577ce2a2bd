using System.Configuration;
using System.Data;
using MelneNex.Common;

namespace AlipayClass
{
    /// <summary>
    /// The mall's own Alipay account and the request's fixed choices. Partner, Key and Seller_email
    /// are the site settings AlipayPartnerID, AlipayKey and AlipayEmail (HL_Config); Show_url is the
    /// site's address and Mainname its name. The gateway is web.config's appSetting AlipayGateway
    /// (an address starting with "/" is on this site: the stand-in stubs/AlipayGateway.cs).
    /// </summary>
    public class AlipayConfig
    {
        public AlipayConfig()
        {
            DataRow config = StaticFunApp.SiteConfig;
            Partner = StaticFun.IsNull(config["AlipayPartnerID"]).Trim();
            Key = StaticFun.IsNull(config["AlipayKey"]).Trim();
            Seller_email = StaticFun.IsNull(config["AlipayEmail"]).Trim();
            Show_url = StaticFun.IsNull(config["SiteUrl"]).Trim();
            Mainname = StaticFun.IsNull(config["SiteName"]).Trim();
        }

        public string Partner { get; private set; }
        public string Key { get; private set; }
        public string Seller_email { get; private set; }
        public string Show_url { get; private set; }
        public string Mainname { get; private set; }

        /// <summary>The charset of the request and of the signed text.</summary>
        public string Input_charset { get { return "utf-8"; } }

        public string Sign_type { get { return "MD5"; } }

        /// <summary>"1" asks the gateway for an anti-phishing timestamp before each request; the mall does not.</summary>
        public string Antiphishing { get { return "0"; } }

        /// <summary>How a notice's notify_id is checked: "https" through the gateway's notify_verify service.</summary>
        public string Transport { get { return "https"; } }

        /// <summary>The gateway's address, made absolute for calls from the server.</summary>
        public static string Gateway
        {
            get
            {
                string url = ConfigurationManager.AppSettings["AlipayGateway"] ?? "";
                return url.StartsWith("/") ? Fetch.webDomain + url : url;
            }
        }
    }
}
