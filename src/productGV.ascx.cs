/*
 * Shows products with quantities and prices in GridView1, built from three parallel
 * comma-separated strings set through productIDS, productNums and productPrices. On the first load
 * the lists, minus their last character, go into hidden fields. setNewDataTable then merges them
 * with product and shop rows fetched by ID, and loadinfo binds the result. Last, RepartPrice
 * rewrites prices for products where IfJustPart is true and recomputes each row's subtotal.
 * RepartPrice reads the rows the binding creates, so it has to run after loadinfo.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;

public partial class UserControls_productGV : System.Web.UI.UserControl
{
    protected string _productIDS = string.Empty;
    protected string _productNums = string.Empty;
    protected string _productPrices = string.Empty;
    private MelneNex.Web.Shop_Product _product = null;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Each list is expected to end with one separator, so 3,7, becomes 3,7. An empty list
            // makes Substring throw ArgumentOutOfRangeException.
            hd_productIDS.Value = productIDS.Substring(0, productIDS.Length - 1);
            hd_productNum.Value = productNums.Substring(0, productNums.Length - 1);
            hd_productPrice.Value = productPrices.Substring(0, productPrices.Length - 1);
            loadinfo();


            RepartPrice();
        }

    }
    /// <summary>
    /// 重新设置价格（比如是团购商品价格应为设置价格）
    /// </summary>
    public void RepartPrice()
    {
        Shop_Product product = new Shop_Product();
        // Cell 4 is taken as the unit price, cell 5 as the quantity, and cell 6 receives their
        // product: 12.5 and 3 give 37.5. When IfJustPart is true, the yikouPrice from
        // GetPartProduct's first row replaces cell 4 first.
        for (int i = 0; i < GridView1.Rows.Count; i++)
        {
            int id = int.Parse(((HiddenField)GridView1.Rows[i].FindControl("HiddenID")).Value);
            DataTable sdt;
            if (product.IfJustPart(id))
            {
                sdt = product.GetPartProduct(id);
                if (sdt != null)
                {
                    GridView1.Rows[i].Cells[4].Text = sdt.Rows[0]["yikouPrice"].ToString();
                }
            }
            decimal sPrice = decimal.Parse(GridView1.Rows[i].Cells[4].Text);
            int pNum = int.Parse(GridView1.Rows[i].Cells[5].Text);
            GridView1.Rows[i].Cells[6].Text = (sPrice * pNum).ToString();
        }

    }
    /// <summary>
    /// 判断购物车规格默认属性
    /// </summary>
    /// <param name="StrSizeCol"></param>
    /// <returns></returns>
    public string StrSizeColor(string StrSizeCol)
    {
        // Only an empty string maps to the placeholder text; null is returned unchanged.
        if (StrSizeCol == "")
        {
            return "默认";
        }
        else
        {
            return StrSizeCol;
        }
    }
    public string StrAttributes(object obj)
    {
        // A DBNull value converts to an empty string and so gets the placeholder, while a null obj
        // makes ToString throw.
        if (!string.IsNullOrEmpty(obj.ToString()))
        {
            return obj.ToString();
        }
        else
        {
            return "无";
        }
    }
    /// <summary>
    /// 商品id
    /// </summary>
    public string productIDS
    {
        get
        {
            return _productIDS;
        }
        set
        {
            _productIDS = value;
        }
    }
    /// <summary>
    /// 商品数量
    /// </summary>
    public string productNums
    {
        get
        {
            return _productNums;
        }
        set
        {
            _productNums = value;
        }
    }
    /// <summary>
    /// 商品价格
    /// </summary>
    public string productPrices
    {
        get
        {
            return _productPrices;
        }
        set
        {
            _productPrices = value;
        }
    }
    protected MelneNex.Web.Shop_Product product
    {
        get
        {
            // The Shop_Product is created on first use and reused for the rest of the control's
            // lifetime.
            if (_product == null)
            {
                _product = new MelneNex.Web.Shop_Product();
                return _product;
            }
            else
            {
                return _product;
            }
        }
    }
    /// <summary>
    /// 得到该商品的datatable
    /// </summary>
    /// <returns></returns>
    private DataTable getProducts()
    {
        string ids = "";
        ids = productIDS.Substring(0, productIDS.Length - 1);
        DataTable dt = product.getProductadnshopByProductIDS(ids);
        return dt;
    }
    /// <summary>
    /// 设置datatable的列
    /// </summary>
    /// <returns></returns>
    private DataTable setNewDataTable()
    {

        DataTable dt = new DataTable();
        DataColumn dc;
        dc = new DataColumn("productID", typeof(int));
        dt.Columns.Add(dc);
        dc = new DataColumn("productName", typeof(string));
        dt.Columns.Add(dc);
        dc = new DataColumn("productNum", typeof(int));
        dt.Columns.Add(dc);
        dc = new DataColumn("shopName", typeof(string));
        dt.Columns.Add(dc);
        dc = new DataColumn("shopID", typeof(int));
        dt.Columns.Add(dc);
        dc = new DataColumn("total", typeof(int));
        dt.Columns.Add(dc);
        dc = new DataColumn("standPrice", typeof(decimal));
        dt.Columns.Add(dc);

        //购物车规格加于购物车属性 
        dc = new DataColumn("ShoppingCarGuige", typeof(string));
        dt.Columns.Add(dc);
        dc = new DataColumn("SizeAttribute", typeof(string));
        dt.Columns.Add(dc);

        // The three arrays are parallel: position i of ids matches position i of the quantities
        // and prices.
        string[] ids = productIDS.Substring(0, productIDS.Length - 1).Split(',');
        string[] sNum = productNums.Substring(0, productNums.Length -1).Split(',');
        string[] sPrice = productPrices.Substring(0, productPrices.Length - 1).Split(',');
        DataTable proDt = getProducts();
        // Output rows follow the order getProducts returns, not the order of the ID list.
        foreach (DataRow pdr in proDt.Rows)
        {
            DataRow newdr = dt.NewRow();
            newdr["productName"] = pdr["ProductName"].ToString();
            newdr["shopName"] = pdr["shopName"].ToString();
            newdr["shopID"] = int.Parse(pdr["shopID"].ToString());
            newdr["productID"] = int.Parse(pdr["productID"].ToString());
            newdr["ShoppingCarGuige"] = pdr["ShoppingCarGuige"].ToString();
            newdr["SizeAttribute"] = pdr["SizeAttribute"].ToString();
            // The whole list is scanned, so if an ID occurs more than once, the last match sets
            // the values. A product with no match keeps DBNull quantity, price and total.
            for (int i = 0; i < ids.Length; i++)
            {
                if (ids[i] == pdr["productID"].ToString())
                {
                    newdr["productNum"] = int.Parse(sNum[i]);
                    // A listed price is used unless it is empty or 0, in which case the product's
                    // StandPrice is used instead. Quantity 2 with listed price 15 gives a total of
                    // 30.
                    if (sPrice[i] != "" && sPrice[i] != "0")
                    {
                        newdr["standPrice"] = sPrice[i];
                        newdr["total"] = int.Parse(sNum[i]) * decimal.Parse(sPrice[i]);
                    }
                    else
                    {
                        newdr["standPrice"] = decimal.Parse(pdr["StandPrice"].ToString());
                        newdr["total"] = int.Parse(sNum[i]) * decimal.Parse(pdr["StandPrice"].ToString());
                    }
                }
            }
            dt.Rows.Add(newdr);
        }
        return dt;
    }
    /// <summary>
    /// 加载gridview
    /// </summary>
    private void loadinfo()
    {
        DataSet ds = new DataSet();
        ds.Tables.Add(setNewDataTable());
        GridView1.DataSource = ds;
        GridView1.DataBind();
    }
}
