/*
 * Lists the signed-in member's purchase orders with filters, paging and per-order actions.
 * Page_Load on the first request, and the search and dropdown handlers on postback, call BindList.
 * BindList runs QuestString to build a SQL condition string and its parameters from the query
 * string or the form controls, fetches the orders through m_order.GetBuyOrder and binds one page
 * of them. DataTablePage then loads each order's items into a nested repeater, and ButonShowHide
 * sets which buttons and labels show from each item's status fields. Button_Command deletes unpaid
 * orders inside a transaction or confirms receipt. QuestString appends to linkHead, beforeurl and
 * al, so a second call in the same request would add their entries again.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Data;

public partial class Member_Shop_BuyManageOrder : MelneNex.Web.Shop.Member.Member,IRequiresSessionState {
  /// <summary>
  /// Set only on the first load. The queries below read user.UserID directly, not this field.
  /// </summary>
  private int UserID = 0;
  private string wherestr = "";//检索条件
  /// <summary>
  /// Holds the named parameters matching the @ placeholders that QuestString adds to wherestr.
  /// BindList copies them into param.
  /// </summary>
  private ArrayList al = new ArrayList();//参数列表
  private IDbDataParameter[] param = null;//参数数组
  /// <summary>
  /// Base of the pager link. QuestString appends showProType, and BindList appends linkHead and the
  /// pageindex key.
  /// </summary>
  private string beforeurl = "Shop_BuyManageOrder.aspx?1=1";
  /// <summary>
  /// Collects the active filter values as query-string pairs, so pager links carry the current
  /// search to the next page.
  /// </summary>
  private string linkHead = "";//分页
  MelneNex.Web.Shop_Order _order = null;
  /// <summary>
  /// Creates the Shop_Order helper over conn on first access and reuses it for the rest of this
  /// page instance.
  /// </summary>
  protected MelneNex.Web.Shop_Order m_order {
    get {
      if (_order == null) {
        _order = new MelneNex.Web.Shop_Order(conn); return _order;
      }
      else {
        return _order;
      }
    }
  }

  private string proTypeWhere = "";

  /// <summary>
  /// Besides returning an extra condition, this getter writes the product-type caption into
  /// ltrProType. Types 1–4 only set the caption and return the field unchanged, which is empty
  /// unless set earlier. Type 5 restricts to TradeType=5, and anything else, including empty,
  /// excludes it. For example, ShowProType "3" adds no trade-type condition, while "9" adds " and
  /// TradeType&lt;&gt;5 ".
  /// </summary>
  public string ProTypeWhere {
    get {
      if (!string.IsNullOrEmpty(ShowProType)) {
        switch (ShowProType) {
          case "1":
            ltrProType.Text = MelneNex.Common.Language.Get("Shop/Product/ProductType1") + "——";
            break;
          case "2":
            ltrProType.Text = MelneNex.Common.Language.Get("Shop/Product/ProductType2") + "——";
            break;
          case "3":
            ltrProType.Text = MelneNex.Common.Language.Get("Shop/Product/ProductType3") + "——";
            break;
          case "4":
            ltrProType.Text = MelneNex.Common.Language.Get("Shop/Product/ProductType4") + "——";
            break;
          case "5":
            ltrProType.Text = MelneNex.Common.Language.Get("Shop/Product/ProductType5") + "——";
            proTypeWhere = " and TradeType=5 ";
            break;
          default:
            proTypeWhere = " and TradeType<>5 ";
            break;
        }
      }
      else {
        proTypeWhere = " and TradeType<>5 ";
      }
      return proTypeWhere;
    }
  }

  protected void Page_Load(object sender, EventArgs e) {
    // The promotion order type (5) needs the member's promotion right, checked before any binding.
    // Lacking it triggers WriteRightErrMsg.
    if (ShowProType == "5") {
      if (!OwnerPromotionPower(user.UserID)) {
        WriteRightErrMsg();
      }
    }
    // Binding happens here only on the first request. Postbacks rebind through the search and
    // dropdown handlers instead.
    if (!IsPostBack) {
      UserID = user.UserID;
      // Clicking either date box opens the SelectDate picker, addressed by the control's UniqueID,
      // with a yyyy-MM-dd format.
      TxtBeginDate.Attributes.Add("onclick", "SelectDate(" + TxtBeginDate.UniqueID + ",'yyyy-MM-dd');");
      TxtEndDate.Attributes.Add("onclick", "SelectDate(" + TxtEndDate.UniqueID + ",'yyyy-MM-dd');");
      // A member whose name differs from this fixed literal is searched with the phone box text.
      // Otherwise a fixed string is passed in its place.
      if (user.UserName != "游客") {
        BindList(TelPhoneBox.Text);
      }
      else {
        BindList("111111111");
      }
    }
  }
    #region 绑定数据及处理
  /// <summary>
  /// QuestString must run first: it fills wherestr and al, which the query below consumes. With no
  /// parameters, param stays null and is passed as null.
  /// </summary>
  protected void BindList(string TelPhone) {
    QuestString();
    if (al.Count > 0) {
      param = new IDbDataParameter[al.Count];
      al.CopyTo(param, 0);
    }
    DataTable dt = m_order.GetBuyOrder(TelPhone, wherestr, user.UserID, param);

    if (dt != null) {
      int pageIndex = 0;
      // With no pageindex in the query string, pageIndex stays 0 when passed to the pager. A
      // present value that reads as 0 becomes 1.
      if (MelneNex.Common.Fetch.Get("pageindex") != null)//获取页数
      {
        pageIndex = MelneNex.Common.Fetch.GetID("pageindex");
        if (pageIndex == 0) {
          pageIndex = 1;//获得第一页数据
        }
      }
      // recordCount is taken from the whole unpaged result, so the pager text reflects all
      // matches, not just the three rows shown.
      int pageSize = 3;//设定每页的记录数
      int recordCount = dt.Rows.Count;
      DataTable _dt = MelneNex.Web.CurrPageLinks.instance.GetPagedTable(dt, pageIndex, pageSize);//调用分页类
      // ButonShowHide must follow DataTablePage, because it walks the nested item repeaters that
      // DataTablePage binds.
      DataTablePage(_dt);//数据绑定
      ButonShowHide();
      // With showProType 5 and an order-number filter A1, url becomes
      // Shop_BuyManageOrder.aspx?1=1&showProType=5&OrderFormNum=A1&pageindex.
      string url = beforeurl + linkHead + "&pageindex";
      ltrPagePanel.Text = MelneNex.Web.CurrPageLinks.instance.CurrPageLinkStr(pageIndex, pageSize, recordCount, "条记录&nbsp;每页" + pageSize + "条记录&nbsp;", url, true);
    }
  }
  /// <summary>
  /// Binds the page rows, then runs one item query per order row and binds its result to that row's
  /// nested rptOrderItem. Within an order, pnlRowspan shows only on the first item whose
  /// hfitemCount has a value and is hidden on every other item. Order-level cells therefore appear
  /// once per order.
  /// </summary>
  private void DataTablePage(DataTable dt) {
    if (dt != null) {
      rptOrderInfo.DataSource = dt;
      rptOrderInfo.DataBind();
      for (int i = 0; i < rptOrderInfo.Items.Count; i++) {
        HiddenField hfOrderFormID = (HiddenField)rptOrderInfo.Items[i].FindControl("hfOrderFormID");
        HiddenField hfOrderFormNum = (HiddenField)rptOrderInfo.Items[i].FindControl("hfOrderFormNum");
        if (hfOrderFormID != null) {
          if (!string.IsNullOrEmpty(hfOrderFormID.Value)) {
            // ItemCount is a correlated count of the order's items. Status, delivery and payment
            // come from the parent order, and the images from the product. The hidden field's
            // value is placed inside the IN list as it stands.
            string SqlItem = @"select (select COUNT(HLShop_OrderItem.OrderFormID) from HLShop_OrderItem where HLShop_OrderItem.OrderFormID=item.OrderFormID) as ItemCount
        ,o.Status,o.DeliverStatus,o.PayStatus,
        product.ProductImageUrl,product.ProductSmallImageUrl,item.*  
        from HLShop_Order as o,HLShop_OrderItem as item,HLShop_Product as product 
        where o.OrderFormID=item.OrderFormID and product.ProductID=item.ProductID and item.OrderFormID in (" + hfOrderFormID.Value + ")";
            DataTable dtItem = conn.GetDataTable(SqlItem);
            Repeater rptOrderItem = (Repeater)rptOrderInfo.Items[i].FindControl("rptOrderItem");
            if (rptOrderItem != null) {
              rptOrderItem.DataSource = dtItem;
              rptOrderItem.DataBind();
              for (int j = 0; j < rptOrderItem.Items.Count; j++) {
                HiddenField hfitemCount = (HiddenField)rptOrderItem.Items[j].FindControl("hfitemCount");
                if (hfitemCount != null) {
                  if (!string.IsNullOrEmpty(hfitemCount.Value)) {
                    if (j == 0) {
                      Panel plRowSpan1 = (Panel)rptOrderItem.Items[j].FindControl("pnlRowspan");
                      if (plRowSpan1 != null) {
                        plRowSpan1.Visible = true;
                      }
                    }
                    else {
                      Panel plRowSpan2 = (Panel)rptOrderItem.Items[j].FindControl("pnlRowspan");
                      if (plRowSpan2 != null) {
                        plRowSpan2.Visible = false;
                      }
                    }
                  }
                  else {
                    Panel plRowSpan3 = (Panel)rptOrderItem.Items[j].FindControl("pnlRowspan");
                    if (plRowSpan3 != null) {
                      plRowSpan3.Visible = false;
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
  //按钮显示隐藏
  private void ButonShowHide() {
    // Runs per item, not per order. Each item row carries its own copies of the order's status
    // fields, read through FindControl.
    for (int i = 0; i < rptOrderInfo.Items.Count; i++) {
      Repeater rptOrderItem = (Repeater)rptOrderInfo.Items[i].FindControl("rptOrderItem");
      HiddenField hfTradeTypeID = (HiddenField)rptOrderInfo.Items[i].FindControl("hfTradeTypeID");//用来判断促销积分的交易类型
      if (rptOrderItem != null) {
        for (int j = 0; j < rptOrderItem.Items.Count; j++) {
          RepeaterItem item = rptOrderItem.Items[j];
          HiddenField hfPoductID = (HiddenField)item.FindControl("hfPoductID");
          HiddenField hfOldPrice = (HiddenField)item.FindControl("hfOldPrice");
          HiddenField hfNeedPresentExp = (HiddenField)item.FindControl("hfNeedPresentExp");
          Literal ltr_OldPrice = (Literal)item.FindControl("ltr_OldPrice");
          Literal ltr_PriceOrScore = (Literal)item.FindControl("ltr_PriceOrScore");

          if (hfTradeTypeID != null) {
            // For trade type 5, the price text is replaced by a points label followed by
            // hfNeedPresentExp's value.
            if (hfTradeTypeID.Value.Trim() == "5") {
              if (hfNeedPresentExp != null) {
                if (ltr_PriceOrScore != null) {
                  ltr_PriceOrScore.Text = "换购积分：" + hfNeedPresentExp.Value;
                }
              }
            }
          }

          HiddenField hfDeliverStatus = (HiddenField)item.FindControl("hfDeliverStatus");//配送状态
          Button btnDeliverReturn = (Button)item.FindControl("btnDeliverReturn");
          Button btnCusReceive = (Button)item.FindControl("BtnCusReceive");

          HiddenField hfOrderStatus = (HiddenField)item.FindControl("hfOrderStatus");//订单状态
          HiddenField hfPayStatus = (HiddenField)item.FindControl("hfPayStatus");//支付状态
          Button btnPayStatus = (Button)item.FindControl("btnPayStatus");
          Label lblComment = (Label)item.FindControl("lblComment");
          Button btnDelOrder = (Button)item.FindControl("btnDelOrder");

          //下面是判断是否评价的代码：
          if (hfOrderStatus != null) {
            // The comment label shows only for order status 2 and is hidden for any other value.
            if (hfOrderStatus.Value.Trim() == "2") {
              if (lblComment != null) {
                lblComment.Visible = true;
              }
            }
            else {
              if (lblComment != null) {
                lblComment.Visible = false;
              }
            }
          }

          //下面是判断是否付款的代码：
          if (hfPayStatus != null) {
            // Unpaid (0) shows the pay button. Delete shows only when delivery status is also 0.
            // Any paid state hides both.
            if (hfPayStatus.Value.Trim() == "0") {
              btnPayStatus.Visible = true;
              if (btnDelOrder != null) {
                if (hfDeliverStatus != null) {
                  if (hfDeliverStatus.Value.Trim() == "0") {
                    btnDelOrder.Visible = true;
                  }
                  else {
                    btnDelOrder.Visible = false;
                  }
                }
              }
            }
            else {
              btnPayStatus.Visible = false;
              if (btnDelOrder != null) {
                btnDelOrder.Visible = false;
              }
            }
          }


          //下面是判断配送状态和按钮显示的代码：
          if (hfDeliverStatus != null) {
            // Delivery status 1 shows the receive button. Status 2 and every other value hide both
            // buttons. This method only ever hides btnDeliverReturn.
            if (hfDeliverStatus.Value.Trim() == "1") {
              if (btnCusReceive != null) {
                btnCusReceive.Visible = true;
              }
            }
            else if (hfDeliverStatus.Value.Trim() == "2") {
              if (btnDeliverReturn != null) {
                btnDeliverReturn.Visible = false;
              }
              if (btnCusReceive != null) {
                btnCusReceive.Visible = false;
              }
            }
            else {
              if (btnDeliverReturn != null) {
                btnDeliverReturn.Visible = false;
              }
              if (btnCusReceive != null) {
                btnCusReceive.Visible = false;
              }
            }
          }
        }
      }
    }
  }


  protected void Button_Command(Object sender, CommandEventArgs e) {
    string cmdName = e.CommandName;
    string cmdArgue = e.CommandArgument.ToString();
    int artID = 0;
    // The redirect target after a successful action keeps the showProType=5 view when that view is
    // active.
    string pageURLStr = "Shop_BuyManageOrder.aspx";
    if (ShowProType == "5") {
      pageURLStr = "Shop_BuyManageOrder.aspx?showProType=5";
    }
    if (cmdName == "DelOrder") {
      if (!string.IsNullOrEmpty(cmdArgue)) {
        bool bolState = false;
        // Convert.ToInt32 throws on a non-numeric argument. An empty argument skips the command
        // silently.
        artID = Convert.ToInt32(cmdArgue);
        // Deletion proceeds only when JustDelOrderFormNum reports the order as existing and
        // unpaid. Otherwise no message is written.
        if (JustDelOrderFormNum(artID)) {
          conn.BeginTransaction();
          try {
            string delStockInfo = "Delete from HLJXC_StockInfoOrder where OrderID=" + artID;
            string delStockItem = "Delete from HLJXC_StockItemOrder where InfoOrderID in (select InfoOrderID from HLJXC_StockInfoOrder where OrderID=" + artID + ")";
            string SQLString = "Delete From [HLShop_Order] Where OrderFormID=" + artID;
            string SQLItem = "Delete From [HLShop_OrderItem] Where OrderFormID=" + artID;
            // Stock item rows go first because their subquery selects from HLJXC_StockInfoOrder.
            // Deleting the info rows first would leave the subquery empty and the item rows
            // behind. Order items are likewise removed before the order.
            conn.ExecuteTransaction(delStockItem);
            conn.ExecuteTransaction(delStockInfo);
            conn.ExecuteTransaction(SQLItem); //删除订单详细信息
            conn.ExecuteTransaction(SQLString);//删除订单
            conn.Commit();
            bolState = true;
          } catch {
            // Any failing statement rolls back all four deletes. bolState stays false, so no
            // success message is written.
            conn.Rollback();
            bolState = false;
          }
        }
        if (bolState) {
          WriteSuccessMsg("", "删除成功！", pageURLStr);
        }
      }
    }
    else if (cmdName == "CusReceiveOrder") {//客户确认收货
      if (!string.IsNullOrEmpty(cmdArgue)) {
        artID = Convert.ToInt32(cmdArgue);
        // Receipt confirmation is delegated to OrderAction.CusReceive. Success redirects to
        // pageURLStr, and failure writes an error.
        MelneNex.Web.OrderAction oAction = new MelneNex.Web.OrderAction(conn);
        if (oAction.CusReceive(artID)) {
          WriteSuccessMsg("", MelneNex.Common.Language.Get("Common/Success"), pageURLStr);
        }
        else {
          WriteErrMsg("", MelneNex.Common.Language.Get("Common/Fail",""), "");
        }
      }
    }
  }
  /// <summary>
  /// Builds the rating cell for an order from its HLMall_Credit rows, where dr holds the rows this
  /// user wrote. Two rows mean both sides rated, and zero rows yield a rating button. One row
  /// written by this user means only they rated. One row from the other side yields the button plus
  /// a note. Three or more rows return an empty string.
  /// </summary>
  public string StrCommentStatus(string _OrderNum) {
    string checkFlag = "";
    DataTable dt = conn.GetDataTable("select * from HLMall_Credit where OrderFormNum='" + (_OrderNum ?? "").Replace("'", "''") + "'");
    DataRow[] dr = dt.Select(" ValuerID=" + user.UserID);
    if (dt.Rows.Count == 2) {//买卖家都已评论
      checkFlag = "双方已互评";
      dt.Dispose();
      return checkFlag;
    }
    else if (dt.Rows.Count == 0) {
      checkFlag = "<input id='btnComment' type='button' onclick=\"javascript:window.location.href='CreditComment.aspx?OrderFormNum=" + _OrderNum + "&IsBuySaler=0'\" value='评价' />";
      dt.Dispose();
      return checkFlag;
    }
    else if (dr.Length == 1 && dt.Rows.Count == 1) {//买卖家其中一方未评论
      checkFlag = "已评价<br/>对方未评价";
      dt.Dispose();
      return checkFlag;
    }
    else if (dr.Length == 0 && dt.Rows.Count == 1) {//买卖家其中一方未评论
      checkFlag = "<input id='btnComment' type='button' onclick=\"javascript:window.location.href='CreditComment.aspx?OrderFormNum=" + _OrderNum + "&IsBuySaler=0'\" value='评价' /><br/>对方已评价";
      dt.Dispose();
      return checkFlag;
    }
    else
      return checkFlag;
  }
    #endregion
  //订单组合条件
  #region 订单组合条件
  protected void QuestString() {
    // Plain assignment resets wherestr on each call. Auction orders (type 2) pass only once
    // UpdateTime has been reached and their end price matches some product's maximum. Group orders
    // (type 3) pass only with Teameffect=1, and all other types pass. ProTypeWhere is then
    // appended.
    wherestr = "and ((TradeType=2 and DateDiff(s,UpdateTime,getdate())>=0 and AuctionEndPrice in(select max(AuctionEndPrice) from HLShop_Order as a,HLShop_OrderItem as b where a.OrderFormID=b.OrderFormID Group by b.ProductID)) or (TradeType=3 and Teameffect=1) or (TradeType<>2 and TradeType<>3)) " + ProTypeWhere;
    if (ShowProType == "5") {
      beforeurl += "&showProType=5";
    }

    // A query-string value wins and is copied back into its textbox, so a paged link restores the
    // form. Otherwise the textbox value is used. The same pattern repeats for each filter below.
    string OrderFormNum = MelneNex.Common.Fetch.Get("OrderFormNum");
    if (!string.IsNullOrEmpty(OrderFormNum)) {
      TxtOrderNum.Text = OrderFormNum;
    }
    else {
      OrderFormNum = TxtOrderNum.Text.Trim();
    }

    if (!string.IsNullOrEmpty(OrderFormNum)) {
      // Substring match on the order number, with single quotes doubled inside the literal.
      wherestr += "and a.OrderFormNum like '%" + OrderFormNum.Trim().Replace("'", "''") + "%' ";
      linkHead += "&OrderFormNum=" + OrderFormNum.Trim();
    }

    string OrderName = MelneNex.Common.Fetch.Get("OrderName");
    if (!string.IsNullOrEmpty(OrderName)) {
      TxtOrderName.Text = OrderName;
    }
    else {
      OrderName = TxtOrderName.Text.Trim();
    }

    if (!string.IsNullOrEmpty(OrderName)) {
      // Keeps orders that contain at least one item whose product name includes the text.
      wherestr += "and a.OrderFormID in (Select OrderFormID From [HLShop_OrderItem] Where ProductName like '%" + OrderName.Trim().Replace("'", "''") + "%') ";
      linkHead += "&OrderName=" + OrderName.Trim();
    }

    string BeginDate = MelneNex.Common.Fetch.Get("BeginDate");
    if (!string.IsNullOrEmpty(BeginDate)) {
      TxtBeginDate.Text = BeginDate;
    }
    else {
      BeginDate = TxtBeginDate.Text.Trim();
    }

    if (!string.IsNullOrEmpty(BeginDate)) {
      if (!MelneNex.Common.Text.IsDate(BeginDate)) {
        WriteErrMsg("", MelneNex.Common.Language.Get("Common/DateTimeFormatErr"), "");
      }

      // DateDiff(dd, UpdateTime, @BeginDate) <= 0 keeps orders updated on or after BeginDate's
      // day. An update one day later gives -1 and passes.
      wherestr += "and DateDiff(dd,UpdateTime, @BeginDate)<=0 ";
      al.Add(conn.CreateParameter("@BeginDate", DbType.String, BeginDate));
      linkHead += "&BeginDate=" + BeginDate;
    }

    string EndDate = MelneNex.Common.Fetch.Get("EndDate");
    if (!string.IsNullOrEmpty(EndDate)) {
      TxtEndDate.Text = EndDate;
    }
    else {
      EndDate = TxtEndDate.Text.Trim();
    }

    if (!string.IsNullOrEmpty(EndDate)) {
      if (!MelneNex.Common.Text.IsDate(EndDate)) {
        WriteErrMsg("", MelneNex.Common.Language.Get("Common/DateTimeFormatErr"), "");
      }

      // The range check runs only when both dates are given. BeginDate is compared after trimming
      // and is not null at this point.
      if (BeginDate != string.Empty) {
        if (Convert.ToDateTime(BeginDate) > Convert.ToDateTime(EndDate)) {
          WriteErrMsg("", MelneNex.Common.Language.Get("Common/DateTimeErr"), "");
        }
      }

      // The inclusive upper bound keeps orders updated on or before EndDate's day.
      wherestr += "and DateDiff(dd,UpdateTime, @EndDate)>=0 ";
      al.Add(conn.CreateParameter("@EndDate", DbType.String, EndDate));
      linkHead += "&EndDate=" + EndDate;
    }

    string BeginMoney = MelneNex.Common.Fetch.Get("BeginMoney");
    if (!string.IsNullOrEmpty(BeginMoney)) {
      TxtBeginMoney.Text = BeginMoney;
    }
    else {
      BeginMoney = TxtBeginMoney.Text.Trim();
    }

    if (!string.IsNullOrEmpty(BeginMoney)) {
      if (!MelneNex.Common.Text.IsNumber(BeginMoney.Trim())) {
        WriteErrMsg("", MelneNex.Common.Language.Get("Common/NotNumber"), "");
      }

      // Money bounds are inclusive and passed as string-typed parameters.
      wherestr += "and MoneyTotal>=@BeginMoney ";
      al.Add(conn.CreateParameter("@BeginMoney", DbType.String, BeginMoney.Trim()));
      linkHead += "&BeginMoney=" + BeginMoney.Trim();
    }

    string EndMoney = MelneNex.Common.Fetch.Get("EndMoney");
    if (!string.IsNullOrEmpty(EndMoney)) {
      TxtEndMoney.Text = EndMoney;
    }
    else {
      EndMoney = TxtEndMoney.Text.Trim();
    }

    if (!string.IsNullOrEmpty(EndMoney)) {
      if (!MelneNex.Common.Text.IsNumber(EndMoney.Trim())) {
        WriteErrMsg("", MelneNex.Common.Language.Get("Common/NotNumber"), "");
      }

      wherestr += "and MoneyTotal<=@EndMoney ";
      al.Add(conn.CreateParameter("@EndMoney", DbType.String, EndMoney.Trim()));
      linkHead += "&EndMoney=" + EndMoney.Trim();
    }

    string OrderStaticSel = MelneNex.Common.Fetch.Get("OrderStaticSel");
    if (!string.IsNullOrEmpty(OrderStaticSel)) {
      StaticFunApp.ddlSelect(DroOrderStatic, OrderStaticSel);
    }
    else {
      OrderStaticSel = DroOrderStatic.SelectedValue.Trim();
    }
    if (!string.IsNullOrEmpty(OrderStaticSel)) {
      // Codes 0, 1, 2 and 4 match Status directly. Code 5 means status 2 and not yet rated by this
      // user, and 6 means status 2 and already rated. Unlisted codes add no condition but are
      // still carried into linkHead.
      switch (OrderStaticSel) {
        case "0":
          wherestr += "and Status=0 ";
          break;
        case "1":
          wherestr += "and Status=1 ";
          break;
        case "2":
          wherestr += "and Status=2 ";
          break;
        case "4":
          wherestr += "and Status=4 ";
          break;
        case "5":
          wherestr += "and Status=2 and a.OrderFormNum not in (select OrderFormNum from HLMall_Credit where ValuerID=" + user.UserID + ") ";
          break;
        case "6":
          wherestr += "and Status=2 and a.OrderFormNum in (select OrderFormNum from HLMall_Credit where ValuerID=" + user.UserID + ") ";
          break;
      }

      linkHead += "&OrderStaticSel=" + OrderStaticSel;
    }

    string PayStaticSel = MelneNex.Common.Fetch.Get("PayStaticSel");
    if (!string.IsNullOrEmpty(PayStaticSel)) {
      StaticFunApp.ddlSelect(DroPayStatic, PayStaticSel);
    }
    else {
      PayStaticSel = DroPayStatic.SelectedValue.Trim();
    }
    if (!string.IsNullOrEmpty(PayStaticSel)) {
      // Payment filter codes 0–2 map straight to PayStatus. Other codes add no condition.
      switch (PayStaticSel) {
        case "0":
          wherestr += "and PayStatus=0 ";
          break;
        case "1":
          wherestr += "and PayStatus=1 ";
          break;
        case "2":
          wherestr += "and PayStatus=2 ";
          break;
      }

      linkHead += "&PayStaticSel=" + PayStaticSel;
    }
    string deliverStatus = MelneNex.Common.Fetch.Get("DeliverStatusSel");
    if (!string.IsNullOrEmpty(deliverStatus)) {
      StaticFunApp.ddlSelect(DropDeliverStatus, deliverStatus);
    }
    else {
      deliverStatus = DropDeliverStatus.SelectedValue.Trim();
    }
    if (!string.IsNullOrEmpty(deliverStatus)) {
      // Delivery filter codes, including the negative values, map directly to DeliverStatus.
      switch (deliverStatus) {
        case "0":
          wherestr += "and DeliverStatus=0 ";
          break;
        case "1":
          wherestr += "and DeliverStatus=1 ";
          break;
        case "2":
          wherestr += "and DeliverStatus=2 ";
          break;
        case "-1":
          wherestr += "and DeliverStatus=-1 ";
          break;
        case "-2":
          wherestr += "and DeliverStatus=-2 ";
          break;
      }

      linkHead += "&DeliverStatusSel=" + deliverStatus;
    }

    string MomentSel = MelneNex.Common.Fetch.Get("MomentSel");
    if (!string.IsNullOrEmpty(MomentSel)) {
      StaticFunApp.ddlSelect(DropMoment, MomentSel);
    }
    else {
      MomentSel = DropMoment.SelectedValue.Trim();
    }
    if (!string.IsNullOrEmpty(MomentSel)) {
      // Codes 1, 3 and 10 compare day differences from InputTime to now. Code 30 means the same
      // calendar month, not the last 30 days: an order from the last day of the previous month
      // fails it.
      switch (MomentSel) {
        case "1":
          wherestr += "and DateDiff(dd,InputTime, getdate())=0 ";
          break;
        case "3":
          wherestr += "and DateDiff(dd,InputTime, getdate())<=3 ";
          break;
        case "10":
          wherestr += "and DateDiff(dd,InputTime, getdate())<=10 ";
          break;
        case "30":
          wherestr += "and DateDiff(MM,InputTime, getdate())=0 ";
          break;
      }

      linkHead += "&MomentSel=" + MomentSel;
    }

    // wherestr begins with "and ((", so prefixing gives "andand ((...". The Replace strips that,
    // leaving " ((..." with no leading and.
    if (wherestr != string.Empty) {
      wherestr = "and" + wherestr;//返回查询字符串  
      wherestr = wherestr.Replace("andand", "");
    }
  }
  /// <summary>
  /// Both branches rebind with the phone box text. The dropdown handlers below follow the same
  /// pattern.
  /// </summary>
  protected void SearchUp(object sender, EventArgs e) {
    if (user.UserName != "游客") {
      BindList(TelPhoneBox.Text);
    }
    else {
      BindList(TelPhoneBox.Text);
    }
  }
  #endregion
  //页面重载事件
  #region
  protected void DroOrderStatic_Onchange(object sender, EventArgs e) {
    // Re-runs QuestString and binding, so the new order-status choice is applied together with
    // every other filter.
    if (user.UserName != "游客") {
      BindList(TelPhoneBox.Text);
    }
    else {
      BindList(TelPhoneBox.Text);
    }
  }

  protected void DroPayStatic_Onchange(object sender, EventArgs e) {
    // Rebinds after a payment-status change, using the same path as the search button.
    if (user.UserName != "游客") {
      BindList(TelPhoneBox.Text);
    }
    else {
      BindList(TelPhoneBox.Text);
    }
  }

  protected void DropDeliverStatus_Onchange(object sender, EventArgs e) {
    // Rebinds after a delivery-status change, using the same path as the search button.
    if (user.UserName != "游客") {
      BindList(TelPhoneBox.Text);
    }
    else {
      BindList(TelPhoneBox.Text);
    }
  }
  protected void OnDropMomentChange(object sender, EventArgs e) {
    // Rebinds after a time-range change. The new DropMoment value is read in QuestString.
    if (user.UserName != "游客") {
      BindList(TelPhoneBox.Text);
    }
    else {
      BindList(TelPhoneBox.Text);
    }
  }
  #endregion
  /// <summary>
  /// 判断订单是否未付款
  /// </summary>
  protected bool JustDelOrderFormNum(int OrderID) {
    // Returns true only when the order row exists and its PayStatus text is "0". A missing order
    // or any other pay status returns false, which blocks deletion.
    DataSet ds = conn.GetDataSet("select * from HLShop_Order where OrderFormID=" + OrderID);

    if (ds != null && ds.Tables[0].Rows.Count > 0 && ds.ToString() != "") {
      string payStatus = ds.Tables[0].Rows[0]["PayStatus"].ToString();
      string orderStatus = ds.Tables[0].Rows[0]["Status"].ToString();
      if (payStatus == "0"){return true;}
      else return false;
     }
     else return false;
   }
}
