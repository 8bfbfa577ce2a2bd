/*
 * Lists online payment records with paging and optional filters on order number and user name. It
 * also runs a manual repair that credits a pending payment to the user's balance. Page_Load sends
 * "action=repair" requests to Repay, and first loads to BindList. BindList fills a WHERE clause
 * and parameter list through Questing, then asks the pager for one page of HL_PayOnline rows.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Common;

public partial class SeltaRa_Admin_PayOnLine : MelneNex.Web.Admin.Admin
{
    //初始化分页器
    private MelneNex.Web.Pagination _pageHand = null;
    public MelneNex.Web.Pagination pageHand 
    {
        get
        {
            // Created once per page instance; later calls return the same configured pager.
            if (_pageHand == null)
            {
                _pageHand = new MelneNex.Web.Pagination();

                _pageHand.SQL_CloseTablePre = false;

                // The subquery adds each payment's bank title as an eBankName column next to all
                // HL_PayOnline columns.
                _pageHand.SQL_Fields = "*,(Select PayTitle From HL_OnlinePaySeting Where HL_PayOnline.eBankID=HL_OnlinePaySeting.ID) as eBankName";

                _pageHand.P_Object = "记录";

                return _pageHand;
            }
            else
            {
                return _pageHand;
            }
        }
    }
    private string wherestr = string.Empty;
    private string linkhead = string.Empty;
    private IDbDataParameter[] param;//参数
    private ArrayList al = new ArrayList();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Fetch.Get("action") == "repair")
        {
            Repay();
        }
        else if (!IsPostBack)
        {
            BindList();
        }
        
    }

    protected void BindList()
    {
        Questing();

        // A missing or zero page number falls back to the first page.
        int page = Fetch.GetID("page");

        if (page == 0)
            page = 1;

        int pageSize = GridView1.PageSize;

        // Parameters are passed only when a filter was added; otherwise the query runs with null
        // parameters.
        if (al.Count > 0)
        {
            param = new IDbDataParameter[al.Count];

            al.CopyTo(param, 0);
        }

        if (param != null)
            GridView1.DataSource = pageHand.GetDataTable("HL_PayOnline", page, pageSize, "OnlinePayID", wherestr, "", conn, param);
        else
            GridView1.DataSource = pageHand.GetDataTable("HL_PayOnline", page, pageSize, "OnlinePayID", wherestr, "", conn, null);

        GridView1.DataBind();

        // linkhead carries the active filters into the pager's page links.
        pageHand.P_LinkHead = linkhead;
        PagePanel.Text = pageHand.ShowPagePanel();
    }

    protected void OnSelect(object sender, EventArgs e)
    {
        BindList();
    }

    /// <summary>
    /// 根据查询条件值返回查询字符串
    /// </summary>
    protected void Questing()
    {
        //订单编号
        string PayNum = Fetch.Get("PayNum");
        // A query-string value takes priority and is echoed into the textbox; otherwise the
        // textbox value is used.
        if (PayNum != string.Empty)
            TxtPayNum.Text = PayNum;
        else
            PayNum = TxtPayNum.Text;

        if (PayNum != string.Empty)
        {
            wherestr += "and PayNum=@PayNum ";

            al.Add(conn.CreateParameter("@PayNum", DbType.String, PayNum));

            // The value in the paging link is URL-decoded before being appended to linkhead.
            linkhead += "&PayNum=" + Server.UrlDecode(PayNum);
        }

        //用户名
        string un = Fetch.Get("un");
        if (un != string.Empty)
            TxtUserName.Text = un;
        else
            un = TxtUserName.Text;

        if (un != string.Empty)
        {
            wherestr += "and UserName like '%'+@UserName+'%' ";

            al.Add(conn.CreateParameter("@UserName", DbType.String, un));

            linkhead += "&un=" + Server.UrlDecode(un);
        }

        if (wherestr != string.Empty)
        {
            // Turns the leading "and" into WHERE. "and PayNum=@PayNum and UserName like ..."
            // becomes "andand PayNum...", then "where PayNum=@PayNum and UserName like ...".
            wherestr = "and" + wherestr;
            wherestr = wherestr.Replace("andand", "where");
        }
    }

    /// <summary>
    /// 执行手动余额修正操作
    /// </summary>
    protected void Repay()
    {
        int ID = Fetch.GetID("ID");

        // Nothing happens without a positive ID.
        if (ID > 0)
        {
            MelneNex.Web.PayOnline object_payonline = new MelneNex.Web.PayOnline(conn);

            DataTable result_payonline = object_payonline.GetByID(ID);

            if (result_payonline.Rows.Count > 0)
            {
                string eBankName = result_payonline.Rows[0]["eBankName"].ToString();

                int PayStatus = Convert.ToInt32(result_payonline.Rows[0]["PayStatus"]);

                //状态为0可以进行操作
                if (PayStatus == 0)
                {
                    //付款用户
                    int userID = Convert.ToInt32(result_payonline.Rows[0]["UserID"]);

                    //用户原始金额
                    decimal orginalMoney = Text.ToDecimal(conn.GetScalar("Select Balance From HL_User Where UserID=" + userID, new IDbDataParameter[0]));

                    //付款金额
                    decimal PayMoney = Convert.ToDecimal(result_payonline.Rows[0]["PayMoney"]);

                    // Everything from here on runs in one transaction, so the status change, the
                    // balance change and the detail record go together.
                    conn.BeginTransaction();

                    try
                    {
                        conn.ExecuteTransaction("Update HL_PayOnline Set PayStatus=PayStatus Where OnlinePayID=" + ID);
                        //变更人用户资金
                        conn.ExecuteTransaction("Update HL_User Set Balance=Balance+" + PayMoney + " Where UserID=" + userID + " and exists(Select * From HL_PayOnline Where OnlinePayID=" + ID + " and PayStatus=0)");
                        //记录资金明细
                        conn.ExecuteTransaction("Insert Into HL_AccountDetails(UserID,cMoney,cType,uBalance,CreateTime,Remark) Select " + userID + "," + PayMoney + ",1,Balance,'" + DateTime.Now + "','" + eBankName + "在线充值(手动修复)' From HL_User Where UserID=" + userID + " and exists(Select * From HL_PayOnline Where OnlinePayID=" + ID + " and PayStatus=0)");
                        // Setting status 1 must come last: done earlier, the status-0 guards above
                        // would match nothing and no credit would be made.
                        conn.ExecuteTransaction("Update HL_PayOnline Set PayStatus=1 Where OnlinePayID=" + ID + " and PayStatus=0");
                    }
                    catch
                    {
                        conn.Rollback();

                        WriteErrMsg("", Language.Get("Common/Fail", "0"),"");
                    }

                    conn.Commit();

                    WriteSuccessMsg("", Language.GetAdminMsg("Voucher/RepairSuccess"), "Admin_PayOnLine.aspx");
                }
                else
                {
                    WriteSuccessMsg("", Language.GetAdminMsg("Voucher/NoRepair"), "");
                }
            }
        }
    }
}
