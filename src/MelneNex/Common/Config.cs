using System.Data;

namespace MelneNex.Common
{
    /// <summary>The site settings for pages that are not built on MelneNex_Root (the payment pages).</summary>
    public class Config
    {
        /// <summary>The settings row (HL_Config), as MelneNex_Root.config gives it.</summary>
        public DataRow config
        {
            get { return StaticFunApp.SiteConfig; }
        }
    }
}
