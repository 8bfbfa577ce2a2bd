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
    /// lists what its shops may do).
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
    }
}
