/*
 * On every load, opens a Conn, reads the default member skin value through
 * SysLabel.GetDefaultIndexCss into defaultstyle, then closes the connection.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web;

public partial class Manage_MyShopMasterPage : System.Web.UI.MasterPage
{
    //全局定义默认的皮肤
    protected string defaultstyle = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        MelneNex.Common.Conn conn = new Conn();
        MelneNex.Web.SysLabel myLable = new SysLabel(conn);
        defaultstyle = myLable.GetDefaultIndexCss("Member");
        conn.CloseConn();
    }
}
