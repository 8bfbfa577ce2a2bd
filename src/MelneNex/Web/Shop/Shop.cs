using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using MelneNex.Common;

namespace MelneNex.Web.Shop
{
    /// <summary>The base of the public shop pages.</summary>
    public class Shop : MelneNex_Root
    {
        /// <summary>
        /// The city area the visitor chose (cookie Melnenex_City, set on AllCity.aspx), "全国" when
        /// none; "" when the site's CityArea setting is off.
        /// </summary>
        public string CityAreaName = "";

        private DataRow _shopconfig;

        /// <summary>The mall's shop settings (the HLShop_Config row); public: a control reads them through a Shop it makes.</summary>
        public DataRow shopconfig
        {
            get
            {
                if (_shopconfig == null)
                {
                    DataTable dt = new ShopConfigBll().GetConfig();
                    _shopconfig = dt.Rows.Count > 0 ? dt.Rows[0] : dt.NewRow();
                }
                return _shopconfig;
            }
        }

        /// <summary>The query value "Action" (e.g. "editinfo": the page edits the row it names).</summary>
        public string ActionTabInfo
        {
            get { return Fetch.Get("Action"); }
        }

        /// <summary>A member-centre message text (Language/Member.xml).</summary>
        public string GetMemberLanguage(string key)
        {
            return Language.GetMemberMsg(key);
        }

        /// <summary>The message page with a link on to the URL (for a product that can't be bought now).</summary>
        public void WriteErrMsg2(string title, string msg, string url)
        {
            WriteErrMsg(title, msg, url);
        }

        /// <summary>
        /// When the site works by city area, reads the visitor's city and shows it, with a link to
        /// choose another, in the page's Literal "ltrCityArea" (when the page has one).
        /// </summary>
        public void ShowCityArea()
        {
            if (new SiteConfigBll().GetSiteString("SiteConfigInfo/CityArea") == "0") return;
            HttpCookie city = Request.Cookies["Melnenex_City"];
            CityAreaName = city == null || string.IsNullOrEmpty(city.Values["_Name"]) ? "全国" : HttpUtility.UrlDecode(city.Values["_Name"]);
            Literal shown = FindControl("ltrCityArea") as Literal;
            if (shown != null)
                shown.Text = HttpUtility.HtmlEncode(CityAreaName) + " <a href=\"" + InstallDir + "AllCity.aspx?doGet="
                    + HttpUtility.UrlEncode(Request.RawUrl) + "\">[切换城市]</a>";
        }

        /// <summary>The code found nothing to show: the message page with a link on to the URL.</summary>
        public void WriteCodeErrMsg(string title, string msg, string url)
        {
            WriteErrMsg(title, msg, url);
        }

        /// <summary>
        /// The group of the member with that ID has the power named. The names are those of
        /// HL_Group.GroupPower that the member centre's menu checks (Index.4.aspx.cs).
        /// </summary>
        protected bool OwnerPower(int userID, string power)
        {
            return OnlineUser.GroupHasPower(conn.GetDataTable("select g.* from HL_Group g inner join HL_User u on u.GroupID=g.GroupID where u.UserID=" + userID), power);
        }

        public bool OwnerPromotionPower(int userID)
        {
            return OwnerPower(userID, "promotionmanage");
        }

        /// <summary>
        /// Keeps the signed-in member among the customers (HL_Client) of the shop's owner: "browse"
        /// counts a visit, "buyorder" notes an order. Nothing for visitors or the owner himself.
        /// </summary>
        public void ClientRelation(int shopID, string type)
        {
            if (!user.CheckUserLogin()) return;
            int owner = conn.ExecuteCount("select ShopOwnerID from HLShop_Shop where ShopID=" + shopID);
            if (owner <= 0 || owner == user.UserID) return;
            string set = type == "buyorder" ? "LastRelationTime=getdate()" : "VisitTimes=VisitTimes+1,LastVisitTime=getdate()";
            if (conn.Execute("update HL_Client set " + set + " where Owner=" + owner + " and ClientName=@Name",
                conn.CreateParameter("@Name", DbType.String, user.UserName)) == 0)
                conn.Execute("insert into HL_Client(ClientName,SourceType,Owner,VisitTimes,LastVisitTime,LastRelationTime) values(@Name,@Type,"
                    + owner + ",1,getdate()," + (type == "buyorder" ? "getdate()" : "null") + ")",
                    conn.CreateParameter("@Name", DbType.String, user.UserName), conn.CreateParameter("@Type", DbType.String, type));
        }

