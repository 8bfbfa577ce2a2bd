/*
 * Second checkout step: for a logged-in user it loads the chosen cart lines, turns them through
 * CreateOrder into a table whose rows, each carrying a shopID, fill a repeater, and lets the buyer
 * pick a delivery type and address in each item. The cart IDs come from shopcartID, are reduced to
 * integers and queried for the current user only. No usable IDs or any failure while loading sends
 * the buyer back to the shopping cart with a message. On Next, the page checks the selections and
 * gathers shop IDs, delivery charges, addresses and product lists into a query string for
 * ShopCartOrderSumbit.aspx, keeping the delivery choices in session.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Common;
using MelneNex.Web.Shop;

public partial class _setSendAndPayment : MelneNex.Web.Shop.Shop
{
    protected void Page_PreInit(Object sender, EventArgs e)
    {
        // Visitors who are not logged in get a not-logged-in message with a login URL whose
        // ComeUrl points back to this page.
        if (!user.CheckUserLogin())
            this.WriteErrMsg("",MelneNex.Common.Language.GetMemberMsg("Common/NotLogin"), "Passport/Login.aspx?ComeUrl=" + InstallDir + "setSendAndPayment.aspx");
        try { }
        catch (Exception ex)
        {
            WriteTemErrMsg(ex.Message.ToString());
        }
    }

  
    #region 属性
    /// <summary>
    /// Each helper below is created on first access with the page's conn and reused for the rest of
    /// the request.
    /// </summary>
    private MelneNex.Web.Shop_Product _shop_product = null;
    /// <summary>
    /// 商品操作实例
    /// </summary>
    protected MelneNex.Web.Shop_Product shop_product
    {
        get
        {
            if (_shop_product == null)
            {
                _shop_product = new MelneNex.Web.Shop_Product(conn);
                return _shop_product;
            }
            else
                return _shop_product;
        }
    }

    private MelneNex.Web.Shop.CreateOrder _creatOrder = null;
    /// <summary>
    /// 生成订单操作实例
    /// </summary>
    protected MelneNex.Web.Shop.CreateOrder creatOrder
    {
        get
        {
            if (_creatOrder == null)
            {
                _creatOrder = new MelneNex.Web.Shop.CreateOrder(conn);
                return _creatOrder;
            }
            else
                return _creatOrder;
        }
    }

    private MelneNex.Web.Shop_Shop _shop_shop = null;
    /// <summary>
    /// 商铺操作实例
    /// </summary>
    protected MelneNex.Web.Shop_Shop shop_shop
    {
        get
        {
            if (_shop_shop == null)
            {
                _shop_shop = new MelneNex.Web.Shop_Shop(conn);
                return _shop_shop;
            }
            else
                return _shop_shop;
        }
    }

    private string _shopcartID = string.Empty;

    /// <summary>
    /// 购物车ID
    /// </summary>
    protected string shopcartID
    {
        get
        {
            // Read anew on every access through Fetch.Get; the backing field only holds the last
            // value read.
            _shopcartID = MelneNex.Common.Fetch.Get("shopcartID");
            return _shopcartID;
        }
    }
    #endregion


    protected void Page_Load(object sender, System.EventArgs e)
    {
        ShowCityArea();
        // Only the first request loads the cart, and any exception while loading redirects to the
        // cart with the same message as an empty selection.
        if (!IsPostBack)
        {
            try
            {
                loadinfo();
            }
            catch
            {
                MelneNex.Data.MessageBox.ShowAndRedirect(this, "请检查购物车中有无商品！", "ShoppingCart.aspx");
            }
        }

    }

    private void loadinfo()
    {
        // A null DataSet means no cart ID survived GetSafeIDList.
        DataSet myDataSet = getDataSet();
        if (myDataSet != null)
        {
            Repeater1.DataSource = myDataSet;
            Repeater1.DataBind();
            DataTable dt = myDataSet.Tables[0];
            // Label2 shows the number of rows returned.
            Label2.Text = dt.Rows.Count.ToString();
            foreach (DataRow dr in dt.Rows)
            {
                DataTable myDataTable = shop_shop.GetShopByShopID((int)dr["shopID"]);
            }
        }
        else
            MelneNex.Data.MessageBox.ShowAndRedirect(this, "请检查购物车中有无商品！", "ShoppingCart.aspx");
    }

    private DataSet getDataSet()
    {
        DataSet myDataSet = null;

        String productID = "";
        String productNum = "";

        String productPrice = "";
        // IDs are reduced to integers before being placed in the filter string, and the userID
        // condition limits the lines to the logged-in user's cart.
        string cartIDs = GetSafeIDList(shopcartID);
        if (!string.IsNullOrEmpty(cartIDs))
        {
            DataTable dt = MelneNex.Data.Bll.BLLInstance.BllShoppingCarts.GetList(" CartID in (" + cartIDs + ") and userID=" + user.UserID).Tables[0];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                // Each line adds to three parallel comma lists. Lines with values 7, 2, 9.5 and 8,
                // 1, 3 give 7,8 then 2,1 then 9.5,3 once the trailing commas are cut.
                productID += dr["productID"].ToString() + ",";
                productNum += dr["buyproductNum"].ToString() + ",";
                productPrice += dr["productPrice"].ToString() + ",";
            }
            if (!string.IsNullOrEmpty(productID))
            {
                productID = productID.Substring(0, productID.Length - 1);
                productNum = productNum.Substring(0, productNum.Length - 1);
                productPrice = productPrice.Substring(0, productPrice.Length - 1);
            }
            // With no matching lines the lists stay empty, and each Split yields one empty string.
            DataTable myDataTable = this.creatOrder.CreatOrderByDeliverType(productID.Split(','), productNum.Split(','), user.UserID, productPrice.Split(','));
            myDataSet = new DataSet();
            myDataSet.Tables.Add(myDataTable);
        }

        return myDataSet;
    }

    /// <summary>
    /// 只保留数字ID
    /// </summary>
    private static string GetSafeIDList(string ids)
    {
        // Keeps only entries that parse as Int32, in normalized form: " 3, x,007" gives "3,7".
        // Null or empty input gives an empty string.
        if (string.IsNullOrEmpty(ids))
            return string.Empty;
        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
        foreach (string s in ids.Split(','))
        {
            int id;
            if (int.TryParse(s.Trim(), out id))
                list.Add(id.ToString());
        }
        return string.Join(",", list.ToArray());
    }

    //验证页面中用户输入的合法性
    private bool checkInput()
    {
        // Every repeater item must have an address selected, and a delivery type selected when its
        // list has options. Exceptions during the delivery check are swallowed.
        int shopNum = 0;
        shopNum = Repeater1.Items.Count;
        bool rst = true;
        for (int i = 0; i < shopNum; i++)
        {
            UserControl uc = (UserControl)Repeater1.Items[i].FindControl("shopcart");
            RadioButtonList rbl = new RadioButtonList();
            try
            {
                //运输种类
                rbl = (RadioButtonList)uc.FindControl("deliverType");
                if (rbl != null)
                {
                    bool fg = false;
                    for (int rblsize = 0; rblsize < rbl.Items.Count; rblsize++)
                    {
                        if (rbl.Items[rblsize].Selected)
                        {
                            fg = true;
                        }
                    }
                    if (rbl.Items.Count > 0)
                    {
                        if (!fg)
                        {
                            rst = false;
                        }
                    }
                }
            }
            catch
            {
            }
            //收货地址
            rbl = (RadioButtonList)uc.FindControl("address_list");
            if (rbl.SelectedIndex == -1)
            {
                rst = false;
            }
        }
        return rst;
    }

    protected void btn_next_Click(object sender, EventArgs e)
    {
        if (!checkInput())
        {
            this.WriteErrMsg("", "请认真填写各项信息", "");
        }
        int shopNum = 0;
        shopNum = Repeater1.Items.Count;

        String deliverType = "";
        String deliverPrice = "";
        String buyeraddress = "";
        String Shopid = "";
        String ProductIDs = "";
        String productNum = "";
        String productPrice = "";
        // Per shop, charges, addresses and shop IDs are comma-joined, while delivery choices and
        // product lists are pipe-joined, all in the same shop order. Shops 3 and 8 with charges 10
        // and 0 give shopID=3,8 and deliverType=10,0.
        for (int i = 0; i < shopNum; i++)
        {
            UserControl uc = (UserControl)Repeater1.Items[i].FindControl("shopcart");
            RadioButtonList paytypeList = (RadioButtonList)uc.FindControl("paytype");
            RadioButtonList deliverTypeList = new RadioButtonList();
            try
            {
                deliverTypeList = (RadioButtonList)uc.FindControl("deliverType");
            }
            catch
            { }
            RadioButtonList addailrbl = (RadioButtonList)uc.FindControl("address_list");
            HiddenField hshopid = (HiddenField)Repeater1.Items[i].FindControl("HiddenField1");
            if (deliverTypeList != null)
            {
                int dv = 0;
                string selectValue = "";
                // Only the list's SelectedValue is taken, once any item is found selected.
                for (int deliverTypeListsize = 0; deliverTypeListsize < deliverTypeList.Items.Count; deliverTypeListsize++)
                {
                    if (deliverTypeList.Items[deliverTypeListsize].Selected)
                    {
                        selectValue = deliverTypeList.SelectedValue;
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(selectValue))
                {
                    // The value is split on $ and its parts are passed to the charge lookup. An
                    // empty result counts as a charge of 0, as does having no selection.
                    string[] strselectValue = selectValue.ToString().Split('$');

                    string DeliverChargeContent = MelneNex.Web.Shop_DeliverType.GetDeliverChargeContentDetailByName("deliverTypeID", strselectValue);
                    if (!string.IsNullOrEmpty(DeliverChargeContent))
                        dv = StaticFun.ToInt32(DeliverChargeContent);
                    else
                        dv = 0;
                }
                else
                {
                    dv = 0;
                }

                deliverPrice += dv.ToString() + ",";
                deliverType += selectValue + "|";
            }
            else
            {
                // A shop without a delivery list records a charge of 0 and the text null.
                deliverPrice += "0,";
                deliverType += "null|";
            }
            buyeraddress += addailrbl.SelectedValue + ",";
            Shopid += hshopid.Value + ",";
            UserControl proUC = (UserControl)Repeater1.Items[i].FindControl("ProductGV1");
            // Product IDs, counts and prices come from hidden fields inside the ProductGV1
            // control; each shop's values are kept as given and separated by |.
            HiddenField hproductID = (HiddenField)proUC.FindControl("hd_productIDS");

            HiddenField hproductNum = (HiddenField)proUC.FindControl("hd_productNum");
            HiddenField hproductPrice = (HiddenField)proUC.FindControl("hd_productPrice");
            ProductIDs += hproductID.Value + "|";
            productNum += hproductNum.Value + "|";
            productPrice += hproductPrice.Value + "|";
        }

        // Trailing separators are cut from the comma lists and the delivery types only, so the
        // product lists still end in |. The cut needs at least one repeater item, since
        // Substring(0, -1) throws on an empty string.
        deliverPrice = deliverPrice.Substring(0, deliverPrice.Length - 1);
        deliverType = deliverType.Substring(0, deliverType.Length - 1);
        buyeraddress = buyeraddress.Substring(0, buyeraddress.Length - 1);
        Shopid = Shopid.Substring(0, Shopid.Length - 1);

        // The pipe-joined delivery choices go to Session under DeliverCharge, while the query
        // string carries the charges under the name deliverType.
        Session["DeliverCharge"] = deliverType;

        Response.Redirect(string.Format("ShopCartOrderSumbit.aspx?shopID={0}&&deliverType={1}&&address={2}&&productID={3}&&productNum={4}&&productPrice={5}&&shopcartID={6}", Shopid, deliverPrice, buyeraddress, ProductIDs, productNum, productPrice,shopcartID ));
    }

    protected void btn_back_Click(object sender, EventArgs e)
    {
        try
        {
            Response.Redirect("ShoppingCart.aspx");
        }
        catch
        {
            Response.Redirect("ShoppingCart.aspx");
        }
    }
}
