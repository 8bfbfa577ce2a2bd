using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The provinces, cities and districts (HLShop_CityArea: ID, Province, City, Area, ZipCode,
    /// Flag): a row names a city of a province, or with Area one district of it. Flag 1 marks a
    /// city opened on the site (AllCity lists only those). Built with a page's Conn it works on that
    /// connection; built without one (or used through <see cref="instance"/>) each call opens and
    /// closes a connection of its own.
    /// </summary>
    public class Shop_City
    {
        private static readonly Shop_City _instance = new Shop_City();

        public static Shop_City instance
        {
            get { return _instance; }
        }

        private readonly Conn conn;

        public Shop_City()
        {
        }

        public Shop_City(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        private DataTable Select(string sql, string name, string value)
        {
            return Use(c => c.GetDataTable(sql, c.CreateParameter(name, DbType.String, value ?? "")));
        }

        /// <summary>Every province once (column Province), in the order they were added.</summary>
        public DataTable GetAllProvince()
        {
            return Use(c => c.GetDataTable("select Province from HLShop_CityArea group by Province order by min(ID)"));
        }

        /// <summary>The cities of the province once each (column City), in the order they were added.</summary>
        public DataTable GetCityByProvince(string province)
        {
            return Select("select City from HLShop_CityArea where Province=@Province and City<>'' group by City order by min(ID)", "@Province", province);
        }

        /// <summary>The same as GetCityByProvince.</summary>
        public DataTable GetCity(string province)
        {
            return GetCityByProvince(province);
        }

        /// <summary>The districts of the city (column Area), in the order they were added.</summary>
        public DataTable GetAllAreaByCity(string city)
        {
            return Select("select Area from HLShop_CityArea where City=@City and Area<>'' group by Area order by min(ID)", "@City", city);
        }

        /// <summary>All rows, in the order they were added.</summary>
        public DataTable GetAllCity()
        {
            return Use(c => c.GetDataTable("select * from HLShop_CityArea order by ID"));
        }

        /// <summary>The rows of the province.</summary>
        public DataTable GetCityListByProvince(string province)
        {
            return Select("select * from HLShop_CityArea where Province=@Province order by ID", "@Province", province);
        }

        /// <summary>The rows of the province and city ("" for any) whose Flag is flag (2 for any).</summary>
        public DataTable GetCityByWhere(string province, string city, int flag)
        {
            return Use(c => c.GetDataTable("select * from HLShop_CityArea where (@Province='' or Province=@Province) and (@City='' or City=@City)"
                + (flag == 2 ? "" : " and Flag=" + (flag == 1 ? 1 : 0)) + " order by ID",
                c.CreateParameter("@Province", DbType.String, province ?? ""), c.CreateParameter("@City", DbType.String, city ?? "")));
        }

        /// <summary>The row with that ID (no rows when there is none).</summary>
        public DataTable GetCityByID(int id)
        {
            return Use(c => c.GetDataTable("select * from HLShop_CityArea where ID=@ID", c.CreateParameter("@ID", DbType.Int32, id)));
        }

        public bool AddCity(string province, string city, string area, string zipCode, bool flag)
        {
            return Use(c => c.Execute("insert into HLShop_CityArea(Province,City,Area,ZipCode,Flag) values(@Province,@City,@Area,@ZipCode,@Flag)",
                Parameters(c, province, city, area, zipCode, flag, null)) > 0);
        }

        public bool UpdateCity(string province, string city, string area, string zipCode, bool flag, int id)
        {
            return Use(c => c.Execute("update HLShop_CityArea set Province=@Province,City=@City,Area=@Area,ZipCode=@ZipCode,Flag=@Flag where ID=@ID",
                Parameters(c, province, city, area, zipCode, flag, id)) > 0);
        }

        public bool DeleteCity(int id)
        {
            return Use(c => c.Execute("delete from HLShop_CityArea where ID=@ID", c.CreateParameter("@ID", DbType.Int32, id)) > 0);
        }

        /// <summary>The row's values as parameters, and @ID when an id is given.</summary>
        private static IDbDataParameter[] Parameters(Conn c, string province, string city, string area, string zipCode, bool flag, int? id)
        {
            return new IDbDataParameter[]
            {
                c.CreateParameter("@Province", DbType.String, province ?? ""), c.CreateParameter("@City", DbType.String, city ?? ""),
                c.CreateParameter("@Area", DbType.String, area ?? ""), c.CreateParameter("@ZipCode", DbType.String, zipCode ?? ""),
                c.CreateParameter("@Flag", DbType.Int16, flag ? 1 : 0), id == null ? null : c.CreateParameter("@ID", DbType.Int32, id.Value)
            };
        }
    }
}
