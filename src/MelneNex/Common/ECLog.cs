namespace MelneNex.Common
{
    /// <summary>The actions written to the back office's log (HL_Log.Action).</summary>
    public static class ECLog
    {
        public const string View = "View";
    }
}
