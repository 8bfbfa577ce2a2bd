/*
 * Lists VIP cards for admins, filtered by purchaser name, card category, face value, purchase-date
 * range and balance state. GetQuestString turns those controls into a parenthesised condition.
 * BindList passes that condition to bllUserVipCard.PageOrderList, 20 rows per page ordered by id
 * descending. The remaining protected methods format grid columns: category name, purchaser name
 * and balance state.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Data;
using static MelneNex.Data.Bll.Blls;
using Wuqi.Webdiyer;

using MelneNex.Web.Shop.Member;

public partial class Admin_TORTAZO_VipCardManage : MelneNex.Web.Admin.Admin
{
    public bool amingdeleteflag = true;
    public bool amingckeckflag = true;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Requires admin power 38.
        if (admin.CheckAdminPower(38) == false)
        {
            WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "TORTAZO_VipCardManage");	//记录无权限访问日志
            WriteRightErrMsg();
        }
        if (!this.IsPostBack)
        {
            StaticFunApp.bindTableToDropDownList(DropType, bllUserCardCategory.GetDropDownListData(""), false, true);
            BindList();
        }
        // The date pickers are attached on every request, postbacks included.
        begindate.Attributes.Add("onclick", "SelectDate(" + begindate.UniqueID + ",'yyyy-MM-dd');");
        EndDate.Attributes.Add("onclick", "SelectDate(" + EndDate.UniqueID + ",'yyyy-MM-dd');");
    }

    /// <summary>
    /// Every clause after the first starts with " and ". Leading whitespace and the characters a, n
    /// and d are then trimmed, so " and CardCategory='x' " becomes " CardCategory='x' ". A first
    /// clause on PurchaseUserID survives this trim because it begins with "P".
    /// </summary>
    protected string GetQuestString()
    {
        string sql = "";

        string CardNo = txtPurchaseUserNameQuery.Text.Trim().Replace(" ", "");
        string UserID = "0";
        if (CardNo != "")
        {
            string sql2 = "select top 1 UserID from HL_User where UserName=@UserName";
            UserID = StaticFun.IsNull(conn.GetScalar(sql2, conn.CreateParameter("@UserName", DbType.String, CardNo)), "");
            // If the name matches no user, the box is cleared and the filter uses
            // PurchaseUserID=0.
            if (UserID != "")
                sql = " PurchaseUserID=" + UserID + " ";
            else
            {
                txtPurchaseUserNameQuery.Text = "";
                sql = " PurchaseUserID=" + 0 + " ";
            }
        }

        string CardCategory = StaticFunApp.GetSelectValue(DropType);
        if (CardCategory != "")
        {
            sql += string.Format(" and CardCategory='{0}' ", CardCategory);
        }


        string FaceValue = txtFaceValueQuery.Text.Trim();
        if (FaceValue != "")
        {
            decimal FaceValue_Decimal = 0;
            decimal.TryParse(FaceValue, out FaceValue_Decimal);
            // Unparseable or zero face values add no filter.
            if (FaceValue_Decimal != 0)
            {
                sql += string.Format(" and FaceValue={0} ", FaceValue);
            }
        }


        string a = begindate.Text;
        DateTime beginDate = DateTime.MinValue;
        bool hasBeginDate = false;
        if (a != string.Empty)
        {
            if (DateTime.TryParse(a, out beginDate))
            {
                hasBeginDate = true;
                // A datediff less than or equal to 0 keeps purchases on or after the begin day.
                // The end clause (greater than or equal to 0) keeps purchases on or before the end
                // day, so both bounds are inclusive by day.
                sql = sql + " and datediff(dd,PurchaseDate,'" + beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "') <= 0 ";
            }
            else
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
        }
        string b = EndDate.Text;
        if (b != string.Empty)
        {
            DateTime endDate;
            if (DateTime.TryParse(b, out endDate))
            {
                // An end date earlier than the begin date is reported as an error.
                if (hasBeginDate && endDate < beginDate)
                {
                    WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
                }
                sql = sql + " and datediff(dd,PurchaseDate,'" + endDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "') >= 0 ";
            }
            else
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
        }

        //状态筛选
        string State = StaticFunApp.GetSelectValue(ddl_state);
        if (State != "")
        {
            // State "1" keeps cards with a positive balance; any other non-empty state keeps cards
            // with zero balance.
            if (State == "1") //有余额
                sql += string.Format(" and Balance > 0 ");
            else
                sql += string.Format(" and Balance = 0 ");
        }
        sql = sql.TrimStart().TrimStart("and".ToCharArray());
        if (sql != "")
            sql = "(" + sql + ")";

        return sql;
    }



    //绑定列表
    protected void BindList()
    {
       
        int page = Fetch.GetID("page");
        // Zero or negative page numbers fall back to page 1.
        if (page <= 0) page = 1;
        int pageSize = 20;
        DataSet ds = bllUserVipCard.PageOrderList(pageSize, page, "id", SortType.Desc, GetQuestString());
        StaticFunApp.AspNetPage(page, pageSize, ds, GridView1, AspNetPager1);
    }

    protected void Button1_OnClick(object sender, EventArgs e)
    {      
        BindList();
    }

    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow gvr in GridView1.Rows)
        {
            #region 给gridview每一行添加鼠标移动改变颜色
            gvr.Attributes.Add("onmouseover", "cc(this)");
            gvr.Attributes.Add("onmouseout", "cc1(this)");
            #endregion
        }
    }

    //绑定会员类型
    protected string GetCategoryName(object obj)
    {
        return bllUserCardCategory.GetNameByCategory(obj);
    }

    /// <summary>
    /// A null id, or an id with no matching user, returns the deleted-user text.
    /// </summary>
    protected string GetUserName(object obj)
    {
        if (obj == null) return "此用户已删除";
        else
        {
            string username = StaticFun.IsNull(conn.GetScalar("select top 1 UserName from HL_User where UserID=" + StaticFun.IsNull(obj)),"");
            return username == "" ? "此用户已删除" : username;
        }
    }

    //根据余额来判断状态
    protected string GetState(object obj)
    {
        // Any nonzero balance, including a negative one, is shown in green.
        decimal m_Balance = StaticFun.ToDecimal2(obj);
        if (m_Balance != 0)
        {
            return "<span color='green'>有余额</span>";
        }
        return "<span color='red'>无余额</span>";
    }
    
    /// <summary>
    /// Changing the query dropdown reruns the same search as the button.
    /// </summary>
    protected void Query_SelectedIndexChanged(object sender, EventArgs e)
    {
        Button1_OnClick(sender, e);
    }
}
