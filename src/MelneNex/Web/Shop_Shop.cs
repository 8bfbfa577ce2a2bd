using System;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Xml;
using System.Web.UI.HtmlControls;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The members' shops (HLShop_Shop): ShopOwnerID is the member, ShopStatus 1 open, 0 shut by
    /// the owner, -1 closed by the mall; ShopGroupID the shop's group (HL_ShopGroup, whose Power
    /// lists what its shops may do, e.g. "changeskin"); ShopIdentify 1 the shop waits for the
    /// mall's check; ShopStyle its skin; ShopCategoryID its root class (HLShop_Class).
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

        /// <summary>The shop's group lets it have a second-level domain (HL_ShopGroup.IsUseSecUrl).</summary>
        public bool IsSecUrl(int ShopID)
        {
            return Count("select count(*) from HLShop_Shop s join HL_ShopGroup g on g.ID=s.ShopGroupID where s.ShopID=@p0 and g.IsUseSecUrl=1", ShopID) > 0;
        }

        /// <summary>Sets the shop's skin: ShopStyle, the name of a "Shop" skin's style sheet (HL_Skin.SkinPath without folder and extension).</summary>
        public bool UpdateShopTem(string ShopStyle, int ShopID)
        {
            return Execute("update HLShop_Shop set ShopStyle=@p0 where ShopID=@p1", ShopStyle ?? "", ShopID) > 0;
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

        /// <summary>
        /// Opens the member's shop in the shop group ShopGroupID, closing on the group's date in the
        /// file closeDateFile (App_Data/CloseDate.xml, node s&lt;group&gt;; ten years on when it has
        /// none); NeedCheck 1 leaves it waiting for the mall's check (ShopIdentify 1). The member's
        /// ShopID becomes the new shop's, and the shop gets its home-page module rows (HLMall_StoreModule),
        /// which decorating it reads and updates. Returns the new shop's row.
        /// </summary>
        public DataTable AddNewShop(int UserID, string ShopName, string ShopImageUrl, string ShopIntro, string ShopAdUrl, int ShopCategoryID, string ShopMQ,
            int NeedCheck, string ShopOperatorItem, string ShopOwnerName, string ShopAddress, int ShopGroupID, string closeDateFile,
            string Province, string City, string Area)
        {
            DateTime close = DateTime.Now.AddYears(10);
            if (File.Exists(closeDateFile))
            {
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                xml.Load(closeDateFile);
                XmlNode node = xml.SelectSingleNode("/Items/s" + ShopGroupID);
                DateTime date;
                if (node != null && DateTime.TryParse(node.InnerText, out date)) close = date;
            }
            int shopID = Count("insert into HLShop_Shop(ShopOwnerID,ShopName,ShopImageUrl,ShopIntro,ShopAdUrl,ShopCategoryID,ShopMQ,ShopIdentify,ShopOperatorItem,"
                + "ShopOwnerName,ShopAddress,ShopGroupID,ShopCloseDate,Province,City,Area,ShopStatus,ShopRegDate,LastTimeLogin)"
                + " values(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,1,getdate(),getdate()); select @@IDENTITY",
                UserID, ShopName ?? "", ShopImageUrl ?? "", ShopIntro ?? "", ShopAdUrl ?? "", ShopCategoryID, ShopMQ ?? "", NeedCheck, ShopOperatorItem ?? "",
                ShopOwnerName ?? "", ShopAddress ?? "", ShopGroupID, close, Province ?? "", City ?? "", Area ?? "");
            Execute("update HL_User set ShopID=@p0 where UserID=@p1", shopID, UserID);
            Execute("update HL_UserInfo set ShopID=@p0 where UserID=@p1", shopID, UserID);
            Execute("insert into HLMall_StoreModule(ShopID,ModuleID) values(@p0,1),(@p0,3),(@p0,4),(@p0,5),(@p0,6),(@p0,7),(@p0,8),(@p0,9),(@p0,10)", shopID);
            return GetShopByShopID(shopID);
        }

        /// <summary>
        /// The owner's edit of his shop: the logo (ShopImageUrl), banner (ShopAdUrl) or small picture
        /// (ShopSmallImageUrl) given as "" keeps the old one; ShopIdentify 1 leaves the shop waiting for
        /// the mall's check.
        /// </summary>
        public bool UpdateBaseShop(string ShopName, string ShopAnnouncement, string ShopIntro, int ShopCategoryID, string ShopImageUrl, string ShopAdUrl,
            string ShopOperatorItem, int ShopID, string ShopSmallImageUrl, int ShopStatus, int ShopIdentify, string SecUrl)
        {
            return Execute("update HLShop_Shop set ShopName=@p0,ShopAnnouncement=@p1,ShopIntro=@p2,ShopCategoryID=@p3,"
                + "ShopImageUrl=case when @p4='' then ShopImageUrl else @p4 end,ShopAdUrl=case when @p5='' then ShopAdUrl else @p5 end,"
                + "ShopOperatorItem=@p6,ShopSmallImageUrl=case when @p8='' then ShopSmallImageUrl else @p8 end,ShopStatus=@p9,ShopIdentify=@p10,SecUrl=@p11 where ShopID=@p7",
                ShopName ?? "", ShopAnnouncement ?? "", ShopIntro ?? "", ShopCategoryID, ShopImageUrl ?? "", ShopAdUrl ?? "", ShopOperatorItem ?? "",
                ShopID, ShopSmallImageUrl ?? "", ShopStatus, ShopIdentify, SecUrl ?? "") > 0;
        }

        /// <summary>An administrator saves everything about the shop; true when saved.</summary>
        public bool UpdateShop(string ShopName, string ShopAnnouncement, string ShopIntro, int ShopCategoryID, string ShopImageUrl, string ShopOperatorItem,
            int ShopID, string ShopAddress, int ShopStatus, bool RecommendShop, DateTime LastTimeLogin, string ShopAdUrl, string ShopOwnerName, int ShopClick,
            DateTime ShopCloseDate, string ShopHelp, int ShopIdentify, DateTime ShopRegDate, string ShopStyle, string ShopTemplate, string ShopURL, bool IsTax,
            double Tax, int ShopGroupID, int ShopCredit, string Province, string City, string Area)
        {
            return Execute("update HLShop_Shop set ShopName=@p0,ShopAnnouncement=@p1,ShopIntro=@p2,ShopCategoryID=@p3,ShopImageUrl=@p4,ShopOperatorItem=@p5,"
                + "ShopAddress=@p7,ShopStatus=@p8,RecommendShop=@p9,LastTimeLogin=@p10,ShopAdUrl=@p11,ShopOwnerName=@p12,ShopClick=@p13,ShopCloseDate=@p14,"
                + "ShopHelp=@p15,ShopIdentify=@p16,ShopRegDate=@p17,ShopStyle=@p18,ShopTemplate=@p19,ShopURL=@p20,IsTax=@p21,Tax=@p22,ShopGroupID=@p23,"
                + "ShopCredit=@p24,Province=@p25,City=@p26,Area=@p27 where ShopID=@p6",
                ShopName ?? "", ShopAnnouncement ?? "", ShopIntro ?? "", ShopCategoryID, ShopImageUrl ?? "", ShopOperatorItem ?? "", ShopID, ShopAddress ?? "",
                ShopStatus, RecommendShop, LastTimeLogin, ShopAdUrl ?? "", ShopOwnerName ?? "", ShopClick, ShopCloseDate, ShopHelp ?? "", ShopIdentify,
                ShopRegDate, ShopStyle ?? "", ShopTemplate ?? "", ShopURL ?? "", IsTax, (decimal)Tax, ShopGroupID, ShopCredit, Province ?? "", City ?? "",
                Area ?? "") > 0;
        }

        // The open shops matching the search, with the owner's IM names (OICQ, Taobaowangwang).
        private string Search(string ShopName, string SalerName, string Place, string ClassID, out object[] values)
        {
            values = new object[] { ShopName ?? "", SalerName ?? "", Place == "请选择" ? "" : Place ?? "", StaticFun.ToInt32(ClassID) };
            return " from HLShop_Shop s left join HL_UserInfo i on i.UserID=s.ShopOwnerID where s.ShopStatus=1"
                + (string.IsNullOrEmpty(ShopName) ? "" : " and s.ShopName like '%'+@p0+'%'")
                + (string.IsNullOrEmpty(SalerName) ? "" : " and s.ShopOwnerName like '%'+@p1+'%'")
                + ((string)values[2] == "" ? "" : " and (s.Province+s.City+s.Area like '%'+@p2+'%')")
                + ((int)values[3] > 0 ? " and s.ShopCategoryID=@p3" : "");
        }

        /// <summary>A page (from 1) of the open shops by name, owner, place ("请选择": any) and class ("": any), newest first.</summary>
        public DataTable GetHLShopBySearch(int PageIndex, int PageSize, string ShopName, string SalerName, string Place, string ClassID)
        {
            object[] values;
            string from = Search(ShopName, SalerName, Place, ClassID, out values);
            int size = Math.Max(1, PageSize), page = Math.Max(1, PageIndex);
            return Table("select * from (select ROW_NUMBER() OVER (order by s.ShopID desc) as row,s.*,i.OICQ,i.Taobaowangwang" + from + ") as t where row between "
                + ((page - 1) * size + 1) + " and " + (page * size) + " order by row", values);
        }

        /// <summary>Every shop the same search finds (the pager counts the rows).</summary>
        public DataTable GetHLShopCount(string ShopName, string SalerName, string Place, string ClassID)
        {
            object[] values;
            return Table("select s.ShopID" + Search(ShopName, SalerName, Place, ClassID, out values), values);
        }

        /// <summary>
        /// The open shops for the shop lists, from the first of page PageIndex (from 1, PageSize a
        /// page) to the last: a list label shows the first PageSize of them, the shop list pages
        /// them itself. ClassID 0 any class; Place a part
        /// of the province, city or address; Product a product name the shop sells; CommonShop,
        /// SeniorShop, BandShop "1" take the shops of group 1, of a higher group, of an owner
        /// verified as a brand (none ticked: all); OtherType "recommend" the recommended shops.
        /// SortType 1 newest, 2 most visited, 3 best credit, else by ShopID. The other values
        /// (shop, owner, names, keyword) narrow by name when given. Besides the shop's columns:
        /// SaleCrediet and SalerCrediet (the owner's credit), BandShopVerifiy, BandShop (2 for an
        /// owner verified as a brand, else 1: the lists' badge), OICQ, Taobaowangwang and
        /// ShopProductNum (the products it has on sale).
        /// </summary>
        public DataTable SearchShopPerPage(int PageSize, int PageIndex, int ShopID, string ShopName, string OwnerName, int ClassID, string Keyword,
            string Product, string Place, string Unused, int SortType, string CommonShop, string SeniorShop, string BandShop, string OtherType)
        {
            string where = " where s.ShopStatus=1";
            if (ShopID > 0) where += " and s.ShopID=@p0";
            if (!string.IsNullOrEmpty(ShopName)) where += " and s.ShopName like '%'+@p1+'%'";
            if (!string.IsNullOrEmpty(OwnerName)) where += " and s.ShopOwnerName like '%'+@p2+'%'";
            if (ClassID > 0) where += " and s.ShopCategoryID=@p3";
            if (!string.IsNullOrEmpty(Keyword)) where += " and (s.ShopName like '%'+@p4+'%' or s.ShopOperatorItem like '%'+@p4+'%')";
            if (!string.IsNullOrEmpty(Product)) where += " and s.ShopID in (select ShopID from HLShop_Product where ProductName like '%'+@p5+'%')";
            if (!string.IsNullOrEmpty(Place)) where += " and (s.Province+s.City+s.ShopAddress like '%'+@p6+'%')";
            string kinds = "";
            if (CommonShop == "1") kinds += " or s.ShopGroupID<=1";
            if (SeniorShop == "1") kinds += " or s.ShopGroupID>1";
            if (BandShop == "1") kinds += " or u.BandShopVerifiy=1";
            if (kinds != "") where += " and (" + kinds.Substring(4) + ")";
            if (OtherType == "recommend") where += " and s.RecommendShop=1";
            string order = SortType == 1 ? "s.ShopRegDate desc" : SortType == 2 ? "s.ShopClick desc" : SortType == 3 ? "s.ShopCredit desc" : "s.ShopID desc";
            int size = Math.Max(1, PageSize), page = Math.Max(1, PageIndex);
            return Table("select * from (select ROW_NUMBER() OVER (order by " + order + ",s.ShopID desc) as row,s.*,u.SaleCrediet,u.SaleCrediet as SalerCrediet,"
                + "u.BandShopVerifiy,case when u.BandShopVerifiy=1 then 2 else 1 end as BandShop,i.OICQ,i.Taobaowangwang,"
                + "(select count(*) from HLShop_Product p where p.ShopID=s.ShopID and p.EnableSale=1 and p.IsApprove=1) as ShopProductNum"
                + " from HLShop_Shop s left join HL_User u on u.UserID=s.ShopOwnerID left join HL_UserInfo i on i.UserID=s.ShopOwnerID" + where
                + ") as t where row>" + (page - 1) * size + " order by row",
                ShopID, ShopName ?? "", OwnerName ?? "", ClassID, Keyword ?? "", Product ?? "", Place ?? "");
        }
    }
}
