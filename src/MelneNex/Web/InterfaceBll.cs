/*
 * Lists and deletes the linked sites that Integrate calls, using the connection the caller passes
 * in, which this class neither opens nor closes.
 */
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>The linked sites of the sign-in integration (HL_Interface), as Integrate calls them.</summary>
    public class InterfaceBll
    {
        private readonly Conn conn;

        public InterfaceBll(Conn conn)
        {
            this.conn = conn;
        }

        public DataTable GetInterfaces()
        {
            return conn.GetDataTable("select * from HL_Interface order by InterfaceID");
        }

        public bool DelInterface(int interfaceID)
        {
            // True only when a row with that id was deleted; an id with no row gives false.
            return conn.Execute("delete from HL_Interface where InterfaceID=" + interfaceID) > 0;
        }
    }
}
