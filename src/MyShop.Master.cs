/*
 * Master page for the member shop area: on each load it opens a Conn, asks SysLabel for the
 * "Member" default index stylesheet into the public defaultskin field, then closes the connection.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Shop.Member;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Data;



public partial class Shop_ShopMasterPage_MyShop : System.Web.UI.MasterPage
{
    public string defaultskin;
    protected void Page_Load(object sender, EventArgs e)
    {
        Conn conn = new Conn();
        MelneNex.Web.SysLabel syslbl = new MelneNex.Web.SysLabel(conn);
        defaultskin = syslbl.GetDefaultIndexCss("Member");
        conn.CloseConn();
    }

}
