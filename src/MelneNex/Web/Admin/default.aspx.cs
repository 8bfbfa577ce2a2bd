/*
 * On every load, copies the display URL and main name from a new AlipayConfig into protected
 * fields that the page markup renders.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace MelneNex.Web.Admin
{
    public partial class Admin_Alipay_default : System.Web.UI.Page
    {
        protected string show_url = "";
        protected string mainname = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            AlipayClass.AlipayConfig aconfig = new AlipayClass.AlipayConfig();
            show_url = aconfig.Show_url;
            mainname = aconfig.Mainname;
        }

    }
}
