/*
 * Fills a member's dashboard on the first request only. Page_Load writes login details, balance,
 * EP, the group name, frozen funds and star-rating scripts from the user and conn members. It then
 * calls ShowBuyerSaler, which reads the group's power string to set panel visibility and hands the
 * buyer and seller flags to GetRemindMe. GetRemindMe runs counting queries, mostly limited to the
 * current month, and formats each count into the text that its label already holds.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Web;
using MelneNex.Web.Shop;
using MelneNex.Web.Shop.Member;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;

public partial class Member_myshop : Member
{
    #region 定义变量及控件
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)this.Context.Profile); }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return ((ASP.global_asax)this.Context.ApplicationInstance); }
    }
    /// <summary>
    /// Both default to "0" on every request; they are only set from the user's credit values during
    /// a first load.
    /// </summary>
    public string buyer_credit = "0";
    public string saler_credit = "0";
    /// <summary>
    /// Stays null until Page_Load creates it; it is used only there, for the two star-rating
    /// scripts.
    /// </summary>
    protected Shop_Product shopProduct = null;
    #endregion

    #region 页面事件
    protected void Page_Load(object sender, EventArgs e)
    {
        // On postbacks nothing on the dashboard is recomputed.
        if (!IsPostBack)
        {
            shopProduct = new Shop_Product();
            LoginUserName.Text = user.UserName;
            lastloginip.Text = user.LastLoginIP;
            lastlogintime.Text = StaticFun.IsNull(user.LastLoginTime);
            // Called before the credit, balance and EP values are read, and after the login name,
            // IP and time are taken.
            user.GetUserInfor();
            //评价高低显示
            saler_credit = user.SaleCrediet;
            buyer_credit = user.BuyCrediet;

            //余额
            Balance.Text = StaticFun.ToString2(user.Balance);
            UserEp.Text = StaticFun.IsNull(user.UserEP);
            JustAndShowMemberType(user.UserID);
            //冻结资金
            ShowFreezeMoney();
            //卖家评分显示
            ShowSalerCredit.Text = "<script type='text/javascript'>displayStar(" + shopProduct.BindSaleCrediet(user.UserID) + ");</script>";
            //买家评分显示
            ShowBuyerCredit.Text = "<script type='text/javascript'>displayStar(" + shopProduct.BindBuyCrediet(user.UserID) + ");</script>";
            // Runs last, so visibility and the reminder counts are settled after all the other
            // labels.
            ShowBuyerSaler();
        }
    }
    #endregion

    #region 冻结资金
    //冻结资金
    public void ShowFreezeMoney()
    {
        // Reads Rows[0] directly, so it relies on the query returning the current user's row.
        DataTable dt = conn.GetDataTable("select FreezeMoney from  HL_User where UserID=" + user.UserID);
        // A zero amount leaves the label blank; any other amount is shown after a prefix.
        if (StaticFun.ToDecimal2(dt.Rows[0]["FreezeMoney"]) == 0)
        {
            FreezeMoney.Text = "";
        }
        else
        {
            string freezeMoney = StaticFun.IsNull(dt.Rows[0]["FreezeMoney"]);
            FreezeMoney.Text = "冻结资金:￥" + freezeMoney;
        }
    }

    //判断并显示会员类型
    public void JustAndShowMemberType(int UserID)
    {
        // Joins the user to their group to get the group name; when no row matches, the label
        // keeps its markup text.
        DataSet ds = conn.GetDataSet("select b.GroupName as GroupName from HL_User as a,HL_Group as b where a.GroupID=b.GroupID and a.UserID=" + UserID);
        if (ds.Tables[0].Rows.Count > 0)
            LitMemerType.Text = StaticFun.IsNull(ds.Tables[0].Rows[0]["GroupName"]);
    }
    #endregion

    #region 需要我处理
    /// <summary>
    /// 获取需要我处理的购买记录
    /// </summary>
    /// <param name="ShowBuyer">是否显示买家权限卡的数据</param>
    /// <param name="ShowSaler">是否显示卖家权限卡的数据</param>
    protected void GetRemindMe(bool ShowBuyer, bool ShowSaler)
    {
        int UserID = user.UserID;
        DateTime n = DateTime.Now;
        // This is midnight on the first day of the current month. Queries compare inputTime
        // against this literal, so only orders entered after that moment are counted.
        string month = n.ToString("yyyy-MM") + "-01 00:00:00";

        #region 显示买家权限数据
        if (ShowBuyer)
        {
            string status0 = "0"; //状态为未完成
            string Delivering = "0";//运送中
            string orderNum = "0";//订单条数合计
            string pay_sum = "0";//等待付款
            string review_sum = "0";//交易成功等待评价

            string my3 = " (userid=" + UserID + " and inputTime>'" + month + "'  and hlshop_order.OrderFormID=HLShop_OrderItem.OrderFormID)"
                   + " or (inputTime>'" + month + "' and userid=" + UserID + " and DateDiff(s,UpdateTime,getdate())>=0 and hlshop_order.OrderFormID=HLShop_OrderItem.OrderFormID)";
            // Only order-table columns are selected, and DISTINCT collapses them, so an order with
            // several items forms one row.
            string str = "select distinct hlshop_order.OrderFormID,hlshop_order.OrderFormNum,Status,DeliverStatus,PayStatus,BuyerReview,InputTime from hlshop_order,HLShop_OrderItem where " + my3 + ""; //改写多个表连接
            if (100 != 200)
            {
                DataTable dt = DbHelperSQL.GetDataTable(str);
                if (dt != null && dt.Rows.Count > 0)
                {
                    orderNum = dt.Rows.Count.ToString();
                    // DataTable.Select returns an empty array when nothing matches, so each count
                    // falls back to "0" rather than null.
                    System.Data.DataRow[] rstr = dt.Select(" PayStatus=0");
                    if (rstr != null)
                    {
                        pay_sum = rstr.Length.ToString();
                    }
                    System.Data.DataRow[] rstr0 = dt.Select(" Status=0");
                    if (rstr0 != null)
                    {
                        status0 = rstr0.Length.ToString();
                    }
                    System.Data.DataRow[] rstrD = dt.Select("DeliverStatus=1");
                    if (rstrD != null)
                    {
                        Delivering = rstrD.Length.ToString();
                    }
                    System.Data.DataRow[] rstrR = dt.Select("Status=2 and DeliverStatus=1 and PayStatus=1 and BuyerReview<>1");
                    if (rstrR != null)
                    {
                        review_sum = rstrR.Length.ToString();
                    }
                }
            }
            //查询我还有几个未评价的
            string Buyer_OrderNotReviewSql = "Select COUNT(*) From [HLShop_Order] as a,[HLShop_OrderItem] as b Where a.OrderFormID=b.OrderFormID and UserID=" + user.UserID;
            // This counts the user's order items over all time, not just this month. Subtracting
            // the reviews the user has given yields the pending-review figure; for example, 7
            // items and 4 reviews show 3.
            int OrderNotReviewSum = conn.ExecuteCount(Buyer_OrderNotReviewSql);
            //查询我评价了几个
            string Buyer_OrderIsReviewSql = "select count(*) from HLMall_Credit where ValuerID=" + user.UserID + " and JustValuerCredit=1";
            int OrderIsReviewSum = conn.ExecuteCount(Buyer_OrderIsReviewSql);
            // The label's existing Text is the format template, filled with {0} total, {1} unpaid,
            // {2} unfinished and {3} shipping. The placeholders are consumed, so this works once
            // per first load.
            Buyer_Order.Text = string.Format(Buyer_Order.Text, orderNum, pay_sum, status0, Delivering);
            Buer_Review.Text = string.Format(Buer_Review.Text, (OrderNotReviewSum - OrderIsReviewSum).ToString());
        }
        #endregion

        #region 显示卖家权限数据
        if (ShowSaler)
        {
            Shop_PayType pay = new Shop_PayType();

            string my1 = " (o.SalerID=" + UserID + " and o.inputTime>'" + month + "')";
            string my2 = " or (o.inputTime>'" + month + "' and o.SalerID=" + UserID + " and DateDiff(s,UpdateTime,getdate())>=0)";
            // Unlike the buyer query this returns one row per order item, so an order with several
            // items appears several times in both dt and dt1.
            string my = "select i.Quantity,o.OrderFormID,o.Status,o.DeliverStatus,o.PayStatus,o.SalerReview from hlshop_order o inner join hlshop_orderItem i on o.OrderFormID=i.OrderFormID where " + my1 + my2;
            DataTable dt = conn.GetDataTable(my);
            DataTable dtSetPay = pay.GetOffLinePayTypeByUserID(UserID);
            string Saler_OnSale_NO = "0";
            string Saler_Stock_NO = "0";
            string Saler_Reme_NO = "0";
            string Saler_Deliver_NO = "0";
            string Saler_Dule_NO = "0";
            string Saler_Cash_NO = "0";
            int Saler_Order_NO = 0;
            if (1000 != 2000)
            {
                // Counts listings whose end date is later than now, that are enabled for single
                // sale and for sale, and that have stock left. A null scalar gives "0".
                string strSaleing = "select count(ProductID) from hlshop_product where SalerID=" + UserID + " and EndDate>'" + DateTime.Now.ToString() + "' and EnableSingleSell=1 and EnableSale=1 and Stocks>0";
                object saleing = DbHelperSQL.GetSingle(strSaleing);
                Saler_OnSale_NO = saleing != null ? Convert.ToString(saleing) : "0";
                //提现
                string strCash = "select count(*) from hlshop_bankrollItem where salerid=" + UserID + " and DateAndTime>'" + month + "' and Status!=1";
                // Counts this month's withdrawal rows whose Status is not 1.
                Saler_Cash_NO = ((int)DbHelperSQL.GetSingle(strCash)).ToString();

                DataTable dt1 = DbHelperSQL.GetDataTable(my);
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    int quantity = 0;
                    foreach (DataRow row in dt1.Rows)
                    {
                        // This sums unit quantities instead of counting rows. For example, shipped
                        // item rows with quantities 3 and 2 give 5 for the sold label.
                        if (int.Parse(row["DeliverStatus"].ToString()) == 2)//已发货
                        {
                            quantity += (int)row["Quantity"];
                        }
                    }
                    Saler_Deliver_NO = quantity.ToString();
                    // Because rows are per item, an unfinished order with two items adds 2.
                    System.Data.DataRow[] rstr = dt1.Select("Status='0'");
                    if (rstr != null && rstr.Length > 0)
                    {
                        Saler_Stock_NO = rstr.Length.ToString();
                    }
                    //只需要你回复
                    System.Data.DataRow[] nr = dt1.Select("Status=2 and (SalerReview Is Null Or SalerReview=0)");
                    // Counts completed trades the seller has not yet reviewed, treating a null
                    // SalerReview the same as 0.
                    if (nr != null && nr.Length > 0)
                    {
                        Saler_Reme_NO = nr.Length.ToString();
                    }
                    //待我发货
                    if (dt.Rows.Count > 0)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            // Loads each order again with a computed column that is 1 when the
                            // money received covers the total. The order is counted when it is
                            // fully paid, undelivered and has PayStatus of at least 1. The check
                            // repeats once per item row.
                            DataTable dt2 = conn.GetDataTable("select *, (case when MoneyReceipt>=MoneyTotal then 1 else 0 end) as a from HLShop_Order where OrderFormID=" + int.Parse(dt.Rows[j]["OrderFormID"].ToString()));
                            if (dt2.Rows[0]["a"].ToString() == "1" && dt2.Rows[0]["DeliverStatus"].ToString() == "0" && int.Parse(dt2.Rows[0]["PayStatus"].ToString()) >= 1)
                            {
                                Saler_Order_NO++;
                            }
                            // Each per-row table is disposed before the next iteration.
                            dt2.Dispose();
                        }
                    }
                    // Counts item rows whose trade is under way or done and whose goods were
                    // delivered; these are the trades where the buyer is waiting for a rating.
                    DataRow[] row1 = dt1.Select("Status>=1 and DeliverStatus=2");
                    if (row1 != null && row1.Length > 0)
                    {
                        //评价买家
                        Saler_Dule_NO = row1.Length.ToString();
                    }
                }
            }
            //已售的
            Saler_SoldOut.Text = string.Format(Saler_SoldOut.Text, Saler_Deliver_NO);
            //出售中的
            Saler_OnSale.Text = string.Format(Saler_OnSale.Text, Saler_OnSale_NO);
            //未完成的交易
            Saler_Order.Text = string.Format(Saler_Order.Text, Saler_Stock_NO);
            //待发货的交易
            Saler_Deliver.Text = string.Format(Saler_Deliver.Text, Saler_Order_NO.ToString());
            Saler_Dule.Text = string.Format(Saler_Dule.Text, Saler_Dule_NO);
            //未处理完成的提现
            Saler_Cash.Text = string.Format(Saler_Cash.Text, Saler_Cash_NO);
        }
        #endregion
    }
    #endregion

    #region 权限判定
    /// <summary>
    /// 显示
    /// </summary>
    protected void ShowBuyerSaler()
    {
        // Permissions are substring checks on the group's power string, so "showbuy" and
        // "showsaler" only need to occur somewhere in it.
        string powerStr = user.GetGroupPower("GroupPower");//GroupPower  权限设定
        bool ShowBuyer = powerStr.Contains("showbuy");
        bool ShowSaler = powerStr.Contains("showsaler");
        // Without seller power, both credit panels are hidden, including the buyer one, whatever
        // the buyer flag is.
        if (!ShowSaler)
        {
            Panelbuyer_credit.Visible =
                Panelsaler_credit.Visible = false;
        }
        Lbuyer.Visible = ShowBuyer;
        Lsaler.Visible = ShowSaler;
        // The queries run after visibility is set, and each section is computed only when its flag
        // is on.
        GetRemindMe(ShowBuyer, ShowSaler);
    }
    #endregion
}
