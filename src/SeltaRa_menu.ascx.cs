/*
 * Admin menu user control that records the logged-in admin's name and id and builds one menu entry
 * for each row of HL_Interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Common;
using System.Data;
using MelneNex.Data;
using MelneNex.Web;
using MelneNex.Web.Admin;
public partial class SeltaRa_menu : System.Web.UI.UserControl
{
    public string AdminName;
    public string MainMune;
    public int AdminID;
    public OnlineAdmin admin = new OnlineAdmin();

    protected void Page_Load(object sender, EventArgs e)
    {

        // When no admin is logged in, AdminName stays null and AdminID stays 0.
        if (admin.CheckAdminLogin())
        {
            AdminName = admin.AdminName;
            AdminID = admin.AdminID;
        }
    }

    /// <summary>
    /// Each row becomes one bracketed entry holding an icon, the name, a sync link by InterfaceID,
    /// a target and the name again. AdminLoginOpenType 1 gives target null, and anything else gives
    /// '_blank'. The trailing comma is removed, and an empty table returns an empty string.
    /// </summary>
    public string GetAdminChannel()
    {
        string str = "";
        string target = "";
        Conn conn = new Conn();
        DataTable dt = conn.GetDataTable(@"select * from HL_Interface");
        if (dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["AdminLoginOpenType"].ToString() == "1") target = "null"; else target = "'_blank'";
                str +=
"		['<img src=images/themeoffice/search_text.png />','" + dt.Rows[i]["InterfaceName"].ToString() + "','Admin_AdminSynchron.aspx?ID=" + dt.Rows[i]["InterfaceID"].ToString() + "'," + target + ",'" + dt.Rows[i]["InterfaceName"].ToString() + "'],";

            }
        }
        if (str.Length > 0)
        {
            str = str.Remove(str.Length - 1, 1);
        }
        conn.CloseConn();
        return str;
    }

}
