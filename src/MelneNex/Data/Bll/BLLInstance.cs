/*
 * Builds one object of each listed business class once, in static field initializers, and hands
 * the same object to every caller on any request thread through a read-only property. Nothing is
 * created lazily or replaced later. If any constructor throws, the runtime raises
 * TypeInitializationException, and every property of this class stays unusable for the life of the
 * application domain.
 */
namespace MelneNex.Data.Bll
{
    /// <summary>Shared instances of the business classes, for the pages that reach them as BLLInstance.BllX.</summary>
    public static class BLLInstance
    {
        /// <summary>
        /// The field initializers run once, in textual order: this block first, then the block
        /// further down, all before any field is first read.
        /// </summary>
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
        /// <summary>
        /// These are declared among the properties but are initialized with the others; their place
        /// only changes the order of construction.
        /// </summary>
        private static readonly AccountSubject accountSubject = new AccountSubject();
        private static readonly AccountAoucherBll accountAoucher = new AccountAoucherBll();
        private static readonly AccountAoucherItemBll accountAoucherItem = new AccountAoucherItemBll();
        private static readonly StockInfoOrderBll stockInfoOrder = new StockInfoOrderBll();
        private static readonly StockItemOrderBll stockItemOrder = new StockItemOrderBll();
        private static readonly StockTypeBll stockType = new StockTypeBll();
        private static readonly OutStockLogBll outStockLog = new OutStockLogBll();

        /// <summary>
        /// ClientByPage has no fields and opens a new Conn on each call, so the shared object
        /// carries nothing from one call to the next.
        /// </summary>
        public static ClientByPage BllClientByPage
        {
            get { return clientByPage; }
        }

        /// <summary>
        /// AccountAoucherItemBll.AddAccountAoucherItem makes its own AccountSubject for each call
        /// rather than using this shared one.
        /// </summary>
        public static AccountSubject BllAccountSubject
        {
            get { return accountSubject; }
        }

        public static AccountAoucherBll BllAccountAoucher
        {
            get { return accountAoucher; }
        }

        public static AccountAoucherItemBll BllAccountAoucherItem
        {
            get { return accountAoucherItem; }
        }

        public static StockInfoOrderBll BllStockInfoOrder
        {
            get { return stockInfoOrder; }
        }

        public static StockItemOrderBll BllStockItemOrder
        {
            get { return stockItemOrder; }
        }

        public static StockTypeBll BllStockType
        {
            get { return stockType; }
        }

        public static OutStockLogBll BllOutStockLog
        {
            get { return outStockLog; }
        }

    }
}
