namespace MelneNex.Web.Shop
{
    /// <summary>The base of the public shop pages.</summary>
    public class Shop : MelneNex_Root
    {
    }
}
