/*
 * Lists, views, edits and deletes the signed-in seller's sales outbound stock orders. On the first
 * request Page_Load routes by ActionTabInfo: "checkinfo" shows a read-only detail panel,
 * "editinfo" shows the same detail with editable fields, and anything else shows the paged list.
 * The list path runs GetQuery, then GetQueryByOrder, then the paged query. GetQuery also fills
 * linkHead so that pager links repeat the filters. Delete and save both check ownership with
 * IsSellerOrder before changing data. Save changes only the inputer, receipt end date and remark.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.Security;
using MelneNex.Data.Bll;
using MelneNex.Common;
using MelneNex.Data; 
using MelneNex.Web;

public partial class Member_JXC_StockOrderSaleSearch : MelneNex.Web.Shop.Member.Member
{
    protected void Page_Load(object sender, EventArgs e)
    { 
        if (!IsPostBack)
        {
            ShowPanelDisplay(ActionTabInfo);
        }
    }

    /// <summary>
    /// A query-string value overrides the field on every get, so a set value survives only when
    /// infoOrderID is absent. Convert.ToInt32 throws FormatException on non-numeric text.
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
    private int infoOrderID = 0;
    /// <summary>
    /// Both detail modes share InitPage. They differ only in whether textboxes or labels are shown
    /// and whether btnSave is visible. The list mode hides the detail panel and binds the list.
    /// </summary>
    protected void ShowPanelDisplay(string DisplayName)
    { 
        switch (DisplayName)
        {
            case "checkinfo":
                pnlManage.Visible = false;
                pnlDetail.Visible = true;
                ltrTitle.Text = "详细信息";
                txtInputer.Attributes.Add("style", "display:none;");
                txtReceiptEndDate.Attributes.Add("style", "display:none;");
                txtRemarks.Attributes.Add("style", "display:none;");
                lblInputer.Attributes.Add("style", "display:block;");
                lblReceiptEndDate.Attributes.Add("style", "display:block;");
                lblRemarks.Attributes.Add("style", "display:block;");
                btnSave.Attributes.Add("style", "display:none;");
                InitPage(); 
                break;
            case "editinfo":
                pnlManage.Visible = false;
                pnlDetail.Visible = true;
                ltrTitle.Text = "修改销售出库单";
                txtInputer.Attributes.Add("style", "display:block;");
                txtReceiptEndDate.Attributes.Add("style", "display:block;");
                txtRemarks.Attributes.Add("style", "display:block;");
                lblInputer.Attributes.Add("style", "display:none;");
                lblReceiptEndDate.Attributes.Add("style", "display:none;");
                lblRemarks.Attributes.Add("style", "display:none;");
                // An empty display value lets the button fall back to its default display.
                btnSave.Attributes.Add("style", "display:;"); 
                InitPage(); 
                break;
            default:
                pnlManage.Visible = true;
                pnlDetail.Visible = false; 
                BindData();
                break;
        }
    }
    /// <summary>
    /// Collects "&amp;Key=value" fragments in GetQuery. Because it starts empty on each request,
    /// any URL built before GetQuery runs carries no filters.
    /// </summary>
    private string linkHead = "";
    protected void InitPage()
    {
        

        // A missing or zero id leaves every detail label and the item repeater untouched.
        if (InfoOrderID > 0)
        {
            string sql = "select o.BuyerName,MoneyGoods,Deliver_TotalPrice,Invoice_TotalPrice,sio.* "
                + "from HLJXC_StockInfoOrder as sio,HLShop_Order as o where sio.OrderID=o.OrderFormID and o.SalerID=" + user.UserID + " and sio.InfoOrderID=" + InfoOrderID + "";
            DataTable dt = conn.GetDataTable(sql);
            // The SalerID condition means another seller's id matches no row and the labels stay
            // empty. If several rows match, the last one's values remain.
            foreach (DataRow dr in dt.Rows)
            {
                lblStockNumber.Text = dr["InfoNumber"].ToString();
                lblInputTime.Text = dr["CreateDate"].ToString();
                lblInputer.Text = dr["Inputer"].ToString();
                lblReceiptEndDate.Text = dr["ReceiptEndDate"].ToString();
                lblDeliver_TotalPrice.Text = dr["Deliver_TotalPrice"].ToString();
                lblInvoice_TotalPrice.Text = dr["Invoice_TotalPrice"].ToString();
                lblMoneyGoods.Text = dr["MoneyGoods"].ToString();
                lblReceiptMoney.Text = dr["ReceiptMoney"].ToString();
                lblAreadyReceiptMoney.Text = dr["AlreadyReceiptMoney"].ToString();
                lblFee.Text = dr["Fee"].ToString();
                lblBuyerName.Text = dr["BuyerName"].ToString();
                lblPayTime.Text = dr["ReceiptDate"].ToString();
                lblRemarks.Text = dr["Remark"].ToString();
                // Only edit mode seeds the textboxes, which start from the stored values.
                if (ActionTabInfo == "editinfo")
                {
                    txtInputer.Text = dr["Inputer"].ToString();
                    txtReceiptEndDate.Text = dr["ReceiptEndDate"].ToString();
                    txtRemarks.Text = dr["Remark"].ToString();
                } 
            }

            //设置明细信息
            string sqlItem = "select ProductID,ProductName,ProductType,Goods_serial,ProductSmallImageUrl,StockDate,Unit,Price,StockCount "
                + "from View_JXC_StockOrderInfoItemProduct where OwnerID=" + user.UserID + " and InfoOrderID=" + InfoOrderID;
            DataTable itemTable = conn.GetDataTable(sqlItem);
            rptItemInfo.DataSource = itemTable;
            rptItemInfo.DataBind();
            if (!(itemTable.Rows.Count > 0))
            {
                // The repeater's last control is taken as its footer, and the no-data message is
                // written into its lblFootExplain.
                Label lblFootExplain = ((Label)rptItemInfo.Controls[rptItemInfo.Controls.Count - 1].FindControl("lblFootExplain"));
                lblFootExplain.Text = "<tr><td colspan='7' align='center'>没有符合条件的数据！</td></tr>";
            }

            for (int i = 0; i < rptItemInfo.Items.Count; i++)
            {
                HiddenField hfItemPrice = ((HiddenField)rptItemInfo.Items[i].FindControl("hfItemPrice"));
                HiddenField hfItemStockCount = ((HiddenField)rptItemInfo.Items[i].FindControl("hfItemStockCount"));
                Label lblItemMoney = ((Label)rptItemInfo.Items[i].FindControl("lblItemMoney"));
                // Line money is price times count. For example, 12.50 × 4 gives 50.00. Rows with a
                // missing or empty hidden field keep whatever lblItemMoney already holds.
                if (hfItemPrice != null && hfItemStockCount != null)
                {
                    if (!string.IsNullOrEmpty(hfItemPrice.Value) && !string.IsNullOrEmpty(hfItemStockCount.Value))
                    {
                        decimal dItemPrice = Convert.ToDecimal(hfItemPrice.Value);
                        int dItemStockCount = Convert.ToInt32(hfItemStockCount.Value);
                        decimal dItemMoney = dItemPrice * dItemStockCount;
                        lblItemMoney.Text = dItemMoney.ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The "?1=1" lets linkHead fragments and "&amp;pageindex" start with "&amp;".
    /// </summary>
    private string beforeUrl = "StockOrderSaleSearch.aspx?1=1";

    /// <summary>
    /// 获取查询条件
    /// </summary>
    /// <returns></returns>
    protected string GetQuery()
    {
        // Each filter prefers the Fetch.Get value and copies it into its textbox so the form shows
        // it. Otherwise it uses the textbox text. Single quotes are doubled before the value goes
        // into SQL. linkHead receives the value unchanged.
        string condition = "";
        string beginTime = Fetch.Get("BeginTime");
        if (!string.IsNullOrEmpty(beginTime))
        {
            txtSearchBeginDate.Text = beginTime;
        }
        else
        {
            beginTime = txtSearchBeginDate.Text;
        }
        if (!string.IsNullOrEmpty(beginTime))
        {
            // DATEDIFF(day, ReceiptDate, begin) <= 0 keeps orders whose receipt day is on or after
            // the begin day.
            condition = condition + " and DATEDIFF(DD, ReceiptDate,'" + beginTime.Replace("'", "''") + "')<=0";
            linkHead = linkHead + "&BeginTime=" + beginTime;
        }
        string endTime = Fetch.Get("EndTime");
        if (!string.IsNullOrEmpty(endTime))
        {
            txtSearchEndDate.Text = endTime;
        }
        else
        {
            endTime = txtSearchEndDate.Text;
        }
        if (!string.IsNullOrEmpty(endTime))
        {
            if (!string.IsNullOrEmpty(beginTime))
            {
                // When both dates are present and begin is later than end, an error is reported
                // through WriteErrMsg. Convert.ToDateTime throws on text it cannot parse.
                if (Convert.ToDateTime(beginTime) > Convert.ToDateTime(endTime))
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
            }
            // A result >= 0 keeps orders whose receipt day is on or before the end day, so with
            // the begin day the range includes both ends.
            condition = condition + "and DATEDIFF(DD, ReceiptDate,'" + endTime.Replace("'", "''") + "')>=0";
            linkHead = linkHead + "&EndTime=" + endTime;
        }

        string infoNumber = Fetch.Get("InfoNumber");
        if (!string.IsNullOrEmpty(infoNumber))
        {
            txtSearchInfoNumber.Text = infoNumber;
        }
        else
        {
            infoNumber = txtSearchInfoNumber.Text;
        }
        if (!string.IsNullOrEmpty(infoNumber))
        {
            // The like pattern matches the text anywhere inside InfoNumber.
            condition = condition + " and InfoNumber like '%" + infoNumber.Replace("'", "''") + "%'";
            linkHead = linkHead + "&InfoNumber=" + infoNumber;
        }

        return condition;
    }

    /// <summary>
    /// 获取排序
    /// </summary>
    /// <returns></returns>
    private string GetQueryByOrder()
    {
        // Reads the textboxes, which GetQuery may have filled from the query string, so it must
        // run after GetQuery. Any date filter switches the sort to ReceiptDate descending.
        string order = "order by sio.InfoOrderID desc";
        string startDateTime = txtSearchBeginDate.Text.Trim();
        string endDateTime = txtSearchEndDate.Text.Trim();
        if (!string.IsNullOrEmpty(startDateTime) || !string.IsNullOrEmpty(endDateTime))
        {
            order = "order by ReceiptDate desc";
        }
        return order;
    }


    public void BindData()
    {
        string query = GetQuery();
        string order = GetQueryByOrder();

        int pageindex = 0;
        // Page numbers start at 1, and a value of 0 is turned into 1. For example, page 3 covers
        // rows 21 to 30 of the ROW_NUMBER order.
        if (Fetch.Get("pageindex") != null)
        {
            pageindex = Fetch.GetID("pageindex");
            if (pageindex == 0)
                pageindex = 1;
        }

        // Limits rows to this seller's orders of StockOrderType 'outSell'. The count and page
        // queries share this text and the filters, so their totals match.
        string Table = " from HLJXC_StockInfoOrder as sio,HLShop_Order as o where sio.OrderID=o.OrderFormID and StockOrderType='outSell' and o.SalerID=" + user.UserID + " ";
        int PageSize = 10; //每页记录数 

        int recordCount = BLLInstance.BllClientByPage.GetListCount("select count(*)" + Table + query);

        int pageIndex = (pageindex - 1) * PageSize + 1;
        int PageRecord = pageindex * PageSize;
        string Parameters = "ROW_NUMBER() OVER (" + order + ") as row,o.BuyerName,MoneyGoods,Deliver_TotalPrice,Invoice_TotalPrice,sio.* ";
        string sql = "select " + Parameters + Table + query;
        DataTable table = BLLInstance.BllClientByPage.GetListPage(sql, "row", pageIndex, PageRecord);
        rptList.DataSource = table;
        rptList.DataBind();


        // The sums cover only the rows bound on the current page, not every matching record.
        // Convert.ToDecimal throws if a label's text is empty or not numeric. Items missing any of
        // the three labels are skipped.
        decimal totalFee = new decimal(0);
        decimal totalReceiptMoney = new decimal(0);
        decimal totalAlreadyReceiptMoney = new decimal(0);
        for (int i = 0; i < rptList.Items.Count; i++)
        {
            Label lblTotalFee = ((Label)rptList.Items[i].FindControl("lblTotalFee"));
            Label lblTotalReceiptMoney = ((Label)rptList.Items[i].FindControl("lblTotalReceiptMoney"));
            Label lblTotalAlreadyReceiptMoney = ((Label)rptList.Items[i].FindControl("lblTotalAlreadyReceiptMoney"));
            if (lblTotalFee != null && lblTotalReceiptMoney != null && lblTotalAlreadyReceiptMoney != null)
            {
                decimal TotalFee = Convert.ToDecimal(lblTotalFee.Text);
                totalFee = totalFee + TotalFee;
                decimal TotalReceiptMoney = Convert.ToDecimal(lblTotalReceiptMoney.Text);
                totalReceiptMoney = totalReceiptMoney + TotalReceiptMoney;
                decimal TotalAlreadyReceiptMoney = Convert.ToDecimal(lblTotalAlreadyReceiptMoney.Text);
                totalAlreadyReceiptMoney = totalAlreadyReceiptMoney + TotalAlreadyReceiptMoney;
            }
        }
        // The footer is taken as the repeater's last control. This assumes the template defines a
        // footer with these labels.
        Label lblFootTotalFee = ((Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblFootTotalFee"));
        Label lblFootTotalReceiptMoney = ((Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblFootTotalReceiptMoney"));
        Label lblFootTotalAlreadyReceiptMoney = ((Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblFootTotalAlreadyReceiptMoney"));
        lblFootTotalFee.Text = totalFee.ToString();
        lblFootTotalReceiptMoney.Text = totalReceiptMoney.ToString();
        lblFootTotalAlreadyReceiptMoney.Text = totalAlreadyReceiptMoney.ToString();
      
        // linkHead was filled by GetQuery earlier in this call, so the pager links keep the active
        // filters.
        string url = beforeUrl + linkHead + "&pageindex";
        ltrPagePanel.Text = CurrPageLinks.instance.CurrPageLinkStr(pageindex, PageSize, recordCount, "条记录&nbsp;每页" + PageSize + "条记录&nbsp;", url,true);
    }

    protected void Button_Command(object sender, CommandEventArgs e)
    {
        // On a postback GetQuery has not run yet, so linkHead is empty and the return URL carries
        // no filters.
        string url = beforeUrl + linkHead + "&pageindex";
        switch (e.CommandName)
        {
            // CommandArgument holds the InfoOrderID. Deletion goes ahead only when the order
            // exists and IsSellerOrder confirms it belongs to this seller.
            case "DelInfo":
                string delInfoOrderID = e.CommandArgument.ToString();
                MelneNex.Data.Model.StockInfoOrder smodel = BLLInstance.BllStockInfoOrder.GetModel(Convert.ToInt32(delInfoOrderID));
                if (smodel != null && IsSellerOrder(Convert.ToInt32(delInfoOrderID)))
                {

                    // Any voucher whose StockOrderID points at this order blocks the deletion.
                    DataTable table = BLLInstance.BllAccountAoucher.GetList("StockOrderID=" + delInfoOrderID).Tables[0];
                    if (table.Rows.Count > 0)
                    {
                        WriteErrMsg("", "库单中有凭证信息，不能删除！", url);
                    }
                    else
                    {
                        bool result = false;
                        // The item rows are deleted one by one before the header row. result is
                        // overwritten by the header delete, so item outcomes do not affect the
                        // message.
                        DataTable dt = BLLInstance.BllStockItemOrder.GetList("InfoOrderID=" + delInfoOrderID).Tables[0];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            int itemOrderID = Convert.ToInt32(dt.Rows[i]["ItemOrderID"].ToString());
                            MelneNex.Data.Model.StockItemOrder simodel = BLLInstance.BllStockItemOrder.GetModel(itemOrderID);
                            if (simodel != null)
                            {
                                result = BLLInstance.BllStockItemOrder.Delete(itemOrderID);
                            }
                        }
                        result = BLLInstance.BllStockInfoOrder.Delete(Convert.ToInt32(delInfoOrderID));
                        // No message is shown when the header delete returns false.
                        if (result)
                        {
                            WriteSuccessMsg("", "删除信息成功！", url);
                        }
                    }

                }

                break;
        }
    }


    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // Rebinds with the textbox values, but a BeginTime, EndTime or InfoNumber from Fetch.Get
        // still takes precedence.
        BindData();
    }



    private bool IsSellerOrder(int orderID)
    {
        // Returns true when at least one stock order with this id joins to a shop order whose
        // SalerID is the current user.
        string sql = "select sio.InfoOrderID from HLJXC_StockInfoOrder as sio,HLShop_Order as o where sio.OrderID=o.OrderFormID and o.SalerID="
            + user.UserID + " and sio.InfoOrderID=" + orderID;
        DataTable dt = conn.GetDataTable(sql);
        return dt != null && dt.Rows.Count > 0;
    }

    private bool CheckInput()
    {
        bool result = true;
        // An empty receipt end date passes, and a non-empty one must satisfy
        // PageValidate.IsDateTime.
        if (!string.IsNullOrEmpty(txtReceiptEndDate.Text))
        {
            if (!PageValidate.IsDateTime(txtReceiptEndDate.Text))
            {
                MessageBox.Show(this, "收款期限格式错误！");
                result = false;
            }
        }
        return result;
    }
    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (CheckInput())
        {
            // The id comes from the query string through InfoOrderID, so a form posted without
            // infoOrderID saves nothing.
            if (InfoOrderID > 0)
            {
                MelneNex.Data.Model.StockInfoOrder model = BLLInstance.BllStockInfoOrder.GetModel(InfoOrderID);
                if (model != null && IsSellerOrder(InfoOrderID))
                {
                    string Remark = txtRemarks.Text;
                    model.InfoOrderID = InfoOrderID;
                    model.UpdateDate = DateTime.Now;
                    model.Inputer = txtInputer.Text;
                    // An empty date box keeps the stored ReceiptEndDate rather than clearing it.
                    if (!string.IsNullOrEmpty(txtReceiptEndDate.Text))
                    {
                        DateTime ReceiptEndDate = DateTime.Parse(txtReceiptEndDate.Text);
                        model.ReceiptEndDate = ReceiptEndDate;
                    }
                    model.Remark = Remark;

                    bool result = BLLInstance.BllStockInfoOrder.Update(model);
                    // When the update returns false, nothing is shown and the page stays as it is.
                    if (result)
                    {
                        WriteSuccessMsg("", "修改销售出库单信息成功！", "StockOrderSaleSearch.aspx");
                    }
                }
            }
        }
    }
}
