using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>The comments on products (HLShop_Comment): Level the rating, State 1 shown, 0 hidden.</summary>
    public class Shop_Comment : BllBase
    {
        public Shop_Comment()
        {
        }

        public Shop_Comment(Conn conn) : base(conn)
        {
        }

        /// <summary>The comment's row with the product's name (ProductName); an empty table when there is none.</summary>
        public DataTable GetAttributesByID(int Id)
        {
            return Table("select c.*,p.ProductName from HLShop_Comment c left join HLShop_Product p on p.ProductID=c.ProductID where c.Id=@p0", Id);
        }

        /// <summary>Shows (State 1) or hides (0) the comment.</summary>
        public bool UpdateComment(int State, int Id)
        {
            return Execute("update HLShop_Comment set State=@p0 where Id=@p1", State, Id) > 0;
        }

        public bool DeleteComment(int Id)
        {
            return Execute("delete from HLShop_Comment where Id=@p0", Id) > 0;
        }
    }
}
