using System;
using System.Web;
using System.Web.UI;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The base of the site's user controls. A control that builds its markup as text sets
    /// ControlID, ControlAutoUpdate and UpdateCacheTime, overrides GetStrFromControl and shows
    /// GetStr(): with ControlAutoUpdate "true" the text is kept in the application cache for
    /// UpdateCacheTime seconds, otherwise it is built on each request.
    /// </summary>
    public class Melnenex_ControlCache : UserControl
    {
        protected Conn conn = new Conn();

        /// <summary>Names the control's cached text (with the control's type).</summary>
        public string ControlID = "";

        /// <summary>"true": the text is cached and rebuilt when UpdateCacheTime has passed.</summary>
        public string ControlAutoUpdate = "false";

        /// <summary>How long, in seconds, the cached text stays.</summary>
        public int UpdateCacheTime = 1;

        /// <summary>The control's markup as text.</summary>
        public virtual string GetStrFromControl()
        {
            return "";
        }

        /// <summary>The control's text: the cached copy while it lasts, else newly built.</summary>
        public string GetStr()
        {
            if (ControlAutoUpdate != "true") return GetStrFromControl();
            string key = "ControlCache_" + GetType().FullName + "_" + ControlID;
            string text = HttpRuntime.Cache[key] as string;
            if (text == null)
            {
                text = GetStrFromControl();
                DataCache.SetCacheSecond(key, text, Math.Max(1, UpdateCacheTime), DataCache.NoSlidingExpiration);
            }
            return text;
        }
    }
}
