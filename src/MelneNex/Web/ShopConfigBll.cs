using System;
using System.Data;
using System.Web;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The mall's shop settings: the table HLShop_Config, one row with one column per setting.
    /// </summary>
    public class ShopConfigBll
    {
        public ShopConfigBll()
        {
        }

        /// <summary>The settings table HLShop_Config (one row, one column per setting).</summary>
        public DataTable GetConfig()
        {
            using (Conn conn = new Conn()) return conn.GetDataTable("select * from HLShop_Config");
        }

        /// <summary>
        /// The site-relative path of the shop's data folder ("/App_Data/" under the site's root).
        /// </summary>
        public string DataPath
        {
            get
            {
                string root = HttpContext.Current != null ? HttpContext.Current.Request.ApplicationPath : "/";
                if (string.IsNullOrEmpty(root)) root = "/";
                return (root.EndsWith("/") ? root : root + "/") + "App_Data/";
            }
        }
    }
}
