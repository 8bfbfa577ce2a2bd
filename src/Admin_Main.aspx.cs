/*
 * Shows the signed-in administrator's name, access level, last login IP and time, login count and
 * group names, all read from the admin object on each load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using MelneNex.Data;
using MelneNex.Web.Admin;

public partial class SeltaRa_Admin_Main : Admin
{
    protected void Page_Load(object sender, EventArgs e)
    {
        LoginName.Text = admin.AdminName;
        LoginAccess.Text = admin.GetAccess();

        LastLoginIP.Text = admin.LastLoginIP;
        LastLoginTime.Text = admin.LastLoginTime.ToString();   //登于时间

        LoginTimes.Text = admin.LoginTimes.ToString();      //登陆次

        AdminGroupNames.Text = admin.GetAdminGroupName();
    }
}
