namespace MelneNex.Data.Bll
{
    /// <summary>Shared instances of the business classes, for the pages that reach them as BLLInstance.BllX.</summary>
    public static class BLLInstance
    {
        private static readonly ShoppingCartsBll shoppingCarts = new ShoppingCartsBll();
        private static readonly CouponItem couponItem = new CouponItem();
        private static readonly ClientAnnal clientAnnal = new ClientAnnal();
        private static readonly ClientRemindItem clientRemindItem = new ClientRemindItem();
        private static readonly ClientServiceItemBll clientServiceItem = new ClientServiceItemBll();
        private static readonly ClientByPage clientByPage = new ClientByPage();

        public static ShoppingCartsBll BllShoppingCarts
        {
            get { return shoppingCarts; }
        }

        public static CouponItem BllCouponItem
        {
            get { return couponItem; }
        }

        public static ClientAnnal BllClientAnnal
        {
            get { return clientAnnal; }
        }

        public static ClientRemindItem BllClientRemindItem
        {
            get { return clientRemindItem; }
        }

        public static ClientServiceItemBll BllClientServiceItem
        {
            get { return clientServiceItem; }
        }

        public static ClientByPage BllClientByPage
        {
            get { return clientByPage; }
        }
    }
}
