/*
 * Admin page for editing a product. It reads the product id from the id request value and offers a
 * Shop_Product bound to the page connection, created on first use.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;   /*引入业务逻辑相关命名空间 */
using MelneNex.Common;


public partial class SeltaRa_ProductEdits : MelneNex.Web.Admin.Admin
{
    private string Cs_TeamName = string.Empty;
    /// <summary>
    /// Reads the first configuration row when the page object is constructed; an empty table throws
    /// here.
    /// </summary>
    DataRow shopconfig = new ShopConfigBll().GetConfig().Rows[0];

    protected int ProductID
    {
        get
        {
            // Parses id on every access; a missing or non-numeric value returns the last parsed
            // value, 0 at first.
            try
            {
                _ProductID = Int32.Parse(MelneNex.Common.Fetch.Get("id"));
                return _ProductID;
            }
            catch
            {
                return _ProductID;
            }
        }
    }
    int _ProductID = 0;
    protected Shop_Product shop_product
    {
        get
        {
            // Created once per page instance and reused on later reads.
            if (_shop_Product == null)
            {
                _shop_Product = new Shop_Product(this.conn);
                return _shop_Product;
            }
            else
            {
                return _shop_Product;
            }

        }
    }
    Shop_Product _shop_Product = null;
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    private void loadProductInfo()
    {
    }
}
