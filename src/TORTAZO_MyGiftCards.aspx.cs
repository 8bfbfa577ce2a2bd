/*
 * Lists the gift cards the member bought or received, after checking that their group power grants
 * "showgiftcard". Search and paging both rebuild the grid through BindGridView. That method asks
 * bllGiftCard.GetListRowid for rows matching the WHERE text built by GetQuestString, ordered by
 * Rowid. The filters come from DropType, txtFaceValueQuery, begindate and EndDate. The remaining
 * helpers format grid values: user names, card passwords and usage-record links.
 */
using System;
using System.Data.SqlTypes;
using MelneNex.Common;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Web.Shop.Member;

public partial class Member_TORTAZO_MyGiftCards : MelneNex.Web.Shop.Member.Member
{
    #region  Web 窗体设计器生成的代码

    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        // The paging handler is attached in code, so it must be wired on every request, postbacks
        // included, or page clicks would not reach it.
        GridView1.PageIndexChanging += new GridViewPageEventHandler(GridView1_PageIndexChanging);

        //检查用户是否有权限执行此项操作!
        string GroupPower = user.GetGroupPower("GroupPower");
        // The check is a substring test on the whole GroupPower string.
        if (!GroupPower.Contains("showgiftcard"))
        {
            this.WriteErrMsg("", Language.GetAdminMsg("Common/RightErr"), Fetch.Referrer);
        }
        if (!this.IsPostBack)
        {
            //绑定类型
            StaticFunApp.bindTableToDropDownList(DropType, MelneNex.Data.Bll.Blls.bllFestival.GetDropDownListData(""), false, true);
        }

        // These attributes are added on every load. The control's UniqueID is placed unquoted
        // inside the script call.
        begindate.Attributes.Add("onclick", "SelectDate(" + begindate.UniqueID + ",'yyyy-MM-dd');");
        EndDate.Attributes.Add("onclick", "SelectDate(" + EndDate.UniqueID + ",'yyyy-MM-dd');");
    }

    //分页
    private void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        GridView1.PageIndex = e.NewPageIndex;
        BindGridView();
    }

    protected void BindGridView()
    {
        // The first table of the result is bound, so the GridView pages through it in memory.
        GridView1.DataSource = MelneNex.Data.Bll.Blls.bllGiftCard.GetListRowid(int.MaxValue, GetQuestString()
                                                    , "Rowid asc").Tables[0];
        GridView1.DataBind();
    }

    protected string GetQuestString()
    {
        // The parentheses keep the OR together, so the later "and" filters apply to both cases.
        // For UserID 42 this gives " (BuyID=42 or RecieveID=42 ) ".
        string strQuestString = string.Format(" (BuyID={0} or RecieveID={0} ) ", user.UserID);

        //绑定类型搜索
        string typeQuery = StaticFunApp.GetSelectValue(DropType);
        if (typeQuery != "")
        {
            // Single quotes are doubled to stay inside the SQL literal, so O'Day becomes O''Day.
            strQuestString += string.Format(" and FestivalName='{0}' ", (typeQuery ?? "").Replace("'", "''"));
        }

        //绑定面值搜索
        string typeQueryPrice = txtFaceValueQuery.Text.Trim();
        if (typeQueryPrice != "")
        {
            decimal price = 0;
            if (decimal.TryParse(typeQueryPrice, out price) && price > 0)
            {
                // Invariant culture keeps the decimal point a dot on any server culture, so 50.5
                // gives "FaceValue=50.5". Text that does not parse, or is not positive, clears the
                // box and adds no filter.
                strQuestString += string.Format(" and FaceValue={0} ", price.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                txtFaceValueQuery.Text = "";
            }
        }

        //绑定开始时间
        string beginDate = begindate.Text;
        if (beginDate != string.Empty)
        {
            try
            {
                // The parse result is discarded and serves only as a format check. The raw text,
                // not the parsed date, goes into the SQL.
                Convert.ToDateTime(beginDate);
            }
            catch
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            // datediff in days from BuyTime to the start date is zero or less only when the card
            // was bought on or after that day.
            strQuestString = strQuestString + "and datediff(dd,BuyTime,'" + beginDate.Replace("'", "''") + "')<=0 ";
        }

        //绑定结束时间
        string endDate = EndDate.Text;
        if (endDate != string.Empty)
        {
            try
            {
                Convert.ToDateTime(endDate);
            }
            catch
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            // An end date earlier than a given start date is rejected.
            if (!string.IsNullOrEmpty(beginDate) && Convert.ToDateTime(endDate) < Convert.ToDateTime(beginDate))
            {
                WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
            }
            // A result of zero or more keeps cards bought on or before the end day, and the whole
            // end day is included.
            strQuestString = strQuestString + "and datediff(dd,BuyTime,'" + endDate.Replace("'", "''") + "')>=0 ";
        }
        return strQuestString;
    }

    /// <summary>
    /// 搜索
    /// </summary>
    protected void Search_OnClick(object sender, EventArgs e)
    {
        BindGridView();
    }

    protected string GetUserName(object obj)
    {
        int iUserid = StaticFun.ToInt32(StaticFun.IsNull(obj));
        return StaticFun.GetUserNameByid(iUserid);
    }

    protected string DisplayPwd(object o_pwd, object o_buyid, object o_receiveid)
    {
        int iBuyID = StaticFun.ToInt32(StaticFun.IsNull(o_buyid));
        int iReceiveID = StaticFun.ToInt32(StaticFun.IsNull(o_receiveid));
        string sPwd = StaticFun.IsNull(o_pwd);
        // The password is hidden only when the card has a receiver other than the current user.
        // With buyer 5, receiver 9 and viewer 5 it returns "". With receiver 0 it is shown.
        if (iReceiveID > 0 && iReceiveID != user.UserID)
            return "";
        else
            return sPwd;
    }

    protected string GetQueryUrl(object fv, object bl, object cn)
    {
        // The record link appears only when fv, compared as decimals, exceeds bl. cn is placed
        // into the URL without escaping.
        if (StaticFun.ToDecimal2(fv) > StaticFun.ToDecimal2(bl))
        {
            // 查询本卡使用记录
            return "<a href='TORTAZO_UserCardRecode.aspx?CardType=-2&CardNumber=" + StaticFun.IsNull(cn) + "'><img style=\"width:16px;height:16px;\" alt=\"查询本张卡使用记录\" src='images/record_16x16.gif' /></a>";
        }
        else
        {
            return "";
        }
    }
}
