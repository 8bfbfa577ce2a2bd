/*
 * Renders the map page's elite-product list as raw HTML into a literal and forwards city searches
 * to the product list. On the first load, GetEliteProduct queries up to eight approved,
 * sale-enabled, in-stock elite products that have a small image, ordered by OnTop and then IsHot.
 * The first row becomes a headline dt entry with its image, and the rest become numbered dd links.
 * GetProductName shortens the names for both.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.DataHelper;
using MelneNex.Web.Shop;
public partial class Map : MelneNex.Web.Shop.Shop
{
        
    /// <summary>
    /// Keeps the first ten characters and adds "...": a 12-character name becomes 13 characters,
    /// and a 10-character name is unchanged. A null name throws.
    /// </summary>
    public string GetProductName(string name)
    {
        if (name.Length>10)
        {
            name = name.Substring(0, 10) + "...";
            return name;
        }
        else
        {
            return name;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            GetEliteProduct();//获取精品推荐商品
        }
    }
    private void GetEliteProduct()
    {
         // The correlated subquery counts this product's order items that belong to orders with
         // PayStatus=1, and returns the count as SaleCount.
         DataTable dt = conn.GetDataTable(@"select  top 8 *,
                            (select count(*) from dbo.HLShop_OrderItem as c 
                            join HLShop_Order as d 
                            on c.ProductID=a.ProductID and  c.OrderFormNum=d.OrderFormNum  and d.PayStatus=1) as SaleCount
                            from HLShop_Product as a 
                            where EnableSale=1 and Stocks>0 and EnableSingleSell=1 and IsApprove=1 and IsElite=1 
                            and  ProductSmallImageUrl is not null   and ProductSmallImageUrl !=''
                            order by OnTop Desc,IsHot Desc");
        
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            // The first row assigns Text, replacing whatever the literal held, and later rows
            // append to it. Numbering is i+1, so the headline shows 1 and the links show 2 to 8.
            if (i == 0)
            {
                
                    ltrIsCommandProduct.Text = "<dt><a href='ShowProduct.aspx?ProductID=" +
                                                dt.Rows[i]["ProductID"].ToString() + "' target='_blank'>"
                                                + "<span>" + (i + 1) + "</span><strong>" +
                                                GetProductName(dt.Rows[i]["ProductName"].ToString()) +
                                                "</strong></a>" + "<img src='" + dt.Rows[i]["ProductSmallImageUrl"].ToString() +
                                                "'  width='169' height='144' ></dt>";
              
            }
            else
            {
                
                    ltrIsCommandProduct.Text += "<dd><span>" + (i + 1) + "</span><a href='ShowProduct.aspx?ProductID=" +
                        dt.Rows[i]["ProductID"].ToString() + "' target='_blank'>" + GetProductName(dt.Rows[i]["ProductName"].ToString()) + "</a></dd>";
            }
          
        }
        // The table is disposed only after all rows have been read into the literal.
        dt.Dispose(); 
    }
    protected void btnSeach_City_Click(object sender, EventArgs e)
    {
        // The trimmed search box text becomes the city query value on productlist.aspx.
        Response.Redirect("~\\productlist.aspx?city="+txtSearchCity.Text.Trim());
    }
}
