/*
 * Handles a member's stock adjustment orders of type "bad" (stock is subtracted) or "baoyi" (stock
 * is added), chosen by the stockType query value, in add, edit or confirm mode, chosen by the
 * Action query value. Page_Load fills the type list and, when editing or confirming, loads the
 * saved order into the form and hidden fields. Save writes the header order and its item rows.
 * Confirm rewrites them with a confirmed status and only then changes product stock counts. Delete
 * removes items and header and, for a confirmed "bad" order, puts the subtracted quantities back.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using System.Data.SqlClient;
using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;

public class Member_StockManage_DepotList : MelneNex.Web.Shop.Member.Member 
{
    protected ScriptManager ScriptManager1;
    protected Literal ltrPageTitle;
    protected Literal ltrTitle;
    protected TextBox txtStockNumber;
    protected Label lblStockType;
    protected DropDownList ddlStockTypeStatue;
    protected TextBox txtInputTime;
    protected TextBox txtInputer;
    protected Label lblMoneyTotal;
    protected TextBox txtRemarks;
    /// <summary>
    /// hfProductID, hfProductIDCount and hfItemID are filled by GetProductID; hfProductStr,
    /// hfItemID and hfMoneyTotal are read on postback as the item data, the item IDs and the total.
    /// </summary>
    protected HiddenField hfProductStr;
    protected HiddenField hfProductID;
    protected HiddenField hfProductIDCount;
    protected HiddenField hfItemID;
    protected HiddenField hfMoneyTotal;
    protected HtmlGenericControl divProduct;
    protected Button btnConfirm;
    protected Button btnDeleteInfo;
    protected Button btnSave;
    protected Button btnCancle;

    /// <summary>
    /// Backing value for StockOrderType; the getter re-reads the stockType query value on each
    /// access, so with no such value it returns "" and none of the "bad"/"baoyi" branches run.
    /// </summary>
    private string stockOrderType = "";
    public string StockOrderType
    {
        get
        {
            if (Request.QueryString["stockType"] != null)
            {
                stockOrderType = Request.QueryString["stockType"].Trim();
            }
            return stockOrderType;
        }
    }
    private string action = "";
    /// <summary>
    /// Re-read from the Action query value on every get, so a value stored through the setter is
    /// replaced at the next read; the page acts on "addinfo", "editinfo" and "confirminfo" only.
    /// </summary>
    public string Action
    {
        get
        {
            if (Request.QueryString["Action"] != null)
            {
                action = Request.QueryString["Action"].Trim();
            }
            else
            {
                action = "";
            }
            return action;
        }
        set { action = value; }
    }
    private int infoOrderID = 0;
    /// <summary>
    /// Order ID from the infoOrderID query value, 0 when absent; Convert.ToInt32 throws on a
    /// non-numeric value. When the query value exists, the getter overwrites anything set through
    /// the setter.
    /// </summary>
    public int InfoOrderID
    {

        get
        {
            if (Request.QueryString["infoOrderID"] != null)
            {
                infoOrderID =  Convert.ToInt32( Request.QueryString["infoOrderID"].Trim());
            }
            return infoOrderID;
        }
        set { infoOrderID = value; }
    }
    private int infoID = 0;
    /// <summary>
    /// Queries the vouchers whose StockOrderID matches InfoOrderID on each access and keeps the
    /// AccountAoucherID of the last row returned, or the previous value (0 at first) when there are
    /// no rows or InfoOrderID is not positive.
    /// </summary>
    public int InfoID
    {
        get
        {
            if (InfoOrderID > 0)
            {
                DataTable dt = BLLInstance.BllAccountAoucher.GetList("StockOrderID=" + InfoOrderID).Tables[0];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    infoID = Convert.ToInt32(dt.Rows[i]["AccountAoucherID"].ToString());
                }

            }

            return infoID;
        }

    }

    private bool ownerpower = false;
    /// <summary>
    /// True once OwnerPowerFinancemanage passes for the current user; the field is never set back
    /// to false, so a true result stays for the life of the page object.
    /// </summary>
    public bool Ownerpower
    {
        get
        {
            if (OwnerPowerFinancemanage(this.user.UserID))
            {
                ownerpower = true;
            }
            return ownerpower;

        }
    }

    #region Page_Load
    protected void Page_Load(object sender, EventArgs e)
    {
        // The stock-permission check runs on every request, postbacks included, before any setup.
        if (!OwnerStockPower(this.user.UserID))
        {
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            //订单标题
            if (StockOrderType == "bad")
            {
                ltrPageTitle.Text = "存货报损单";

            }
            else if (StockOrderType == "baoyi")
            {
                ltrPageTitle.Text = "存货报溢单";

            }
            //入库类型
            GetStockType();

            //获取信息，判断操作类型
            switch (Action)
            {
                // The type list is filled before this switch because InitPage selects the saved
                // type in it; in add mode the number is a prefix plus StaticFun.TimeString of now,
                // and the Confirm and Delete buttons are hidden because no order exists yet.
                case "addinfo":
                    txtInputTime.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    txtInputer.Text = this.user.UserName;
                    btnConfirm.Visible = false;
                    btnDeleteInfo.Visible = false;
                    if (StockOrderType == "bad")
                    {
                        txtStockNumber.Text = "BS" + StaticFun.TimeString(DateTime.Now);
                        ltrTitle.Text = "添加存货报损单";

                    }
                    else if (StockOrderType == "baoyi")
                    {
                        txtStockNumber.Text = "BY" + StaticFun.TimeString(DateTime.Now);
                        ltrTitle.Text = "添加存货报溢单";
                    }
                    break;
                // Edit mode relabels the Save button, loads the order only for a positive ID, and
                // hides Confirm and Delete.
                case "editinfo":
                    btnSave.Text = "修改";
                    if (StockOrderType == "bad")
                    {
                        ltrTitle.Text = "修改存货报损单";

                    }
                    else if (StockOrderType == "baoyi")
                    {
                        ltrTitle.Text = "修改存货报溢单";
                    }

                    if (InfoOrderID > 0)
                    {
                        InitPage();
                    }
                    btnConfirm.Visible = false;
                    btnDeleteInfo.Visible = false;
                    break;
                // Confirm mode loads the same data as edit mode but hides Save; Confirm and Delete
                // are not hidden here.
                case "confirminfo":
                    if (StockOrderType == "bad")
                    {
                        ltrTitle.Text = "确认存货报损单信息";

                    }
                    else if (StockOrderType == "baoyi")
                    {
                        ltrTitle.Text = "确认存货报溢单信息";
                    }

                    if (InfoOrderID > 0)
                    {
                        InitPage();
                    }
                    btnSave.Visible = false;
                    break;
                default:
                    break;
            }
        }

    }
    #endregion

    #region 出/入库类型
    /// <summary>
    /// 出/入库类型
    /// </summary>
    private void GetStockType()
    {
        string strWhere = "";
        // For "bad" only out-types are listed, for "baoyi" only in-types; any other stockType
        // leaves the filter empty.
        if (StockOrderType == "bad")
        {
            lblStockType.Text = "出库类型：";
            strWhere = "StockTypeStatue='out'";

        }
        else if (StockOrderType == "baoyi")
        {
            lblStockType.Text = "入库类型：";
            strWhere = "StockTypeStatue='in'";

        }
        DataTable dt = BLLInstance.BllStockType.GetList(strWhere).Tables[0];
        foreach (DataRow dr in dt.Rows)
        {
            string stockTypeID = dr["StockTypeID"].ToString();
            string stockTypeName = dr["StockTypeName"].ToString();

            this.ddlStockTypeStatue.Items.Add(new ListItem(stockTypeName, stockTypeID));
        }
        // The placeholder is inserted at index 0 after the loop and has an empty value, which
        // CheckInput rejects as no type chosen.
        this.ddlStockTypeStatue.Items.Insert(0, new ListItem("——请选择——", ""));
    }
    #endregion 

    #region 检查信息--CheckInput
    /// <summary>
    /// Runs every check without stopping, so each failing rule shows its own message, and returns
    /// false if any failed; GetStockInfoOrder relies on these checks before it parses the time and
    /// the type ID.
    /// </summary>
    private bool CheckInput()
    {
        bool check = true;
        if (!string.IsNullOrEmpty(txtInputTime.Text))
        {
            if (!PageValidate.IsDateTime(txtInputTime.Text))
            {
                MessageBox.Show(this, "记录时间格式错误！");
                check = false;
            }
        }
        else
        {
            MessageBox.Show(this, "记录时间不能为空！");
            check = false;
        }
        if (string.IsNullOrEmpty(ddlStockTypeStatue.SelectedValue))
        {
            MessageBox.Show(this, "请选择类型！");
            check = false;
        }

        return check;
    }
    #endregion

    #region 编辑页面时，初始化页面
    /// <summary>
    /// 编辑页面时，初始化页面
    /// </summary>
    protected void InitPage()
    {
        StockInfoOrder stockInfoOrder = BLLInstance.BllStockInfoOrder.GetModel(InfoOrderID);
        // Only an existing order owned by the current user is loaded; otherwise the form stays as
        // Page_Load set it.
        if (stockInfoOrder != null && stockInfoOrder.OwnerID == this.user.UserID)
        {
            if (Action == "editinfo" || Action == "confirminfo")
            {

                txtStockNumber.Text = stockInfoOrder.InfoNumber;
                // ddlSelect picks the saved type ID in the list that GetStockType filled earlier.
                StaticFunApp.ddlSelect(ddlStockTypeStatue, stockInfoOrder.StocktTypeID.ToString());
                txtInputTime.Text = stockInfoOrder.CreateDate.ToString();
                // The record time is locked once the order exists.
                txtInputTime.Enabled = false;
                txtInputer.Text = stockInfoOrder.Inputer;
                lblMoneyTotal.Text = stockInfoOrder.TotalMoney.ToString();
                txtRemarks.Text = stockInfoOrder.Remark;
                // Fills the hidden product and item fields that Save and Confirm later post back.
                GetProductID(stockInfoOrder.InfoOrderID);

            }

        }

    }
    #endregion

    #region 获取订单进货信息
    /// <summary>
    /// 获取订单进货信息
    /// </summary>
    /// <returns></returns>
    private StockInfoOrder GetStockInfoOrder()
    {
        // Builds a new model from the form rather than loading the stored row, so callers must set
        // InfoOrderID themselves before an update.
        StockInfoOrder stockInfoOrder = new StockInfoOrder();
        string invoiceNumber = txtStockNumber.Text;
        // DateTime.Parse and the Convert.ToInt32 below throw on bad input, so this is only called
        // after CheckInput has passed.
        DateTime createDate = DateTime.Parse(txtInputTime.Text);
        string remarks = txtRemarks.Text;

        stockInfoOrder.InfoNumber = invoiceNumber;
        stockInfoOrder.StocktTypeID = Convert.ToInt32(ddlStockTypeStatue.SelectedValue);
        stockInfoOrder.CreateDate = createDate;
        stockInfoOrder.Inputer = txtInputer.Text;
        // Status by mode and type: "bad" gets 2 when added or edited and 3 when confirmed; "baoyi"
        // gets 0 and 1. btnConfirm_Click treats 1 and 3 as already confirmed. StockDate is set on
        // add and confirm but not on edit; UpdateDate is set on edit and confirm.
        switch (Action)
        {
            case "addinfo":
                if (StockOrderType == "bad")
                {
                    stockInfoOrder.StockOrderType = StockOrderType;
                    stockInfoOrder.StockStatus = 2;
                    stockInfoOrder.StockDate = DateTime.Now;

                }
                else if (StockOrderType == "baoyi")
                {
                    stockInfoOrder.StockOrderType = StockOrderType;
                    stockInfoOrder.StockStatus = 0;
                    stockInfoOrder.StockDate = DateTime.Now;
                }
                break;
            case "editinfo":
                stockInfoOrder.UpdateDate = DateTime.Now;
                if (StockOrderType == "bad")
                {
                    stockInfoOrder.StockOrderType = StockOrderType;
                    stockInfoOrder.StockStatus = 2;

                }
                else if (StockOrderType == "baoyi")
                {
                    stockInfoOrder.StockOrderType = StockOrderType;
                    stockInfoOrder.StockStatus = 0;
                }
                break;
            case "confirminfo":
                stockInfoOrder.UpdateDate = DateTime.Now;
                if (StockOrderType == "bad")
                {
                    stockInfoOrder.StockOrderType = StockOrderType;
                    stockInfoOrder.StockStatus = 3;
                    stockInfoOrder.StockDate = DateTime.Now;

                }
                else if (StockOrderType == "baoyi")
                {
                    stockInfoOrder.StockOrderType = StockOrderType;
                    stockInfoOrder.StockStatus = 1;
                    stockInfoOrder.StockDate = DateTime.Now;
                }
                break;
            default:
                break;
        }

        // An empty hidden total is stored as 0; a non-numeric one makes Convert.ToDecimal throw.
        decimal moneyTotal = 0;
        if (!string.IsNullOrEmpty(hfMoneyTotal.Value))
        {
            moneyTotal = Convert.ToDecimal(hfMoneyTotal.Value);
        }
        stockInfoOrder.TotalMoney = moneyTotal;
        stockInfoOrder.OwnerID = this.user.UserID;
        stockInfoOrder.Remark = remarks;

        return stockInfoOrder;
    }
    #endregion

    #region 根据订单编号获取产品
    /// <summary>
    /// 根据订单编号获取产品
    /// </summary>
    /// <param name="infoid"></param>
    /// <returns></returns>
    private DataTable GetStockOrderItemByInfoOrderID(int infoid)
    {
        // Builds the filter by concatenating the ID, e.g. 42 gives "InfoOrderID =42".
        string strWhere = "InfoOrderID =" + infoid;
        DataTable dt = BLLInstance.BllStockItemOrder.GetList(strWhere).Tables[0];
        return dt;
    }
    #endregion

    #region 更新采购单明细产品数量
    /// <summary>
    /// 更新采购单明细产品数量
    /// </summary>
    /// <param name="itemIDStr">itemIDStr</param>
    private void UpdateProductCount(string itemIDStr)
    {
        // itemIDStr is a comma list of ItemOrderID values such as "101,102"; an empty list changes
        // nothing.
        if (!string.IsNullOrEmpty(itemIDStr))
        {
            string[] arr = itemIDStr.Split(',');
            for (int i = 0; i < arr.Length; i++)
            {
                int itemid = Convert.ToInt32(arr[i]);
                StockItemOrder model = BLLInstance.BllStockItemOrder.GetModel(itemid);
                // Item IDs with no stored row are skipped.
                if (model != null)
                {
                    int proID = Convert.ToInt32(model.ProductID.ToString());
                    int proCount = Convert.ToInt32(model.StockCount.ToString());

                    // Sign of the stock change by type: an item with StockCount 5 on product 7
                    // gives "Stocks=Stocks-5 where ProductID=7" for "bad" and Stocks+5 for
                    // "baoyi"; any other type skips the update.
                    string caozuo = "";
                    if (StockOrderType == "bad")
                    {

                        caozuo = "-";

                    }
                    else if (StockOrderType == "baoyi")
                    {
                        caozuo = "+";
                    }
                    if (caozuo != "")
                    {
                        string sql = "update HLShop_Product set Stocks=Stocks" + caozuo + proCount + " where ProductID=" + proID;
                        this.conn.Execute(sql);
                    }
                }
            }

        }
    }
    #endregion

    #region 获取信息产品
    private void GetProductID(int infoid)
    {
        if (infoid > 0)
        {
            DataTable dt = GetStockOrderItemByInfoOrderID(infoid);
            string proidStr = "";
            string proidCount = "";
            string itemStr = "";
            // For items with a ProductID, builds three lists; e.g. rows (item 101, product 12,
            // count 3) and (item 102, product 15, count 7) give "12,15", "12,3|15,7" and "101,102"
            // once the trailing separator is cut.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["ProductID"] != DBNull.Value)
                {
                    string proid = dt.Rows[i]["ProductID"].ToString();
                    string proCount = dt.Rows[i]["StockCount"].ToString();
                    proidStr += proid + ",";
                    proidCount += proid + "," + proCount + "|";
                    itemStr += dt.Rows[i]["ItemOrderID"].ToString() + ",";

                }
            }
            // Hidden fields are only written when at least one row qualified, so an order with no
            // products leaves their earlier values.
            if (proidStr != "")
            {
                hfProductID.Value = proidStr.Substring(0, proidStr.Length - 1);
                hfProductIDCount.Value = proidCount.Substring(0, proidCount.Length - 1);
            }
            if (itemStr != "")
            {
                hfItemID.Value = itemStr.Substring(0, itemStr.Length - 1);
            }

        }
    }
    #endregion

    #region 添加采购单记账--AddAccountAoucher
    /// <summary>
    /// Creates a voucher for the stock order, already marked as audited and posted by the current
    /// user, then its entry lines through AAIAddBySell; returns that result, or 0 when the voucher
    /// insert does not return a positive ID.
    /// </summary>
    private int AddAccountAoucher(int stockOrderID, string infoNumber)
    {
        int accid = 0;
        AccountAoucher accountAoucher = new AccountAoucher();

        accountAoucher.StockOrderID = stockOrderID;
        accountAoucher.AccountANumber = "JZPZ" + MelneNex.Common.StaticFun.TimeString(DateTime.Now);
        accountAoucher.AccountACount = 1;
        accountAoucher.AccountAExplain = "编号" + infoNumber + "的出库单记账凭证";
        accountAoucher.Inputer = this.user.UserName;
        accountAoucher.IsCaudit = true;
        accountAoucher.CauditName = this.user.UserName;
        accountAoucher.CauditDate = DateTime.Now;
        accountAoucher.IsAccount = true;
        accountAoucher.AccountName = this.user.UserName;
        accountAoucher.AccountDate = DateTime.Now;
        accountAoucher.InputDate = DateTime.Now;
        accountAoucher.OwnerID = this.user.UserID;

        int addaccountaouncher = BLLInstance.BllAccountAoucher.Add(accountAoucher);
        if (addaccountaouncher > 0)
        {
            accid = AAIAddBySell(addaccountaouncher);
        }

        return accid;
    }

    private int AAIAddBySell(int aainfoID)
    {
        int accountAccountAoucherItem = 0;

        decimal theBorrow = 0; //借方合计
        decimal theLoan = 0; //贷方合计

        decimal totalPrice = 0; //货款合计金额
        if (!string.IsNullOrEmpty(hfMoneyTotal.Value))
        {
            totalPrice = Convert.ToDecimal(hfMoneyTotal.Value);
        }
        decimal fareTotal = 0; //运输费合计金额
        decimal feeTotal = 0; //手续费合计金额
        decimal invoiceTotalPrice = 0; //发票费合计金额
        // Only the goods total comes from the form; fare, fee and invoice totals are fixed at 0
        // here, so moneyTotal is 0 as well.
        decimal moneyTotal = invoiceTotalPrice + feeTotal;

        // In add mode the BLL creates the lines from these totals; in edit mode existing lines are
        // adjusted by subject name and the method returns 0, because the result is only assigned
        // on add.
        switch (Action)
        {
            case "addinfo":
                accountAccountAoucherItem = BLLInstance.BllAccountAoucherItem.AccountAoucherItemAddBySell(aainfoID, moneyTotal, totalPrice, fareTotal, invoiceTotalPrice, feeTotal);
                break;
            case "editinfo":
                // With feeTotal at 0 as set above, this block is skipped.
                if (feeTotal > 0)
                {
                    bool checkFee = false;//应开账款
                    bool checkPrice = false;//货款
                    DataTable dt = BLLInstance.BllAccountAoucherItem.GetList("AccountAoucherID=" + aainfoID).Tables[0];
                    // Receivables lines get moneyTotal as debit and fee lines get feeTotal as
                    // credit; sales income, fare and invoice lines only mark that a price line is
                    // present.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        int itemID = Convert.ToInt32(dt.Rows[i]["AccountAItemID"].ToString());
                        int AAItemAccountSID = Convert.ToInt32(dt.Rows[i]["AAItemAccountSID"].ToString());
                        AccountAoucherItem aai = BLLInstance.BllAccountAoucherItem.GetModel(itemID);
                        if (aai != null)
                        {
                            aai.AccountAItemID = itemID;
                            MelneNex.Data.Model.AccountSubject AS = BLLInstance.BllAccountSubject.GetModel(AAItemAccountSID);
                            if (AS != null)
                            {

                                string AName = AS.AccountSName.Trim();
                                if (AName == "应收账款")
                                {
                                    aai.BorrowPrice = moneyTotal;
                                    BLLInstance.BllAccountAoucherItem.Update(aai);
                                    checkPrice = true;

                                }
                                else if (AName == "手续费")
                                {
                                    aai.LoanPrice = feeTotal;
                                    BLLInstance.BllAccountAoucherItem.Update(aai);
                                    checkFee = true;

                                }
                                else if (AName == "商品销售收入" || AName == "运输费" || AName == "发票费")
                                {
                                    checkPrice = true;
                                }
                            }

                        }
                    }
                    // A fee line is added only when a price line exists and no fee line was found.
                    if (checkPrice && !checkFee)
                    {
                        BLLInstance.BllAccountAoucherItem.AddAccountAoucherItem(aainfoID, 0, feeTotal, "销售出库单", "手续费"); //科目
                    }
                }

                break;
            default:
                break;
        }
        return accountAccountAoucherItem;

    }
    #endregion

    #region 保存信息
    /// <summary>
    /// 保存信息
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        // Nothing is written unless CheckInput passes.
        if (CheckInput())
        {

            StockInfoOrder stockInfoOrder = GetStockInfoOrder();
            string url = "DepotListManage.aspx?stockType=" + StockOrderType;
            switch (Action)
            {
                case "addinfo":
                    // Add mode inserts the header first and uses its new ID for the item rows
                    // built from hfProductStr; the success message needs both inserts to succeed,
                    // while the error message is only shown when the header insert fails.
                    int addStockOrderID = BLLInstance.BllStockInfoOrder.Add(stockInfoOrder);

                    if (addStockOrderID > 0)
                    {
                        int addstockOrderItemID = BLLInstance.BllStockItemOrder.AddStockOrderItem(addStockOrderID, txtStockNumber.Text, hfProductStr.Value);
                        if (addstockOrderItemID > 0)
                        {
                            WriteSuccessMsg("", "添加信息成功；请您重新检查信息是否有误，确认信息！", url);
                        }
                    }
                    else
                    {
                        WriteErrMsg("", "添加信息失败！", "");
                    }
                    break;
                case "editinfo":

                    // The stored order is reloaded to check ownership and that every posted item
                    // ID belongs to this order; it is then replaced by the form model, with
                    // InfoOrderID restored.
                    StockInfoOrder stockInfoOrder1 = BLLInstance.BllStockInfoOrder.GetModel(InfoOrderID);
                    if (stockInfoOrder1 != null && stockInfoOrder1.OwnerID == this.user.UserID && ItemsBelongToOrder(hfItemID.Value, InfoOrderID))
                    {
                        stockInfoOrder1 = stockInfoOrder;
                        stockInfoOrder1.InfoOrderID = InfoOrderID;

                        //step1)更新订单信息
                        bool checkStockInfoOrder = BLLInstance.BllStockInfoOrder.Update(stockInfoOrder1);
                        // Item rows are edited only after the header update has succeeded.
                        if (checkStockInfoOrder)
                        {
                            //step2)更新订单明细信息
                            bool checkStockOrderItem = BLLInstance.BllStockItemOrder.EditStockOrderItem(hfItemID.Value, hfProductStr.Value);
                            if (checkStockOrderItem)
                            {
                                WriteSuccessMsg("", "信息修改成功！", url);
                            }
                        }
                        else
                        {
                            WriteErrMsg("", "信息修改失败！", url);
                        }

                        stockInfoOrder.InfoOrderID = InfoOrderID;

                    }
                    break;
                default:
                    break;
            }
        }
    }
    #endregion

    #region 数量确认Button--Click
    /// <summary>
    /// 数量确认Button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnConfirm_Click(object sender, EventArgs e)
    {
        string url = "DepotListManage.aspx?stockType=" + StockOrderType;
        StockInfoOrder stockInfoOrder = BLLInstance.BllStockInfoOrder.GetModel(InfoOrderID);
        // Confirms only an order owned by the user, not already at status 1 or 3, of the same type
        // as the query stockType, and whose posted item IDs all belong to it; the status check
        // keeps stock from being changed twice for one order.
        if (stockInfoOrder != null && stockInfoOrder.OwnerID == this.user.UserID
            && stockInfoOrder.StockStatus != 1 && stockInfoOrder.StockStatus != 3
            && stockInfoOrder.StockOrderType == StockOrderType
            && ItemsBelongToOrder(hfItemID.Value, InfoOrderID))
        {
            // The confirmed statuses 3 and 1 come from GetStockInfoOrder, which reads Action, so
            // they are only written when the page was opened with Action=confirminfo.
            StockInfoOrder stockInfoOrder1 = GetStockInfoOrder();
            stockInfoOrder = stockInfoOrder1;
            stockInfoOrder.InfoOrderID = InfoOrderID;

            bool checkStockInfoOrder = BLLInstance.BllStockInfoOrder.Update(stockInfoOrder);
            if (checkStockInfoOrder)
            {
                //step2)更新订单明细信息
                bool checkStockOrderItem = BLLInstance.BllStockItemOrder.EditStockOrderItem(hfItemID.Value, hfProductStr.Value);
                // Stock counts change last, after the item rows are saved, because
                // UpdateProductCount reads StockCount back from the stored items.
                if (checkStockOrderItem)
                {
                    //修改产品个数
                    UpdateProductCount(hfItemID.Value);
                    WriteSuccessMsg("", "信息确认成功！", url);
                }
            }
            else
            {
                WriteErrMsg("", "信息确认失败！", url);
            }

        }
    }
    /// <summary>
    /// Wraps the order's item IDs in commas, e.g. ",101,102,", and looks for ",id,", so 10 does not
    /// match 101; spaces around posted IDs are trimmed, and an empty list counts as belonging.
    /// </summary>
    private bool ItemsBelongToOrder(string itemIDStr, int infoid)
    {
        if (string.IsNullOrEmpty(itemIDStr))
        {
            return true;
        }
        DataTable dt = GetStockOrderItemByInfoOrderID(infoid);
        string owned = ",";
        foreach (DataRow dr in dt.Rows)
        {
            owned += dr["ItemOrderID"].ToString() + ",";
        }
        foreach (string id in itemIDStr.Split(','))
        {
            if (owned.IndexOf("," + id.Trim() + ",") < 0)
            {
                return false;
            }
        }
        return true;
    }
    #endregion

    #region 删除采购单Button--DeleteInfo
    /// <summary>
    /// 删除采购单Button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnDeleteInfo_Click(object sender, EventArgs e)
    {
        string urlUrl = "DepotListManage.aspx?stockType=" + StockOrderType;
        // Deletion is only done for "bad" orders; for any other type the click does nothing.
        if (StockOrderType == "bad")
        {
            bool del = DelStockInfoAndItem(Convert.ToInt32(InfoOrderID), StockOrderType);
            if (del)
            {
                WriteSuccessMsg("", "信息删除成功！", urlUrl);
            }
            else
            {
                WriteErrMsg("", "信息删除失败！", urlUrl);
            }
        }
    }
    /// <summary>
    /// 删除出库单
    /// </summary>
    /// <param name="infoid"></param>
    /// <returns></returns>
    private bool DelStockInfoAndItem(int infoid, string stockOrderType)
    {
        // Returns false when the ID is not positive or the order is missing or not the user's;
        // otherwise the result is that of the final header delete.
        bool del = false;
        if (infoid > 0)
        {
            StockInfoOrder stockInfoOrder = BLLInstance.BllStockInfoOrder.GetModel(infoid);
            if (stockInfoOrder != null && stockInfoOrder.OwnerID == this.user.UserID)
            {
                DataTable dt = BLLInstance.BllStockItemOrder.GetList("InfoOrderID=" + infoid).Tables[0];
                foreach (DataRow dr in dt.Rows)
                {
                    int itemOrderID = Convert.ToInt32(dr["ItemOrderID"].ToString());
                    int proID = Convert.ToInt32(dr["ProductID"].ToString());
                    int proCount = Convert.ToInt32(dr["StockCount"].ToString());

                    if (itemOrderID > 0)
                    {
                        del = BLLInstance.BllStockItemOrder.Delete(itemOrderID);
                        if (del)
                        {
                            // Only a confirmed (status 3) "bad" order has had its quantities
                            // subtracted, so only then are they added back, one item at a time
                            // after its row is deleted.
                            if (stockInfoOrder.StockOrderType == "bad")
                            {
                                if (stockInfoOrder.StockStatus == 3)
                                {
                                    //增加产品数量
                                    string sql = "update HLShop_Product set Stocks=Stocks+" + proCount + " where ProductID=" + proID;
                                    this.conn.Execute(sql);
                                }
                            }
                        }
                    }
                }
                // The header is deleted even if an item delete failed.
                del = BLLInstance.BllStockInfoOrder.Delete(infoid);
            }
        }
        return del;
    }
    #endregion

    #region 取消Button--Click
    public void btnCancle_Click(object sender, EventArgs e)
    {
        // Returns to the list for the same stockType without saving.
        Response.Redirect("DepotListManage.aspx?stockType=" + StockOrderType);
    }
    #endregion
}
