/*
 * Code-behind page that, on first load, reads the shop configuration and clears ShowShop unless
 * the first row's ShowShop column is "1".
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using MelneNex.Web;
public partial class ad_Search : MelneNex.Web.Shop.Shop
{
    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)this.Context.Profile; }
    }
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }
    /// <summary>
    /// Starts as true on every request, so postbacks, which skip the configuration read, leave it
    /// true.
    /// </summary>
    protected bool ShowShop = true;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            //是否显示团购
            MelneNex.Web.ShopConfigBll sp = new ShopConfigBll();
            DataTable confist = sp.GetConfig();
            // Reads only the first row; a table with no rows throws here.
            if (!confist.Rows[0]["ShowShop"].ToString().Equals("1"))
                ShowShop = false;
            confist.Dispose();
        }
    }
}
