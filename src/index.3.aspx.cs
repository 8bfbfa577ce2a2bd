/*
 * Shows the shop home page: the city area plus HTML for the top-level shop classes, built as a
 * string and put into the ShopClassList control.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


public partial class Shop_browse_index : MelneNex.Web.Shop.Shop
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
        MelneNex.Web.Template.BindTemplateToPage(this.Page, "ShopIndex");
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        ShowCityArea();
        ShopClassList.Text = bandshopclass();
    }

    public string bandshopclass()
    {
        MelneNex.Web.Shop_Class tb_Art = new MelneNex.Web.Shop_Class();
        // GetAllParentClass(0) supplies the top-level rows; each becomes a block with its name and
        // a link to ShopList.aspx by its Classid.
        DataTable dt_class = tb_Art.GetAllParentClass(0);
        string classtemp = "";
        int index = 0;
        for (int i = 0; i < dt_class.Rows.Count; i++)
        {
            index++;
            classtemp += "<div class=\"ShopCateL1\">" + Environment.NewLine;
            classtemp += "   <div class=\"hp\">" + dt_class.Rows[i]["ClassName"].ToString() + "</div>" + Environment.NewLine;
            classtemp += "         <ul class= \"CategoryListNormalLevel1\" >" + Environment.NewLine;
            classtemp += "            <li><a href='ShopList.aspx?ParentID=" + dt_class.Rows[i]["Classid"] + "' target='_blank'>" + dt_class.Rows[i]["ClassName"].ToString() + "/</a></li>" + Environment.NewLine;
            classtemp += "         </ul>" + Environment.NewLine;
            classtemp += "</div>" + Environment.NewLine;
            // The spacer is left out when index + 4 is a multiple of 3, i.e. after blocks 2, 5, 8:
            // index 1 gives 5 % 3 = 2 (spacer), 2 gives 6 % 3 = 0 (none), 3 gives 7 % 3 = 1
            // (spacer).
            if (((index + 4) % 3) != 0)
            {
                classtemp += "<div class=\"ShopCateL2\"></div>";
            }
        }
        return classtemp;

    }
}
