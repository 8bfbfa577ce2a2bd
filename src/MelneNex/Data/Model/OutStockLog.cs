using System;

namespace MelneNex.Data.Model
{
    /// <summary>
    /// A visitor's request to be told when a product out of stock comes in (HL_OutStockLog): how many
    /// they want (BookCount) and where to tell them. NoticeStatue 0 is a booking not yet answered.
    /// </summary>
    public class OutStockLog
    {
        public int OutStockLogID { get; set; }
        public int UserID { get; set; }
        public string Email { get; set; }
        public string MobilePhone { get; set; }
        public int ProductID { get; set; }
        public int BookCount { get; set; }
        public DateTime InputDate { get; set; }
        public bool EmailStatus { get; set; }
        public bool MobileStatus { get; set; }
        public bool MessageStatus { get; set; }
        public int NoticeStatue { get; set; }
        public DateTime? NoticeDate { get; set; }
    }
}
