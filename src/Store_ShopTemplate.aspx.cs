/*
 * Shows a shop template page. It reads ShopID and cssID from the query string, and when parsing
 * fails it logs the error and falls back to 0 and 1. It looks up the shop owner's name and stores
 * the final cssID in a hidden field.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


public partial class Store_ShopTemplate : System.Web.UI.Page
{
    public int ShopID = 0;
    public int cssID = 1;
    public String UserName = "未知";
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["ShopID"] != null)
        {
            try
            {
                // int.Parse throws on non-numeric or out-of-range text. The catch then logs the
                // error and resets the field to its default.
                ShopID = int.Parse(Request.QueryString["ShopID"]);
            }
            catch (Exception ex)
            {
                MelneNex.Common.StaticFun.WriteErrorLog(ex, "正常操作");
                ShopID = 0;
            }
        }

        if (Request.QueryString["cssID"] != null)
        {
            try
            {
                cssID = int.Parse(Request.QueryString["cssID"]);
            }
            catch (Exception ex)
            {
                MelneNex.Common.StaticFun.WriteErrorLog(ex, "正常操作");
                cssID = 1;
            }
        }
        MelneNex.Common.Conn conn = new MelneNex.Common.Conn();
        // ShopID is an int, so only its digits (and a minus sign) are added to the query text.
        DataTable dt = conn.GetDataTable("select ShopOwnerName from HLShop_Shop where ShopID="+ ShopID);
        if (dt != null && dt.Rows.Count > 0)
        {
            // When no shop matches, UserName keeps its default "未知".
            UserName = dt.Rows[0]["ShopOwnerName"].ToString();
        }
        dt.Dispose();
        // The hidden field gets the cssID that was finally used, so "?cssID=abc" stores "1".
        HiddenCSSID.Value = cssID.ToString();

    }
}
