namespace MelneNex.Data
{
    /// <summary>The sort direction that the lists' PageOrderList takes.</summary>
    public static class SortType
    {
        public const int Asc = 0;
        public const int Desc = 1;
    }
}
