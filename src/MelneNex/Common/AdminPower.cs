namespace MelneNex.Common
{
    /// <summary>
    /// Numbered administrator rights (the numbers in HL_AdminGroup.AdminPower) that pages check by
    /// name. Plain int constants, so a page may pass them as they are or cast them.
    /// </summary>
    public static class AdminPower
    {
        /// <summary>Page labels (the page label list checks the same number).</summary>
        public const int Label = 4;
        /// <summary>Publish and manage the home-page articles (the article edit page checks 10).</summary>
        public const int PublicArticle = 10;
        /// <summary>The row actions of the home-page article list.</summary>
        public const int ShopIndexArticle = 11;
        /// <summary>Specials.</summary>
        public const int Special = 19;
        /// <summary>The chart of accounts (cb_jxcmanage, the right its parent picker checks).</summary>
        public const int EstimateExpense = 46;
    }
}