        /// <summary>
        /// The coupons (HLShop_CouponItem) the member can use ("use") on his own ("myself") order
        /// of the product: not used yet, not expired, of the product's seller or of the whole mall,
        /// and for the member's group or any group. Columns CouponItemID, CouponNum, CouponName,
        /// CouponParvalue and NeedsMoney (the least order total). Null for other kinds.
        /// </summary>
        public DataTable UserUseCouponMethod(string userName, int productID, string kind, string scope, string groupID)
        {
            if (kind != "use" || scope != "myself") return null;
            return conn.GetDataTable("select i.CouponItemID,i.CouponNum,c.CouponName,c.CouponParvalue,c.NeedsMoney from HLShop_CouponItem i"
                + " join HLShop_Coupon c on c.CouponID=i.CouponID where i.UserName=@UserName and i.UseOrderID=0 and c.EndDate>getdate()"
                + " and (c.SalerID=0 or c.SalerID=(select SalerID from HLShop_Product where ProductID=" + productID + "))"
                + " and (c.GroupIDs='' or charindex(','+@GroupID+',', ','+c.GroupIDs+',')>0) order by c.CouponParvalue desc",
                conn.CreateParameter("@UserName", DbType.String, userName), conn.CreateParameter("@GroupID", DbType.String, groupID ?? ""));
        }

        /// <summary>
        /// The coupon kinds (HLShop_Coupon) a buyer of the product gets ("get") from its seller:
        /// the seller's kinds in their time, for the member's group or any group, as "ID,ID" ("" none).
        /// </summary>
        public string UserGetCouponInfoIDStr(int productID, string kind, string groupID)
        {
            if (kind != "get") return "";
            string ids = "";
            foreach (DataRow row in conn.GetDataTable("select CouponID from HLShop_Coupon where SalerID=(select SalerID from HLShop_Product where ProductID="
                + productID + ") and BeginDate<=getdate() and EndDate>getdate() and (GroupIDs='' or charindex(','+@GroupID+',', ','+GroupIDs+',')>0) order by CouponID",
                conn.CreateParameter("@GroupID", DbType.String, groupID ?? "")).Rows)
                ids += (ids == "" ? "" : ",") + StaticFun.IsNull(row["CouponID"]);
            return ids;
        }

        /// <summary>
        /// Gives the buyer of the order ("get") the worthiest of the coupon kinds "ID,ID" whose least
        /// order total the order reaches: a new HLShop_CouponItem; its CouponItemID (0 when none).
        /// </summary>
        public int UserGetCouponMethod(int orderFormID, string userName, string kind, decimal totalMoney, string couponIDs)
        {
            string ids = "";
            foreach (string id in (couponIDs ?? "").Split(','))
                if (StaticFun.ToInt32(id) > 0) ids += (ids == "" ? "" : ",") + StaticFun.ToInt32(id);
            if (kind != "get" || ids == "") return 0;
            int couponID = conn.ExecuteCount("select top 1 CouponID from HLShop_Coupon where CouponID in (" + ids + ") and NeedsMoney<=@Total order by CouponParvalue desc",
                conn.CreateParameter("@Total", DbType.Decimal, totalMoney));
            if (couponID <= 0) return 0;
            return StaticFun.ToInt32(conn.GetScalar("insert into HLShop_CouponItem(CouponID,CouponNum,UserName,GetOrderID) values(" + couponID + ",@Num,@UserName,"
                + orderFormID + "); select @@IDENTITY", conn.CreateParameter("@Num", DbType.String, "YH" + StaticFun.TimeString(DateTime.Now)),
                conn.CreateParameter("@UserName", DbType.String, userName ?? "")));
        }

        /// <summary>The kind of product a page lists or publishes: the query value "showProType" (e.g. "5" points goods).</summary>
        public string ShowProType
        {
            get { return Fetch.Get("showProType"); }
        }
    }
}
