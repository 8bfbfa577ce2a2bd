using System.Configuration;

namespace MelneNex.Common
{
    /// <summary>web.config's appSettings read by name (e.g. UC_ONorOFF: "ON" links the site to UCenter).</summary>
    public class AppSetings
    {
        /// <summary>The setting's value; null when web.config has no such setting.</summary>
        public string GetConfig(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>The setting's value; "" when web.config has no such setting.</summary>
        public static string Get(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? "";
        }
    }
}
