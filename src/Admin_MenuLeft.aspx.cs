/*
 * Shows the company_right_tb table on the left admin menu only when
 * StaticFun.IsShowAdminLeftMunuRightInfo is true, and hides it otherwise.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Admin_Admin_MenuLeft : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (MelneNex.Common.StaticFun.IsShowAdminLeftMunuRightInfo)
            company_right_tb.Visible = true;
        else company_right_tb.Visible = false;
    }
}
