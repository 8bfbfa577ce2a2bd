/*
 * A search-filter control that fills its checkboxes and price and place fields from the query
 * string on first load. On the button click it turns them back into query parameters and redirects
 * to ProductList.aspx. The category ID is read lazily from the request and passed along as both
 * parentid and classid.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web;

public partial class Shop_UserControls_ProductDetailSearch : System.Web.UI.UserControl
{
    //存储商品分类的ID
    private string m_classid;
    /// <summary>
    /// Lazily cached. An empty value counts as unset, so the request is read again. "ClassID" is
    /// used first, then "parentid". The result can still be null, which concatenates as an empty
    /// string.
    /// </summary>
    public string ClassID
    {
        get
        {
            if(string.IsNullOrEmpty(m_classid))
            {
                if (Request["ClassID"] != "" && Request["ClassID"] != null)
                {
                    m_classid = Request["ClassID"];
                }
                else
                {
                    m_classid = Request["parentid"] as string;
                }
            }
            return m_classid;
        }
        set
        {
            m_classid = value;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only on the first request; on postback the controls keep their posted values.
        if (!IsPostBack)
        {
            // A box is checked only when its parameter is exactly "1". These keys match the ones
            // Button1_Click writes, so filters survive a round trip.
            s_standprice.Checked = MelneNex.Common.Fetch.Get("stanprice") == "1"; 
            s_auction.Checked = MelneNex.Common.Fetch.Get("auction") == "1";
            s_teambuy.Checked = MelneNex.Common.Fetch.Get("teambuy") == "1";
            s_secondhand.Checked = MelneNex.Common.Fetch.Get("secondhand") == "1";
            s_new.Checked = MelneNex.Common.Fetch.Get("isnew") == "1";
            startprice.Text = MelneNex.Common.Fetch.Get("startprice");
            endprice.Text = MelneNex.Common.Fetch.Get("endprice");
            Address.Text = MelneNex.Common.Fetch.Get("place");

        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string cstandprice = "";
        string cauction = "";
        string cteambuy="";
        string csecondhand = "";
        string cnew = "";
        string cstartprice = "";
        string cendprice = "";
        string caddress = "";
        string ckeyword = "";

        if (s_standprice.Checked) cstandprice = "1";
        if (s_auction.Checked) cauction = "1";
        if (s_teambuy.Checked) cteambuy = "1";
        if (s_secondhand.Checked) csecondhand = "1";
        if (s_new.Checked) cnew = "1";
        // The parse only validates. If it fails, the error is logged and the click returns without
        // redirecting. The typed text, not the parsed number, is forwarded, so "12.5" is sent as
        // "12.5".
        if (startprice.Text != "")
        {
            try
            {
                decimal tmpnum = decimal.Parse(startprice.Text);
            }
            catch (Exception ex)
            {
                StaticFun.WriteErrorLog(ex);
                return;
            }
            cstartprice = startprice.Text;
        }
        if (endprice.Text != "")
        {
            try
            {
                decimal tmpnum = decimal.Parse(endprice.Text);
            }
            catch (Exception ex)
            {
                StaticFun.WriteErrorLog(ex);
                return;
            }
            cendprice = endprice.Text;
        }
        if (Address.Text != "") caddress = Address.Text;
        if (KeyWord.Text != "") ckeyword = Server.UrlEncode(KeyWord.Text);

        string tmpstr=this.Page.Request.Url.ToString().ToLower();
        // sellprice joins both bounds with "|": 10 and 50 give "10|50", and an empty start gives
        // "|50".
        Response.Redirect("ProductList.aspx?stanprice=" + cstandprice + "&auction=" + cauction + "&teambuy=" + cteambuy + "&isnew=" + cnew  + "&secondhand=" + csecondhand

        + "&startprice=" + cstartprice + "&endprice=" + cendprice + "&title=" + ckeyword + "&place=" + caddress + "&parentid=" + ClassID + "&productname=" + ckeyword + "&sellprice=" + cstartprice + "|" + cendprice + "&city=" + caddress + "&classid=" + ClassID);
    }
}
