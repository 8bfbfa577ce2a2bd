namespace MelneNex.Common
{
    /// <summary>The modules written to the back office's log (HL_Log.Module), by name.</summary>
    public enum ECLogType
    {
        Template
    }
}
