using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Ad zones (HL_ADZone: ZoneID, ZoneName, ZoneJsName, ZoneType, ZoneWidth, ZoneHeight,
    /// ZoneIntro, Active): a place on the pages showing ads through its script ~/AD/&lt;ZoneJsName&gt;.
    /// Each call opens and closes a connection of its own.
    /// </summary>
    public class AdZoneBll
    {
        public AdZoneBll()
        {
        }

        private const string Columns = "ZoneID,ZoneName,ZoneJsName,ZoneType,ZoneWidth,ZoneHeight,ZoneIntro,Active";

        /// <summary>The zone's row (an empty table when there is none).</summary>
        public DataTable GetSingeAdZone(int ZoneID)
        {
            using (Conn conn = new Conn())
                return conn.GetDataTable("select " + Columns + " from HL_ADZone where ZoneID=@ZoneID", conn.CreateParameter("@ZoneID", DbType.Int32, ZoneID));
        }

        /// <summary>The zones of the comma list of ids, by id (items that are no number are skipped).</summary>
        public DataTable GetZoneByZoneID(string ZoneIDList)
        {
            string ids = Text.CheckNumList(ZoneIDList);
            using (Conn conn = new Conn())
                return conn.GetDataTable("select " + Columns + " from HL_ADZone where ZoneID in (" + (ids == "" ? "0" : ids) + ") order by ZoneID");
        }
    }
}
