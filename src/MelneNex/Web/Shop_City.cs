using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Provinces, cities and their areas (HLShop_CityArea: ID, Province, City, Area, AreaCode, Flag).
    /// A row with an empty Area is a city, a row with an Area is an area of that city; Flag 1 means
    /// the city is open on the site (the public lists show only those). Built with a page's Conn it
    /// works on that connection; built without one (or used through <see cref="instance"/>) each
    /// call opens and closes a connection of its own.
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

        private static IDbDataParameter P(Conn c, string name, object value)
        {
            return c.CreateParameter(name, value is int ? DbType.Int32 : DbType.String, value);
        }

        private const string Columns = "ID,Province,City,Area,AreaCode,Flag";

        /// <summary>Every row, by province, city and area.</summary>
        public DataTable GetAllCity()
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HLShop_CityArea order by Province, City, Area, ID"));
        }

        /// <summary>The provinces, each once, in the order they were entered: column Province.</summary>
        public DataTable GetAllProvince()
        {
            return Use(c => c.GetDataTable("select Province from HLShop_CityArea where Province<>'' group by Province order by min(ID)"));
        }

        /// <summary>The province's cities, each once, in the order they were entered: column City.</summary>
        public DataTable GetCityByProvince(string Province)
        {
            return Use(c => c.GetDataTable("select City from HLShop_CityArea where Province=@Province and City<>'' group by City order by min(ID)",
                P(c, "@Province", Province ?? "")));
        }

        /// <summary>As GetCityByProvince, only the cities open on the site (Flag 1).</summary>
        public DataTable GetCity(string Province)
        {
            return Use(c => c.GetDataTable("select City from HLShop_CityArea where Province=@Province and City<>'' and Flag=1 group by City order by min(ID)",
                P(c, "@Province", Province ?? "")));
        }

        /// <summary>The city's areas in the order they were entered: column Area.</summary>
        public DataTable GetAllAreaByCity(string City)
        {
            return Use(c => c.GetDataTable("select Area from HLShop_CityArea where City=@City and Area<>'' group by Area order by min(ID)",
                P(c, "@City", City ?? "")));
        }

        /// <summary>The province's rows (cities and areas), by city and area.</summary>
        public DataTable GetCityListByProvince(string Province)
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HLShop_CityArea where Province=@Province order by City, Area, ID",
                P(c, "@Province", Province ?? "")));
        }

        /// <summary>
        /// The city rows (no areas) of that province and city ("" : any) and state: Flag 0 closed,
        /// 1 open, anything else either.
        /// </summary>
        public DataTable GetCityByWhere(string Province, string City, int Flag)
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HLShop_CityArea where Area=''"
                + (string.IsNullOrEmpty(Province) ? "" : " and Province=@Province")
                + (string.IsNullOrEmpty(City) ? "" : " and City=@City")
                + (Flag == 0 || Flag == 1 ? " and Flag=" + Flag : "") + " order by Province, ID",
                string.IsNullOrEmpty(Province) ? null : P(c, "@Province", Province),
                string.IsNullOrEmpty(City) ? null : P(c, "@City", City)));
        }

        /// <summary>The row (an empty table when there is none).</summary>
        public DataTable GetCityByID(int ID)
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HLShop_CityArea where ID=@ID", P(c, "@ID", ID)));
        }

        public bool AddCity(string Province, string City, string Area, string AreaCode, bool Flag)
        {
            return Use(c => c.Execute("insert into HLShop_CityArea(Province,City,Area,AreaCode,Flag) values(@Province,@City,@Area,@AreaCode,@Flag)",
                P(c, "@Province", Province ?? ""), P(c, "@City", City ?? ""), P(c, "@Area", Area ?? ""), P(c, "@AreaCode", AreaCode ?? ""),
                P(c, "@Flag", Flag ? 1 : 0)) > 0);
        }

        public bool UpdateCity(string Province, string City, string Area, string AreaCode, bool Flag, int ID)
        {
            return Use(c => c.Execute("update HLShop_CityArea set Province=@Province,City=@City,Area=@Area,AreaCode=@AreaCode,Flag=@Flag where ID=@ID",
                P(c, "@Province", Province ?? ""), P(c, "@City", City ?? ""), P(c, "@Area", Area ?? ""), P(c, "@AreaCode", AreaCode ?? ""),
                P(c, "@Flag", Flag ? 1 : 0), P(c, "@ID", ID)) > 0);
        }

        public bool DeleteCity(int ID)
        {
            return Use(c => c.Execute("delete from HLShop_CityArea where ID=@ID", P(c, "@ID", ID)) > 0);
        }
    }
}
