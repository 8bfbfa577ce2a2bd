/*
 * Records a sale order entered by hand by the signed-in seller. On the first request it only fills
 * the sex radio list; the Action switch has no branch that does anything. On save it takes the
 * user's first offline pay type and fills a CreateOrder from the form, but adds the order only
 * when Action is "addinfo". After a positive order ID it lowers stock, records the buyer as a
 * client, and, for each status value of 1, runs offline payment, a trade record or a delivery item
 * before showing a message.
 */
using System;
using System.Data; 
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

/*自定义命名空间*/

using MelneNex.Common;
using MelneNex.Web.Shop; 
using MelneNex.Web.Shop.Member;
using MelneNex.Data.SQLServerDAL;

public partial class Member_JXC_OrderSale : MelneNex.Web.Shop.Member.Member
{
    /// <summary>
    /// The getter below re-reads the query string on every call, so a value given to the setter is
    /// overwritten by the next get.
    /// </summary>
    private string action = "";
    private int infoOrderID = 0;
    public string Action
    {
        get
        {
            if (Request.QueryString["Action"] != null)
                action = Request.QueryString["Action"].Trim();
            else
                action = "";
            return action;
        }
        set
        {
            action = value;
        }
    }
    /// <summary>
    /// Returns the parsed query value when present, otherwise the last set value or 0;
    /// Convert.ToInt32 throws FormatException on non-numeric text.
    /// </summary>
    public int InfoOrderID
    {
        get
        {
            if (Request.QueryString["infoOrderID"] != null)
            {
                infoOrderID = Convert.ToInt32(Request.QueryString["infoOrderID"].Trim());
            }
            return infoOrderID;
        }
        set
        {
            infoOrderID = value;
        }
    }
    MelneNex.Web.Shop_Product _shop_product = null;
    /// <summary>
    /// Created on first access with the page's conn and reused for the rest of this page instance.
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
            {
                return _shop_product;
            }
        }
    }
    bool ownerpower = false;
    /// <summary>
    /// The permission check runs on every get, but once true the field stays true for this
    /// instance.
    /// </summary>
    public bool Ownerpower
    {
        get
        {
            if (OwnerPowerFinancemanage(user.UserID))
            {
                ownerpower = true;
            }
            return ownerpower;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            StaticFunApp.bindDataToRadioButtonList(rblSex, "HL_ClientContacter", "Sex", true);
            string ActionStr = Action;
            // Every case only breaks, so no action-specific loading happens here.
            switch (ActionStr)
            {
                case "addinfo":
                    break;
                case "editinfo":
                    break;
                default:
                    break;
            }
        }
    }
    protected void btnSave_Click(object sender, EventArgs e)
    {
        MelneNex.Web.Shop_PayType paytype = new MelneNex.Web.Shop_PayType(conn);
        // Only the first row is used; if the user has no offline pay type, the click does nothing
        // and shows no message.
        DataTable dtPaytype = paytype.GetOffLinePayTypeByUserID(user.UserID);
        if (dtPaytype.Rows.Count > 0)
        {
            int TypeID = Convert.ToInt32(dtPaytype.Rows[0]["TypeID"].ToString());
            CreateOrder order = new CreateOrder(conn);
            // This zero becomes the order's UserID and is also the first argument to
            // AddDeliverItem below.
            int OrderIDNull = 0;
            order.UserID = OrderIDNull;
            order.BuyerName = txtBuyer.Text;
            order.SalerID = user.UserID;
            order.SalerName = user.UserName;
            order.ShopID = user.ShopID;
            order.ContacterName = Contacter_Name.Text;
            order.Province = MelneNexProvinceCity1.SelectedProvince;
            order.City = MelneNexProvinceCity1.SelectedCity;
            order.Address = Contacter_Address.Text;
            order.ZipCode = Contacter_ZipCode.Text;
            order.Email = Contacter_Email.Text;
            order.Mobile = Contacter_Mobile.Text;
            order.Phone = Contacter_Phone.Text;
            DateTime dtime = System.DateTime.Now;
            // "hh" is a 12-hour clock, so 14:05:09 and 02:05:09 both give "020509"; the output of
            // Text.Random(6, 0) is appended after the timestamp.
            string OrderFormNum = dtime.ToString("yyyyMMddhhmmss") + MelneNex.Common.Text.Random(6, 0);
            order.OrderFormNum = OrderFormNum;
            // Each status comes from a drop-down and is parsed with Convert.ToInt32, which throws
            // if the value is not numeric.
            int OrderStatus = Convert.ToInt32(DroOrderStatic.SelectedValue);
            order.Status = OrderStatus;
            int DeliverStatus = Convert.ToInt32(DropDeliverStatus.SelectedValue);
            order.DeliverStatus = DeliverStatus;
            int PayStatus = Convert.ToInt32(DroPayStatic.SelectedValue);
            order.PayStatus = PayStatus;
            order.SelectedPayType = TypeID;
            order.DeliverCharge = hfDeliverCharge.Value;
            // Only "addinfo" saves anything; with any other Action the built order is discarded.
            if (Action == "addinfo")
            {
                // Passes the hidden product string and invoice value; a positive return is the new
                // order's ID and gates every follow-up step.
                int orderID = order.OrderAddHand(hfProductStr.Value, hfNeedInvioce.Value);
                if (orderID > 0)//添加成功
                {
                    // Stock is adjusted before the client record, and both run whatever the status
                    // values are.
                    UpdateProductCount(orderID);
                    AddClientInfo();
                    // Payment uses the same offline TypeID that was set as the order's pay type.
                    if (PayStatus == 1)//已支付的情况下交易完成
                    {
                        MelneNex.Web.OrderAction OrderAction = new MelneNex.Web.OrderAction(conn);
                        OrderAction.OffLinePayOrder(orderID, TypeID, "线下支付订单");
                    }
                    if (OrderStatus == 1)//需要添加交易动态记录
                    {
                        // Passes the delivery drop-down's raw string value, not the parsed
                        // integer.
                        AddInfoItem(orderID, DropDeliverStatus.SelectedValue, user.UserID);
                    }
                    // The delivery item gets contract ID 0 and empty number, type, person and
                    // remark; its boolean result is not checked.
                    if (DeliverStatus == 1)
                    {
                        //添加发货单

                        MelneNex.Web.Shop_DeliverItem ower_deliver = new MelneNex.Web.Shop_DeliverItem(conn);
                        int ContractID = 0;
                        string DeliverNum = "";
                        string DeliverType = "";
                        string DeliverPerson = "";
                        string UpdatePerson = user.UserName;
                        string Remark = "";
                        // Formatting the local time to a string and parsing it back drops
                        // sub-second precision from the delivery time.
                        bool Flag = ower_deliver.AddDeliverItem(OrderIDNull, user.UserID, orderID, ContractID, DeliverNum, System.DateTime.Parse(System.DateTime.Now.ToLocalTime().ToString()), DeliverType, DeliverPerson, UpdatePerson, Remark);
                    }
                    // The success target carries the generated order form number so that order can
                    // be found again.
                    this.WriteSuccessMsg("", "添加成功！", "../Shop_BuyOrder.aspx?OrderFormNum=" + OrderFormNum);
                }
                else
                {
                    this.WriteErrMsg("", "添加失败！", "");
                }
            }
        }
    }
    /// <summary>
    /// Reads the order's items joined to their products and builds one update per item. Type "1" is
    /// reduced only when the delivery selection is not "0", types "4" and "5" are always reduced,
    /// and other types are left alone. For example, an item of type 1 with quantity 3 and delivery
    /// "1" gets Stocks-3 and BuyTimes+1. BuyTimes grows by one per item row, whatever the quantity.
    /// </summary>
    private void UpdateProductCount(int orderid)
    {
        if (orderid > 0)
        {
            DataTable dtOrder = conn.GetDataTable("select oi.OrderFormID,oi.ProductID,Quantity,pt.ProductType from HLShop_OrderItem as oi,HLShop_Product as pt where oi.ProductID=pt.ProductID and OrderFormID=" + orderid);
            if (dtOrder != null && dtOrder.Rows.Count > 0)
            {
                for (int i = 0; i < dtOrder.Rows.Count; i++)
                {
                    int ProductID = Convert.ToInt32(dtOrder.Rows[i]["ProductID"].ToString());
                    int Quantity = int.Parse(dtOrder.Rows[i]["Quantity"].ToString());
                    string ProductType = dtOrder.Rows[i]["ProductType"].ToString();
                    string sql = "";
                    if (ProductType == "1")
                    {
                        if (DropDeliverStatus.SelectedValue.Trim() != "0")
                        {
                            sql = "update HLShop_Product set BuyTimes=BuyTimes+1,Stocks=Stocks-" + Quantity + " where ProductID=" + ProductID;
                        }
                    }
                    else if (ProductType == "4" || ProductType == "5")
                    {
                        sql = "update HLShop_Product set BuyTimes=BuyTimes+1,Stocks=Stocks-" + Quantity + " where ProductID=" + ProductID;
                    }

                    // No statement is run for items whose type and delivery state matched no rule.
                    if (sql != "")
                    {
                        this.conn.Execute(sql);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Runs only with client-relation permission. It looks up a client by buyer name within this
    /// seller, updates that client and its contacter or adds a contacter, or creates both client
    /// and contacter when none exists.
    /// </summary>
    private void AddClientInfo()
    {
        if (OwnerPowerClientRelation(user.UserID))
        {
            int SalerID = user.UserID;
            string UserName = txtBuyer.Text;
            string TrueName = Contacter_Name.Text;
            // The same constant goes to both the update path and the create path.
            string IndexID = "outlinebuy";
            var clientModel = MelneNex.Data.Bll.Client.instance.GetClientByClientName(UserName, SalerID);
            if (clientModel != null)
            {
                int ClientID = clientModel.ClientID;
                // The contacter is touched only when the client update reports success.
                bool UpdateResult = UpdateClientInfoModel(clientModel, TrueName, IndexID);
                if (UpdateResult)
                {
                    var ContacterModel = MelneNex.Data.Bll.ClientContacter.instance.GetContacterByClientId(ClientID, SalerID);
                    if (ContacterModel != null)
                    {
                        // Builds a fresh model from the form and copies the existing ContacterID
                        // onto it so that Update targets that row.
                        MelneNex.Data.Model.ClientContacter ClientContacter = ClientContacterInfo(UserName, TrueName, SalerID);
                        ClientContacter.UpdateTime = DateTime.Now;
                        ClientContacter.ClientID = ClientID;
                        ClientContacter.ContacterID = ContacterModel.ContacterID;
                        bool isUpdate = MelneNex.Data.Bll.ClientContacter.instance.Update(ClientContacter);
                    }
                    else
                    {
                        MelneNex.Data.Model.ClientContacter ClientContacter = ClientContacterInfo(UserName, TrueName, SalerID);
                        ClientContacter.ClientID = ClientID;
                        MelneNex.Data.Bll.ClientContacter.instance.Add(ClientContacter);
                    }
                }
            }
            else
            {
                MelneNex.Data.Model.Client Client = GetClientInfoModel(UserName, TrueName, SalerID, IndexID);
                // A positive result is taken as the new client's ID and links the contacter to it.
                int AddResult = MelneNex.Data.Bll.Client.instance.Add(Client);
                if (AddResult > 0)
                {
                    MelneNex.Data.Model.ClientContacter ClientContacter = ClientContacterInfo(UserName, TrueName, SalerID);
                    ClientContacter.ClientID = AddResult;
                    MelneNex.Data.Bll.ClientContacter.instance.Add(ClientContacter);
                }
            }
        }
    }
    /// <summary>
    /// Fills a contacter model from the current form fields; Convert.ToInt32 throws FormatException
    /// when no sex option is selected, because SelectedValue is then empty.
    /// </summary>
    private MelneNex.Data.Model.ClientContacter ClientContacterInfo(string UserName, string TrueName, int SalerID)
    {
        MelneNex.Data.Model.ClientContacter _ClientContacter = new MelneNex.Data.Model.ClientContacter();
        _ClientContacter.Owner = SalerID;
        _ClientContacter.UserName = UserName;
        _ClientContacter.TrueName = TrueName;
        _ClientContacter.Province = MelneNexProvinceCity1.SelectedProvince;
        _ClientContacter.City = MelneNexProvinceCity1.SelectedCity;
        _ClientContacter.Districts = MelneNexProvinceCity1.SelectedArea;
        _ClientContacter.Address = Contacter_Address.Text;
        _ClientContacter.ZipCode = Contacter_ZipCode.Text;
        _ClientContacter.HomePhone = Contacter_Phone.Text;
        _ClientContacter.Mobile = Contacter_Mobile.Text;
        _ClientContacter.Email = Contacter_Email.Text;
        _ClientContacter.Sex = Convert.ToInt32(rblSex.SelectedValue);
        _ClientContacter.Marriage = 3;
        _ClientContacter.CreateTime = DateTime.Now;
        _ClientContacter.UpdateTime = DateTime.Now;
        return _ClientContacter;
    }
    protected void DropDeliverStatus_SelectedIndexChanged(object sender, EventArgs e)
    {
        string DropDeliverStatusValue = DropDeliverStatus.SelectedValue.Trim();
        // Choosing delivered forces the order status to "1"; any other choice leaves the order
        // status as it was.
        if (DropDeliverStatusValue == "1")//发货
        {
            DroOrderStatic.SelectedValue = "1";
        }
    }
}
