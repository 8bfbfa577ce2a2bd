using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The hot search keywords (HLShop_HotKey: ID, KeyName, hits, search_url), each keyword once.
    /// Built with a page's Conn it works on that connection; otherwise each call opens a
    /// connection of its own.
    /// </summary>
    public class Shop_HotKey
    {
        private readonly Conn conn;

        public Shop_HotKey()
        {
        }

        public Shop_HotKey(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        private static IDbDataParameter P(Conn c, string name, string value)
        {
            return c.CreateParameter(name, DbType.String, value ?? "");
        }

        /// <summary>Every keyword, most searched first.</summary>
        public DataTable GetAllHotKeys()
        {
            return Use(c => c.GetDataTable("select * from HLShop_HotKey order by hits desc, ID"));
        }

        /// <summary>The keyword's row; no rows when there is none.</summary>
        public DataTable getHotKeyByID(int id)
        {
            return Use(c => c.GetDataTable("select * from HLShop_HotKey where ID=" + id));
        }

        /// <summary>A search for the keyword: its hits go up by one, or it is added with one hit and the search's address.</summary>
        public bool AddHotKey(string keyName, string searchUrl)
        {
            return Use(c => c.Execute("update HLShop_HotKey set hits=hits+1 where KeyName=@KeyName", P(c, "@KeyName", keyName)) > 0
                || AddHotKey(keyName, searchUrl, 1));
        }

        /// <summary>Adds the keyword; false when it is there already.</summary>
        public bool AddHotKey(string keyName, string searchUrl, int hits)
        {
            return Use(c => c.ExecuteCount("select count(*) from HLShop_HotKey where KeyName=@KeyName", P(c, "@KeyName", keyName)) == 0
                && c.Execute("insert into HLShop_HotKey(KeyName,hits,search_url) values(@KeyName," + hits + ",@search_url)",
                    P(c, "@KeyName", keyName), P(c, "@search_url", searchUrl)) > 0);
        }

        public bool UpdateHotKey(int id, string keyName, int hits, string searchUrl)
        {
            return Use(c => c.Execute("update HLShop_HotKey set KeyName=@KeyName,hits=" + hits + ",search_url=@search_url where ID=" + id,
                P(c, "@KeyName", keyName), P(c, "@search_url", searchUrl)) > 0);
        }

        public bool DeleteHotKey(int id)
        {
            return Use(c => c.Execute("delete from HLShop_HotKey where ID=" + id) > 0);
        }
    }
}
