using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Web;
using MelneNex.Common;

/// <summary>
/// The back office's door: an administrator signs in with name and password (and the check code
/// when the settings ask for it) and lands on the main panel.
/// </summary>
public partial class SeltaRa_Admin_Login : MelneNex_Root
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CheckCodeRow.Visible = StaticFun.IsNull(config["EnableLoginCheckCode"]) == "1";
    }

    protected void BtnLogin_Click(object sender, EventArgs e)
    {
        string name = TxtAdminName.Text.Trim();
        if (name == "")
            WriteErrMsg("", Language.GetAdminMsg("Login/NameNull"));
        if (TxtPassword.Text == "")
            WriteErrMsg("", Language.GetAdminMsg("Login/PasswordNull"));
        if (CheckCodeRow.Visible && !CheckValidateCode(TxtCheckCode.Text.Trim()))
            WriteErrMsg("", Language.GetAdminMsg("Login/CheckCodeErr"));
        if (!admin.AdminLogin(name, TxtPassword.Text))
            WriteErrMsg("", admin.ErrMsg);
        Response.Redirect("Admin_Main.aspx");
    }
}
