namespace MelneNex.Common
{
    /// <summary>The back office's stock rights: the number of cb_stockmanage in the administrator's power list.</summary>
    public enum ManageStockPower
    {
        Browse = 45
    }
}
