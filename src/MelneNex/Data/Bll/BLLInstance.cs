namespace MelneNex.Data.Bll
{
    /// <summary>One shared instance of each business class the pages reach through it.</summary>
    public static class BLLInstance
    {
        private static readonly ShoppingCartsBll shoppingCarts = new ShoppingCartsBll();

        public static ShoppingCartsBll BllShoppingCarts
        {
            get { return shoppingCarts; }
        }
    }
}
