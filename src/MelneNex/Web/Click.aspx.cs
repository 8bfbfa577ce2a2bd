/*
 * Issues a signed hand-off to Go.aspx for the uid taken from the query. It hashes the client IP
 * together with the ID, keeps the hash in an itnet cookie for one hour, and writes a bare page.
 * When that page is framed, its script sends the browser to an error URL; otherwise it moves the
 * top window to Go.aspx with the uid, the hash and the URL-encoded referrer.
 */
using MelneNex.Common;
using MelneNex.Web.DataHelper;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace MelneNex.Web
{
    public partial class Click : MelneNex_Root
    {
        protected int UID;
        protected void Page_Load(object sender, EventArgs e)
        {
            UID = Fetch.GetID("uid");
            // A uid of 0 ends the request with a redirect to the site root.
            if (UID == 0)
                Response.Redirect("/", true);

            string Ip = Fetch.UserIp;
            string ComeUrl = Fetch.Referrer;

            string Sign = "";
            string R = "";

            Sign = Text.Md5(Ip + "_SIGN_SALT_" + UID);
            R = "<html><head><title></title><script language='javascript'>\n";
            R += "    if(top != self){\n";
            R += "        alert('不允许嵌套代码；如果您是正常浏览该网页看到此信息，请联系我们。');\n";
            R += "        location.href='/?err=1';\n";
            R += "    }else{\n";
            R +="        top.location.href='/Go.aspx?uid="+UID+"&Sign="+Sign+"&ComeUrl="+Server.UrlEncode(ComeUrl)+"';\n";
            R +="    }\n";
            R +="</script></head><body></body></html>";

            Response.Cookies["itnet"].Value = Sign;
            Response.Cookies["itnet"].Expires = DateTime.Now.AddHours(1);

            Response.Write(R);
        }
    }
}
