/*
 * Shows a filtered, paged list of shop payment records and lets an admin delete them one at a time
 * or in a batch. QuestString turns the user-name, bank, status and pay-date filters into a SQL
 * where clause, a parameter list and a query-string suffix. BangList passes these to Pagination
 * for the HLShop_PayInfo table and renders the grid and the pager. On first load the filters come
 * from the query string, so pager links keep them; the search button clears tag so the form
 * controls are read instead. Both delete paths rebind the list afterward.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web.Admin;
using Wuqi.Webdiyer;
namespace MelneNex.Web
{
    public class SeltaRa_Admin_ShopPayInfoView : MelneNex.Web.Admin.Admin
    {
        protected DropDownList DropeBankID;
        protected DropDownList DropStatus;
        protected DropDownList UserType;
        protected TextBox TxtUserName;
        protected TextBox TxtBeginDate;
        protected TextBox TxtEndDate;
        protected Button Button1;
        protected GridView GridView1;
        protected Label PagePanel;
        protected Button Button3;

        /// <summary>
        /// Built as a series of fragments that each start with "and", then turned into a where
        /// clause at the end of QuestString.
        /// </summary>
        private string wherestr = "";
        /// <summary>
        /// Query-string suffix that the pager adds to its links so that page changes keep the
        /// current filters.
        /// </summary>
        private string linkhead = "";
        /// <summary>
        /// Collects the database parameters added by QuestString; only the user-name filter adds
        /// one.
        /// </summary>
        private ArrayList al = new ArrayList();
        /// <summary>
        /// Stays null when no parameters were collected, which selects the null-parameter call in
        /// BangList.
        /// </summary>
        private IDbDataParameter[] param = null;
        /// <summary>
        /// 判断用户点击查看按钮，不以cookie为依据
        /// </summary>
        private bool tag = true;
        private MelneNex.Web.Pagination _pagination = null;
        /// <summary>
        /// Created on first use with "记录" as the item word shown in the pager, then reused.
        /// </summary>
        protected Pagination m_pagination { get {
            if (_pagination == null)
            {
                _pagination = new MelneNex.Web.Pagination();
                _pagination.P_Object = "记录";
                return _pagination;
            }
            else return _pagination;
        } }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!admin.CheckAdminPower(21))
            {
                WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "PayInfor");
                WriteRightErrMsg();
            }
            // Also disables the batch delete button for an admin without permission 21.
            if (!admin.CheckAdminPower(21)) { Button3.Enabled = false; }
            if (!IsPostBack)
            {
                BangList();
                TxtBeginDate.Attributes.Add("onClick", "SelectDate(" + TxtBeginDate.UniqueID + ",'yyyy-MM-dd');");
                TxtEndDate.Attributes.Add("onClick", "SelectDate(" + TxtEndDate.UniqueID + ",'yyyy-MM-dd');");
            }

        }
        /// <summary>
        /// QuestString must run first because it fills wherestr, al and linkhead, which the rest of
        /// this method reads.
        /// </summary>
        protected void BangList()
        {
            QuestString();
            if (al.Count > 0)
            {
                param = new IDbDataParameter[al.Count];
                al.CopyTo(param);
            }
            int PageIndex = Fetch.GetID("page");
            // A page value of 0 from the query string is treated as the first page.
            if (PageIndex == 0) PageIndex = 1;
            int PageSize = GridView1.PageSize;
            if (param != null)
                GridView1.DataSource = m_pagination.GetDataTable("HLShop_PayInfo", PageIndex, PageSize, "PaymentID", wherestr, "", this.conn, param);
            else
                GridView1.DataSource = m_pagination.GetDataTable("HLShop_PayInfo", PageIndex, PageSize, "PaymentID", wherestr, "", this.conn, null);
            GridView1.DataBind();
            // Set after the data call but before ShowPagePanel builds the pager HTML from it.
            m_pagination.P_LinkHead = linkhead;
            PagePanel.Text = m_pagination.ShowPagePanel();
        }
        protected void QuestString()
        {
            string uname = Fetch.Get("uname");
            // The query-string value is used only when it is present and tag is still true;
            // otherwise the text box value is used, so a search typed into the form is not
            // overridden.
            if (uname != string.Empty && tag)
                TxtUserName.Text = uname.Trim();
            else
                uname = TxtUserName.Text; 
            if (uname != string.Empty)
            {
                uname = uname.Trim();

                string utype = Fetch.Get("utype");
                if (utype != string.Empty && tag)
                    UserType.SelectedValue = utype;
                else
                    utype = UserType.SelectedValue;
                // utype "0" matches the record's UserName column. Any other value matches the
                // seller through a subquery on HL_User. Both forms use the same @UserName
                // parameter with wildcards on both sides.
                if (utype == "0")
                {
                    wherestr += "and UserName like '%'+ @UserName +'%' ";
                }
                else
                {
                    wherestr += "and SalerID in(Select UserID From HL_User Where UserName like '%'+ @UserName +'%') ";
                }
                al.Add(this.conn.CreateParameter("@UserName", DbType.String, uname));
                linkhead = linkhead + "&uname=" + Server.UrlEncode(uname) + "&utype=" + Server.UrlEncode(utype);
            }
            
            //EBank
            string bankid = Fetch.Get("bankid");
            if (bankid != string.Empty && tag)
                DropeBankID.Text = bankid;
            else
                bankid = DropeBankID.SelectedValue;
            if (bankid != string.Empty)
            {
                // A value that Text.IsNumber rejects is compared directly with eBankID after its
                // single quotes are doubled. A numeric value instead selects every bank other than
                // ShopBank and AliPay.
                if (!Text.IsNumber(bankid))
                    wherestr = wherestr + "and eBankID='" + bankid.Replace("'", "''") + "' ";
                else
                    wherestr += "and eBankID<>'ShopBank' and eBankID<>'AliPay' ";
                linkhead = linkhead + "&bankid=" + Server.UrlEncode(bankid);
            }

            //Status
            string status = Fetch.Get("status");
            if (status != string.Empty && tag)
                DropStatus.Text = status;
            else
                status = DropStatus.SelectedValue;
            if (status != string.Empty)
            {
                // Status goes into the SQL as a quoted literal with its single quotes doubled.
                wherestr = wherestr + "and Status='" + status.Replace("'", "''") + "' ";
                linkhead = linkhead + "&status=" + Server.UrlEncode(status);
            }

            //PayTime
            string begindate = Fetch.Get("begindate");
            string enddate = Fetch.Get("enddate");
            if (!string.IsNullOrEmpty(begindate) && tag)
            {
                TxtBeginDate.Text = begindate;
            }
            else
            {
                begindate = TxtBeginDate.Text.Trim();
            }
            if (!string.IsNullOrEmpty(begindate))
            {
                // DATEDIFF(DD, PayTime, begin) is the begin day minus the PayTime day, so <=0
                // keeps payments on or after the begin day; a payment one day after begin gives -1
                // and is kept.
                wherestr = wherestr + "and (DATEDIFF(DD,PayTime,'" + begindate.Replace("'", "''") + "'))<=0";
                linkhead = linkhead + "&begindate=" + Server.UrlEncode(begindate);
            }

            if (!string.IsNullOrEmpty(enddate) && tag)
            {
                TxtEndDate.Text = enddate;
            }
            else
            {
                enddate = TxtEndDate.Text.Trim();
            }
            
            if (!string.IsNullOrEmpty(enddate))
            {
                // When both dates are given, an unparsable date or a begin date later than the end
                // date shows the date error message.
                if (begindate != null && begindate != "")
                {
                    DateTime beginDate, endDate;
                    if (!DateTime.TryParse(begindate, out beginDate) || !DateTime.TryParse(enddate, out endDate) || beginDate > endDate)
                    {
                        base.WriteErrMsg("",Language.Get("Common/DateTimeErr"), "");
                    }
                }
                // The mirror test: the end day minus the PayTime day must be >=0, which keeps
                // payments on or before the end day.
                wherestr = wherestr + "and (DATEDIFF(DD,PayTime,'" + enddate.Replace("'", "''") + "'))>=0";
                linkhead = linkhead + "&enddate=" + Server.UrlEncode(enddate);
            }
            
            if (wherestr != string.Empty)
            {
                // The first fragment already begins with "and", so adding another "and" in front
                // creates "andand", which the replace turns into "where". For example, "and
                // Status='1' " becomes "where Status='1' ".
                wherestr = "and" + wherestr;
                wherestr = wherestr.Replace("andand", "where");
            }
        }

        protected void OnSearch(object sender, EventArgs e)
        {
            // Clearing tag makes QuestString read the form controls and ignore the query string
            // for this request.
            tag = false;
            BangList();
        }

        protected void Button3_Click(object sender, EventArgs e)
        {
            string paymentIDs = Fetch.GetOrPost("PaymentIDs");
            // Only a non-empty result from Text.CheckNumList is passed on for deletion.
            paymentIDs = Text.CheckNumList(paymentIDs);
            if (paymentIDs != string.Empty)
            {
                Shop_PayInfo shoppayinfo = new Shop_PayInfo(conn);
                shoppayinfo.DeletePayInfo(paymentIDs);
                BangList();
            }
        }

        protected void DeleteInfor(object sender, CommandEventArgs e)
        {
            if (e.CommandArgument != null)
            {
                // Ids that convert to zero or less are ignored.
                int id = MelneNex.Common.Text.ToInt32(e.CommandArgument);
                if (id > 0)
                {
                    Shop_PayInfo shoppayinfo = new Shop_PayInfo(conn);
                    shoppayinfo.DeletePayInfo(id.ToString());
                    BangList();
                }
            }
        }


        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Saves the row's original background in the client variable c and restores it on
            // mouseout. This runs for every row type, the header included.
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }
}
