/*
 * Shows every administrator in a grid and lets a super administrator delete accounts. The business
 * object is created on first use from the page's `conn` and cached for the request. The delete
 * command refuses to remove the signed-in administrator. After a delete attempt, the list is bound
 * again.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Admin;
using MelneNex.Common;
using MelneNex.Data.Model;
using MelneNex.Data.Bll;

public partial class SeltaRa_Admin_Administrator : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Lazily creates the AdminBll on first access and caches it in _admin, so every later call in
    /// the same page instance reuses one object bound to `conn`.
    /// </summary>
    protected AdminBll m_admin
    {
        get
        {
            if (_admin == null)
            {
                _admin = new AdminBll(conn);
                return _admin;
            }
            else
            {
                return _admin;
            }
        }
    }
    AdminBll _admin = null;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only super administrators pass this check; anyone else gets an access entry in the log
        // and the rights error message.
        if (!admin.CheckSuperAdmin())
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "Administrator");
            WriteRightErrMsg();
        }

        // The list is bound on every request, postbacks included.
        BindList();
    }
    protected void BindList()
    {
        GridView1.DataSource = m_admin.GetAllAdmin();
        GridView1.DataBind();
    }

    protected void DeleteAdmin(object sender, CommandEventArgs e)
    {
        // The row's CommandName carries the admin ID; a non-numeric value makes Convert.ToInt32
        // throw a FormatException.
        int aid = Convert.ToInt32(e.CommandName);

        // The current administrator may not delete their own account: with aid 3 and admin.AdminID
        // 3, an error is shown and nothing is deleted.
        if (aid == admin.AdminID)
        {
            WriteErrMsg("", "不能删除自己！", "");
        }
        else
        {
            m_admin.DeleteAdmin(aid);
            WriteLog("Delete", Language.GetAdminMsg("Log/ObjectID", aid.ToString()), "Administrator");
        }

        // 重新绑定管理员列表。
        BindList();
    }
    /// <summary>
    /// Every row, header included, gets a hover highlight; the old colour is kept in the script
    /// variable c and restored on mouseout.
    /// </summary>
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
    }
}
