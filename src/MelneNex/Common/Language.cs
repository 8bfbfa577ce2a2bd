using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace MelneNex.Common
{
    /// <summary>
    /// The site's message texts, from the XML files under web/Language/: Common.xml (Get), Admin.xml
    /// (GetAdminMsg) and Member.xml (GetMemberMsg). A key is the element path, e.g. "PassPort/LoginErr";
    /// the arguments fill {0}, {1}, ... (without arguments the placeholders are left out). A key with no
    /// text comes back as itself.
    /// </summary>
    public static class Language
    {
        private static readonly Dictionary<string, XmlDocument> files = new Dictionary<string, XmlDocument>();

        private static string Read(string file, string key, string[] args)
        {
            XmlDocument doc;
            lock (files)
            {
                if (!files.TryGetValue(file, out doc))
                {
                    doc = new XmlDocument();
                    doc.Load(HttpContext.Current.Server.MapPath("~/Language/" + file));
                    files[file] = doc;
                }
            }
            XmlNode node = doc.DocumentElement.SelectSingleNode(key);
            if (node == null) return key;
            return args.Length == 0 ? Regex.Replace(node.InnerText, @"\{\d+\}", "") : string.Format(node.InnerText, args);
        }

        public static string Get(string key, params string[] args)
        {
            return Read("Common.xml", key, args);
        }

        public static string GetAdminMsg(string key, params string[] args)
        {
            return Read("Admin.xml", key, args);
        }

        public static string GetMemberMsg(string key, params string[] args)
        {
            return Read("Member.xml", key, args);
        }
    }
}
