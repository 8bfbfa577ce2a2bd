/*
 * Writes up to six recommended products of one seller as an HTML list straight into the response
 * when ShowSalerRecommendProduct is called. Each product gets a linked thumbnail, its price and a
 * linked, encoded name. Nothing is written when SalerID is zero or negative or the seller has no
 * recommended products.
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
using MelneNex.Web;

public partial class Shop_UserControls_SalerRecommendProduct : System.Web.UI.UserControl
{
    private int m_salerID;
    private int m_shopID;

    protected void Page_Load(object sender, EventArgs e)
    {
       
        
    }
    /// <summary>
    /// 设置/ 获取卖家编号
    /// </summary>
    public int SalerID
    {
        get
        {
            return m_salerID;
        }
        set
        {
            m_salerID = value;
        }
    }
    /// <summary>
    /// 设置/获取门店ID
    /// </summary>
    public int ShopID
    {
        get
        {
            return m_shopID;
        }
        set
        {
            m_shopID = value;
        }
    }
    /// <summary>
    /// 显示卖家推荐商品
    /// </summary>
    protected void ShowSalerRecommendProduct()
    {
        if (m_salerID > 0)
         {
             MelneNex.Web.Shop_Product productObj = new MelneNex.Web.Shop_Product();
             DataTable tb = productObj.GetRecommendProductBySalerID(m_salerID);
             if (tb.Rows.Count > 0)
             {
                 int count=tb.Rows.Count;
                 // Only the first six rows are shown: ten rows give count 6, four rows give count
                 // 4.
                 if (tb.Rows.Count > 6) count = 6;
                 string realStr = "<ul>";
                 for (int i = 0; i < count; i++)
                 {
                     string imgurl = tb.Rows[i]["ProductSmallImageUrl"].ToString();
                     if (string.IsNullOrEmpty(imgurl)||imgurl=="")
                     {
                         // Empty image paths fall back to a placeholder. Every path is prefixed
                         // with ../ in the src attribute.
                         imgurl="Images/nopicture.gif";             
                     }
                     // The title attribute is single-quoted, so besides HTML-encoding the name,
                     // its apostrophes are turned into &#39;.
                     realStr +="<li><a href='Auction.aspx?ProductID="+tb.Rows[i]["ProductID"].ToString()+"'><img src='../"+imgurl+"' align='middle' /></a>"+
                         "<em>"+tb.Rows[i]["ProductPrice"].ToString()+"</em><a href='Auction.aspx?ProductID="+tb.Rows[i]["ProductID"].ToString()+"' title='"+HttpUtility.HtmlEncode(tb.Rows[i]["ProductName"].ToString()).Replace("'", "&#39;")+"'>";
                     // Names longer than 25 characters are cut to their first 26 characters before
                     // encoding, and shorter ones are shown whole.
                     if (tb.Rows[i]["ProductName"].ToString().Length > 25) realStr += HttpUtility.HtmlEncode(tb.Rows[i]["ProductName"].ToString().Substring(0, 26)) + "</a></li>";
                     else realStr += HttpUtility.HtmlEncode(tb.Rows[i]["ProductName"].ToString()) + "</a></li>";
                 }
                 realStr += "</ul>";
                 Response.Write(realStr);
             }
         }
    }

}
