/*
 * Lists the orders in which the signed-in member is the seller, filtered by search criteria taken
 * from the query string or from the form controls, three orders per page, and lets the seller
 * delete unpaid orders or agree to a return request. On first load or on search, BindList calls
 * QuestString, which builds the shared wherestr, al and linkHead fields. BindList then runs the
 * order query and pages the result. DataTablePage binds each order's items into a nested repeater,
 * and ButonShowHide then sets which buttons and links each item row shows from its status fields.
 * Button_Command handles the per-order delete and agree-return commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Shop.Member;
using System.Data;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

/// <summary>
/// Implements IRequiresSessionState so the page runs with session state. The instance fields below
/// are rebuilt on every request, so filter clauses and parameters never carry over between
/// requests.
/// </summary>
public class Shop_Member_Shop_ManageOrder : Member, System.Web.SessionState.IRequiresSessionState
{
 
    /// <summary>
    /// Set from user.UserID in Page_Load and used in the SalerID condition, so the list only shows
    /// orders sold by the current member.
    /// </summary>
    public int UserID = 0;
    public string UserName = Language.Get("PassPort/NoUserName");

    /// <summary>
    /// Extra SQL conditions appended by QuestString. Each fragment starts with "and" and ends with
    /// a space, so they can be concatenated directly after the fixed WHERE clause in BindList.
    /// </summary>
    string wherestr = "";
    /// <summary>
    /// SqlParameter objects that match the @-placeholders QuestString writes into wherestr, added
    /// in the same order as their clauses.
    /// </summary>
    ArrayList al = new ArrayList();
    /// <summary>
    /// Stays null when no parameterised filter is active, and BindList then picks the GetDataTable
    /// overload that takes no parameters.
    /// </summary>
    IDbDataParameter[] param = null;

    /// <summary>
    /// Base of the pager links. The "1=1" pair lets every later fragment start with "&amp;".
    /// </summary>
    string beforeurl = "Shop_ManageOrder.aspx?1=1";
    /// <summary>
    /// Collects "&amp;name=value" pairs for each active filter, so a pager link repeats the current
    /// search. QuestString reads those same names back through Fetch.Get on the next request.
    /// </summary>
    string linkHead = "";

    string proTypeWhere = "";



    protected Literal ltrProType;
    protected DropDownList DroPayStatic;
    protected DropDownList DropDeliverStatus;
    protected DropDownList DroOrderStatic;
    protected TextBox TxtOrderNum;
    protected TextBox TxtBeginDate;
    protected TextBox TxtEndDate;
    protected TextBox TxtCusName;
    protected TextBox TxtBeginMoney;
    protected TextBox TxtEndMoney;
    protected TextBox TxtProductName;
    protected Button QuickSearchButton;
    protected DropDownList DropMoment;
    protected Repeater rptOrderInfo;
    protected Literal ltrPagePanel;
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return ((ASP.global_asax)(this.Context.ApplicationInstance)); }
    }
    /// <summary>
    /// Each read recomputes the TradeType condition from ShowProType and also sets ltrProType to
    /// the matching product-type label. For example, "3" yields " and O.TradeType=3 " with the
    /// ProductType3 text plus a dash. Any other value, or an empty one, leaves the label untouched.
    /// </summary>
    public string ProTypeWhere
    {
        get
        {
            if (!string.IsNullOrEmpty(ShowProType))
            {
                switch (ShowProType)
                {
                    case "1":
                        ltrProType.Text = Language.Get("Shop/Product/ProductType1") + "——";
                        proTypeWhere = " and O.TradeType=1 ";
                        break;
                    case "2":
                        ltrProType.Text = Language.Get("Shop/Product/ProductType2") + "——";
                        proTypeWhere = " and O.TradeType=2 ";
                        break;
                    case "3":
                        ltrProType.Text = Language.Get("Shop/Product/ProductType3") + "——";
                        proTypeWhere = " and O.TradeType=3 ";
                        break;
                    case "4":
                        ltrProType.Text = Language.Get("Shop/Product/ProductType4") + "——";
                        proTypeWhere = " and O.TradeType=4 ";
                        break;
                    case "5":
                        ltrProType.Text = Language.Get("Shop/Product/ProductType5") + "——";
                        proTypeWhere = " and O.TradeType=5 ";
                        break;
                    default:
                        // Unknown or missing types exclude TradeType 5, so those orders only
                        // appear when type 5 is asked for explicitly. Page_Load gates that case
                        // behind the promotion-power check.
                        proTypeWhere = " and O.TradeType<>5 ";
                        break;
                }
            }
            else
            {
                proTypeWhere = " and O.TradeType<>5 ";
            }
            return proTypeWhere;
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        UserID = user.UserID;

        // Opens the client-side date picker for each date box, passing the control's UniqueID and
        // the yyyy-MM-dd format that the date filters later check with Text.IsDate.
        TxtBeginDate.Attributes.Add("onclick", "SelectDate(" + TxtBeginDate.UniqueID + ",'yyyy-MM-dd');");
        TxtEndDate.Attributes.Add("onclick", "SelectDate(" + TxtEndDate.UniqueID + ",'yyyy-MM-dd');");

        // Viewing type-5 orders needs promotion power. WriteRightErrMsg is called when
        // OwnerPromotionPower returns false for the current user.
        if (ShowProType == "5")
        {

            //检查用户是否又促销权限
            if (OwnerPromotionPower(user.UserID) == false)
            {
                WriteRightErrMsg();
            }
        }
        // The list is bound only on the first request. On postbacks, the search handler or
        // Button_Command does the work instead.
        if (!IsPostBack)
        {
            BindList();
        }
    }

    protected void BindList()
    {
        // Must run before the query, because it fills wherestr, al and linkHead, which the SQL and
        // the pager link below depend on.
        this.QuestString();
        if (al.Count > 0)
        {
            //定义参数集合详解.
            param = new IDbDataParameter[al.Count];
            // Copies the collected SqlParameter objects into the typed array that GetDataTable
            // takes.
            al.CopyTo(param, 0);//复制
        }

        Shop_Order shoporder = new Shop_Order(this.conn);
        //获取结果传递对像给DataTable.

        DataTable dt = null;
        if (param == null)
        {
            // The join yields one row per order item, but the "I.ID in (select max(ID) ... group
            // by OrderFormID)" condition keeps only the item with the highest ID in each order,
            // giving one row per order. For example, order 7 with items 20 and 21 keeps only the
            // row for item 21. Newest orders come first.
            dt = this.conn.GetDataTable("Select O.*,I.* From [HLShop_Order] O Inner Join [HLShop_OrderItem] I On I.OrderFormID=O.OrderFormID"  
                + " Where O.SalerID=" + UserID + " and I.ID in(select max(ID) from HLShop_OrderItem Group by OrderFormID) " + wherestr + " Order By O.OrderFormID Desc");
        }
        else
        {
            dt = this.conn.GetDataTable("Select O.*,I.* From [HLShop_Order] O Inner Join [HLShop_OrderItem] I On I.OrderFormID=O.OrderFormID"  
                + " Where O.SalerID=" + UserID + " and I.ID in(select max(ID) from HLShop_OrderItem Group by OrderFormID) " + wherestr + " Order By O.OrderFormID Desc", param);
        }
        // With no pageindex in the query string, the page stays 0. When the parameter is present
        // but GetID returns 0, it is raised to 1.
        int pagei = 0;
        if (Fetch.Get("pageindex") != null)
        {
            pagei = Fetch.GetID("pageindex");
            if (pagei == 0)
            {
                pagei = 1;
            }
        }

        DataTable pagetable = null;
        if (dt != null)
        {
            //每页的记录数
            int pagelong = 3;
            // Total row count before paging, which the pager uses to work out the number of pages.
            int rscount = dt.Rows.Count;
            // Cuts the full result down to the rows of page pagei, three rows per page.
            pagetable = CurrPageLinks.instance.GetPagedTable(dt, pagei, pagelong);
            DataTablePage(pagetable);
            //设置页面导航
            string fenyestr = beforeurl + linkHead + "&pageindex";
            ltrPagePanel.Text = CurrPageLinks.instance.CurrPageLinkStr(pagei, pagelong, rscount, "条记录&nbsp;每页" + pagelong + "条记录&nbsp;", fenyestr, true);
            
        }
        // Runs after DataTablePage because it reads the nested item repeaters that DataTablePage
        // binds. It sits outside the null check, so with no data it just walks the repeater's
        // current items.
        ButonShowHide();
    }
    /// <summary>
    /// 绑定
    /// </summary>
    /// <param name="dt"></param>
    private void DataTablePage(DataTable dt)
    {
        // Binds the current page's orders to rptOrderInfo, then fills each order row's inner
        // repeater with a second query. That query uses the order ID held in the row's
        // hfOrderFormID hidden field.
        if (dt != null)
        {
            //rptOrderInfo
            rptOrderInfo.DataSource = dt;
            rptOrderInfo.DataBind();

            for (int i = 0; i < rptOrderInfo.Items.Count; i++)
            {
                HiddenField ohf = (HiddenField)rptOrderInfo.Items[i].FindControl("hfOrderFormID");

                HiddenField ohf1 = (HiddenField)rptOrderInfo.Items[i].FindControl("hfOrderFormNum");


                if (ohf != null)
                {
                    // Rows with an empty order-ID field get no item query, and their inner
                    // repeater stays unbound.
                    if (!string.IsNullOrEmpty(ohf.Value))
                    {
                        //获取一共订单中的所有订单商品(list中的)
                        string getitemsql = @"select (select COUNT(HLShop_OrderItem.OrderFormID) from HLShop_OrderItem where HLShop_OrderItem.OrderFormID=item.OrderFormID) as ItemCount
        ,o.Status,o.DeliverStatus,o.PayStatus,
        product.ProductImageUrl,product.ProductSmallImageUrl,item.* 
        from HLShop_Order as o,HLShop_OrderItem as item,HLShop_Product as product 
        where o.OrderFormID=item.OrderFormID and product.ProductID=item.ProductID and item.OrderFormID in ("
                        + ohf.Value + ")";


                        // One extra query per displayed order. Each row carries ItemCount (the
                        // number of items in that order), the order's status fields and the
                        // product image URLs.
                        DataTable dt1 = this.conn.GetDataTable(getitemsql);

                        //内容repeater
                        Repeater orderitemlist = (Repeater)rptOrderInfo.Items[i].FindControl("rptOrderItem");
                        if (orderitemlist != null)
                        {
                            orderitemlist.DataSource = dt1;
                            orderitemlist.DataBind();

                            // Only the first item row of an order shows pnlRowspan, the part
                            // shared by all its items. Later rows, and rows whose hfitemCount is
                            // empty, hide it. An order with three items shows the panel on row 0
                            // and hides it on rows 1 and 2. Rows without an hfitemCount control
                            // are left as they are.
                            for (int j = 0; j < orderitemlist.Items.Count; j++)
                            {
                                HiddenField icounthf = (HiddenField)orderitemlist.Items[j].FindControl("hfitemCount");
                                Panel pnlrowspan = (Panel)orderitemlist.Items[j].FindControl("pnlRowspan");
                                if (icounthf != null)
                                {
                                    if (!string.IsNullOrEmpty(icounthf.Value))
                                    {
                                        if (j == 0)
                                        {
                                            if (pnlrowspan != null)
                                            {
                                                pnlrowspan.Visible = true;
                                            }
                                        }
                                        else
                                        {
                                            if (pnlrowspan != null)
                                            {
                                                pnlrowspan.Visible = false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (pnlrowspan != null)
                                        {
                                            pnlrowspan.Visible = false;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

            }
        }                 
       
    }

    /// <summary>
    /// Walks every item row of every order and sets buttons, links and labels from the hidden
    /// status fields. The status and paystatus locals are overwritten for each row.
    /// </summary>
    private void ButonShowHide()
    {
        string status = "0";//订单状态
        string paystatus = "0"; //支付状态

        #region 判断状态 是否可操作
        for (int i = 0; i < rptOrderInfo.Items.Count; i++)
        {
            Repeater itemlist = (Repeater)rptOrderInfo.Items[i].FindControl("rptOrderItem");

            HiddenField hftradetypeid = (HiddenField)rptOrderInfo.Items[i].FindControl("hfTradeTypeID");

            if (itemlist != null)
            {
                
                for (int j = 0; j < itemlist.Items.Count; j++)
                {
                    RepeaterItem item1 = itemlist.Items[j];//从Repeater0的Items集合获取项.
                    HiddenField pidhf = (HiddenField)item1.FindControl("hfPoductID");
                    HiddenField oldpricehf = (HiddenField)item1.FindControl("hfOldPrice");
                    HiddenField needexphf = (HiddenField)item1.FindControl("hfNeedPresentExp");
                    Literal oldpriceltr = (Literal)item1.FindControl("ltr_OldPrice");
                    Literal priceorscoreltr = (Literal)item1.FindControl("ltr_PriceOrScore");
                   

                    if (hftradetypeid != null)
                    {
                        // For TradeType 5 orders, the price literal is replaced with the points
                        // needed, taken from hfNeedPresentExp.
                        if (hftradetypeid.Value.Trim() == "5")
                        {
                            if (needexphf != null)
                            {
                                if (priceorscoreltr != null)
                                {
                                    priceorscoreltr.Text = "换购积分：" + needexphf.Value;
                                }

                            }
                        }
                    }




                    HyperLink haction = (HyperLink)item1.FindControl("hlStatus");
                    HiddenField hforderStatus = (HiddenField)item1.FindControl("hfOrderStatus");
                    Button btnorderstatus = (Button)item1.FindControl("btnOrderStatus");


                    HyperLink hdeliver = (HyperLink)item1.FindControl("hlDeliverStatus");
                    HiddenField hfdeliverstatus = (HiddenField)item1.FindControl("hfDeliverStatus");
                    Button btndeliverstatus = (Button)item1.FindControl("btnDeliverStatus");
                    Button btnagreedreturn = (Button)item1.FindControl("BtnAgreedReturn");

                    HiddenField hfpaystatus = (HiddenField)item1.FindControl("hfPayStatus");
                    Button btndelorder = (Button)item1.FindControl("btnDelOrder");


                    Label lblcomment = (Label)item1.FindControl("lblComment");
                    // Order Status rules. "0" (submitted) shows the order-status button, hides the
                    // deliver button and comment label, and disables the delivery link. "1" hides
                    // the status button and comment. "2" hides the status button and shows the
                    // comment label. Any other value hides the status button and comment and
                    // disables the link.
                    if (hforderStatus != null)
                    {
                        status = hforderStatus.Value.Trim();
                        if (status == "0") //订单提交成功
                        {
                            hdeliver.Enabled = false;//禁用连接
                            if (btnorderstatus != null)
                            {
                                btnorderstatus.Visible = true;
                            }
                            if (btndeliverstatus != null)
                            {
                                btndeliverstatus.Visible = false;
                            }
                            if (lblcomment != null)
                            {
                                lblcomment.Visible = false;
                            }
                        }
                        else if (status == "1")
                        {
                            if (btnorderstatus != null)
                            {
                                btnorderstatus.Visible = false;
                            }
                            if (lblcomment != null)
                            {
                                lblcomment.Visible = false;
                            }
                        }
                        else if (status == "2")
                        {
                            if (btnorderstatus != null)
                            {
                                btnorderstatus.Visible = false;
                            }
                            if (lblcomment != null)
                            {
                                lblcomment.Visible = true;
                            }
                        }
                        else
                        {
                            if (btnorderstatus != null)
                            {
                                btnorderstatus.Visible = false;
                            }
                            hdeliver.Enabled = false;//禁用连接
                            if (lblcomment != null)
                            {
                                lblcomment.Visible = false;
                            }
                        }
                    }
                    //删除按钮隐藏
                    if (hfpaystatus != null)
                    {
                        // The delete button shows only while PayStatus is "0", which matches one
                        // of the conditions JustDelOrderFormNum accepts.
                        paystatus = hfpaystatus.Value.Trim();
                        if (paystatus == "0")
                        {
                            if (btndelorder != null)
                            {
                                btndelorder.Visible = true;
                            }

                        }
                        else
                        {
                            if (btndelorder != null)
                            {
                                btndelorder.Visible = false;
                            }
                        }
                    }
                    //发货
                    if (hfdeliverstatus.Value == "0")//还没有发货
                    {
                        // This delivery block runs after the Status block, so an undelivered order
                        // gets its delivery link back even if the Status block disabled it. The
                        // deliver button shows unless the order Status is still "0", and the
                        // agree-return button is hidden.
                        hdeliver.Enabled = true;
                        if (btndeliverstatus != null)
                        {
                            btndeliverstatus.Visible = true;
                            if (hforderStatus != null)
                            {
                                if (hforderStatus.Value.Trim() == "0")
                                {
                                    btndeliverstatus.Visible = false;
                                }
                            }
                        }
                        if (btnagreedreturn != null)
                        {
                            btnagreedreturn.Visible = false;
                        }
                    }
                    else if (hfdeliverstatus.Value == "1")//已发货
                    {
                        // Shipped: both the link and the deliver button are turned off. The return
                        // button keeps whatever state the markup gave it.
                        hdeliver.Enabled = false;                       
                        if (btndeliverstatus != null)
                        {
                            btndeliverstatus.Visible = false;
                        }
                    }
                    else if (hfdeliverstatus.Value == "2")//已送货
                    {
                        // Delivered: no return is pending, so the agree-return button is hidden.
                        if (btnagreedreturn != null)
                        {
                            btnagreedreturn.Visible = false;
                        }

                    }
                    else if (hfdeliverstatus.Value == "-1")//退货
                    {
                        // DeliverStatus -1 marks a return request. Only then does the agree-return
                        // button appear, and Button_Command checks the same value again before
                        // acting.
                        if (btnagreedreturn != null)
                        {
                            btnagreedreturn.Visible = true;
                        }

                    }

                }

            }
        }
        #endregion

    }
    /// <summary>
    /// 删除订单及同意退货
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Button_Command(object sender, CommandEventArgs e)
    {
        // Handles the DelOrder and AgreedReturn commands. In both, CommandArgument holds the
        // order's OrderFormID, and other command names do nothing.
        string mycommandname = e.CommandName;
        string mycommandargument = e.CommandArgument.ToString();
       
        int orderid = 0;
        //删除订单
        if (mycommandname == "DelOrder")
        {
            if (!string.IsNullOrEmpty(mycommandargument))
            {
                bool isok = false;
                // Convert.ToInt32 throws a FormatException on a non-numeric argument, and this
                // happens before any database work.
                orderid = Convert.ToInt32(mycommandargument);
                // Deletes only when JustDelOrderFormNum confirms that the order belongs to the
                // current seller and is unpaid or has Status at or below zero.
                if (JustDelOrderFormNum(orderid))
                {
                    conn.BeginTransaction();
                    try
                    {
                        string delstrock = "Delete from HLJXC_StockInfoOrder where OrderID=" + orderid;
                        string delstrockitem="Delete from HLJXC_StockItemOrder where InfoOrderID in (select InfoOrderID from HLJXC_StockInfoOrder where OrderID="
                            +orderid +")";
                        string delorder = "Delete From [HLShop_Order] Where OrderFormID=" + orderid;
                        string delorderitem = "Delete From [HLShop_OrderItem] Where OrderFormID=" + orderid;
                        // Stock item rows are removed first because their subquery finds the
                        // HLJXC_StockInfoOrder rows by OrderID, and those rows must still exist at
                        // that point. Order items are removed before the order itself.
                        conn.ExecuteTransaction(delstrockitem);
                        conn.ExecuteTransaction(delstrock);
                        conn.ExecuteTransaction(delorderitem);
                        conn.ExecuteTransaction(delorder);
                        isok = true;
                    }
                    catch
                    {
                        // Any failing statement rolls back all four deletes. The finally block
                        // commits only when every statement ran, so a partial delete is never
                        // committed.
                        conn.Rollback();
                        isok = false;
                        
                    }
                    finally
                    {
                        if (isok)
                        {
                            conn.Commit();
                        }
                       
                    }

                }
                // The success message shows only after a committed delete. A refused check or a
                // rollback gives no message here.
                if (isok)
                {
                    WriteSuccessMsg("", "删除成功！", "");
                }

            }

        }
        else if (mycommandname == "AgreedReturn")
        {
            if (!string.IsNullOrEmpty(mycommandargument))
            {

                int jorderid
                    = StaticFun.ToInt32(mycommandargument);
                // Zero or negative IDs are ignored.
                if (jorderid > 0)
                {
                    // Restricting the query to SalerID = current user means another seller's order
                    // returns no row, so nothing is refunded.
                    string getorder = "select * from HLShop_Order where OrderFormID=" + jorderid + " and SalerID=" + user.UserID;
                    DataTable dt = conn.GetDataTable(getorder);
                    if (dt != null)
                    {
                        // Goes ahead only for an order whose DeliverStatus is "-1", the same
                        // return-requested state that makes the button visible.
                        if (dt.Rows.Count > 0 && dt.Rows[0]["DeliverStatus"].ToString() == "-1")
                        {
                            // 2、退积分
                            string trsaction_type = dt.Rows[0]["TradeType"].ToString();

                            string m_OrderFormNum = dt.Rows[0]["OrderFormNum"].ToString();

                            int m_BuyerID = StaticFun.ToInt32(dt.Rows[0]["UserID"]);

                            string m_BuyerName = dt.Rows[0]["BuyerName"].ToString();

                            int mSalerID = StaticFun.ToInt32(dt.Rows[0]["SalerID"]);

                            string m_SalerName = dt.Rows[0]["SalerName"].ToString();

                            string m_InputTime = dt.Rows[0]["InputTime"].ToString();

                            // 3、退款到钱包
                            OrderAction order = new OrderAction(this.conn);


                            // The default matches no branch below. When SelectedPayType is missing
                            // or DBNull, no refund is attempted.
                            int mSelectedPayType = -100;

                            if (dt.Columns.Contains("SelectedPayType"))
                            {
                                if (dt.Rows[0]["SelectedPayType"] != System.DBNull.Value)
                                {
                                    mSelectedPayType = Convert.ToInt32(dt.Rows[0]["SelectedPayType"].ToString());

                                }
                            }
                           


                            bool mIsOk = false;
                            // Only pay type 0 is refunded through ShopBankReturnOrder. For any
                            // other type, mIsOk stays false, so no points move and no notice is
                            // sent.
                            if (mSelectedPayType == 0)
                            {
                                mIsOk = order.ShopBankReturnOrder(jorderid);
                            }

                            // Points reversal and the notice both depend on the refund call
                            // returning true.
                            if (mIsOk)
                            {
                                //判断是否为积分换购商品
                                if (trsaction_type == "5")
                                {
                                    // For points-exchange orders, PresentExpTotal moves back: the
                                    // buyer gets +N and the seller -N, with the same order-number
                                    // description. With a total of 200, the buyer gains 200 and
                                    // the seller loses 200. Totals of zero or below are skipped,
                                    // and a non-integer value makes Convert.ToInt32 throw.
                                    if (dt.Rows[0]["PresentExpTotal"] != System.DBNull.Value)
                                    {
                                        string m_PresentExpTotal = dt.Rows[0]["PresentExpTotal"].ToString();

                                        int m_PresentExpTotalInt = Convert.ToInt32(m_PresentExpTotal);
                                        //退货的积分换购价格>0
                                        if (m_PresentExpTotalInt > 0)
                                        {
                                            UserExpAction expact = new UserExpAction(this.conn);

                                            //对买家加积分
                                            expact.AddUserExpSql(m_BuyerID, m_PresentExpTotalInt, 1, "订单编号" + m_OrderFormNum + "退货商品的积分", "+");

                                            //对卖家减积分
                                            expact.AddUserExpSql(mSalerID, m_PresentExpTotalInt, 0, "订单编号" + m_OrderFormNum + "退货商品的积分", "-");

                                        }
                                    }
                                }

                                // Sends the agree-return message to the parties named on the order
                                // row.
                                ReturnGoodsNotice(m_BuyerName, m_SalerName, m_OrderFormNum, m_InputTime);
                            }
                        }
                    }
                }
            }
        }
    
    }


    //
    // 同意退货信息通知
    //
    private void ReturnGoodsNotice(string m_BuyerName, string m_SalerName, string OrderFormNum,string   InputTime)
    {
        // 退货处理通知消息
        string mTitle = "同意退货通知";


        // 读消息配置
        string mContent = config["AgreeReturnGoods"].ToString();

        // Fills the AgreeReturnGoods template. {$UserName$} takes the buyer's name, {$InputTime$}
        // the order's InputTime text, and {$OrderFormNum$} the order number.
        mContent = mContent.Replace("{$UserName$}", m_BuyerName);

        mContent = mContent.Replace("{$InputTime$}", InputTime);

        mContent = mContent.Replace("{$OrderFormNum$}", OrderFormNum);


        MelneNex.Web.MessageBll mb = new MelneNex.Web.MessageBll(conn);

        // Passes the seller name first and the buyer name later, with the remaining flags as
        // given. A message is shown only on success.
        bool mOk = mb.AddMessage(m_SalerName, "Users", mTitle, mContent, 0, 0, 1, 0, m_BuyerName, "", 1);
        if (mOk)
        {
            string sucmsg = "操作成功！<br>" + Language.GetMemberMsg("Order/Notice/MessageSuccess");
            // The success message links to Shop_BuyOrder.aspx for the same order number.
            WriteSuccessMsg("",sucmsg,"Shop_BuyOrder.aspx?OrderFormNum=" +OrderFormNum);
            
        }
    }

       
    //构造查询语句
    protected void QuestString()
    {

        // Base filter on trade types. Auction orders (type 2) show only when UpdateTime is not in
        // the future and AuctionEndPrice equals some product's highest end price. Group orders
        // (type 3) show only when Teameffect is 1. All other types pass. ProTypeWhere is then
        // appended, which also sets the type label.
        wherestr = "and ((O.TradeType=2 and DateDiff(s,UpdateTime,getdate())>=0 and (AuctionEndPrice in(select max(AuctionEndPrice) from HLShop_Order as a,HLShop_OrderItem as b where a.OrderFormID=b.OrderFormID Group by b.ProductID))) or (O.TradeType=3 and O.Teameffect=1) or (O.TradeType<>2 and O.TradeType<>3)) " 
            + ProTypeWhere;
        if (ShowProType == "5")
        {
            // Keeps the type-5 view in the pager links so later pages stay in the same view.
            beforeurl += "&showProType=5";
        }

        //订和订单号单

        string fOrderFormNum = Fetch.Get("OrderFormNum");
        // The same pattern is used for every filter: a value in the query string wins and is
        // copied into its control, otherwise the control's value is used. This way pager links and
        // form posts both drive the search.
        if (!string.IsNullOrEmpty(fOrderFormNum))
        {
            TxtOrderNum.Text= fOrderFormNum;
        }
        else
        {
            fOrderFormNum = TxtOrderNum.Text.Trim();
        }
        if (!String.IsNullOrEmpty(fOrderFormNum))
        {
            wherestr = wherestr + "and O.OrderFormNum like @OrderFormNum ";
            // The wildcards on both sides give a substring match. Entering "A12" becomes "%A12%",
            // which matches any order number containing it.
            al.Add(new SqlParameter("@OrderFormNum", "%" + fOrderFormNum.Trim() + "%"));
            linkHead = linkHead + "&OrderFormNum=" + fOrderFormNum.Trim() + "";

        }

        //收货人

        string fBuyerName = Fetch.Get("BuyerName");
        if (!string.IsNullOrEmpty(fBuyerName))
        {
            TxtCusName.Text = fBuyerName;
        }
        else
        {
            fBuyerName = TxtCusName.Text.Trim();
        }
          
        if (!String.IsNullOrEmpty(fBuyerName))
        {
            wherestr = wherestr + "and O.BuyerName like @BuyerName ";
            al.Add(new SqlParameter("@BuyerName", "%" + fBuyerName.Trim() + "%"));
            linkHead = linkHead + "&BuyerName=" + fBuyerName.Trim() + "";

        }

        //产品名
        string fpname = Fetch.Get("productname");
        if (!string.IsNullOrEmpty(fpname))
        {
            TxtProductName.Text = fpname;
        }
        else
        {
            fpname = TxtProductName.Text.Trim();
        }
        if (!String.IsNullOrEmpty(fpname))
        {
            wherestr = wherestr + "and I.ProductName like @ProductName ";
            al.Add(new SqlParameter("@ProductName", "%" + fpname.Trim() + "%"));
            linkHead = linkHead + "&productname=" + fpname.Trim() + "";

        }

        string fbeginDate = Fetch.Get("BeginDate");
        if (!string.IsNullOrEmpty(fbeginDate))
        {
            TxtBeginDate.Text= fbeginDate;
        }
        else
        {
            fbeginDate = TxtBeginDate.Text.Trim();
        }
        if (!String.IsNullOrEmpty(fbeginDate))
        {
            if (!Text.IsDate(fbeginDate))
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            // DateDiff in whole days ignores time of day. The clause keeps orders whose UpdateTime
            // day is on or after the begin date.
            wherestr = wherestr + "and DateDiff(dd,O.UpdateTime, @BeginDate)<=0 ";
            al.Add(new SqlParameter("@BeginDate", fbeginDate));
            linkHead = linkHead + "&BeginDate=" + fbeginDate + "";
        }

        string fendDate = Fetch.Get("EndDate");
        if (!string.IsNullOrEmpty(fendDate))
        {
            TxtEndDate.Text = fendDate;
        }
        else
        {
            fendDate = TxtEndDate.Text.Trim();
        }
        
        if (!String.IsNullOrEmpty(fendDate))
        {
            if (!Text.IsDate(fendDate))
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            if (fbeginDate != string.Empty)
            {
                // A begin date later than the end date triggers the DateTimeErr message.
                if (Convert.ToDateTime(fbeginDate) > Convert.ToDateTime(fendDate))
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
            }
            // Keeps orders whose UpdateTime day is on or before the end date, so the end day
            // itself is included.
            wherestr = wherestr + "and DateDiff(dd,O.UpdateTime, @EndDate)>=0 ";
            al.Add(new SqlParameter("@EndDate", fendDate));
            linkHead = linkHead + "&EndDate=" + fendDate + "";

        }
        string fbegmoney = Fetch.Get("BeginMoney");
        if (!string.IsNullOrEmpty(fbegmoney))
        {
            TxtBeginMoney.Text = fbegmoney;
        }
        else
        {
            fbegmoney = TxtBeginMoney.Text.Trim();
        }
        //判断是否是数字
        if (!string.IsNullOrEmpty(fbegmoney))
        {
            if (!Text.IsNumber(fbegmoney.Trim()))
            {

                WriteErrMsg("", Language.Get("Common/NotNumber"), "");


            }
            // Inclusive lower bound on MoneyTotal. The value is passed as a string parameter,
            // after Text.IsNumber has been checked.
            wherestr = wherestr + "and O.MoneyTotal>=@BeginMoney ";
            al.Add(new SqlParameter("@BeginMoney", fbegmoney.Trim()));
            linkHead = linkHead + "&BeginMoney=" + fbegmoney.Trim() + "";

        }

        string fendmoney = Fetch.Get("EndMoney");
        if (!string.IsNullOrEmpty(fendmoney))
        {
            TxtEndMoney.Text = fendmoney;
        }
        else
        {
            fendmoney = TxtEndMoney.Text.Trim();
        }
        //判断是否是数字
        if (!string.IsNullOrEmpty(fendmoney))
        {
            if (!Text.IsNumber(fendmoney.Trim()))
            {

                WriteErrMsg("", Language.Get("Common/NotNumber"), "");


            }
            // Inclusive upper bound on MoneyTotal. Together with BeginMoney, it gives a closed
            // range.
            wherestr = wherestr + "and O.MoneyTotal<=@EndMoney ";
            al.Add(new SqlParameter("@EndMoney", fendmoney.Trim()));
            linkHead = linkHead + "&EndMoney=" + fendmoney.Trim() + "";

        }

        //订单状态
        string orderStaticSel = Fetch.Get("OrderStaticSel");
        if (!string.IsNullOrEmpty(orderStaticSel))
        {
            // A value carried in the query string is pushed into the dropdown, so the control
            // shows the active filter after paging.
            StaticFunApp.ddlSelect(DroOrderStatic,orderStaticSel);
        }
        else
        {
            orderStaticSel = DroOrderStatic.SelectedValue.Trim();
        }
       
        if (!string.IsNullOrEmpty(orderStaticSel))
        {
            // "0" also excludes auction and group orders. "5" means Status 2 with no HLMall_Credit
            // row where the current user is ValuerID, and "6" means Status 2 with such a row.
            // Values without a case, such as "3", add no clause but still go into linkHead.
            switch (orderStaticSel)
            {
                case "0":
                    wherestr = wherestr + "and O.TradeType<>2 and O.TradeType<>3 and O.Status=0 ";
                    break;
                case "1":
                    wherestr = wherestr + "and O.Status=1 ";
                    break;
                case "2":
                    wherestr = wherestr + "and O.Status=2 ";
                    break;
                case "4":
                    wherestr = wherestr + "and O.Status=4 ";
                    break;
                case "5":
                    wherestr = wherestr + "and O.Status=2 and O.OrderFormNum not in (select OrderFormNum from HLMall_Credit where ValuerID=" + user.UserID + ") ";
                    break;
                case "6":
                    wherestr = wherestr + "and O.Status=2 and O.OrderFormNum in (select OrderFormNum from HLMall_Credit where ValuerID=" + user.UserID + ") ";
                    break;
            }
            linkHead = linkHead + "&OrderStaticSel=" + orderStaticSel + "";

        }
        //付款状态
        string payStaticSel = Fetch.Get("PayStaticSel");
        if (!string.IsNullOrEmpty(payStaticSel))
        {
            StaticFunApp.ddlSelect(DroPayStatic, payStaticSel);
        }
        else
        {
            payStaticSel = DroPayStatic.SelectedValue.Trim();
        }
        
        if (!string.IsNullOrEmpty(payStaticSel))
        {
            // Maps the selected payment state straight onto O.PayStatus. Values without a case add
            // no clause.
            switch (payStaticSel)
            {
                case "0":
                    wherestr = wherestr + "and O.PayStatus=0 ";
                    break;
                case "1":
                    wherestr = wherestr + "and O.PayStatus=1 ";
                    break;
                case "2":
                    wherestr = wherestr + "and O.PayStatus=2  ";
                    break;
            }
            linkHead = linkHead + "&PayStaticSel=" + payStaticSel + "";

        }

        //发货状态
        string deliverStatusSel = Fetch.Get("DeliverStatusSel");
        if (!string.IsNullOrEmpty(deliverStatusSel))
        {
            StaticFunApp.ddlSelect(DropDeliverStatus, deliverStatusSel);
        }
        else
        {
            deliverStatusSel = DropDeliverStatus.SelectedValue.Trim();
        }

        if (!string.IsNullOrEmpty(deliverStatusSel))
        {
            // Maps the delivery dropdown onto DeliverStatus, including the negative states -1 and
            // -2.
            switch (deliverStatusSel)
            {
                case "0":
                    wherestr = wherestr + "and O.DeliverStatus=0 ";
                    break;
                case "1":
                    wherestr = wherestr + "and O.DeliverStatus=1 ";
                    break;
                case "2":
                    wherestr = wherestr + "and O.DeliverStatus=2 ";
                    break;
                case "-1":
                    wherestr = wherestr + "and DeliverStatus=-1 ";
                    break;
                case "-2":
                    wherestr = wherestr + "and DeliverStatus=-2 ";
                    break;
            }
            linkHead = linkHead + "&DeliverStatusSel=" + deliverStatusSel + "";

        }

        //下单时间
        string momentSel = Fetch.Get("MomentSel");
        if (!string.IsNullOrEmpty(momentSel))
        {
            StaticFunApp.ddlSelect(DropMoment, momentSel);
        }
        else
        {
            momentSel = DropMoment.SelectedValue.Trim();
        }
       
        if (!string.IsNullOrEmpty(momentSel))
        {
            // "1" means ordered today, "3" within the last three days, and "10" within the last
            // ten days. "30" means the same calendar month (month difference 0), not a rolling
            // thirty days.
            switch (momentSel)
            {
                case "1":
                    wherestr = wherestr + "and DateDiff(dd,O.InputTime, getdate())=0 ";
                    break;
                case "3":
                    wherestr = wherestr + "and DateDiff(dd,O.InputTime, getdate())<=3 ";
                    break;
                case "10":
                    wherestr = wherestr + "and DateDiff(dd,O.InputTime, getdate())<=10 ";
                    break;
                case "30":
                    wherestr = wherestr + "and DateDiff(mm,O.InputTime, getdate())=0 ";
                    break;

            }
            linkHead = linkHead + "&MomentSel=" + momentSel + "";

        }
       
        
    }

    /// <summary>
    /// The search button's handler. It rebuilds the filters from the posted controls and rebinds
    /// the list.
    /// </summary>
    protected void search(object sender, EventArgs e)
    {
        BindList();
    }
   
    /// <summary>
    /// Returns true only when the order belongs to the current seller and is either unpaid
    /// (PayStatus "0") or has Status at or below zero. A missing order returns false, and a
    /// non-integer Status makes int.Parse throw.
    /// </summary>
    protected bool JustDelOrderFormNum(int OrderID)
    {
        DataSet orderFormNum = conn.GetDataSet("select * from HLShop_Order where OrderFormID=" + OrderID + " and SalerID=" + user.UserID);
        if (orderFormNum != null && orderFormNum.Tables[0].Rows.Count > 0 && orderFormNum.ToString() != "")
        {
            //如果用户没有付款和 Status 没有注销则可以删除订单
            if (orderFormNum.Tables[0].Rows[0]["PayStatus"].ToString() == "0"
                || int.Parse(orderFormNum.Tables[0].Rows[0]["Status"].ToString()) <= 0)
            {

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the rating cell from this order's HLMall_Credit rows. Two rows mean both sides have
    /// rated. No rows gives a rating button to CreditComment.aspx with IsBuySaler=1. One row by the
    /// current user shows "rated, other side not yet". One row by the other side shows the button
    /// plus "other side rated". Any other row count returns an empty string.
    /// </summary>
    public string StrCommentStatus(string _OrderNum)
    {
        string result = "";
        DataTable dt = this.conn.GetDataTable("select * from HLMall_Credit where OrderFormNum=@OrderFormNum",
            new IDbDataParameter[] { new SqlParameter("@OrderFormNum", _OrderNum) });
        // Picks the rows where the current user is the rater. The one-row cases above use this to
        // tell whose rating exists.
        DataRow[] dr = dt.Select(" ValuerID=" + user.UserID);
        if (dt.Rows.Count == 2)
        {
            result = "双方已互评";
            dt.Dispose();
            return result;
        }
        else if (dt.Rows.Count == 0)
        {
            result = "<input id='btnComment' type='button' onclick=\"javascript:window.location.href='CreditComment.aspx?OrderFormNum=" + _OrderNum + "&IsBuySaler=1'\" value='评价' />";
            dt.Dispose();
            return result;
        }
        else if (dr.Length == 1 && dt.Rows.Count == 1)
        {
            result = "已评价<br/>对方未评价";
            dt.Dispose();
            return result;
        }
        else if (dr.Length == 0 && dt.Rows.Count == 1)
        {
            result = "<input id='btnComment' type='button' onclick=\"javascript:window.location.href='CreditComment.aspx?OrderFormNum=" + _OrderNum + "&IsBuySaler=1'\" value='评价' /><br/>对方已评价";
            dt.Dispose();
            return result;
        }
        return result;
    }


}
