using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The VIP-card categories (TORTAZO_UserCardCategory: the code CardCategory and its
    /// CardCategoryName).</summary>
    public class UserCardCategory : CardTable
    {
        public static readonly UserCardCategory instance = new UserCardCategory();

        public UserCardCategory() : base("TORTAZO_UserCardCategory", "CardCategory")
        {
        }

        /// <summary>The categories as FieldValue (code) / FieldText (name) for a drop-down list.</summary>
        public DataTable GetDropDownListData(string where)
        {
            return GetList("CardCategory as FieldValue, CardCategoryName as FieldText", where).Tables[0];
        }

        /// <summary>The name of the category with that code, "" when there is none.</summary>
        public string GetNameByCategory(object category)
        {
            using (Conn conn = new Conn())
                return StaticFun.IsNull(conn.GetScalar("select CardCategoryName from " + Table + " where CardCategory=@CardCategory",
                    conn.CreateParameter("@CardCategory", DbType.String, StaticFun.IsNull(category))));
        }
    }
}
