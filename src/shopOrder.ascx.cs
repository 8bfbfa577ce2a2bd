/*
 * Shows an order confirmation: the ordered products with quantities and line totals, the delivery
 * method and price, the buyer's stored profile, the supplied contact details, and the goods and
 * grand totals. The host sets the public properties before the first load, notably three
 * comma-separated lists of product IDs, quantities and optional prices. Page_Load then builds the
 * product table, binds the grid and fills the labels and totals. RepartPrice recomputes totals
 * from the grid cell text, so it must follow binding. Ticking invoice boxes posts back to
 * CheckBox1_CheckedChanged, which adds invoice tax for each selected row to the grand total and
 * records the choices in hidden fields.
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
using MelneNex.Common;
using System.Data.SqlClient;

public partial class UserControls_shopOrder : System.Web.UI.UserControl
{
    protected GridView GridView1;
    /// <summary>
    /// Receives one "1," or "0," flag per grid row; each grid row also has its own hidden field of
    /// the same name, which holds a percentage.
    /// </summary>
    protected HiddenField hd_NeedInvoice;
    protected HiddenField hd_deliverType;
    /// <summary>
    /// Set to 1 when at least one row is chosen for an invoice, else 0.
    /// </summary>
    protected HiddenField hd_NeedInvoiceOrder;
    /// <summary>
    /// Invoice tax last computed by CheckBox1_CheckedChanged.
    /// </summary>
    protected HiddenField hd_InvoiceTotalPrice;
    protected Label Label1;
    protected Label Label2;
    protected Label Label3;
    protected Label Label4;
    protected Label Label5;
    protected Label Label6;
    protected Label Label7;
    protected Label Label8;
    protected Label Label9;
    protected Label Label10;
    protected Label Label11;
    protected Label Label12;
    protected Label Label13;
    protected Label Label14;
    protected TextBox TextBox1;
    protected HtmlTableRow inverText;
    protected TextBox Remark;

    #region Property

    /// <summary>
    /// Parallel comma-separated lists: the n-th entry of each describes the same product, and a
    /// price entry may be empty to keep the stored price.
    /// </summary>
    protected string _productIDS = string.Empty;
    protected string _productNums = string.Empty;
    protected string _productPrices = string.Empty;
    protected string _deliverTypeName = string.Empty;
    protected decimal _deliverTotalPrice = 0;
    protected decimal _TotalMoneyGoods = 0;
    protected decimal _TotalMoney = 0;
    protected int _buyerID = 0;
    protected string _address = string.Empty;
    protected string _contactName = string.Empty;
    protected string _contactPhone = string.Empty;
    protected string _contactZipCode = string.Empty;
    protected string _contactEmail = string.Empty;
    protected int _deliverTypeID = 0;

    public string productIDS
    {
        get { return _productIDS; }
        set { _productIDS = value; }
    }

    public string productNums
    {
        get { return _productNums; }
        set { _productNums = value; }
    }

    public string productPrices
    {
        get { return _productPrices; }
        set { _productPrices = value; }
    }

    public string deliverTypeName
    {
        get { return _deliverTypeName; }
        set { _deliverTypeName = value; }
    }


    public decimal deliverTotalPrice
    {
        get { return _deliverTotalPrice; }
        set { _deliverTotalPrice = value; }
    }

    public decimal TotalMoneyGoods
    {
        get { return _TotalMoneyGoods; }
        set { _TotalMoneyGoods = value; }
    }

    public decimal TotalMoney
    {
        get { return _TotalMoney; }
        set { _TotalMoney = value; }
    }


    public int buyerID
    {
        get { return _buyerID; }
        set { _buyerID = value; }
    }

    public string address
    {
        get { return _address; }
        set { _address = value; }
    }

    public string contactName
    {
        get { return _contactName; }
        set { _contactName = value; }
    }

    public string contactPhone
    {
        get { return _contactPhone; }
        set { _contactPhone = value; }
    }

    public string contactZipCode
    {
        get { return _contactZipCode; }
        set { _contactZipCode = value; }
    }

    public string contactEmail
    {
        get { return _contactEmail; }
        set { _contactEmail = value; }
    }

    public int deliverType
    {
        get { return _deliverTypeID; }
        set { _deliverTypeID = value; }
    }
    #endregion

    #region BLL Instance Property
    /// <summary>
    /// Each BLL instance below is created on first access and reused for this control instance.
    /// </summary>
    private UserBll _shop_Buyer = null;
    protected UserBll shop_buyer
    {
        get
        {
            if (_shop_Buyer == null)
            {
                _shop_Buyer = new UserBll();
                return _shop_Buyer;
            }
            else
                return _shop_Buyer;
        }
    }

    private Shop_Product _product = null;
    protected Shop_Product product
    {
        get
        {
            if (_product == null)
            {
                _product = new Shop_Product();
                return _product;
            }
            else
                return _product;
        }
    }


    private UserInfoBll _buyerInfo = null;
    protected UserInfoBll buyerInfo
    {
        get
        {
            if (_buyerInfo == null)
            {
                _buyerInfo = new UserInfoBll();
                return _buyerInfo;
            }
            else
                return _buyerInfo;
        }
    }
    #endregion


    /// <summary>
    /// Loads the product and shop rows for the ID list in productIDS.
    /// </summary>
    private DataTable getProducts()
    {
        string pIDs = string.Empty;
        pIDs = productIDS;
        DataTable dtProduct = product.getProductadnshopByProductIDS(pIDs);
        return dtProduct;
    }
    /// <summary>
    /// Builds the grid's source table with one row per product returned by getProducts. It copies
    /// catalogue fields, then applies the quantity and optional price from the matching position of
    /// the input lists.
    /// </summary>
    private DataTable setNewDataTable()
    {
        DataTable dtManPriceCommInfo = new DataTable();

        DataColumn proID = new DataColumn("productID", typeof(int));
        dtManPriceCommInfo.Columns.Add(proID);

        DataColumn commName = new DataColumn("productName", typeof(string));
        dtManPriceCommInfo.Columns.Add(commName);

        DataColumn ItemCount = new DataColumn("productNum", typeof(int));
        dtManPriceCommInfo.Columns.Add(ItemCount);

        DataColumn strMan = new DataColumn("shopName", typeof(string));
        dtManPriceCommInfo.Columns.Add(strMan);

        DataColumn shopId = new DataColumn("shopID", typeof(int));
        dtManPriceCommInfo.Columns.Add(shopId);

        DataColumn totalMoney = new DataColumn("total", typeof(decimal));
        dtManPriceCommInfo.Columns.Add(totalMoney);

        DataColumn StandPrice = new DataColumn("StandPrice", typeof(decimal));
        dtManPriceCommInfo.Columns.Add(StandPrice);

        DataColumn NeedInvoice = new DataColumn("NeedInvoice", typeof(bool));
        dtManPriceCommInfo.Columns.Add(NeedInvoice);

        DataColumn TaxRate = new DataColumn("TaxRate", typeof(decimal));
        dtManPriceCommInfo.Columns.Add(TaxRate);

        DataColumn ShoppingCarGuige = new DataColumn("ShoppingCarGuige", typeof(string));
        dtManPriceCommInfo.Columns.Add(ShoppingCarGuige);

        DataColumn SizeAttribute = new DataColumn("SizeAttribute", typeof(string));
        dtManPriceCommInfo.Columns.Add(SizeAttribute);

        // Entries are matched by position, so the lists must share order and length; a quantity
        // that isn't an integer makes int.Parse throw.
        string[] idlist = productIDS.Split(',');
        string[] numlist = productNums.Split(',');
        string[] pricelist = productPrices.Split(',');
        DataTable dtManPriceCommList = getProducts();

        foreach (DataRow drProduct in dtManPriceCommList.Rows)
        {
            DataRow dr = dtManPriceCommInfo.NewRow();

            dr["productName"] = drProduct["ProductName"].ToString();
            dr["shopName"] = drProduct["shopName"].ToString();
            dr["shopID"] = int.Parse(drProduct["shopID"].ToString());
            dr["StandPrice"] = decimal.Parse(drProduct["StandPrice"].ToString());
            dr["productID"] = int.Parse(drProduct["productID"].ToString());
            dr["NeedInvoice"] = bool.Parse(drProduct["NeedInvoice"].ToString());
            dr["TaxRate"] = decimal.Parse(drProduct["TaxRate"].ToString());
            dr["ShoppingCarGuige"] = drProduct["ShoppingCarGuige"].ToString();
            dr["SizeAttribute"] = drProduct["SizeAttribute"].ToString();
            // Example: IDs "5,7", quantities "2,1", prices ",30" give product 5 its stored price
            // and a total of 2 × StandPrice, and give product 7 a StandPrice of 30 and a total of
            // 30. A product whose ID is not in the list keeps a null productNum and total.
            for (int i = 0; i < idlist.Length; i++)
            {
                if (idlist[i] == drProduct["productID"].ToString())
                {
                    dr["productNum"] = int.Parse(numlist[i]);
                    dr["total"] = int.Parse(numlist[i]) * decimal.Parse(drProduct["StandPrice"].ToString());

                    // A non-empty price entry replaces both the unit price and the line total.
                    if (pricelist[i] != "")
                    {
                        dr["StandPrice"] = decimal.Parse(pricelist[i]);
                        dr["total"] = int.Parse(numlist[i]) * decimal.Parse(pricelist[i]);
                    }
                }
            }
            dtManPriceCommInfo.Rows.Add(dr);
        }
        return dtManPriceCommInfo;
    }

    private void loadinfo()
    {
        DataSet dataSettest = new DataSet();
        dataSettest.Tables.Add(setNewDataTable());
        GridView1.DataSource = dataSettest;
        GridView1.DataBind();
        // A product can be selected for an invoice only if its isNeedInvoice box is checked.
        foreach (GridViewRow gr in GridView1.Rows)
        {
            CheckBox cb = (CheckBox)gr.FindControl("cb_select");
            CheckBox cb2 = (CheckBox)gr.FindControl("isNeedInvoice");
            if (cb2.Checked)
            {
                cb.Enabled = true;
            }
            else
            {
                cb.Enabled = false;
            }
        }
    }

    /// <summary>
    /// Assumes both lookups return at least one row for buyerID; Rows[0] throws otherwise.
    /// </summary>
    private void loadcontactInfo()
    {
        DataTable dt_buyer = shop_buyer.GetUserByUserID(buyerID);
        DataTable dt_buyerinofo = buyerInfo.GetUserInfoByUserID(buyerID);

        Label5.Text = dt_buyerinofo.Rows[0]["TrueName"].ToString();
        Label6.Text = dt_buyerinofo.Rows[0]["MobilePhone"].ToString();
        Label7.Text = dt_buyerinofo.Rows[0]["Address"].ToString();
        Label8.Text = dt_buyerinofo.Rows[0]["ZipCode"].ToString();
        Label9.Text = dt_buyer.Rows[0]["Email"].ToString();
    }

    /// <summary>
    /// Shows the delivery contact supplied through the properties, next to the stored profile.
    /// </summary>
    private void loadcontactInfo1()
    {
        Label10.Text = contactName;
        Label11.Text = contactPhone;
        Label12.Text = address;
        Label13.Text = contactZipCode;
        Label14.Text = contactEmail;
    }

    /// <summary>
    /// Recomputes totals from the grid text: cell 3 holds the quantity and cell 4 the line total.
    /// It must therefore run after binding and depends on that column order.
    /// </summary>
    public void RepartPrice()
    {
        decimal toMoney = 0;
        decimal allmoney = 0;
        MelneNex.Web.Shop_Product sp = new MelneNex.Web.Shop_Product();
        for (int i = 0; i < GridView1.Rows.Count; i++)
        {

            decimal yikou = 0;
            int num = 0;
            HiddenField idh = (HiddenField)GridView1.Rows[i].FindControl("HiddenID");

            int pid = int.Parse(idh.Value);
            // Products for which IfJustPart is true get their line total replaced by yikouPrice ×
            // quantity, e.g. 15 × 2 shows 30.
            if (sp.IfJustPart(pid))
            {
                DataTable dtp = sp.GetPartProduct(pid);
                if (dtp != null)
                {
                    yikou = decimal.Parse(dtp.Rows[0]["yikouPrice"].ToString());
                    num = int.Parse(GridView1.Rows[i].Cells[3].Text);
                    GridView1.Rows[i].Cells[4].Text = (yikou * num).ToString();
                }
            }
        }

        for (int i = 0; i < GridView1.Rows.Count; i++)
        {
            // The running sum is rounded to two places at each step: 3.333 + 3.333 gives 3.33,
            // then 6.66.
            toMoney = Math.Round(toMoney + decimal.Parse(GridView1.Rows[i].Cells[4].Text), 2);
        }
        // The delivery price is added without rounding.
        allmoney = toMoney + deliverTotalPrice;

        TotalMoneyGoods = toMoney;
        TotalMoney = allmoney;
    }

    protected void Page_Load(object sender, EventArgs e)
    {

        if (!IsPostBack)
        {
            loadinfo();
            
            Label1.Text = deliverTypeName;
            Label2.Text = deliverTotalPrice.ToString();
            loadcontactInfo();
            loadcontactInfo1();
            inverText.Visible = false;
            hd_deliverType.Value = deliverType.ToString();
            // Order matters: the grid must be bound before RepartPrice runs, and RepartPrice must
            // run before Label3 and Label4 are set.
            RepartPrice();


            // Label3 shows the goods total and Label4 the grand total; CheckBox1_CheckedChanged
            // parses Label3 and Label2 back.
            Label3.Text = Math.Round(decimal.Parse(TotalMoneyGoods.ToString()), 2).ToString(); ;
            Label4.Text = Math.Round(decimal.Parse(TotalMoney.ToString()), 2).ToString();
        }

    }

    /// <summary>
    /// Recalculates from scratch on each change, so toggling boxes does not accumulate tax.
    /// </summary>
    protected void CheckBox1_CheckedChanged(object sender, EventArgs e)
    {
        decimal NeedInvoiceTotal = 0;
        decimal sum = 0;
        bool needInvoice = false;
        String hdneedwt = "";
        foreach (GridViewRow gr in GridView1.Rows)
        {
            CheckBox cb = (CheckBox)gr.FindControl("cb_select");

            CheckBox needInv = (CheckBox)gr.FindControl("isNeedInvoice");

            // Each row adds one flag, so three rows with the first and third selected give
            // "1,0,1,".
            if (cb.Checked)
            {
                hdneedwt += "1,";
                needInvoice = true;
                // Tax counts only for selected rows whose product needs an invoice: a line of 200
                // with a percentage field of 6 adds 12.
                if (needInv.Checked)
                {
                    HiddenField hdNeedwt = (HiddenField)gr.FindControl("hd_NeedInvoice");
                    NeedInvoiceTotal = NeedInvoiceTotal + decimal.Parse(gr.Cells[4].Text) * (decimal.Parse(hdNeedwt.Value) / 100);
                }
            }
            else
            {
                hdneedwt += "0,";
            }
        }
        hd_InvoiceTotalPrice.Value = NeedInvoiceTotal.ToString();
        // The grand total is goods plus invoice tax plus delivery, with goods and delivery read
        // back from the labels.
        sum = decimal.Parse(Label3.Text) + NeedInvoiceTotal + decimal.Parse(Label2.Text);
        Label4.Text = sum.ToString();
        if (needInvoice)
        {
            inverText.Visible = true;
            hd_NeedInvoiceOrder.Value = "1";
        }
        else
        {
            // With no row selected, the invoice text row is hidden and its text cleared.
            inverText.Visible = false;
            TextBox1.Text = "";
            hd_NeedInvoiceOrder.Value = "0";
        }

        hd_NeedInvoice.Value = hdneedwt;

    }

}
