/*
 * Shows, on first load, up to eight elite products that are approved, for sale, in stock, sold
 * singly and have a small image, ranked by OnTop then IsHot, as an HTML list in a literal. Each
 * product also gets a SaleCount of its order items in orders with PayStatus 1. The city button
 * sends the typed city on to the product list page.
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
using MelneNex.Web.Shop;

public partial class AreaSearch : Shop, System.Web.SessionState.IRequiresSessionState
{
    protected UserControls_cmpy_Top Top1;
    protected TextBox txtSearchCity;
    protected Button btnSeach_City;
    protected Literal ltrIsCommandProduct;
    protected UserControls_CMYP_Foot Foot1;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Postbacks such as the city search skip the query.
        if (!IsPostBack)
        {
            GetEliteProduct();
        }
    }

    private void GetEliteProduct()
    {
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
            // The first row becomes a dt entry with its image. Assigning rather than appending
            // here restarts the literal's text, and the next seven rows are appended as text-only
            // dd links. With no rows, the literal is left as it was.
            if (i == 0)
            {
                // The id is URL-encoded for the query string, then HTML-encoded for the quoted
                // attribute.
                ltrIsCommandProduct.Text = "<dt><a href='ShowProduct.aspx?ProductID=" + HttpUtility.HtmlEncode(HttpUtility.UrlEncode(dt.Rows[i]["ProductID"].ToString())) + "'" + " target='_blank'><span>" + (i + 1) + "</span><strong>" + HttpUtility.HtmlEncode(GetProductName(dt.Rows[i]["ProductName"].ToString())) + "</strong></a><img src='" + HttpUtility.HtmlEncode(dt.Rows[i]["ProductSmallImageUrl"].ToString()) + "'  width='169' height='144' ></dt>";
            }
            else
            {
                ltrIsCommandProduct.Text += "<dd><span>" + (i + 1) + "</span><a href='ShowProduct.aspx?ProductID=" + HttpUtility.HtmlEncode(HttpUtility.UrlEncode(dt.Rows[i]["ProductID"].ToString())) + "'" + " target='_blank'>" + HttpUtility.HtmlEncode(GetProductName(dt.Rows[i]["ProductName"].ToString())) + "</a></dd>";

            }
        }
        dt.Dispose();
    }
    
    public string GetProductName(string name)
    {
        // A 12-character name becomes its first 10 characters plus "...". Names of 10 or fewer
        // pass through unchanged.
        if (name.Length > 10)
        {

            name = name.Substring(0, 10) + "...";
            return name;
        }
        return name;
    }
    protected void btnSeach_City_Click(object sender, EventArgs e)
    {
        // The trimmed text is appended to the query string as typed.
        Response.Redirect("~\\productlist.aspx?city=" + txtSearchCity.Text.Trim());
    }
}
