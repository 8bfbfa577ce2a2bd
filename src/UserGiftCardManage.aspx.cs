/*
 * Serves an admin page that lists gift cards with paging, filtered by buyer name, festival, face
 * value, purchase date range and balance state. Page_Load checks permission 39, fills the festival
 * list and binds the first page on the initial GET. BindList reads the page number and passes the
 * filter text from GetQuestString to the gift card paging query. The search button and a change in
 * the state list both call BindList. The remaining protected methods format grid fields for
 * display.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Transactions;
using System.Data.SqlClient;

using System.Data;
using System.Globalization;
using MelneNex.Common;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;

public partial class Admin_TORTAZO_UserGiftCardManage : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Holds the result of permission check 39 for the current request.
    /// </summary>
    private bool hasGiftCardPower = false;

    protected void Page_Load(object sender, EventArgs e)
    {
        hasGiftCardPower = admin.CheckAdminPower(39);

        if (!hasGiftCardPower)
        {
            WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "UserGiftCardManage");
            WriteRightErrMsg();
        }
        if (!IsPostBack)
        {
            // The festival list must be filled before BindList, since GetQuestString reads its
            // selected value.
            StaticFunApp.bindTableToDropDownList(DropType, Blls.bllFestival.GetDropDownListData(""), false, true);

            BindList();
        }
        // Date picker handlers are attached on every request, postbacks included.
        begindate.Attributes.Add("onclick", "SelectDate(" + begindate.UniqueID + ",'yyyy-MM-dd');");
        EndDate.Attributes.Add("onclick", "SelectDate(" + EndDate.UniqueID + ",'yyyy-MM-dd');");
    }
    protected string GetQuestString()
    {
        string strwhere = "";

        string tempUser = txtPurchaseUserNameQuery.Text.Trim().Replace(" ", "");
        if (tempUser != "")
        {
            string sql = "select top 1 UserID from HL_User where UserName=@UserName";
            string tempUserId = StaticFun.IsNull(conn.GetScalar(sql, new IDbDataParameter[] { new SqlParameter("@UserName", tempUser) }));
            // A user name that matches no user clears the textbox and filters on BuyID 0 instead
            // of dropping the filter.
            if (tempUserId != "")
                strwhere = " BuyID=" + tempUserId + " ";
            else
            {
                txtPurchaseUserNameQuery.Text = "";
                strwhere = " BuyID= 0 ";
            }
        }
        // Every clause after the buyer clause starts with " and"; the leading "and" is removed at
        // the end.
        string fname = StaticFunApp.GetSelectValue(DropType);
        if (fname != "")
        {
            strwhere += string.Format(" and FestivalName='{0}' ", fname.Replace("'", "''"));
        }
        string tempFaceValue = txtFaceValueQuery.Text.Trim();
        decimal tempFaceValueInt = 0;
        // Face value text that does not parse, or parses to 0, adds no filter; invariant culture
        // writes "50.5" with a dot in the SQL.
        if (tempFaceValue != "")
        {
            tempFaceValueInt = 0;
            decimal.TryParse(tempFaceValue, out tempFaceValueInt);
            if (tempFaceValueInt != 0)
            {
                strwhere += string.Format(" and FaceValue={0} ", tempFaceValueInt.ToString(CultureInfo.InvariantCulture));
            }    
        }

        string tempBeginDate = begindate.Text;
        if (tempBeginDate != string.Empty)
        {
            try
            {
                System.Convert.ToDateTime(tempBeginDate);
            }
            catch
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"));
            }
            // datediff in days of at most 0 keeps cards bought on or after the begin day.
            strwhere = strwhere + " and datediff(dd,BuyTime,'" + tempBeginDate.Replace("'", "''") + "') <= 0 ";
        }
        string tempEndDate = EndDate.Text;
        if (tempEndDate != string.Empty)
        {
            try
            {
                System.Convert.ToDateTime(tempEndDate);
            }
            catch
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"));
            }
            if (!string.IsNullOrEmpty(tempBeginDate) && System.Convert.ToDateTime(tempEndDate) < System.Convert.ToDateTime(tempBeginDate))
            {
                WriteErrMsg("", Language.Get("Common/DateTimeErr"));
            }
            // A day difference of at least 0 keeps cards bought on or before the end day, so both
            // ends of the range are inclusive.
            strwhere = strwhere + " and datediff(dd,BuyTime,'" + tempEndDate.Replace("'", "''") + "') >= 0 ";
        }

        string bstate = StaticFunApp.GetSelectValue(ddl_state);
        if (bstate != "")
        {
            // State "1" selects cards with a positive balance; any other non-empty value selects a
            // zero balance.
            if (bstate == "1")
                strwhere += string.Format(" and Balance > 0 ");
            else
                strwhere += string.Format(" and Balance = 0 ");
        }
        // TrimStart with "and" as a character set strips any leading run of a, n and d, and it
        // stops at the space after "and", so a first clause such as "datediff" keeps its d.
        string tempstr = strwhere.TrimStart().TrimStart("and".ToCharArray());
        if (tempstr != "") tempstr = "(" + tempstr + ")";
        return tempstr;
    }
    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow row in GridView1.Rows)
        {
            row.Attributes.Add("onmouseover", "cc(this)");
            row.Attributes.Add("onmouseout", "cc1(this)");
        }
    }
    protected string GetCategoryName(object obj)
    {
        return Blls.bllUserCardCategory.GetNameByCategory(obj);
    }
    protected string GetUserName(Object obj)
    {
        // An empty or 0 user ID shows nothing; an ID with no matching user shows "此用户已删除" (user
        // deleted).
        if (StaticFun.IsNull(obj) == "" || StaticFun.IsNull(obj) == "0")
            return "";
        string tempusername = StaticFun.IsNull(Conn.GetSingle("select top 1 UserName from HL_User where UserID=" + StaticFun.IsNull(obj)));
        return tempusername == "" ? "此用户已删除" : tempusername;
    }

    protected string GetState(Object obj)
    {
        // Any nonzero balance, negative included, is shown in green as having a balance.
        decimal deci = StaticFun.ToDecimal2(obj);
        if (deci != 0)
        {
            return "<span color='green'>有余额</span>";
        }
        else
            return "<span color='red'>无余额</span>";
    }
    /// <summary>
    /// A change in the state list rebinds exactly like the search button.
    /// </summary>
    protected void Query_SelectedIndexChanged(object sender, EventArgs e)
    {
        Button1_OnClick(sender, e);
    }
    protected void BindList()
    {
        // A missing or non-positive page number becomes page 1, with 20 cards per page.
        int iPage = Fetch.GetID("page");
        if (!(iPage > 0)) iPage = 1;
        int pagesize = 20;

        DataSet ds = Blls.bllGiftCard.PageOrderList(pagesize, iPage, "CardNumber", 1, GetQuestString());

        StaticFunApp.AspNetPage(iPage, pagesize, ds, GridView1, AspNetPager1);
    }

    protected void Button1_OnClick(object sender, EventArgs e)
    {
        BindList();
    }

    protected string DisplayPwd(object o_pwd, object o_buyid, object o_receiveid)
    {
        int intBuyId = StaticFun.ToInt32(StaticFun.IsNull(o_buyid));
        int intReceiveId = StaticFun.ToInt32(StaticFun.IsNull(o_receiveid));

        string strPwd = StaticFun.IsNull(o_pwd);
        // The password is shown only to holders of permission 39; everyone else gets an empty
        // string.
        if (admin.CheckAdminPower(39))
            return strPwd;
        else return "";
    }
}
