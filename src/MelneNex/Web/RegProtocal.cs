using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>The agreement a visitor accepts by registering ({$SiteName$} stands for the site's name).</summary>
    public static class RegProtocal
    {
        public static string Get()
        {
            return Language.Get("PassPort/RegProtocal");
        }
    }
}
