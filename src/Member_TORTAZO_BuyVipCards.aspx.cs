/*
 * Lets a member whose group power contains "showvipcard" buy VIP cards from the card store and
 * search the cards they have already bought. Page_Load checks that power on every request, binds
 * the store repeater and category list on first load only, and attaches date pickers each time.
 * The purchased-card grid is bound only by a search click or a page change, and both rebuild the
 * filter from the current form values through GetQuestString. Choosing a card in the store
 * redirects to the payment page with the count, face value and store id. GetIntro,
 * GetCategoryName, GetData and GetQueryUrl format values for display.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;
using static MelneNex.Data.Bll.Blls;

public partial class Member_TORTAZO_BuyVipCards : MelneNex.Web.Shop.Member.Member
{
    // 卡片商店数据
    private UserCardStore bllCardStore = UserCardStore.instance;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Event wiring is not kept across postbacks, so the handler is attached on every load.
        GridView1.PageIndexChanging += new GridViewPageEventHandler(GridView1_PageIndexChanging);
        string GroupPower = user.GetGroupPower("GroupPower");
        // Contains is a substring test on the power string.
        if (!GroupPower.Contains("showvipcard"))
        {
            WriteErrMsg("", Language.GetAdminMsg("Common/RightErr"), Fetch.Referrer);
        }
        if (!IsPostBack)
        {
            BindRepeater();
            StaticFunApp.bindTableToDropDownList(DropType, bllUserCardCategory.GetDropDownListData(""), false, true);
        }
        begindate.Attributes.Add("onclick", "SelectDate(" + begindate.UniqueID + ",'" + "yyyy-MM-dd" + "');");
        EndDate.Attributes.Add("onclick", "SelectDate(" + EndDate.UniqueID + ",'" + "yyyy-MM-dd" + "');");
    }

    private void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // The new page index is set before rebinding; the filters are read again from the form,
        // not from the earlier search.
        this.GridView1.PageIndex = e.NewPageIndex;
        BindGridView();
    }

    /// <summary>
    /// 绑定 中间repeater
    /// </summary>
    private void BindRepeater()
    {
        this.Repeater_Store.DataSource = bllCardStore.GetList("");
        Repeater_Store.DataBind();
    }

    /// <summary>
    /// 绑定 GridView1 (已经购买的)
    /// </summary>
    protected void BindGridView()
    {
        // Results are sorted by Rowid ascending, and only the first table of the returned set is
        // used.
        GridView1.DataSource = bllUserVipCard.GetListRowid(int.MaxValue, GetQuestString(), "Rowid asc").Tables[0];
        GridView1.DataBind();
    }

    /// <summary>
    /// 处理查询条件
    /// </summary>
    /// <returns></returns>
    protected string GetQuestString()
    {
        // Every query is limited to cards bought by the current user.
        string questStr = " PurchaseUserID=" + user.UserID + " ";
        string category = StaticFunApp.GetSelectValue(DropType);
        if (category != "")
        {
            questStr += string.Format(" and CardCategory='{0}' ", category.Replace("'", "''"));
        }

        string faceValue = this.txtFaceValueQuery.Text.Trim();
        if (faceValue != "")
        {
            decimal fv = 0;
            // A face value that cannot be parsed, or that equals 0, adds no filter.
            decimal.TryParse(faceValue, out fv);
            if (fv != 0)
            {
                // The invariant culture keeps '.' as the decimal separator in the SQL, for example
                // 50.5, whatever the server culture is.
                questStr += string.Format(" and FaceValue={0} ", fv.ToString(CultureInfo.InvariantCulture));
            }
        }
        string begintime = begindate.Text;
        if (begintime != string.Empty)
        {
            try
            {
                // The conversion only checks the format; its result is discarded and the raw text
                // is what goes into the query.
                Convert.ToDateTime(begintime);
            }
            catch
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            // datediff(dd,PurchaseDate,begin)<=0 keeps purchases made on or after the begin day.
            questStr = questStr + "and datediff(dd,PurchaseDate,'" + begintime.Replace("'", "''") + "')<=0 ";
        }
        string endtime = EndDate.Text;
        if (endtime != string.Empty)
        {
            try
            {
                Convert.ToDateTime(endtime);
            }
            catch
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }

            // The order check runs only when both dates are given.
            if (!string.IsNullOrEmpty(begintime) && Convert.ToDateTime(endtime) < Convert.ToDateTime(begintime))
            {
                WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
            }
     
            // datediff(dd,PurchaseDate,end)>=0 keeps purchases made on or before the end day,
            // including that whole day.
            questStr = questStr + "and datediff(dd,PurchaseDate,'" + endtime.Replace("'", "''") + "')>=0 ";
        }
        return questStr;
    }

    /// <summary>
    /// 搜索事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Search_OnClick(object sender, EventArgs e)
    {
        BindGridView();
    }

    // 获取简介
    protected string GetIntro(object FaceValue, object DiscountRate, object CardCategory)
    {
        decimal fv = Convert.ToDecimal(FaceValue);
        // DiscountRate is a percentage: for face 100 and rate 10, dr is 0.1, the coupon is 10, and
        // the text reads "Pay ￥100 … coupon of ￥10.00. ￥100 for 110.00 !10% saved".
        decimal dr = Convert.ToDecimal(DiscountRate) * (decimal)0.01;
        decimal coupon = fv * dr;
        return string.Format("Pay ￥{0} for a {1} VIP Card of ￥{0} plus a coupon of ￥{2:F2}. ￥{0} for {3:F2} !{4}% saved", FaceValue, CardCategory, coupon, fv + coupon, DiscountRate);
    }

    // 购买vipcard
    protected void Repeater_Store_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandName == "buycard")
        {
            int cardStoreID = StaticFun.ToInt32(e.CommandArgument.ToString());
            Literal ltr_FaceValue = e.Item.FindControl("ltr_FaceValue") as Literal;
            DropDownList ddl_count = e.Item.FindControl("ddl_count") as DropDownList;
            // The face value is read from the row's rendered literal text, not looked up again by
            // cardStoreID.
            decimal faceValue = Convert.ToDecimal(ltr_FaceValue.Text);
            int count = StaticFun.ToInt32(StaticFunApp.GetSelectValue(ddl_count));
            string url = string.Format("TORTAZO_PayVipCards.aspx?count={0}&FaceValue={1}&CardStoreID={2}", count, faceValue, cardStoreID);
            // Passing false lets the request finish instead of ending the response at once.
            Response.Redirect(url,false);
        }
    }

    // 列表绑定函数
    protected string GetCategoryName(object obj)
    {
        string name = bllUserCardCategory.GetNameByCategory(obj);
        // An empty name is shown as a fallback label.
        return name == "" ? "未知" : name;
    }

    protected string GetData(object obj)
    {
        DateTime time = Convert.ToDateTime(obj);
        // The short date format follows the current culture.
        return time.ToShortDateString();
    }

    protected string GetQueryUrl(object fv, object bl, object cn)
    {
        // Both values are converted with ToDecimal2, and the record link (CardType=-1, cn as
        // CardNumber) is produced only when fv is greater than bl.
        if (StaticFun.ToDecimal2(fv) > StaticFun.ToDecimal2(bl))
        {
            return "<a href='TORTAZO_UserCardRecode.aspx?CardType=-1&CardNumber=" + StaticFun.IsNull(cn) + "'><img style=\"width:16px;height:16px;\" alt=\"查询本张卡使用记录\" src='images/record_16x16.gif' /></a>";
        }
        else
        {
            return "";
        }
    }

}
