namespace MelneNex.Data.Bll
{
    /// <summary>Shared instances of the business classes, for the pages that reach them as BLLInstance.BllX.</summary>
    public static class BLLInstance
    {
        private static readonly ClientByPage clientByPage = new ClientByPage();
        private static readonly AccountSubject accountSubject = new AccountSubject();
        private static readonly AccountAoucherBll accountAoucher = new AccountAoucherBll();
        private static readonly AccountAoucherItemBll accountAoucherItem = new AccountAoucherItemBll();
        private static readonly StockInfoOrderBll stockInfoOrder = new StockInfoOrderBll();
        private static readonly StockItemOrderBll stockItemOrder = new StockItemOrderBll();
        private static readonly StockTypeBll stockType = new StockTypeBll();
        private static readonly OutStockLogBll outStockLog = new OutStockLogBll();

        public static ClientByPage BllClientByPage
        {
            get { return clientByPage; }
        }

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
