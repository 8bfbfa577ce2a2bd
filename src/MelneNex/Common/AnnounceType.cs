namespace MelneNex.Common
{
    /// <summary>HL_Announce.AnnounceType: where an announcement is shown.</summary>
    public enum AnnounceType
    {
        /// <summary>The home page (type 0).</summary>
        HomePage = 0
    }
}
