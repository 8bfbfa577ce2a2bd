using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The reviews after a trade (HLShop_Review): UserName wrote it of ReviewerName; TransSize 0 the
    /// buyer reviews the seller, 1 the seller the buyer; ReviewStar 1 good, 0 neutral, -1 bad;
    /// ReviewStatus 1 legal, 0 illegal.
    /// </summary>
    public class Shop_Review : BllBase
    {
        private readonly Pagination paging = new Pagination { P_Object = "条评价" };

        public Shop_Review()
        {
        }

        public Shop_Review(Conn conn) : base(conn)
        {
        }

        /// <summary>
        /// A page (1-based) of the reviews; where is "" or starts with "where" on the columns of
        /// HLShop_Review, order an ORDER BY list ("" = newest first). GetPagePanel gives its links.
        /// </summary>
        public DataTable GetAllReviews(int page, int pageSize, string where, string order, params IDbDataParameter[] ps)
        {
            return Use(c => paging.GetDataTable("HLShop_Review", page, pageSize, "ReviewsID", where, order, c, ps));
        }

        /// <summary>The page links of the last GetAllReviews (linkHead: the filters, each "&amp;Name=value").</summary>
        public string GetPagePanel(string linkHead)
        {
            paging.P_LinkHead = linkHead;
            return paging.ShowPagePanel();
        }

        /// <summary>The writer changes the review's rating, title and content (counted in ReviewUpdateTimes: the page allows one change).</summary>
        public bool UpdateReview(int ReviewsID, int ReviewStar, string ReviewTitle, string ReviewContent)
        {
            return Execute("update HLShop_Review set ReviewStar=@p0,ReviewTitle=@p1,ReviewContent=@p2,ReviewUpdateTimes=ReviewUpdateTimes+1 where ReviewsID=@p3",
                ReviewStar, ReviewTitle ?? "", ReviewContent ?? "", ReviewsID) > 0;
        }

        /// <summary>
        /// What the back office does to the reviews of the id list (numbers joined by ","): "delete",
        /// "delete_substract" (delete them and take each rating back from the credit of the one
        /// reviewed: the seller's SaleCrediet or the buyer's BuyCrediet), "illegal" or "legal".
        /// </summary>
        public bool AdminReview(string ids, string action)
        {
            ids = Text.CheckNumList(ids);
            if (ids == "") return false;
            string where = " where ReviewsID in (" + ids + ")";
            switch (action)
            {
                case "delete_substract":
                    Execute("update HL_User set SaleCrediet=SaleCrediet-" + Stars(where, 0) + ",BuyCrediet=BuyCrediet-" + Stars(where, 1)
                        + " where UserID in (select ReviewerID from HLShop_Review" + where + ")");
                    return Execute("delete from HLShop_Review" + where) > 0;
                case "delete":
                    return Execute("delete from HLShop_Review" + where) > 0;
                case "illegal":
                    return Execute("update HLShop_Review set ReviewStatus=0" + where) > 0;
                case "legal":
                    return Execute("update HLShop_Review set ReviewStatus=1" + where) > 0;
            }
            return false;
        }

        // The sum of the chosen reviews' ratings of one member (HL_User's row) of one side.
        private static string Stars(string where, int transSize)
        {
            return "(select isnull(sum(ReviewStar),0) from HLShop_Review" + where + " and TransSize=" + transSize + " and ReviewerID=HL_User.UserID)";
        }
    }
}
