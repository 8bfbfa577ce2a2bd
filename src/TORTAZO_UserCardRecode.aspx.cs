/*
 * Lists card records for the signed-in member. On the first request, card type and number come
 * from the query string; later searches use the form fields. BindGridView passes the filter from
 * GetQuestString to Blls.bllUserCardRecord.GetListRowid, and the helper methods format columns for
 * the markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Web.Shop.Member;
using MelneNex.Data.Bll;
using MelneNex.Common;

public partial class Member_TORTAZO_UserCardRecode : MelneNex.Web.Shop.Member.Member
{
    UserCardStore bllCardStore = UserCardStore.instance;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Subscribed on every load, since handlers attached in code do not carry over to
        // postbacks.
        this.GridView1.PageIndexChanging += new GridViewPageEventHandler(GridView1_PageIndexChanging);

        if (!IsPostBack)
        {
            string CardType = Fetch.Get("CardType");
            string CardNumber = Fetch.Get("CardNumber");

            StaticFunApp.ddlSelect(DropType, CardType);
            this.txtCardNumber.Text = CardNumber;
            this.BindGridView();           
        }
        // Date pickers are wired on every load with the yyyy-MM-dd format.
        begindate.Attributes.Add("onclick", "SelectDate(" + begindate.UniqueID + ",'yyyy-MM-dd');");
        EndDate.Attributes.Add("onclick", "SelectDate(" + EndDate.UniqueID + ",'yyyy-MM-dd');");
    }
    private void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        GridView1.PageIndex = e.NewPageIndex;
        BindGridView();
    }
    protected void BindGridView()
    {
        string strWhere = GetQuestString();

        // An empty filter (no card type chosen) becomes "1=2", so the grid binds no rows rather
        // than every row.
        if (strWhere == "")
        {
            strWhere = "1=2";
        }
        GridView1.DataSource = Blls.bllUserCardRecord.GetListRowid(Int32.MaxValue, strWhere, "Rowid asc").Tables[0];
        GridView1.DataBind();
    }
    protected string GetQuestString()
    {
        // Every branch below overwrites this start. Types -1 and -2 limit to the card's UserID;
        // other types add no user limit. For example, type "-1" for user 7 gives "UserID=7 and
        // CardType='-1' ".
        string sqlWhere = @" PurchaseUserID=" + user.UserID + " ";
        string strChooseValue = StaticFunApp.GetSelectValue(DropType);

        if (strChooseValue != "")
        {
            if (strChooseValue == "-1")//卡类型为vip类型
            {
                sqlWhere = "UserID=" + user.UserID;
            }
            else if (strChooseValue == "-2")//卡类型为礼品卡
            {
                sqlWhere = "UserID=" + user.UserID;
            }
            else if (strChooseValue == "-3")//卡类型为中奖券
            {
                sqlWhere = "1=1 ";
            }
            else//否则
            {
                sqlWhere = "1=1 ";
            }
            sqlWhere += string.Format(" and CardType='{0}' ", strChooseValue);
        }
        else
        {
            MelneNex.Data.MessageBox.Show(this, "请选择卡类型！");
            // The empty result makes BindGridView use "1=2".
            return "";
        }
        string strCardNumber = txtCardNumber.Text.Trim();
        if (strCardNumber != "")//卡号
        {
            sqlWhere += string.Format(" and CardNumber='{0}' ", strCardNumber.Replace("'", "''"));
        }
        string strStatrDate = begindate.Text;
        if (strStatrDate != string.Empty)
        {
            try
            {
                // Parsed only as a format check; a failure shows DateTimeFormatErr.
                Convert.ToDateTime(strStatrDate);
            }
            catch
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
                // Keeps records whose UserTime falls on or after the start day.
                sqlWhere = sqlWhere + "and datediff(dd,UserTime,'" + strStatrDate.Replace("'", "''") + "')<=0 ";  

        }
        string strEndDate = EndDate.Text;
        if (strEndDate != string.Empty)
        {
            try
            {
                Convert.ToDateTime(strEndDate);
            }
            catch
            {
                WriteErrMsg("", Language.Get("Common/DateTimeFormatErr"), "");
            }
            if (!String.IsNullOrEmpty(strStatrDate) && Convert.ToDateTime(strEndDate) < Convert.ToDateTime(strStatrDate))
            {
                WriteErrMsg("", Language.Get("Common/DateTimeErr"), "");
            }
           
                // Keeps records whose UserTime falls on or before the end day.
                sqlWhere = sqlWhere + "and datediff(dd,UserTime,'" + strEndDate.Replace("'", "''") + "')>=0 ";

        }
        return sqlWhere;
    }
    protected void Search_OnClick(object sender, EventArgs e)
    {
        BindGridView();
    }
    protected string GetUserNameByid(object obj)
    {
        string strUserName= StaticFun.GetUserNameByid(StaticFun.ToInt32(obj.ToString()));
        // A user with no name shows as "未知".
        return strUserName == "" ? "未知" : strUserName;
    }
    protected string GetData(object obj)
    {
        // Short date in the current culture's format.
        return Convert.ToDateTime(obj).ToShortDateString();
    }
    protected string GetCardType(object obj)
    {
        string oldstr = StaticFun.IsNull(obj);
        // Maps the three card codes to names; any other value shows "未知卡".
        switch (oldstr)
        {
            case "-1":
                {
                    return "VIP卡";

                }
            case "-2":
                {
                    return "礼品卡";
                }
            case "-3":
                {
                    return "中奖券";
                }
            default:
                {
                    return "未知卡";

                }
        }
    }
}
