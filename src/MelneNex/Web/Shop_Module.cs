using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The channels (modules) of the mall's own articles (HLShop_Module: id, Title, Description,
    /// IsActive, OrderID); HLShop_IndexArticle.ChannelID is a channel's id. Works on the page's Conn.
    /// </summary>
    public class Shop_Module
    {
        private readonly Conn conn;

        public Shop_Module(Conn conn)
        {
            this.conn = conn;
        }

        /// <summary>Every channel in its order (OrderID, then id); all columns.</summary>
        public DataTable GetAllModule()
        {
            return conn.GetDataTable("select id,Title,Description,IsActive,OrderID from HLShop_Module order by OrderID, id");
        }

        /// <summary>The channels in use (IsActive 1) in their order: id and Title, for a list to choose from.</summary>
        public DataTable GerActiveIdTitle()
        {
            return conn.GetDataTable("select id,Title from HLShop_Module where IsActive=1 order by OrderID, id");
        }
    }
}
