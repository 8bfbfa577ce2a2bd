/*
 * Lists order receivables whose receipt end date has passed and whose received amount is still
 * below the amount due, ten per page, with per-row and total outstanding amounts. BindData drives
 * the page: GetQuery turns the buyer name and date filters into SQL conditions and fills linkHead,
 * and GetQueryByOrder picks the sort. The rows, running totals and paging links are then built
 * from them. Filters come from the query string on first load and from the text boxes after a
 * postback, so the search button and the paging links lead to the same query.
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
using MelneNex.Data.Bll;
using MelneNex.Common;


/// <summary>
/// 过期应收账款管理
/// </summary>
public partial class Admin_Admin_JXC_OverdueReceiptMoney : MelneNex.Web.Admin.Admin
{

    /// <summary>
    /// 链接参数
    /// </summary>
    private string linkHead = "";
    /// <summary>
    /// 前链接
    /// </summary>
    private string beforeUrl = "Admin_JXC_OverdueReceiptMoney.aspx?MenuName=财务管理&FileName=应收账款管理";


    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(43))//判权
        {
            WriteLog("Modidy", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "Admin_JXC_OverdueReceiptMoney");
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            BindData();
        }
    }

    /// <summary>
    /// 拼接查询条件
    /// </summary>
    /// <returns></returns>
    protected string GetQuery()
    {
        string strWhere = "";
        //Fetch为读取部分地址栏参数的类
        //从地址栏读出“买家昵称”参数
        string buyerName = Fetch.Get("BuyerName");
        // On first load a value in the query string wins over the text box and is copied into it,
        // so paging links keep the filter and the box shows it.
        if (!IsPostBack && !String.IsNullOrEmpty(buyerName))
        {
            txtSearchBuyerName.Text = buyerName;
        }
        else
        {
            buyerName = txtSearchBuyerName.Text;
        }
        if (!String.IsNullOrEmpty(buyerName))
        {
            // Each condition starts with and because it is appended after the fixed where clause
            // in BindData; quotes are doubled so the name stays inside the SQL string.
            strWhere = strWhere + " and o.BuyerName like '%" + buyerName.Replace("'", "''") + "%'";
            // linkHead carries each active filter into the paging URL; the value is
            // URL-encoded here.
            linkHead = linkHead + "&BuyerName=" + HttpUtility.UrlEncode(buyerName);
        }

        //从地址栏读出“开始时间”参数
        string BeginTime = Fetch.Get("BeginTime");
        if (!IsPostBack && !string.IsNullOrEmpty(BeginTime))
        {
            this.txtSearchBeginDate.Text = BeginTime;
        }
        else
        {
            BeginTime = txtSearchBeginDate.Text;
        }
        if (!string.IsNullOrEmpty(BeginTime))
        {
            // DATEDIFF(DD, InputTime, begin) <= 0 keeps orders entered on or after the begin day,
            // whatever their time of day.
            strWhere += " and DATEDIFF(DD, o.InputTime,'" + BeginTime.Replace("'", "''") + "')<=0";
            linkHead = linkHead + "&BeginTime=" + HttpUtility.UrlEncode(BeginTime);
        }

        //从地址栏读出“结束时间”参数
        string EndTime = Fetch.Get("EndTime");
        if (!IsPostBack && !string.IsNullOrEmpty(EndTime))
        {
            this.txtSearchEndDate.Text = EndTime;
        }
        else
        {
            EndTime = txtSearchEndDate.Text;
        }
        if (!string.IsNullOrEmpty(EndTime))
        {
            //判断开始时间与结束时间的大小关系
            if (!string.IsNullOrEmpty(BeginTime))
            {
                // Convert.ToDateTime throws on text that is not a date, so both boxes must hold
                // parseable dates when both are filled.
                if (Convert.ToDateTime(BeginTime) > Convert.ToDateTime(EndTime))
                {//若结束时间早于开始时间，弹出提示信息
                    this.WriteErrMsg("", MelneNex.Common.Language.Get("Common/DateTimeErr"), "");
                }
            }

            // The >= 0 test keeps orders entered on or before the end day, so the whole end day is
            // included.
            strWhere += "and DATEDIFF(DD, o.InputTime,'" + EndTime.Replace("'", "''") + "')>=0";
            linkHead = linkHead + "&EndTime=" + HttpUtility.UrlEncode(EndTime);
        }


        return strWhere;
    }

    /// <summary>
    /// 排序
    /// </summary>
    /// <returns></returns>
    private string GetQueryByOrder()
    {
        // The default sort is newest stock order first; when either date box has text, orders sort
        // by entry time instead. It reads the text boxes, so it must run after GetQuery has copied
        // query string dates into them.
        string strOrder = "order by sio.InfoOrderID desc";

        //按照开始结束时间倒序查询订单
        string BeginTime = this.txtSearchBeginDate.Text.Trim();
        string EndTime = this.txtSearchEndDate.Text.Trim();
        if (!string.IsNullOrEmpty(BeginTime) || !string.IsNullOrEmpty(EndTime))
        {
            strOrder = "order by o.InputTime desc";
        }

        return strOrder;
    }


    //绑定数据
    public void BindData()
    {
        string strWhere = GetQuery();
        string strOrder = GetQueryByOrder();
        int PageIndex = 0;
        // A missing pageindex leaves PageIndex at 0; a value that GetID reads as 0 becomes page 1.
        if (Fetch.Get("pageindex") != null)
        {
            PageIndex = Fetch.GetID("pageindex");
            if (PageIndex == 0)
            {
                PageIndex = 1;
            }
        }
        //fromSql Sql 语句固定开始部分
        string fromSql = " from HLJXC_StockInfoOrder as sio,HLShop_Order as o where ReceiptMoney>AlreadyReceiptMoney and ReceiptEndDate < GETDATE() and o.OrderFormID=sio.OrderID  ";
        int pageSize = 10;
        ClientByPage clientByPage = new MelneNex.Data.Bll.ClientByPage();
        int recordCount = clientByPage.GetListCount("select count(*)" + fromSql + strWhere);
        // Row bounds for ROW_NUMBER: page 3 with ten rows per page gives rows 21 to 30.
        int startIndex = (PageIndex - 1) * pageSize + 1;
        int endIndex = PageIndex * pageSize;
        //estSql Sql 语句固定开始部分
        string estSql = "ROW_NUMBER() OVER (" + strOrder + ") as row,o.BuyerName,o.InputTime,sio.* ";
        string listSql = "select " + estSql + fromSql + strWhere;

        DataTable dt = clientByPage.GetListPage(listSql, "row", startIndex, endIndex);
        rptList.DataSource = dt;
        rptList.DataBind();

        decimal d_ReceiptMoney = 0;
        decimal d_AlreadyReceiptMoney = 0;
        decimal d_NoReceiptMoney = 0;
        for (int i = 0; i < rptList.Items.Count; i++)
        {
            // The row label continues across pages: item 0 on page 3 shows 21.
            int j = i + 1;
            if (PageIndex > 0)
            {
                j = (PageIndex - 1) * pageSize + j;
            }

            Label lblRow = (Label)rptList.Items[i].FindControl("lblRow");
            lblRow.Text = j.ToString();

            Label lblReceiptMoney = (Label)rptList.Items[i].FindControl("lblReceiptMoney");
            Label lblAlreadyReceiptMoney = (Label)rptList.Items[i].FindControl("lblAlreadyReceiptMoney");

            Label lblNoReceiptMoney = (Label)rptList.Items[i].FindControl("lblNoReceiptMoney");//需要计算得出的
            if (lblNoReceiptMoney != null)
            {
                // The outstanding amount is computed from the bound label texts, for example
                // 1200.00 minus 450.50 gives 749.50; a row with either label empty adds nothing to
                // the totals.
                if (!String.IsNullOrEmpty(lblReceiptMoney.Text) && !String.IsNullOrEmpty(lblAlreadyReceiptMoney.Text))
                {
                    decimal de_lblReceiptMoney = Convert.ToDecimal(lblReceiptMoney.Text);
                    decimal de_lblAlreadyReceiptMoney = Convert.ToDecimal(lblAlreadyReceiptMoney.Text);
                    lblNoReceiptMoney.Text = (de_lblReceiptMoney - de_lblAlreadyReceiptMoney).ToString();
                    d_ReceiptMoney += de_lblReceiptMoney;
                    d_AlreadyReceiptMoney += de_lblAlreadyReceiptMoney;
                    d_NoReceiptMoney += Convert.ToDecimal(lblNoReceiptMoney.Text);
                }
            }
        }
        //累计
        Label lblTotalReceiptMoney = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalReceiptMoney");
        Label lblTotalAlreadyReceiptMoney = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalAlreadyReceiptMoney");
        Label lblTotalNoReceiptMoney = (Label)rptList.Controls[rptList.Controls.Count - 1].FindControl("lblTotalNoReceiptMoney");
        lblTotalReceiptMoney.Text = d_ReceiptMoney.ToString();
        lblTotalAlreadyReceiptMoney.Text = d_AlreadyReceiptMoney.ToString();
        lblTotalNoReceiptMoney.Text = d_NoReceiptMoney.ToString();




        //绑定分页页码
        CurrPageLinks link = new CurrPageLinks();
        // The paging URL ends in &pageindex with the filters from linkHead before it, so the page
        // links keep the current search.
        string url = beforeUrl + linkHead + "&pageindex";
        string tabinfo = "条记录&nbsp;每页" + pageSize + "条记录&nbsp;";
        this.ltrPagePanel.Text = link.CurrPageLink(PageIndex, pageSize, recordCount, tabinfo, url);
    }


    protected void btnSearch_Click(object sender, EventArgs e)
    {
        BindData();
    }
}
