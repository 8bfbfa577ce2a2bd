/*
 * Builds the shop category page: PreInit binds the "ShopIndex" template, and Load shows the base
 * city area, then fills ShopClassList with HTML built from the root categories, one block per row
 * linking to Search_Shop.aspx by Classid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Web;

public partial class _ShopClass : MelneNex.Web.Shop.Shop
{

    protected void Page_PreInit(object sender, EventArgs e)
    {
        try
        {
            // This runs in PreInit so the template is bound before Load; a failure goes to the
            // base class as its message instead of propagating.
            Template.BindTemplateToPage(Page, "ShopIndex");
        }
        catch (Exception ex)
        {
            base.WriteTemErrMsg(ex.Message.ToString());
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        base.ShowCityArea();
        ShopClassList.Text = bandshopclass();
    }

 
    public   string bandshopclass()
    {
        MelneNex.Web.Shop_Class gs = new MelneNex.Web.Shop_Class(conn);
        DataTable dt = gs.GetRootClass();
        string htmlstr = "";
        int count = 0;
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            count++;
            htmlstr += "<div class=\"ShopCateL1\">" + Environment.NewLine;
            htmlstr += "   <div class=\"hp\">" + dt.Rows[i]["ClassName"].ToString() + "</div>" + Environment.NewLine;

            htmlstr += "         <ul class= \"CategoryListNormalLevel1\" >" + Environment.NewLine;
            htmlstr += "            <li><a href='Search_Shop.aspx?classID=" + dt.Rows[i]["Classid"] + "' target='_blank'>" + dt.Rows[i]["ClassName"].ToString() + "/</a></li>" + Environment.NewLine;
            htmlstr += "         </ul>" + Environment.NewLine;

            htmlstr += "</div>" + Environment.NewLine;
            // A ShopCateL2 spacer follows each entry unless count % 3 == 2. For example, count 1
            // gives 5 % 3 = 2 and gets one, count 2 gives 6 % 3 = 0 and gets none, and count 3
            // gives 7 % 3 = 1 and gets one.
            if ((count + 4) % 3 != 0)
            {
                htmlstr += "<div class=\"ShopCateL2\"></div>";
            }
        }
        return htmlstr;
    }

}
