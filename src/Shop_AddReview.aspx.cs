/*
 * Lets a signed-in member rate the other party of an order, or change a rating they already wrote.
 * On first load Page_Load picks BindModifyPage or BindAddPage from the Action query value, and
 * each fills the form and shows either guidance or a refusal. ButSave_Click checks eligibility
 * again on postback, then updates the stored review or inserts a new row and marks the order as
 * reviewed. CheckReview serves both the add display and the insert path, and it also stores the
 * order's shop id in hfShopID, which the insert reads, so it must run before the insert parameters
 * are built.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web.Shop.Member;
using MelneNex.Web;
using MelneNex.Data;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;
public partial class Shop_Member_Shop_AddReview : Member
{

    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding only on the first request keeps the member's typed title and content in the
        // boxes across the save postback.
        if (!IsPostBack)
        {
            //如果是修改评价的处理
            if(Request["Action"] != null && Request["Action"] == "modify")
            {
                BindModifyPage();
            }
            else
            {
                // Any Action value other than "modify", including a missing one, shows the add
                // form.
                BindAddPage();
            }
        }
    }

    protected void BindModifyPage()
    {
        // Matches the signed-in user's own review by product, reviewed party and order, taking the
        // three ids from the query string as integers.
        DataTable dt = conn.GetDataTable("select * from HLShop_Review where UserID=" + user.UserID.ToString() + " and ProductID=" + StaticFun.ToInt32(Fetch.Get("ProductID")) +  " and  ReviewerID=" + StaticFun.ToInt32(Fetch.Get("ReviewerID")) + " and  orderID=" + StaticFun.ToInt32(Fetch.Get("itemid")));

        // Only the first matching row is used if several exist.
        if (dt.Rows.Count >= 1)
        {
            DataRow dr = dt.Rows[0];
            int reviewUpTimes = 0;
            // A null ReviewUpdateTimes reads as an empty string here, so it counts as zero edits.
            if (!string.IsNullOrEmpty(dr["ReviewUpdateTimes"].ToString()))
            {
                reviewUpTimes = (int)dr["ReviewUpdateTimes"];
            }
            string reviewUserId = dr["UserID"].ToString();
            DateTime reviewDate = (DateTime)dr["ReviewDate"];
            ReviewTo.Text = dr["ReviewerName"].ToString();
            // The product name shown comes from the query string, not from the stored review row.
            GiveReview.Text = Fetch.Get("ProductName");
            RadioStart.SelectedValue = dr["ReviewStar"].ToString();
            TxtTitle.Text = dr["ReviewTitle"].ToString();
            TxtContent.Text = dr["ReviewContent"].ToString();
            ButSave.Text = "修改评价";

            // These hidden fields carry the review id and the mode into the postback, where
            // ButSave_Click reads them instead of the query.
            H_ReviewsID.Value = dr["ReviewsID"].ToString();
            H_Action.Value = "modify";
            // Editing is offered only if the review was never edited, belongs to this user and is
            // under 30 days old; a review dated day 1 can be changed until just before day 31.
            // ButSave_Click checks the same limits again when saving.
            if (reviewUpTimes < 1 && reviewUserId == user.UserID.ToString() && DateTime.Now < reviewDate.AddDays(30))
            {
                Show_Tips.Text = "注意：<br><ul><li>评价只能被修改一次，请慎重决定！</li></ul>";
            }
            else
            {
                Show_Tips.Text = "对不起，您不能修改评价，有可能是因为以下情况的一种或几种：<br><ul><li>1、评价已被修改一次，不允许重复修改！</li><li>2、你没有浏览该评价的权限</li><li>3、评价的修改期限已过</li></ul>";
                ButSave.Visible = false;
                RadioStart.Enabled = false;
                TxtTitle.Enabled = false;
                TxtContent.Enabled = false;
            }

        }
        else
        {
            // No matching review row leads to this message.
            WriteErrMsg("", "该订单未完成,还不能评价", "");
        }
    }

    protected void BindAddPage()
    {
        // Values are HTML-encoded before they are put into the labels.
        string strItemID = Server.HtmlEncode(Request["ItemID"]);
        string strProductID = Server.HtmlEncode(Request["ProductID"]);
        string strProductName = Server.HtmlEncode(Request["ProductName"]);
        string strReviewerID = Server.HtmlEncode(Request["ReviewerID"]);
        string strReviewerName = Server.HtmlEncode(Request["ReviewerName"]);

        int itemID = 0;
        int productID = 0;
        int SalerID = 0;
        int BuyerID = 0;
        int UserID = user.UserID;
        int TransSize = 0;

        GiveReview.Text = strProductName;
        GiveReview.NavigateUrl = "../ShowProduct.aspx?ProductID=" + Request["ProductID"];
        ReviewTo.Text = strReviewerName;

        // TransSize 1 means the current user is the seller rating the buyer named by ReviewerID;
        // any other value swaps the roles. Without TransSize both party ids and the type stay 0
        // when passed to CheckReview.
        if (Request["TransSize"] != null)
        {
            TransSize = int.Parse(Request["TransSize"]);
            if (TransSize == 1)
            {
                LabTransSize.Text = "作为买家";
                BuyerID = Convert.ToInt32(strReviewerID);
                SalerID = UserID;
            }
            else
            {
                LabTransSize.Text = "作为卖家";
                SalerID = Convert.ToInt32(strReviewerID);
                BuyerID = UserID;
            }
        }
        // A non-numeric item or product id is caught and reported with the same message as a
        // missing review.
        try
        {
            itemID = Convert.ToInt32(strItemID);
            productID = Convert.ToInt32(strProductID);
        }
        catch
        {
            WriteErrMsg("", "该订单未完成,还不能评价", "");
        }
        string strMsg = "";
        // Besides deciding eligibility, this call fills hfShopID, which keeps its value into the
        // save postback.
        if (CheckReview(itemID, productID, SalerID, BuyerID, TransSize, UserID))
        {
            strMsg = "<ul><li>评价须知：</li><li>1、请一定在确认已经签收卖家的商品时才给卖家好评。</li><li>2、如果您对卖家的发货速度不满意，请根据自己的体会给予中评或者差评。您的感受将对其他的会员起到参考作用，请客观仔细地评价。</li><li>3、每个自然月中，相同买家和卖家之间的在线支付交易评价计分不超过6分（以支付宝交易创建的时间计算）。超出计分规则范围的评价将不计分。</li></ul>";
            Show_Tips.Text = strMsg;
            ShowReview.Visible = true;
        }
        else
        {
            strMsg = "对不起，您不能进行评价，有可能是因为以下情况的一种或几种：<br>";
            strMsg += "<ul><li>1、不在评价期内，交易完成后当天及之后45天之内可作评价；</li><li>2、您已经针对该交易的买(卖)家进行了评价；</li><li>3、您已经与该买家交易此商品超过一次，并已针对该买(卖)家进行过评价（对同一商品同一买(卖)家只能评价一次）</li></ul>";
            Show_Tips.Text = strMsg;
            ShowReview.Visible = false;
        }
    }

    protected void ButSave_Click(object sender, EventArgs e)
    {
        // The postback reads the ids from the query string again, so the page URL must still carry
        // them; here they pass through Text.ReplaceBadChar rather than HtmlEncode.
        string strItemID = Text.ReplaceBadChar(Request["ItemID"]);
        string strProductID = Text.ReplaceBadChar(Request["ProductID"]);
        string strProductName = Text.ReplaceBadChar(Request["ProductName"]);
        string strReviewerID = Text.ReplaceBadChar(Request["ReviewerID"]);
        string strReviewerName = Text.ReplaceBadChar(Request["ReviewerName"]);

        string strReviewTitle = Text.ReplaceBadChar(TxtTitle.Text);
        string strReviewCont = Text.ReplaceBadChar(TxtContent.Text);

        // A title over 25 characters ends the response before anything is stored.
        if (strReviewTitle.Length > 25)
        {
            Response.Write("标题过长");
            Response.End();
        }
        Shop_Review shopReview = new Shop_Review();

        // 以下为修改处理
        if (H_Action.Value == "modify")
        {
            // The review id comes from the hidden field, but the query also matches the current
            // user id, so only the user's own row is found.
            int strReviewID = Convert.ToInt32(H_ReviewsID.Value);
            DataTable dtReview = conn.GetDataTable("select * from HLShop_Review where ReviewsID=" + strReviewID.ToString() + " and UserID=" + user.UserID.ToString());
            // Refused if there is no row, the review was already edited once, or 30 days have
            // passed since ReviewDate.
            if (dtReview.Rows.Count < 1 || (!string.IsNullOrEmpty(dtReview.Rows[0]["ReviewUpdateTimes"].ToString()) && (int)dtReview.Rows[0]["ReviewUpdateTimes"] >= 1) || DateTime.Now >= ((DateTime)dtReview.Rows[0]["ReviewDate"]).AddDays(30))
            {
                WriteErrMsg("", "对不起，您不能修改评价", "");
                return;
            }
            strReviewID = int.Parse(RadioStart.SelectedValue);

            // The success message appears only when UpdateReview returns true; a false result
            // shows nothing.
            if (shopReview.UpdateReview(Convert.ToInt32(H_ReviewsID.Value), int.Parse(RadioStart.SelectedValue), strReviewTitle, strReviewCont))
            {
                WriteSuccessMsg("", Language.Get("Member/Order/OrderEditReview"), "");
            }
        }
        else    // 以下为新增处理
        {
            // Party ids are ordered as in BindAddPage; with TransSize 1, reviewer 42 and user 7,
            // CheckReview gets seller 7, buyer 42, type 1.
            int transSize = Convert.ToInt32(Request["TransSize"]);
            int reviewerID = Convert.ToInt32(strReviewerID);
            if (!CheckReview(Convert.ToInt32(strItemID), Convert.ToInt32(strProductID), transSize == 1 ? user.UserID : reviewerID, transSize == 1 ? reviewerID : user.UserID, transSize, user.UserID))
            {
                WriteErrMsg("", "对不起，您不能进行评价", "");
                return;
            }
            string strSql = "INSERT INTO [HLShop_Review]([ShopID],[ProductID],[UserID],[OrderID],[UserName],[ReviewTitle],[ReviewContent],[ReviewStar],[ReviewDate],[TransSize],[ReviewerID],[ReviewerName],[ReviewStatus]) VALUES(@ShopID,@ProductID,@UserID,@OrderID,@UserName,@ReviewTitle,@ReviewContent,@ReviewStar,@ReviewDate,@TransSize,@ReviewerID,@ReviewerName,@ReviewStatus)";
            // ShopID comes from hfShopID, set by the CheckReview call just above; ReviewDate is
            // stored as the date only, and the 30-day edit window counts from it.
            IDbDataParameter[] sp = new IDbDataParameter[13] {
                   conn.CreateParameter("@ShopID", DbType.Int32, Convert.ToInt32(hfShopID.Value)),
                   conn.CreateParameter("@ProductID", DbType.Int32, Convert.ToInt32(strProductID)),
                   conn.CreateParameter("@UserID", DbType.Int32, user.UserID),
                   conn.CreateParameter("@OrderID", DbType.Int32, Convert.ToInt32(strItemID)),
                   conn.CreateParameter("@UserName", DbType.String, user.UserName),
                   conn.CreateParameter("@ReviewTitle", DbType.String, strReviewTitle),
                   conn.CreateParameter("@ReviewContent", DbType.String, strReviewCont),
                   conn.CreateParameter("@ReviewStar", DbType.Int32, int.Parse(RadioStart.SelectedValue)),
                   conn.CreateParameter("@ReviewDate", DbType.DateTime, DateTime.Now.Date),
                   conn.CreateParameter("@TransSize", DbType.Int32, Convert.ToInt32(Request["TransSize"])),
                   conn.CreateParameter("@ReviewerID", DbType.Int32, Convert.ToInt32(strReviewerID)),
                   conn.CreateParameter("@ReviewerName", DbType.String, strReviewerName),
                   conn.CreateParameter("@ReviewStatus", DbType.Int32, 1)
            };
            // The order flag is set only when the insert affected at least one row.
            int count = conn.Execute(strSql, sp);
            if (count > 0)
            {
                // TransSize 1 sets SalerReview, which CheckReview reads for type 1, so a second
                // seller rating of the same order is refused; otherwise BuyerReview is set the
                // same way.
                conn.Execute("update HLShop_Order set " + (transSize == 1 ? "SalerReview" : "BuyerReview") + "=1 where OrderFormID=@OrderID", new IDbDataParameter[] { conn.CreateParameter("@OrderID", DbType.Int32, Convert.ToInt32(strItemID)) });
                WriteSuccessMsg("", Language.Get("Member/Order/OrderAddReview"), "");
            }
        }

    }
    //ReviewType 1 卖家评价 buyerID userID;0买家评价 salerID userID
    private bool CheckReview(int OrderID, int ProductID, int SalerID, int BuyerID, int ReviewType, int ReviewerID)
    {
        // Returns true only if the order exists, its seller, buyer and product match, that side
        // has not yet rated, the reviewer is that side's party, the status is "2", and now falls
        // within 45 days after UpdateTime.
        Shop_Order order = new Shop_Order();
        DataTable dt = order.GetOrderByOrderID(OrderID);
        if (dt.Rows.Count > 0)
        {
            // Side effect used by the insert in ButSave_Click.
            if (dt.Rows[0]["ShopID"] != System.DBNull.Value)
            {
                hfShopID.Value = dt.Rows[0]["ShopID"].ToString();
            }

            // The flags are compared as strings with "1"; a null flag reads as empty and counts as
            // not yet rated.
            string buyerReview = dt.Rows[0]["BuyerReview"].ToString();
            string salerReview = dt.Rows[0]["SalerReview"].ToString();
            int productid = (int)dt.Rows[0]["ProductID"];
            int salerId = (int)dt.Rows[0]["SalerID"];
            int userId = (int)dt.Rows[0]["UserID"];
            string orderStatus = dt.Rows[0]["Status"].ToString();
            DateTime orderDate = (DateTime)dt.Rows[0]["UpdateTime"];//最后修改时间判断
            DateTime begintime = orderDate;
            // With UpdateTime at noon on day 1, rating is accepted until noon on day 46; an
            // UpdateTime in the future is rejected by the begintime test.
            DateTime endtime = orderDate.AddDays(45);//交易成功时间加上45天内允许评价

            if (salerId != SalerID || userId != BuyerID || productid != ProductID)
                return false;
            else if ((ReviewType == 1 && salerReview == "1") || (ReviewType == 0 && buyerReview == "1"))
                return false;
            else
            {

                // Type 1 requires the reviewer to be the order's seller, type 0 the buyer; any
                // other type value ends in the false branch.
                if ((ReviewType == 1 && salerId == ReviewerID) || (ReviewType == 0 && userId == ReviewerID))
                {
                    if (orderStatus != "2")
                    {
                        return false;
                    }
                    if (DateTime.Now > endtime || begintime > DateTime.Now)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                return true;
            }
        }
        // An order id with no row gives false.
        return false;
    }
}
