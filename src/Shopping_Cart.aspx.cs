/*
 * Runs the shopping cart page for a logged-in user, backed by rows in a cart table. On first load
 * it prunes the user's cart rows, then, if a ProductID query value is present, validates that
 * product and adds it to the cart or raises the quantity of its existing row, and finally binds
 * the cart grid. The buy* properties mix query-string and session values with backing fields that
 * checkInfo fills, so checkInfo has to run before fillCartAdd. On postback, the buttons gather the
 * checked rows from grid checkboxes and hidden fields and re-query those cart IDs limited to the
 * current user. They then delete those rows, save new quantities, or save quantities and redirect
 * to checkout.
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

using MelneNex.Web;
using MelneNex.Common;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;
using MelneNex.Data;


public partial class _ShoppingCart : MelneNex.Web.Shop.Shop
{
    /// <summary>
    /// checkInfo fills this from the product row's SalerID, then compares it with the logged-in
    /// user to stop people buying their own product.
    /// </summary>
    protected int m_SalerID = 0;  //用户ID
    protected int m_BuyUserID = 0;//购买人ID
    protected decimal m_Price=0;//购买价格

    private string _buyProductID = "";
    /// <summary>
    /// Defaults to one unit when the query string has no count value.
    /// </summary>
    private string _buyProductNum = "1";
    /// <summary>
    /// Stays "0" until checkInfo assigns the product's price or a matching session price takes over
    /// in the getter.
    /// </summary>
    private string _buyProductPrice = "0";
    private string _buyProductStock = "0";
    protected string m_deliverPayType = "";

    /// <summary>
    /// checkInfo replaces this with the product row's ProductType; only type "1" is priced from
    /// StandPrice there.
    /// </summary>
    public string ProductType = "1";

    protected static int m_ProductID = 0;

    #region page event
    protected void Page_PreInit(object sender, EventArgs e)
    {
        try
        {
        }
        catch (Exception ex)
        {
            WriteTemErrMsg(ex.Message.ToString());
        }
    }
    #endregion

    /// <summary>
    /// Reads ProductID from the query string on every access. When the key is absent, calling
    /// ToString on the null lookup throws, the catch swallows it, and the last cached value
    /// (initially "") is returned.
    /// </summary>
    protected string buyProductID
    {
        get
        {
            try
            {
                _buyProductID = Request.QueryString["ProductID"].ToString();
                return _buyProductID;
            }
            catch
            {
                return _buyProductID;
            }
        }
    }

    /// <summary>
    /// A count value in the query string takes precedence on every read, so anything assigned
    /// through the setter is replaced while that key exists. The value stays a raw string; callers
    /// convert it with StaticFun.ToInt32.
    /// </summary>
    public string buyProductNum
    {
        get
        {
            if (Request.QueryString["count"] != null)
            {
                _buyProductNum = Request.QueryString["count"].ToString();
            }
            return _buyProductNum;
        }
        set
        {
            _buyProductNum = value;
        }
    }

    public string buyProductPrice
    {
        get
        {
            // The session price is used only when the session's shoppingProductID equals the
            // current ProductID and the price is not empty. Because this check runs on each read,
            // it also overrides the price checkInfo set. For example, session product "12" with
            // price "9.50" and ProductID=12 gives "9.50".
            if (Session["shoppingPrice"] != null && Convert.ToString(Session["shoppingProductID"]) == buyProductID)
            {
                if (Session["shoppingPrice"].ToString() != "")
                {
                    _buyProductPrice = Session["shoppingPrice"].ToString();
                }
            }
            return _buyProductPrice;
        }
        set
        {
            _buyProductPrice = value;
        }
    }

    public string buyProductStock
    {
        get
        {
            // Follows the same session-match rule as buyProductPrice, but for stock. A matching,
            // non-empty shoppingStock wins over the value checkInfo stored.
            if (Session["shoppingStock"] != null && Convert.ToString(Session["shoppingProductID"]) == buyProductID)
            {
                if (Session["shoppingStock"].ToString() != "")
                {
                    _buyProductStock = Session["shoppingStock"].ToString();
                }
            }
            return _buyProductStock;
        }
        set
        {
            _buyProductStock = value;
        }
    }

    MelneNex.Web.Shop_Product _shop_product = null;
    /// <summary>
    /// Created lazily on first access using the page's conn, then reused for the rest of the
    /// request.
    /// </summary>
    protected MelneNex.Web.Shop_Product shop_product
    {
        get
        {
            if(_shop_product==null)
            {
                _shop_product = new MelneNex.Web.Shop_Product(conn);
                return _shop_product;
            }
            return _shop_product;
        }
    }

    /// <summary>
    /// Only an empty string is replaced by the fixed default label; null is not equal to "", so it
    /// passes through unchanged.
    /// </summary>
    public string GetColor(string SColor)
    {
        string TempColor = "";
        if (SColor == "")
        {
            TempColor = "默认";
        }
        else
        {
            TempColor = SColor;
        }

        return TempColor;
    }
    /// <summary>
    /// Same substitution rule as GetColor, applied to size text.
    /// </summary>
    public string GetSize(string StrSize)
    {
        string TempSize = "";
        if (StrSize == "")
        {
            TempSize = "默认";
        }
        else
        {
            TempSize = StrSize;
        }
        return TempSize;
    }

    /// <summary>
    /// Pruning runs before the add so stale rows are gone first. ListCart then rebinds the grid so
    /// it shows both changes. This sequence runs only on first load; postback handlers call
    /// ListCart themselves.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!user.CheckUserLogin())	// 检查用户是否已经登录
        {
            WriteErrMsg("", MelneNex.Common.Language.GetMemberMsg("Common/NotLogin"), InstallDir + "Passport/Login.aspx?ComeUrl=" + Server.UrlEncode(MelneNex.Common.Fetch.CurrentUrl));
        }
        if (!IsPostBack)
        {
            #region 判断购物车是否有满足购买条件的商品 删除不满足条件的商品
            CheckUserCart();
            #endregion

            if (!string.IsNullOrEmpty(buyProductID))
            {
                checkInfo();
                fillCartAdd();  //加入购物车
            }
            ListCart();
        }
    }

    #region 判断购物车是否有满足购买条件的商品 删除不满足条件的商品
    /// <summary>
    /// Handles one cart row at a time. Rows whose product no longer returns a row are left
    /// untouched. A row is deleted if the product is not for sale, has no stock, or its EndDate has
    /// passed. Otherwise the row's age decides what happens: older than ten days deletes it, one to
    /// ten days refreshes stock and UpdateTime, and under one day does nothing.
    /// </summary>
    private void CheckUserCart()
    {
        DataTable dtCart = BLLInstance.BllShoppingCarts.GetList(" userID=" + user.UserID).Tables[0];
        for (int i = 0; i < dtCart.Rows.Count; i++)
        {
            DataRow drCart = dtCart.Rows[i];
            bool bIsRemove = false;
            int cartID = StaticFun.ToInt32(drCart["CartID"]);
            if (cartID > 0)
            {
                int productID = StaticFun.ToInt32(drCart["productID"]);
                DataTable dtProduct = shop_product.GetProduct(productID);
                if (dtProduct.Rows.Count > 0)
                {
                    DataRow drProduct = dtProduct.Rows[0];
                    // The flags are trimmed and lower-cased, so "False", " false " and "0" all
                    // count as not for sale.
                    string strEnableSale = drProduct["EnableSingleSell"].ToString().Trim().ToLower();
                    string strSale = drProduct["EnableSale"].ToString().Trim().ToLower();
                    DateTime EndTime = StaticFun.ToDateTime(drProduct["EndDate"]);
                    int Productstock = StaticFun.ToInt32(drProduct["Stocks"]);

                    DateTime curTime = DateTime.Now;
                    if (strEnableSale == "false" || strEnableSale == "0" || strSale == "false" || strSale == "0")
                    {
                        bIsRemove = true;
                    }
                    if (Productstock < 1)//库存为0
                    {
                        bIsRemove = true;
                    }
                    // An EndDate one hour in the past gives TotalDays of about -0.04. That is not
                    // above zero, so the row is marked for removal.
                    if (EndTime.Subtract(curTime).TotalDays <= 0)
                    {
                        bIsRemove = true;
                    }

                    if (bIsRemove)
                    {
                        BLLInstance.BllShoppingCarts.Delete(cartID);
                    }
                    else
                    {
                        DateTime inputTime = StaticFun.ToDateTime(drCart["InputTime"]);
                        TimeSpan ts = curTime.Subtract(inputTime);
                        // Example: a row added 3.5 days ago gets its stock refreshed, while one
                        // added 10.2 days ago is deleted. A 0.5-day-old row matches neither
                        // branch.
                        if (ts.TotalDays > 10)
                        {
                            BLLInstance.BllShoppingCarts.Delete(cartID);
                        }
                        else if ((ts.TotalDays >= 1) && (ts.TotalDays <= 10))
                        {
                            // The model is reloaded so only stock and UpdateTime change; quantity
                            // and price keep their stored values.
                            ShoppingCarts modCart = BLLInstance.BllShoppingCarts.GetModel(cartID);
                            modCart.CartID = cartID;
                            modCart.productStocks = Productstock;
                            modCart.UpdateTime = DateTime.Now;
                            BLLInstance.BllShoppingCarts.Update(modCart);
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region 若购物车中有选中的产品则先进行 验证信息不通过则提示错误 若通过则加入到购物车中
    /// <summary>
    /// Loads the product and first stores seller, type, price and stock through the setters, before
    /// any check, so fillCartAdd uses them afterwards. The checks run in order: sale flags, stock,
    /// begin date, then self-purchase. The first failure is reported with a localized message
    /// through WriteErrMsg. If no product row is found, nothing is assigned.
    /// </summary>
    private void checkInfo()
    {
        ////先验证信息是否正确，不通过则提示错误，通过则加入到购物车中
        if (!string.IsNullOrEmpty(buyProductID) && buyProductID != "0")
        {
            DataTable dataproductInfo = shop_product.GetProductByProductID(StaticFun.ToInt32(buyProductID));
            if ((dataproductInfo != null) && (dataproductInfo.Rows.Count > 0))
            {
                DataRow row = dataproductInfo.Rows[0];
                ////获取当前产品的卖家用户ID
                m_SalerID = System.Convert.ToInt32(row["SalerID"]);
                this.ProductType = row["ProductType"].ToString();
                // Any ProductType other than "1" records a price of "0" here.
                buyProductPrice = this.ProductType == "1" ? row["StandPrice"].ToString() : "0";
                buyProductStock = row["Stocks"].ToString();
                ////取出产品的开始时间与开始结束时间
                string strEnableSale = row["EnableSingleSell"].ToString().Trim().ToLower();
                string strSale = row["EnableSale"].ToString().Trim().ToLower(); 
                if (strEnableSale == "false" || strEnableSale == "0" || strSale == "false" || strSale == "0")
                {
                    WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/EnableSale"), "");
                }
                else
                {
                    int Stock = MelneNex.Common.StaticFun.ToInt32(row["Stocks"]);
                    if (Stock < 1)
                    {
                        WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/StocksLess"), "");
                    }
                    else
                    {
                        DateTime beginTime = System.Convert.ToDateTime(row["BeginDate"]);
                        DateTime curTime = System.DateTime.Now;
                        // A BeginDate in the future gives negative elapsed seconds, which means
                        // sale has not started yet.
                        if (curTime.Subtract(beginTime).TotalSeconds < 0)
                        {
                            WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/NotStartSale"), "");
                        }
                        else if (user.UserID == m_SalerID)
                        {
                            WriteErrMsg("", MelneNex.Common.Language.Get("Shop/Product/BuySelf"), "");
                        }
                     }
                }
            }
        }
    }
    #endregion

    #region 添加购物车项
    /// <summary>
    /// Builds a new cart row for the current user. productMoney is price times quantity: price
    /// "9.50" with count "3" stores 28.50.
    /// </summary>
    private int AddShoppingCartModel()
    {
        int newCartID = 0;
        MelneNex.Data.Model.ShoppingCarts mod = new MelneNex.Data.Model.ShoppingCarts();
        mod.userID = user.UserID;
        mod.productID = StaticFun.ToInt32(buyProductID);
        mod.productStocks = StaticFun.ToInt32(buyProductStock);
        mod.productPrice = StaticFun.ToDecimal2(buyProductPrice);
        mod.buyproductNum = StaticFun.ToInt32(buyProductNum);
        mod.productMoney = StaticFun.ToDecimal2(buyProductPrice) * StaticFun.ToInt32(buyProductNum);
        mod.InputTime = DateTime.Now;
        BLLInstance.BllShoppingCarts.Add(mod);

        return newCartID;
    }
    #endregion

    /// <summary>
    /// Only the first matching row for this user and product is changed. Its quantity grows by the
    /// requested count, for example 2 + 3 = 5. Stock and price are refreshed from the current
    /// values, and money is recomputed as the new price times 5. With no matching row, a new one is
    /// inserted.
    /// </summary>
    private void fillCartAdd()
    {
        if (!string.IsNullOrEmpty(buyProductID))
        {
            string strWhere = " userID=" + user.UserID + " and productID=" + StaticFun.ToInt32(buyProductID);
            DataTable dt = BLLInstance.BllShoppingCarts.GetList(strWhere).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                int cartID = StaticFun.ToInt32(dr["CartID"]);
                if (cartID > 0)
                {
                    MelneNex.Data.Model.ShoppingCarts modCart = BLLInstance.BllShoppingCarts.GetModel(cartID);
                    if (null != modCart)
                    {
                        int newNum = StaticFun.ToInt32(modCart.buyproductNum) + StaticFun.ToInt32(buyProductNum);

                        modCart.CartID = cartID;
                        modCart.buyproductNum = newNum;
                        modCart.productStocks = StaticFun.ToInt32(buyProductStock);
                        modCart.productPrice = StaticFun.ToDecimal2(buyProductPrice);
                        modCart.productMoney = StaticFun.ToDecimal2(buyProductPrice) * newNum;
                        BLLInstance.BllShoppingCarts.Update(modCart);
                    }
                }
            }
            else
            {
                AddShoppingCartModel();
            }
        }
    }


    private void BindListCart()
    {
        // The aliases (total, shopID, shopName, productPic) are the names the grid's bound fields
        // use.
        string strFields = "cart.CartID,cart.userID,cart.productID,cart.productStocks,cart.productPrice,cart.buyproductNum,cart.productMoney as total,cart.InputTime,shop.ShopID as shopID,shop.ShopName as shopName,p.ProductName,p.ProductSmallImageUrl as productPic,p.ShoppingCarGuige,p.ColorAttribute,p.SizeAttribute";
        // The inner join shows only cart rows whose product and shop rows both exist. Cart rows
        // without them stay in the table but are not listed.
        string strSql = "select " + strFields + " from HLShop_ShoppingCarts as cart,HLShop_Product as p,HLShop_Shop as shop where cart.productID=p.ProductID and p.ShopID=shop.ShopID and cart.userID=" + user.UserID;
        DataSet dt = conn.GetDataSet(strSql);
        GridView1.DataSource = dt;
        GridView1.DataBind();
    }

    #region 有拼单商品对存在拼单的商品固定赋值
    /// <summary>
    /// For each grid row flagged by IfJustPart, the shown unit price, total and quantity are
    /// replaced with the part data. For example, yikouPrice 20 with SecondaryCount 3 shows 20 in
    /// cell 5, 60 in cell 7, and 3 as the quantity. The row's checkbox and quantity box are then
    /// disabled. This changes only what is displayed; the stored cart row is not updated here.
    /// </summary>
    private void PartProduct()
    {
        for (int i = 0; i < GridView1.Rows.Count; i++)
        {
            int productID = int.Parse(((HiddenField)GridView1.Rows[i].FindControl("productID")).Value);
            if (shop_product.IfJustPart(productID))
            {
                //提交列表绑定拼单数据操作
                DataTable dtPartialAct = shop_product.GetPartProduct(productID);
                TextBox txt_productNum = (TextBox)GridView1.Rows[i].FindControl("txt_productNum");
                if (dtPartialAct != null)
                {
                    //存在拼团价则不可修改
                    GridView1.Rows[i].Cells[7].Text = (decimal.Parse(dtPartialAct.Rows[0]["yikouPrice"].ToString()) * int.Parse(dtPartialAct.Rows[0]["SecondaryCount"].ToString())).ToString();
                    GridView1.Rows[i].Cells[5].Text = dtPartialAct.Rows[0]["yikouPrice"].ToString();
                    txt_productNum.Text = dtPartialAct.Rows[0]["SecondaryCount"].ToString();
                    
                }
                ((CheckBox)GridView1.Rows[i].FindControl("cb_select")).Enabled = false; 
                txt_productNum.Enabled = false;
            }
            else
            {
                ((CheckBox)GridView1.Rows[i].FindControl("cb_select")).Enabled =true;
                ((TextBox)GridView1.Rows[i].FindControl("txt_productNum")).Enabled = true;
            }
        }
    }
    #endregion
    #region 全选
    /// <summary>
    /// Every row and the header box start checked, and the action buttons are enabled only when at
    /// least one row is bound.
    /// </summary>
    private void Allselect()
    {
        if (GridView1.Rows.Count > 0)
        {
            btn_next.Enabled = true;
            btn_delete.Enabled = true;
            btn_changeNum.Enabled = true;
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                CheckBox cb = (CheckBox)GridView1.Rows[i].FindControl("cb_select");
                cb.Checked = true;
            }
            ((CheckBox)GridView1.HeaderRow.FindControl("cb_selectAll")).Checked = true;
        }
        else
        {
            btn_next.Enabled = false;
            btn_delete.Enabled = false;
            btn_changeNum.Enabled = false;
        }
    }
    #endregion
    /// <summary>
    /// Runs after every change, so the grid is always rebuilt from the database. PartProduct must
    /// follow Allselect because it disables rows that Allselect has already checked.
    /// </summary>
    private void ListCart()
    {
        //获取购物车实体bean ，用于遍历每一件商品的固定信息
        BindListCart();
        //对购物车栏目里面的所有选项全部选中
        Allselect();

        //如果购物车中的商品为拼单商品，那么就就地转化为限定的价格
        PartProduct();
    }


    #region GridView绑定行
    protected void GridView1_RowEditing(object sender, GridViewEditEventArgs e)
    {
        GridView1.EditIndex = e.NewEditIndex;
    }
    protected void GridView1_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
    {
        GridView1.EditIndex = -1;
    }
    /// <summary>
    /// Updating only leaves edit mode; quantities are saved through btn_changeNum_Click instead.
    /// </summary>
    protected void GridView1_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        GridView1.EditIndex = -1;
    }
    /// <summary>
    /// Wires each row's quantity box and plus/minus images to page scripts. The scripts receive the
    /// row's stock, the amount label's text and the total label's client ID, all embedded as quoted
    /// script arguments.
    /// </summary>
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            Label hfmoney = (Label)e.Row.FindControl("Label3");
            Label totalaccounts = (Label)e.Row.FindControl("Label2");
            HiddenField productStocks = (HiddenField)e.Row.FindControl("hfStocks");

            //获取文本框对象  
            TextBox numbertext = (TextBox)e.Row.FindControl("txt_productNum");
            //将整行数据赋给行属性  
            numbertext.Attributes.Add("onblur", "WriteBuyNumber(this,'" + productStocks.Value + "','" + hfmoney.Text + "','" + totalaccounts.ClientID + "')");

            //获取数量减少加图片按钮对象  
            HtmlImage imgDecrease = (HtmlImage)e.Row.FindControl("decrease");
            //将ChangeBuyNumber()函数赋给数量减少号的鼠标点击事件  
            imgDecrease.Attributes.Add("onclick", "ChangeBuyNumber(" + numbertext.ClientID + ",'remove','" + productStocks.Value + "','" + hfmoney.Text + "','" + totalaccounts.ClientID + "')");
            //获取数量增加加图片按钮对象  
            HtmlImage imgIncrease = (HtmlImage)e.Row.FindControl("increase");
            //将ChangeBuyNumber()函数赋给数量增加号的鼠标点击事件  
            imgIncrease.Attributes.Add("onclick", "ChangeBuyNumber(" + numbertext.ClientID + ",'add','" + productStocks.Value + "','" + hfmoney.Text + "','" + totalaccounts.ClientID + "')");
        }

    }

    /// <summary>
    /// Copies the header checkbox state onto every row checkbox.
    /// </summary>
    protected void cb_selectAll_CheckedChanged(object sender, EventArgs e)
    {
        CheckBox ck = (CheckBox)GridView1.HeaderRow.FindControl("cb_selectAll");
        if (ck.Checked)
        {
            foreach (GridViewRow grow in GridView1.Rows)
            {
                CheckBox cb = (CheckBox)grow.FindControl("cb_select");
                cb.Checked = true;
            }

        }
        else
        {
            foreach (GridViewRow grow in GridView1.Rows)
            {
                CheckBox cb = (CheckBox)grow.FindControl("cb_select");
                cb.Checked = false;
            }
        }
    }
    #endregion

    #region 获取要生成订单所选中的产品ID号
    /// <summary>
    /// Returns cart IDs with a trailing comma, for example "12,15,". Callers strip the last
    /// character before building an IN list.
    /// </summary>
    private string GetSelectIDStr()
    {
        string id_array = "";
        foreach (GridViewRow r in GridView1.Rows)
        {
            CheckBox cbSelect = (CheckBox)r.Cells[0].FindControl("cb_select");
            HiddenField hfCartID = (HiddenField)r.FindControl("hfCartID");

            if (cbSelect.Checked)
            {
                id_array += StaticFun.ToInt32(hfCartID.Value).ToString() + ",";
            }
        }
        return id_array;
    }

    // 获取生成订单所选择的产品ID号和购买数量
    private void GetSelectIDNumStr(ref string id_array, ref string num_array)
    {
        // Builds two strings for the checked rows. id_array is like "12,15,". num_array holds
        // cartID,quantity pairs separated by '|', such as "12,2|15,1|". The quantity is the box
        // text as typed.
        foreach (GridViewRow r in GridView1.Rows)
        {
            CheckBox cbSelect = (CheckBox)r.Cells[0].FindControl("cb_select");
            HiddenField hfCartID = (HiddenField)r.FindControl("hfCartID");
            TextBox txt_productNum = (TextBox)r.FindControl("txt_productNum");
            if (cbSelect.Checked)
            {
                id_array += StaticFun.ToInt32(hfCartID.Value).ToString() + ",";
                num_array += hfCartID.Value.ToString() + "," + txt_productNum.Text.ToString() + "|";
            }
        }
    }
    #endregion

    #region 执行删除，更改和购买操作
    //删除
    protected void btn_delete_Click(object sender, EventArgs e)
    {
        // The IDs read from the form are looked up again together with userID, so only rows
        // belonging to the current user reach DeleteCartInfo.
        string id_array = GetSelectIDStr();
        if (!string.IsNullOrEmpty(id_array))
        {
            // Removes the trailing comma: "12,15," becomes "12,15".
            string cartIDListStr = id_array.Substring(0, id_array.Length - 1);
            DataTable dt = BLLInstance.BllShoppingCarts.GetList(" CartID in (" + cartIDListStr + ") and userID=" + user.UserID).Tables[0];
            DeleteCartInfo(dt);
            ListCart();
        }
        else
        {
            WriteErrMsg("", "未选中购物车中的商品项，请您选择要删除的商品项！", "");
        }
    }

    private void DeleteCartInfo(DataTable dtInfo)
    {
        for (int i = 0; i < dtInfo.Rows.Count; i++)
        {
            DataRow dr = dtInfo.Rows[i];
            int cartID = StaticFun.ToInt32(dr["CartID"]);
            // Skips rows whose CartID converts to zero or less.
            if (cartID > 0)
            {
               BLLInstance.BllShoppingCarts.Delete(cartID);
            }
        }
    }
    //修改
    private static void EditNumByCartID(string num_array, int cartID)
    {
        // Splits num_array on '|' and each entry on ','; entries with fewer than two parts are
        // ignored. The first pair whose ID matches cartID sets the quantity, and money is
        // recomputed from the stored price. For example, price 9.50 with quantity 4 gives 38.00.
        // The loop stops after the match.
        if (cartID > 0)
        {
            int proNum = 0;
            string[] cartNumArr1 = num_array.Split('|');
            foreach (string subCart in cartNumArr1)
            {
                string[] subCartArr = subCart.Split(',');
                if (subCartArr.Length >= 2)
                {
                    if (StaticFun.ToInt32(subCartArr[0]) == cartID)
                    {
                        proNum = StaticFun.ToInt32(subCartArr[1]);

                        ShoppingCarts modCart = BLLInstance.BllShoppingCarts.GetModel(cartID);
                        if (null != modCart)
                        {
                            modCart.CartID = cartID;
                            modCart.buyproductNum = proNum;

                            decimal productPrice = StaticFun.ToDecimal2(modCart.productPrice);
                            modCart.productMoney = productPrice * proNum;
                            BLLInstance.BllShoppingCarts.Update(modCart);
                        }
                        break;
                    }
                }
            }
        }
    }
    //更改
    protected void btn_changeNum_Click(object sender, EventArgs e)
    {
        string id_array = "";
        string num_array = "";
        GetSelectIDNumStr(ref id_array, ref num_array);
        if (!string.IsNullOrEmpty(id_array))
        {
            string cartIDListStr = id_array.Substring(0, id_array.Length - 1);
            // Both strings end with a separator, so each loses its last character before parsing:
            // "12,2|15,1|" becomes "12,2|15,1".
            num_array = num_array.Substring(0, num_array.Length - 1);
            DataTable dt = BLLInstance.BllShoppingCarts.GetList(" CartID in (" + cartIDListStr + ") and userID=" + user.UserID).Tables[0];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                int cartID = StaticFun.ToInt32(dr["CartID"]);
                // Only rows returned by the user-filtered query are updated, even if the form
                // posted other IDs.
                EditNumByCartID(num_array, cartID);
            }

            ListCart();
        }
        else
        {
            WriteErrMsg("", "未选中购物车中的商品项，请您选择要修改的商品项！", "");
        }
    }
    protected void btn_buyagain_Click1(object sender, EventArgs e)
    {
            // Sends the shopper back to the market product list without changing the cart.
            Response.Redirect("ProductList.aspx?Type=market");
    }

    protected void btn_next_Click1(object sender, EventArgs e)
    {
        // With no rows bound, a browser alert is registered and the handler returns before any
        // redirect.
        if (GridView1.Rows.Count <= 0)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "Test", "<script>alert('请先购物!');</script>");
            return;
        }
        string id_array = "";
        string num_array = "";
        GetSelectIDNumStr(ref id_array, ref num_array); //从页面表单获取订单产品信息

        string shopcartIDList = "";
        if (!string.IsNullOrEmpty(id_array))
        {
            string cartIDListStr = id_array.Substring(0, id_array.Length - 1);
            num_array = num_array.Substring(0, num_array.Length - 1);
            // Quantities are saved exactly as in btn_changeNum_Click. The checkout list collects
            // only IDs that survive the userID filter.
            DataTable dt = BLLInstance.BllShoppingCarts.GetList(" CartID in (" + cartIDListStr + ") and userID=" + user.UserID).Tables[0];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                int cartID = StaticFun.ToInt32(dr["CartID"]);
                shopcartIDList = shopcartIDList + cartID.ToString() + ",";

                EditNumByCartID(num_array, cartID);
            }
            
        }
        else
        {
            WriteErrMsg("", "未选中购物车中的商品项，请您选择要购买的商品项！", "");
        }

        if (!string.IsNullOrEmpty(shopcartIDList))
        {
            // Drops the trailing comma, so the checkout page receives for example
            // "shopcartID=12,15".
            shopcartIDList = shopcartIDList.Substring(0, shopcartIDList.Length - 1);
        }
        Response.Redirect("setSendAndPayment.aspx?shopcartID=" + shopcartIDList); //查看提交订单产品
    }
    #endregion
}
