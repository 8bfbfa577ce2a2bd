namespace MelneNex.Data.Bll
{
    /// <summary>The arrival-notice bookings (HL_OutStockLog), reached as BLLInstance.BllOutStockLog.</summary>
    public class OutStockLogBll : ModelTable<MelneNex.Data.Model.OutStockLog>
    {
        public OutStockLogBll() : base("HL_OutStockLog", "OutStockLogID")
        {
        }
    }
}
