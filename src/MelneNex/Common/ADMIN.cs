namespace MelneNex.Common
{
    /// <summary>Administrator rights checked by the announcement list.</summary>
    public enum ADMIN
    {
        /// <summary>Announcements (the announcement form checks the same number).</summary>
        NEWSADMIN = 2
    }
}
