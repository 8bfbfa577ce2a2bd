/*
 * Lists the festivals that have at least one gift category, with each festival's categories in a
 * nested repeater, and turns the buyer's choices into a gift card purchase. BindRP_Festival binds
 * the outer repeater and, for each festival row, adds a bind_click call to JSInitCode for the page
 * script. Repeater_Festival_ItemDataBound then fills each festival's inner category list. On
 * submit, btn_next_Click builds a UserGiftCardModel from posted fields, serializes it and
 * redirects to the payment page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Common;
using System.Web.Profile;
using MelneNex.Web.Shop.Member;
using System.IO;
public partial class Member_TORTAZO_BuyGiftCards : Member
{
    /// <summary>
    /// Filled only on the first request, so it stays empty on postbacks.
    /// </summary>
    protected string JSInitCode = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            BindRP_Festival();
        }
    }
    protected void BindRP_Festival()
    {
        DataSet dsFestval = MelneNex.Data.Bll.Blls.bllFestival.GetList(" dbo.[GetGiftCategoryCount](FestivalName)>0");
        Repeater_Festival.DataSource = dsFestval;
        if (dsFestval != null && dsFestval.Tables[0].Rows.Count > 0)
        {
            JSInitCode = "";
            for (int i = 0; i < dsFestval.Tables[0].Rows.Count; i++)
            {
                JSInitCode += string.Format("bind_click(\"giftcard_{0}\");", dsFestval.Tables[0].Rows[i]["FestivalName"]);
            }
        }
        Repeater_Festival.DataBind();
    }
    protected void Repeater_Festival_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        // Header, footer and separator items carry no data row, so only data items are bound.
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            Repeater rp = (Repeater)e.Item.FindControl("Repeater_category");
            DataRowView dr = (DataRowView)e.Item.DataItem;
            string festivalName = StaticFun.IsNull(dr["FestivalName"]);
            // Single quotes are doubled so the festival name stays inside the SQL string literal.
            DataTable dataSource = Blls.bllGiftCategory.GetList(string.Format("FestivalName='{0}'", festivalName.Replace("'", "''"))).Tables[0];
            rp.DataSource = dataSource;
            rp.DataBind();
        }
    }
    protected string GetFeceValues(object obj)
    {
        string name = StaticFun.IsNull(obj);
        DataTable lstModel = Blls.bllGiftFaceValue.GetList("FaceValue", "FestivalName='" + name.Replace("'", "''") + "'").Tables[0];
        string str = "";
        foreach (DataRow item in lstModel.Rows)
        {
            str += item[0] + "/";
        }
        // Face values 50 and 100 give "50/100"; no rows gives an empty string.
        return str.TrimEnd('/');
    }
    protected void btn_next_Click(object sender, EventArgs e)
    {
        UserGiftCardModel model = new UserGiftCardModel()
        {
            BuyID = user.UserID,
            FaceValue = StaticFun.ToDecimal2(Request["selectFaceValue"]),
            Balance = StaticFun.ToDecimal2(Request["selectFaceValue"]),
            FestivalName = Request["h_FestivalName"],
            Title = Request.Form["h_Title"],
            ReceiveEmail = Request["txtReceiveEmail"],
            RecieveID = StaticFun.ToInt32(Request["h_RecieveID"]),
            LeaveWords = Request["ta_LeaveWords"].Replace("_", ""),
            Picture = System.IO.Path.GetFileName(Request["h_Picture"]),
            Password = Text.Random(8, -1),
            CardNumber = System.DateTime.Now.ToString("yyyyMMddhhmmssfff") + Text.Random(3, 2),
            BuyTime = System.DateTime.Now
        };
        // The discount rate is a percentage of the face value: face value 100 with rate 5 gives
        // 100 × 0.01 × 5 = 5.
        model.CouponAmount = model.FaceValue * 0.01M * StaticFun.ToDecimal2(conn.GetScalar("select DiscountRate from TORTAZO_UserGiftCardFaceValue where FestivalName=@FestivalName and FaceValue=@FaceValue",
            conn.CreateParameter("@FestivalName", DbType.String, model.FestivalName ?? ""), conn.CreateParameter("@FaceValue", DbType.Decimal, model.FaceValue)));
        string str = Blls.bllGiftCard.ToString(model);
        // Passing false leaves the current request running instead of ending it at once.
        Response.Redirect("TORTAZO_PayGiftCards.aspx?model=" + str, false);
    }
    string GetUserNameByid(int? userid)
    {
        return StaticFun.GetUserNameByid(userid);
    }
}
