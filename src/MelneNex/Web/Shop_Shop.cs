using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The members' shops (HLShop_Shop): ShopOwnerID is the member, ShopStatus 1 open, 0 shut by
    /// the owner, -1 closed by the mall; ShopGroupID the shop's group (HL_ShopGroup, whose Power
    /// lists what its shops may do, e.g. "secondurl").
    /// </summary>
    public class Shop_Shop : BllBase
    {
        public Shop_Shop()
        {
        }

        public Shop_Shop(Conn conn) : base(conn)
        {
        }

        /// <summary>The shop's row (an empty table when there is none).</summary>
        public DataTable GetShopByShopID(int ShopID)
        {
            return Table("select * from HLShop_Shop where ShopID=@p0", ShopID);
        }

        /// <summary>The member's shop's ShopID, 0 when he has none.</summary>
        public int GetShopIDByShopOwerID(int UserID)
        {
            return Count("select ShopID from HLShop_Shop where ShopOwnerID=@p0", UserID);
        }

        /// <summary>How many products of the shop are on sale.</summary>
        public int GetProductCountByShopID(int ShopID)
        {
            return Count("select count(*) from HLShop_Product where ShopID=@p0 and EnableSale=1 and IsApprove=1 and EndDate>getdate()", ShopID);
        }

        /// <summary>The shop's group lets it have a second-level domain (power "secondurl").</summary>
        public bool IsSecUrl(int ShopID)
        {
            DataTable dt = Table("select g.Power from HLShop_Shop s join HL_ShopGroup g on g.ID=s.ShopGroupID where s.ShopID=@p0", ShopID);
            return dt.Rows.Count > 0 && Array.IndexOf(StaticFun.IsNull(dt.Rows[0]["Power"]).Split(','), "secondurl") >= 0;
        }

        /// <summary>Sets the shop's skin (CSSID).</summary>
        public bool UpdateShopTem(string CSSID, int ShopID)
        {
            return Execute("update HLShop_Shop set CSSID=@p0 where ShopID=@p1", StaticFun.ToInt32(CSSID), ShopID) > 0;
        }

        /// <summary>A link to the style sheet at that path, for the page's head.</summary>
        public Control ChangeSkin(string cssPath)
        {
            HtmlLink link = new HtmlLink();
            link.Href = cssPath;
            link.Attributes["rel"] = "stylesheet";
            link.Attributes["type"] = "text/css";
            return link;
        }

        // The open shops (ShopStatus 1) with their owner's credit (SalerCrediet), QQ and Wangwang
        // (OICQ, Taobaowangwang), how many products they have on sale (ShopProductNum) and their
        // kind as BandShop (ShopIdentify: 2 = verified brand shop).
        private const string ShopList = "select s.*,u.SaleCrediet as SalerCrediet,i.OICQ,i.Taobaowangwang,s.ShopIdentify as BandShop,"
            + "(select count(*) from HLShop_Product p where p.ShopID=s.ShopID and p.EnableSale=1 and p.IsApprove=1) as ShopProductNum"
            + " from HLShop_Shop s left join HL_User u on u.UserID=s.ShopOwnerID left join HL_UserInfo i on i.UserID=s.ShopOwnerID where s.ShopStatus=1";

        // The shop's root class is that class or lies under it ("" or "0": any class).
        private static string ClassFilter(string classID)
        {
            int id = StaticFun.ToInt32(classID);
            return id <= 0 ? "" : " and (s.ShopCategoryID=" + id + " or s.ShopCategoryID in (select ClassID from HLShop_Class where ','+ParentPath+',' like '%," + id + ",%'))";
        }

        private static string Like(string part)
        {
            return "%" + (part ?? "") + "%";
        }

        // The search's conditions: part of the shop's and the owner's name, the province ("请选择" or "": any) and the class.
        private static string SearchFilter(string ShopName, string SalerName, string Province, string ClassID)
        {
            return (string.IsNullOrEmpty(ShopName) ? "" : " and s.ShopName like @p0")
                + (string.IsNullOrEmpty(SalerName) ? "" : " and s.ShopOwnerName like @p1")
                + (string.IsNullOrEmpty(Province) || Province == "请选择" ? "" : " and s.Province=@p2")
                + ClassFilter(ClassID);
        }

        /// <summary>The shops the search finds (see GetHLShopBySearch): ShopID only, one row a shop.</summary>
        public DataTable GetHLShopCount(string ShopName, string SalerName, string Province, string ClassID)
        {
            return Table("select s.ShopID from HLShop_Shop s where s.ShopStatus=1" + SearchFilter(ShopName, SalerName, Province, ClassID),
                Like(ShopName), Like(SalerName), Province ?? "");
        }

        /// <summary>
        /// One page (1-based) of the open shops whose name and owner's name contain the words
        /// given, in that province ("请选择": any) and root class ("" or "0": any), the newest first;
        /// each shop's columns with SalerCrediet, OICQ, Taobaowangwang, BandShop and ShopProductNum.
        /// </summary>
        public DataTable GetHLShopBySearch(int PageIndex, int PageSize, string ShopName, string SalerName, string Province, string ClassID)
        {
            if (PageIndex < 1) PageIndex = 1;
            return Table("select * from (select ROW_NUMBER() OVER (order by ShopID desc) as row,t.* from (" + ShopList
                + SearchFilter(ShopName, SalerName, Province, ClassID) + ") as t) as r"
                + " where row between " + ((PageIndex - 1) * PageSize + 1) + " and " + PageIndex * PageSize + " order by row",
                Like(ShopName), Like(SalerName), Province ?? "");
        }

        /// <summary>
        /// The open shops a shop list shows, from the first shop of page <paramref name="PageIndex"/>
        /// (<paramref name="PageSize"/> shops a page, 1-based) to the last: a list control shows the
        /// first PageSize of them, the shop list pages them itself. Filters ("" or 0: none):
        /// ShopGroupID, part of the shop's and owner's name, the root class, Province, City, a product
        /// it sells (part of the name), the place (part of ShopAddress) and OtherType "recommend"
        /// (RecommendShop). The kinds flagged "1" are kept (CommondShop: ShopIdentify 0, SeniorShop:
        /// 1, BandShop: 2); with none flagged, every kind. SortType 1 newest, 2 oldest, 3 credit,
        /// 4 most products, 5 name; anything else: recommended, then credit, then newest.
        /// Columns as GetHLShopBySearch.
        /// </summary>
        public DataTable SearchShopPerPage(int PageSize, int PageIndex, int ShopGroupID, string ShopName, string ShopOwnerName, int ClassID,
            string Province, string Product, string ProductPlace, string City, int SortType, string CommondShop, string SeniorShop,
            string BandShop, string OtherType)
        {
            string where = (ShopGroupID > 0 ? " and s.ShopGroupID=" + ShopGroupID : "")
                + (string.IsNullOrEmpty(ShopName) ? "" : " and s.ShopName like @p0")
                + (string.IsNullOrEmpty(ShopOwnerName) ? "" : " and s.ShopOwnerName like @p1")
                + ClassFilter(ClassID.ToString())
                + (string.IsNullOrEmpty(Province) ? "" : " and s.Province=@p2")
                + (string.IsNullOrEmpty(City) ? "" : " and s.City=@p3")
                + (string.IsNullOrEmpty(Product) ? "" : " and exists(select 1 from HLShop_Product p where p.ShopID=s.ShopID and p.EnableSale=1 and p.ProductName like @p4)")
                + (string.IsNullOrEmpty(ProductPlace) ? "" : " and s.ShopAddress like @p5")
                + (OtherType == "recommend" ? " and s.RecommendShop=1" : "");
            string kinds = (CommondShop == "1" ? ",0" : "") + (SeniorShop == "1" ? ",1" : "") + (BandShop == "1" ? ",2" : "");
            if (kinds != "") where += " and s.ShopIdentify in (" + kinds.Substring(1) + ")";
            string order;
            switch (SortType)
            {
                case 1: order = "ShopRegDate desc, ShopID desc"; break;
                case 2: order = "ShopRegDate, ShopID"; break;
                case 3: order = "ShopCredit desc, ShopID desc"; break;
                case 4: order = "ShopProductNum desc, ShopID desc"; break;
                case 5: order = "ShopName, ShopID"; break;
                default: order = "RecommendShop desc, ShopCredit desc, ShopID desc"; break;
            }
            int skip = Math.Max(0, (PageIndex - 1) * PageSize);
            return Table("select * from (select ROW_NUMBER() OVER (order by " + order + ") as row,t.* from (" + ShopList + where + ") as t) as r"
                + " where row>" + skip + " order by row",
                Like(ShopName), Like(ShopOwnerName), Province ?? "", City ?? "", Like(Product), Like(ProductPlace));
        }
    }
}
