/*
 * Reads the VIP cards on sale from TORTAZO_UserCardStore, keyed by id, through the shared instance
 * or a new object; GetModel turns the first matching row into a UserCardStoreModel.
 */
using System.Data;
using MelneNex.Common;
using MelneNex.Data.Model;

namespace MelneNex.Data.Bll
{
    /// <summary>The VIP cards on sale (TORTAZO_UserCardStore).</summary>
    public class UserCardStore : CardTable
    {
        public static readonly UserCardStore instance = new UserCardStore();

        public UserCardStore() : base("TORTAZO_UserCardStore", "id")
        {
        }

        /// <summary>The card on sale with that id, null when there is none.</summary>
        public UserCardStoreModel GetModel(int id)
        {
            // The int id is joined straight into the query text; an empty table means no such
            // card, so null is returned.
            DataTable dt = Conn.Query("select * from " + Table + " where id=" + id).Tables[0];
            if (dt.Rows.Count == 0) return null;
            return new UserCardStoreModel
            {
                CardCategory = StaticFun.IsNull(dt.Rows[0]["CardCategory"]),
                FaceValue = StaticFun.ToDecimal2(dt.Rows[0]["FaceValue"]),
                DiscountRate = StaticFun.ToInt32(dt.Rows[0]["DiscountRate"])
            };
        }
    }
}
