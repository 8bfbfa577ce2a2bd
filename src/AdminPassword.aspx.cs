/*
 * Lets an administrator change a password: their own by default, or another admin's when Admin_ID
 * is in the query, which only a super administrator may do. Page_Load resolves the target account
 * into AdminID and shows its name. UpdateButton_Click checks that the two new entries match,
 * passes the old and new passwords to ChangePassword, and turns its result code into a message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Admin;
using MelneNex.Common;

public partial class SeltaRa__Admin_AdminPassword : Admin
{
    /// <summary>
    /// Set on every request in Page_Load, which runs before the click handler, so
    /// UpdateButton_Click works on the resolved target account.
    /// </summary>
    private int AdminID = 0;

    protected AdminBll m_adminbll
    {
        get
        {
            if (_adminbll == null)
            {
                _adminbll = new AdminBll(conn);
                return _adminbll;
            }
            else
            {
                return _adminbll;
            }

        }
    }

    private AdminBll _adminbll = null;


    protected void Page_Load(object sender, EventArgs e)
    {

        AdminID = Fetch.GetID("Admin_ID");
        if (AdminID > 0)
        {
            if (!admin.CheckSuperAdmin())
            {
                WriteErrMsg("", "只有超级管理员才有权修改他人密码！", "");
            }
            DataTable dt = m_adminbll.GetAdminByAdminID(AdminID);
            if (dt.Rows.Count == 1)
            {
                AdminName.Text = dt.Rows[0]["UserName"].ToString();
            }
            else
            {
                WriteErrMsg("", "找不到该管理员帐号！", "");
            }
        }
        else
        {
            AdminID = admin.AdminID;
            AdminName.Text = admin.AdminName;
        }
    }

    protected void UpdateButton_Click(object sender, EventArgs e)
    {

        if (PassWord1.Text == PassWord2.Text)
        {
            string PassWord = HTMLEncode(PassWord1.Text);
            string OldPass = HTMLEncode(OldPassword.Text);

            // Both passwords go through HTMLEncode before the call. Result 0 is success, 1 means
            // no such admin, 2 means the old password did not match, and any other value is
            // reported as an unknown error.
            int Result = m_adminbll.ChangePassword(AdminID, OldPass, PassWord);
            if (Result == 0)
            {
                WriteSuccessMsg("", "修改密码成功！", "");
            }
            else
            {
                if (Result == 1) { WriteErrMsg("", "管理员不存在，修改密码不成功！", ""); }
                else if (Result == 2) { WriteErrMsg("", "旧密码不正确，修改密码不成功！", ""); }
                else { WriteErrMsg("", "修改密码不成功，未知错误！", ""); }
            }
        }
        else
        {
            WriteErrMsg("", "两次输入新密码不相同，请重新再输入!", "");
        }

    }
}
