using System.Data;
using MelneNex.Common;

namespace MelneNex.Data.Bll
{
    /// <summary>The coupons members hold (HLShop_CouponItem) with their kinds (HLShop_Coupon).</summary>
    public class CouponItem : ModelTable<MelneNex.Data.Model.CouponItem>
    {
        public CouponItem() : base("HLShop_CouponItem", "CouponItemID")
        {
        }

        /// <summary>Saves the coupon; 1 when it was there, else 0.</summary>
        public new int Update(MelneNex.Data.Model.CouponItem model)
        {
            return base.Update(model) ? 1 : 0;
        }

        /// <summary>The coupon with its kind's CouponName, CouponParvalue and NeedsMoney (by CouponItemID, given as text).</summary>
        public DataTable GetListByItemID(string CouponItemID)
        {
            using (Conn conn = new Conn())
                return conn.GetDataTable("select i.*,c.CouponName,c.CouponParvalue,c.NeedsMoney,c.SalerID,c.EndDate from HLShop_CouponItem i"
                    + " join HLShop_Coupon c on c.CouponID=i.CouponID where i.CouponItemID=@ID", conn.CreateParameter("@ID", DbType.Int32, StaticFun.ToInt32(CouponItemID)));
        }
    }
}
