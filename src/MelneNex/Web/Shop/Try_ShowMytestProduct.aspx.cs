/*
 * Shows one trial product with its seller's contact links, a paged list of applications for it,
 * the seller's other featured trial products and the trial categories with their counts. Page_Init
 * binds the page template, and Page_Load reads ProductID from the query string and, on the first
 * request only, runs a fixed chain of loaders. GetUserName finds the seller's name from the
 * product, GetAllUserInfo uses that name to fill UserID and the contact fields, and BindRecommend
 * then filters by that UserID. Public fields carry the loaded values, and the string-returning
 * helpers build text or HTML for the page to render.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MelneNex.Web;

namespace MelneNex.Web.Shop
{
    public partial class Try_ShowMytestProduct : Shop
    {
        /// <summary>
        /// Seller's user ID, set by GetAllUserInfo; stays 0 when no seller row is found, and
        /// BindRecommend then queries with SalerID=0.
        /// </summary>
        public int UserID = 0;
        /// <summary>
        /// Seller's login name, set by GetUserName; stays empty when the product has no matching
        /// seller, so GetUserInfo then looks up the name ''.
        /// </summary>
        public string UserName = "";
        public string OICQ = "";
        public string ShopSkype = "";
        public string ShopMsn = "";
        public string ShopYahoo = "";
        public string Taobaowangwang = "";
        /// <summary>
        /// TryID of the shown product; stays 0 when the query string value is missing or empty.
        /// </summary>
        public int ProductID = 0;
        public int ShopID = 0;
        /// <summary>
        /// Total applications for the product, filled in DataAppcationBind and passed to the pager.
        /// </summary>
        public int AppTotalCount = 0;
        /// <summary>
        /// Whole calendar days from BeginDate to EndDate, set by ShowProductTry and never below 0.
        /// </summary>
        public int Days = 0;
        public string StrBeginDate = "";
        public string StrEndDate = "";
        /// <summary>
        /// Filled field by field in ShowProductTry; keeps its defaults when no product row exists.
        /// </summary>
        public ProductTry ProTry = new ProductTry();
        /// <summary>
        /// Created anew on each Page_Load and used by the two credit methods for their star values.
        /// </summary>
        protected Shop_Product m_shop_product = null;

        protected void Page_Init(object sender, EventArgs e)
        {
            try
            {
                // Runs at Init, before Page_Load, so the controls bound later come from the
                // template.
                MelneNex.Web.Template.BindTemplateToPage(Page, "SaleProduct");
            }
            catch (Exception ex)
            {
                // Only the exception message is passed on.
                this.WriteTemErrMsg(ex.Message.ToString());
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.m_shop_product = new Shop_Product();

            if (Request.QueryString["ProductID"] != null)
            {
                if (Request.QueryString["ProductID"].ToString() != "")
                {
                    try
                    {
                        // int.Parse throws on text such as "abc" or on values beyond int range
                        // such as "99999999999"; the catch then logs and reports that the trial
                        // product does not exist.
                        ProductID = int.Parse(Request.QueryString["ProductID"].ToString());
                    }
                    catch (Exception err)
                    {
                        MelneNex.Common.StaticFun.WriteErrorLog(err);
                        this.WriteErrMsg("", "该试用商品不存在", "/Try/MytestList.aspx");
                    }
                }
            }

            // Order matters: GetUserName must set UserName before GetAllUserInfo, which must set
            // UserID before BindRecommend. On postback none of these run.
            if (!IsPostBack)
            {
                GetUserName(ProductID);
                GetAllUserInfo(UserName);
                DataAppcationBind();
                BindRecommend();
                this.ShowProductTry();
                BindClass();
            }
        }

        /// <summary>
        /// 试用申请列表
        /// </summary>
        public void DataAppcationBind()
        {
            CurrPageLinks cpages = new CurrPageLinks();
            //定义显示在第几页
            int pageIndex = 1;
            if (Request.QueryString["pageindex"] != null)
            {
                if (Request.QueryString["pageindex"].ToString() != "")
                {
                    try
                    {
                        pageIndex = int.Parse(Request.QueryString["pageindex"].ToString());
                    }
                    catch (Exception err)
                    {
                        MelneNex.Common.StaticFun.WriteErrorLog(err, "正常操作");
                        // A pageindex that cannot be parsed falls back to page 1; zero or negative
                        // values are passed on as they are.
                        pageIndex = 1;
                    }
                }
            }

            // Number of rows to skip at 10 per page; for page 3, cou is (3-1)*10 = 20.
            int cou = (pageIndex - 1) * 10;
            // Pages by exclusion: takes 10 applications for this product whose ApplicationID is
            // not among the first cou IDs for it. No order by is given, so rows come in the order
            // the database returns them.
            DataTable dt1 = conn.GetDataTable("select top 10 * from HLShop_TryAppcation where ApplicationID not in(select top " + cou + " ApplicationID from HLShop_TryAppcation where ProductID=" + ProductID + ") and ProductID=" + ProductID);
            //申请总数
            AppTotalCount = CountApplicationNum(ProductID);

            this.Reappreason.DataSource = dt1;
            this.Reappreason.DataBind();

            // The page size 10 here must match the top 10 in the query above for the links to line
            // up with the rows.
            LbPage.Text = cpages.CurrPageLink(pageIndex, 10, AppTotalCount, "条记录", "/Try/ShowMytestProduct.aspx?ProductID=" + ProductID + "&pageindex"); 
        }

        /// <summary>
        /// 绑定推荐产品
        /// </summary>
        public void BindRecommend()
        {
            // Featured (IsElite=1) trial products of the same seller, the current one excluded,
            // newest CreateTime first.
            DataTable dt = conn.GetDataTable("select * from HLShop_TryProduct where IsElite=1 and TryID<>" + ProductID + " and  SalerID=" + UserID + " order by CreateTime desc");
            Repeater1.DataSource = dt;
            Repeater1.DataBind();
        }

        #region 计算申请的人数
        public int CountApplicationNum(int ProductID)
        {
            // Counts every application row for the product, across all pages.
            return conn.ExecuteCount("select count(*) from HLShop_TryAppcation where ProductID=" + ProductID);
        }
        #endregion

        #region 显示该试用商品
        ///显示该试用商品
        public void ShowProductTry()
        {
            // When no row matches, nothing is assigned and ProTry, Days and the date strings keep
            // their defaults.
            DataTable dt = conn.GetDataTable("select * from HLShop_TryProduct where TryID=" + ProductID);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // Names over 20 characters are cut to 20 plus "...", so a 25-character name
                    // shows as 23 characters.
                    if (dt.Rows[0]["ProductName"].ToString().Length > 20)
                    {
                        ProTry.ProductName = dt.Rows[0]["ProductName"].ToString().Substring(0, 20) + "...";
                    }
                    else
                    {
                        ProTry.ProductName = dt.Rows[0]["ProductName"].ToString();
                    }
                    ProTry.ClassID = int.Parse(dt.Rows[0]["ClassID"].ToString());
                    // A database null comes back as DBNull rather than null, so this check passes
                    // and ToString gives an empty string for the link and hidden value.
                    if (dt.Rows[0]["BuyOnlineAddress"] != null)
                    {
                        BuyOnlineValue.Value = dt.Rows[0]["BuyOnlineAddress"].ToString();
                        BuyOnline.HRef = dt.Rows[0]["BuyOnlineAddress"].ToString();
                    }
                    ProTry.ProductImagePath = dt.Rows[0]["ProductImagePath"].ToString();
                    // Convert.ToDateTime throws if the column text is empty or not a date; the
                    // same holds for the number conversions below.
                    ProTry.BeginDate = Convert.ToDateTime(dt.Rows[0]["BeginDate"].ToString());
                    ProTry.EndDate = Convert.ToDateTime(dt.Rows[0]["EndDate"].ToString());
                    ProTry.ProductNum = Convert.ToInt32(dt.Rows[0]["ProductNum"].ToString());

                    ProTry.marketPrice = Convert.ToDecimal(dt.Rows[0]["marketPrice"].ToString());
                    ProTry.DiscountPrice = Convert.ToDecimal(dt.Rows[0]["DiscountPrice"].ToString());
                    ProTry.ProductIntroduction = dt.Rows[0]["ProductIntroduction"].ToString();
                    // Builds year-month-day text without zero padding, dropping the time of day.
                    StrBeginDate = ProTry.BeginDate.Year.ToString() + "-" + ProTry.BeginDate.Month.ToString() + "-" + ProTry.BeginDate.Day.ToString();
                    StrEndDate = ProTry.EndDate.Year.ToString() + "-" + ProTry.EndDate.Month.ToString() + "-" + ProTry.EndDate.Day.ToString();
                    // Reparsing the date-only strings sets both values to midnight, so Days counts
                    // calendar days, not partial days.
                    DateTime start = Convert.ToDateTime(StrBeginDate);
                    DateTime end = Convert.ToDateTime(StrEndDate);
                    Days = (end - start).Days;
                    // An end date on or before the begin date gives 0.
                    if (Days <= 0)
                    {
                        Days = 0;
                    }
                }
            }
        } 
        #endregion

        #region 计算买家信誉度
        /// <summary>
        /// 显示买家信用星级
        /// </summary>
        public string BindBuyCrediet(int UserID)
        {
            // Wraps the value from Shop_Product in a call to displayStar, which must be defined in
            // the page's script.
            string innerHtm = "<script type='text/javascript'>displayStar(" + m_shop_product.BindBuyCrediet(UserID) + ");</script>";
            return innerHtm;
        }
        #endregion

        #region 计算卖家信誉度
        /// <summary>
        /// 显示卖家信用星级
        /// </summary>
        public string BindSalerCrediet(int UserID)
        {
            // Same as BindBuyCrediet but with the seller's credit value from BindSaleCrediet.
            string innerHtm = "<script type='text/javascript'>displayStar(" + m_shop_product.BindSaleCrediet(UserID) + ");</script>";
            return innerHtm;
        }
        #endregion

        #region 取某会员的扩展属性
        /// <summary>
        /// 获取制定会员属性
        /// </summary>
        protected string GetUserContance(string feilds, string userid)
        {
            // Returns an empty string for an empty id, a non-numeric id, a negative id or when no
            // row is found; feilds goes into the select list as given.
            if (userid != string.Empty)
            {
                if (MelneNex.Common.Text.IsNumber(userid))
                {
                    if (Convert.ToInt32(userid) >= 0)
                    {
                        object obj = conn.GetScalar("Select " + feilds + " From [HL_UserInfo] Where UserID=" + Convert.ToInt32(userid));
                        if (obj != null)
                        {
                            return obj.ToString();
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                }
            }
            return string.Empty;
        } 
        #endregion

        #region 显示联系销售商的方式
        /// <summary>
        /// Appends one link per non-empty contact field, in the order QQ, Skype, MSN, Yahoo, each
        /// value HTML-encoded; with all fields empty the result is an empty string.
        /// </summary>
        public string StrContance(string UserName)
        {
            string str = "";
            DataTable dtl = GetUserInfo(UserName);
            if (dtl != null && dtl.Rows.Count > 0)
            {
                if (dtl.Rows[0]["OICQ"] != null && dtl.Rows[0]["OICQ"].ToString() != string.Empty)
                {
                    str = str + "<a id=\"ConectMe1_QQLink\" href=\"http://wpa.qq.com/msgrd?V=1&amp;Uin=" + HttpUtility.HtmlEncode(dtl.Rows[0]["OICQ"].ToString()) + "&amp;Site=" + HttpUtility.HtmlEncode(UserName) + "&amp;Menu=yes\" target=\"_blank\"><img id=\"ConectMe1_QQImage\" src=\"http://wpa.qq.com/pa?p=1:" + HttpUtility.HtmlEncode(dtl.Rows[0]["OICQ"].ToString()) + ":4\" alt=\"QQ\" style=\"border-width:0px;\" /></a>";
                }
                if (dtl.Rows[0]["ShopSkype"] != null && dtl.Rows[0]["ShopSkype"].ToString() != string.Empty)
                {
                    str = str + "   <a href=\"skype:" + HttpUtility.HtmlEncode(dtl.Rows[0]["ShopSkype"].ToString()) + "?call\" target=\"_blank\" class=\"STYLE2\"><img src=\"../Shop/Images/skype.gif\" title=\"Skype\" width=\"20\" height=\"20\" /></a>";
                }
                if (dtl.Rows[0]["ShopMsn"] != null && dtl.Rows[0]["ShopMsn"].ToString() != string.Empty)
                {
                    str = str + "   <a href=\"msnim:chat?contact=" + HttpUtility.HtmlEncode(dtl.Rows[0]["ShopMsn"].ToString()) + "\" target=\"_blank\" class=\"STYLE2\"><img src=\"../Shop/Images/msn.gif\" title=\"MSN\" width=\"20\" height=\"20\" /></a>";
                }
                if (dtl.Rows[0]["ShopYahoo"] != null && dtl.Rows[0]["ShopYahoo"].ToString() != string.Empty)
                {
                    str = str + "   <a href=\"http://edit.yahoo.com/config/send_webmesg?.target=" + HttpUtility.HtmlEncode(dtl.Rows[0]["ShopYahoo"].ToString()) + "&.src=pg\" target=\"_blank\" class=\"STYLE2\"><img src=\"../Shop/Images/yahoo.gif\" title=\"Yahoo\" width=\"20\" height=\"20\" /></a>";
                }
                // For this field a localized text from Language.Get is appended instead of a link.
                if (dtl.Rows[0]["Taobaowangwang"] != null && dtl.Rows[0]["Taobaowangwang"].ToString() != string.Empty)
                {
                    str = str + "" + MelneNex.Common.Language.Get("Common/Nothing") + "";
                }
            }
            else
            {
                // Placeholder text returned when no user row is found.
                str = "未知";
            }
            return str;
        } 
        #endregion

        public DataTable GetUserInfo(string UserName)
        {
            // Apostrophes are doubled so the name stays inside the quoted literal, and a null name
            // becomes ''. Both tables contain UserID, so a.UserID is also exposed as UID for a
            // reliable column name.
            DataTable dt = this.conn.GetDataTable("select a.UserID as UID, * from HL_User as a, HL_UserInfo as b where a.UserID=b.UserID and a.UserName='" + (UserName ?? "").Replace("'", "''") + "'");
            return dt;
        }
        public void GetAllUserInfo(string UserName)
        {
            DataTable dt = GetUserInfo(UserName);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // Only the first matching row is used.
                    this.UserID = int.Parse(dt.Rows[0]["UID"].ToString());
                    this.OICQ = dt.Rows[0]["OICQ"].ToString();
                    this.ShopSkype = dt.Rows[0]["ShopSkype"].ToString();
                    this.ShopMsn = dt.Rows[0]["ShopMsn"].ToString();
                    this.ShopYahoo = dt.Rows[0]["ShopYahoo"].ToString();
                    this.Taobaowangwang = dt.Rows[0]["Taobaowangwang"].ToString();
                    // An empty or DBNull ShopID is skipped and leaves ShopID at 0.
                    if (dt.Rows[0]["ShopID"] != null)
                    {
                        if (dt.Rows[0]["ShopID"].ToString() != string.Empty)
                        {
                            this.ShopID = int.Parse(dt.Rows[0]["ShopID"].ToString());
                        }
                    }
                }
            }
            dt.Dispose();
        }

        /// <summary>
        /// 得到商家的用户业务时用
        /// </summary>
        public void GetUserName(int ProID)
        {
            // Joins the trial product to its seller through SalerID to get the seller's login
            // name.
            DataTable dt = conn.GetDataTable("select a.UserName as UserName from HL_User as a, HLShop_TryProduct as b where a.UserID=b.SalerID and TryID="+ProductID);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    this.UserName = dt.Rows[0]["UserName"].ToString();
                }
            }
            dt.Dispose();
        }

        /// <summary>
        /// 显示申请人名称
        /// </summary>
        public string ShowApplicationUserName(string UserID)
        {
            string str = "未知";

            // int.Parse throws when UserID is not a number; with no matching user the placeholder
            // stays.
            DataTable dt = conn.GetDataTable("select * from HL_User where UserID=" + int.Parse(UserID));
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    str = dt.Rows[0]["UserName"].ToString();
                }
            }
            dt.Dispose();
            return str;
        }

        /// <summary>
        /// 绑定分类
        /// </summary>
        public void BindClass()
        {
            // Only categories that have at least one trial product; grouping lists each ClassID
            // once, exposed as CID.
            DataTable dt = conn.GetDataTable("select a.ClassName as ClassName,a.ClassID as CID from HLShop_Class as a inner join  (select ClassID from HLShop_TryProduct Group by ClassID) b on a.ClassID=b.ClassID");
            this.DataListClass.DataSource = dt;
            this.DataListClass.DataBind();
            dt.Dispose();
        }

        /// <summary>
        /// 计算某个分类下的试用商品
        /// </summary>
        public string GetNumber(string ClassID)
        {
            // int.Parse throws on a non-numeric ClassID; otherwise returns the count as text, "0"
            // for an empty category.
            return conn.ExecuteCount("select count(*) from HLShop_TryProduct where ClassID=" + int.Parse(ClassID)).ToString();
        }

        /// <summary>
        /// 显示分类名称
        /// </summary>
        public string ShowClassName(int ClassID)
        {
            string str = "";
            // Returns an empty string when the category does not exist.
            DataTable dt3 = conn.GetDataTable("select ClassName from HLShop_Class where ClassID=" + ClassID);
            if (dt3 != null)
            {
                if (dt3.Rows.Count > 0)
                {
                    str = dt3.Rows[0]["ClassName"].ToString();
                }
            }
            dt3.Dispose();
            return str;
        }
    }
}
