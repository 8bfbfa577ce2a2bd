/*
 * Builds a side-by-side comparison table of products picked from the member's favourites list.
 * Page_Load stops the response with a prompt when the cb_id request value is missing. On the first
 * load it puts the HTML from ShowCompareProductTable into the literal control. That method maps
 * the cb_id favourite record ids to product ids and loads the product details. It then writes one
 * label column plus one column per product, one table row per attribute, or returns a plain
 * message when there is nothing to compare.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web;
using MelneNex.Web.Shop;
using System.Text;
public partial class Web_ProductCompare :MelneNex.Web.Shop.Shop
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
        try
        {
        }
        catch (Exception err)
        {
            // Any exception raised in this handler is reported through WriteTemErrMsg with only
            // its message text.
            WriteTemErrMsg(err.Message.ToString());
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // The Request indexer searches the query string, form fields, cookies and server
        // variables, so cb_id can arrive by link or by form post.
        string CbID = Request["cb_id"];
        if (CbID == "" || CbID == null)
        {
            Response.Write("请先选择比较的商品！");
            // Response.End stops page processing here, so the table is never built without an id
            // list.
            Response.End();
        }
        // The table is built only on the first request; postbacks leave the literal as it is.
        if (!IsPostBack)
        {
            ShowCompareProductLiteral.Text = ShowCompareProductTable();
        }
    }
    public string ShowCompareProductTable()
    {
        string CbID = Request["cb_id"];
        // cb_id must pass Text.CheckNumList with a comma separator or Text.IsNumber before it is
        // placed in the IN clause below; anything else falls through to the no-products message.
        if (CbID != "" && (Text.CheckNumList(CbID, ',') || Text.IsNumber(CbID)))
        {

            string P_ID = "";
            // cb_id holds favourite record ids (F_ID), not product ids; this query maps each
            // favourite to the product it points to.
            string Sql = "select F_ProductID from HLShop_MyFavourite where F_ID in (" + CbID + ")";
            DataTable Dt = conn.GetDataTable(Sql);
            int i;
            for (i = 0; i < Dt.Rows.Count; i++)
            {
                P_ID = P_ID + Dt.Rows[i]["F_ProductID"].ToString() + ",";

            }
            // Removes the trailing comma left by the loop, so "12,34," becomes "12,34". When no
            // rows were found P_ID is empty, Math.Max keeps the Substring start at 0, and nothing
            // is trimmed.
            string Ss = P_ID.Substring(Math.Max(0, P_ID.Length - 1));
            if (Ss == ",")
            {
                P_ID = P_ID.Substring(0, P_ID.Length - 1);
            }
            Shop_Product SProduct = new Shop_Product(conn);
            DataTable Dt2 = SProduct.GetCompareProductsByPrdouctID_Array(P_ID);
            if (Dt2.Rows.Count > 0)
            {

                // Every attribute row below loops over the same num rows in the same order, which
                // keeps each product's cells in one column.
                int num = Dt2.Rows.Count;
                StringBuilder sbr = new StringBuilder();
                sbr.Append("<table cellspacing=\"0\" class=\"CompareTable\" summary=\"商品属性比较\">" + Environment.NewLine);
                //title
                sbr.Append("<tr>" + Environment.NewLine);
                sbr.Append(" <th scope=\"col\" width=\"100px\">&nbsp;</th>");
                for (i = 0; i < num; i++)
                {
                    // Each header cell links to the member area page that adds this product to the
                    // favourites.
                    sbr.Append("<th scope=\"col\"><a href=\"Member/Index.aspx?mainurl=AddMyFav.aspx?tag=AddProFav&ProductID=" + Dt2.Rows[i]["ProductID"].ToString() + "\" target=\"_blank\">收藏</a></th>");
                }
                sbr.Append("</tr>" + Environment.NewLine);

                sbr.Append("<tr class=\"gray\"><th  abbr=\"图片\" width=\"100px\">图片</th>");
                for (i = 0; i < num; i++)
                {

                    string img =Dt2.Rows[i]["ProductSmallImageUrl"].ToString();
                    // A product with no small image gets a placeholder path; the onerror handler
                    // covers images that fail to load in the browser.
                    if (string.IsNullOrEmpty(img))
                    {
                        img = "images/nopicture.gif";
                    }
                    else
                    {
                    }
                    sbr.Append("<td class=\"picName\"><a href=\"ShowProduct.aspx?ProductID=" + Dt2.Rows[i]["ProductID"].ToString() + "\" target=\"_blank\"><img style='width:110px;height:110px' src=\"" + HttpUtility.HtmlAttributeEncode(img) + "\" onerror=\"this.src='/Images/nopicture.gif'\" /></a></td>");
                }
                sbr.Append("</tr>" + Environment.NewLine + "<tr class=\"gray\"><th  abbr=\"名称\" >名称</th>");
                for (i = 0; i < num; i++)
                {
                    sbr.Append("<td class=\"picName\"><a href=\"ShowProduct.aspx?ProductID=" + Dt2.Rows[i]["ProductID"].ToString() + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(Dt2.Rows[i]["ProductName"].ToString()) + "</a></td>");
                }
                sbr.Append("</tr>" + Environment.NewLine + "<tr class=\"gray\"><th  abbr=\"出价\" >出价</th>");
                for (i = 0; i < num; i++)
                {
                    // Each button calls the client-side doBid function with the product id.
                    sbr.Append("<td ><input type=\"image\" src=\"Images/button_buynow_small.gif\"  onclick=\"doBid('" + Dt2.Rows[i]["ProductID"].ToString() + "')\"/></td>");
                }


                sbr.Append("</tr>" + Environment.NewLine + "<tr class=\"gray\"><th  abbr=\"剩余时间\">剩余时间</th>");
                for (i = 0; i < num; i++)
                {
                    // LeftTime here and SaleCrediet further down are passed as arguments to the
                    // client-side showlefttime and displayStar scripts, which render the countdown
                    // and the star rating in the browser.
                    sbr.Append("<td ><script>showlefttime(" + Dt2.Rows[i]["LeftTime"].ToString() + ")</script></td>");
                }
                sbr.Append("</tr>" + Environment.NewLine + "<tr class=\"gray\"><th  abbr=\"店长\">店长</th>");
                for (i = 0; i < num; i++)
                {
                    sbr.Append("<td ><a href=\"../Store/ShopIndex.aspx?ShopID=" + Dt2.Rows[i]["ShopID"].ToString() + "&ColumnTag=ShopInfo\" target=\"_blank\">" + HttpUtility.HtmlEncode(Dt2.Rows[i]["ShopOwnerName"].ToString()) + "</a></td>");
                }
                sbr.Append("</tr>" + Environment.NewLine + "<tr class=\"gray\"><th  abbr=\"信誉/评价\">信誉/评价</th>");
                for (i = 0; i < num; i++)
                {
                    sbr.Append("<td ><a><script  type=\"text/javascript\">displayStar(" + Dt2.Rows[i]["SaleCrediet"].ToString() + ");</script></a></td>");
                }
                sbr.Append("</tr>" + Environment.NewLine + "<tr class=\"gray\"><th  abbr=\"出售方式\">出售方式</th>");
                for (i = 0; i < num; i++)
                {
                    sbr.Append("<td >" + HttpUtility.HtmlEncode(Dt2.Rows[i]["ProductType"].ToString()) + "：<span>" + HttpUtility.HtmlEncode(Dt2.Rows[i]["StandPrice"].ToString()) + "</span>元</td>");
                }
                sbr.Append("</tr>" + Environment.NewLine + "<tr class=\"gray\"><th  abbr=\"运费\">运费</th>");
                for (i = 0; i < num; i++)
                {
                    // For example, DeliverPayType "0" with DeliverCharge "10|15|25" shows only the
                    // three prices. Any other DeliverPayType puts the seller-pays text in front of
                    // them, and a charge without "|" shows only that text or nothing.
                    string feight = "卖家承担运费";
                    if (Dt2.Rows[i]["DeliverPayType"].ToString() == "0")
                        feight = "";
                    if (Dt2.Rows[i]["DeliverCharge"].ToString().Contains("|"))
                    {
                        // The charge is read as three parts in fixed order: surface mail, express,
                        // then EMS.
                        string[] yunfei = Dt2.Rows[i]["DeliverCharge"].ToString().Split(new char[] { '|' });
                        feight = feight + "平邮：" + HttpUtility.HtmlEncode(yunfei[0]) + "&nbsp;元<br>快递：" + HttpUtility.HtmlEncode(yunfei[1]) + "&nbsp;元<br> EMS：" + HttpUtility.HtmlEncode(yunfei[2]) + "&nbsp;元";
                    }

                    sbr.Append("<td >&nbsp;" + feight + "</td>");
                }
                sbr.Append("</tr>" + Environment.NewLine + "<tr class=\"gray\"><th  abbr=\"所在地\">所在地</th>");
                for (i = 0; i < num; i++)
                {
                    sbr.Append("<td >" + HttpUtility.HtmlEncode(Dt2.Rows[i]["ProductPlace"].ToString()) + "</td>");
                }
                sbr.Append("</tr>" + Environment.NewLine + "<tr class=\"gray\"><th  abbr=\"新旧程度\">新旧程度</th>");
                for (i = 0; i < num; i++)
                {
                    // TextFormat.GetProductStandard turns the stored ProductStandard code into the
                    // condition text shown in the cell.
                    sbr.Append("<td >" + TextFormat.GetProductStandard(Dt2.Rows[i]["ProductStandard"].ToString()) + "</td>");
                }
                sbr.Append("</tr>" + Environment.NewLine + "<tr class=\"gray\"><th  abbr=\"支付方式\">支付方式</th>");
                for (i = 0; i < num; i++)
                {
                    sbr.Append("<td>");
                    string payt=Dt2.Rows[i]["Paytype"].ToString();
                    Shop_PayType SPay = new Shop_PayType();
                    // Paytype is a "|"-separated list of pay type ids, e.g. "1|3|" gives ids 1 and
                    // 3. The empty part after the last "|" is skipped by the check below, and
                    // int.Parse throws on any part that is not a number.
                    string[] Paytyp = payt.Split(new char[] { '|' });
                    for (int ji = 0; ji < Paytyp.Length; ji++)
                    {
                        if (!string.IsNullOrEmpty(Paytyp[ji]))
                        {
                            // Each id is looked up together with the seller's id from SalerID.
                            // Every returned row adds one link with Intro as its tooltip and
                            // TypeName as its text, followed by a " / " separator.
                            DataTable TableP = SPay.GetPayTypeByTypeIDUserIDNotDisabled(int.Parse(Paytyp[ji]), Convert.ToInt32(Dt2.Rows[i]["SalerID"]));
                            if (TableP.Rows.Count > 0)
                            {
                                for (int j = 0; j < TableP.Rows.Count; j++)
                                {
                                    sbr.Append("<a href=\"#\" title=\"" + HttpUtility.HtmlAttributeEncode(TableP.Rows[j]["Intro"].ToString()) + "\">" + HttpUtility.HtmlEncode(TableP.Rows[j]["TypeName"].ToString()) + "</a>&nbsp;/&nbsp;");
                                }
                            }
                            TableP.Dispose();
                        }
                    }
                    sbr.Append("&nbsp;</td>");
                }
                sbr.Append("</table>" + Environment.NewLine);
                return sbr.ToString();
            }
        }
        // Reached when cb_id is empty or not numeric, or when no product rows come back.
        return "无比较商品";
    }
}
