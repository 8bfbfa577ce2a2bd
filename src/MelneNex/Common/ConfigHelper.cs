using System.Configuration;
using System.Globalization;

namespace MelneNex.Common
{
    /// <summary>Reads web.config's appSettings.</summary>
    public static class ConfigHelper
    {
        /// <summary>The setting as an int; 0 when it is missing or no number.</summary>
        public static int GetConfigInt(string key)
        {
            int value;
            return int.TryParse((ConfigurationManager.AppSettings[key] ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
