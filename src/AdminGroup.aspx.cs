/*
 * Admin page that lists every admin group in a grid and deletes a group from a row command.
 * Page_Load checks super-admin rights, logging a refusal, then binds the list. DeleteAdminGroup
 * reads the group's member count through the lazily built AdminGroupBll before it deletes, logs
 * and rebinds.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Admin;

public partial class SeltaRa_Admin_AdminGroup : MelneNex.Web.Admin.Admin
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckSuperAdmin())
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "AdminGroup");
            WriteRightErrMsg();
        }
        // Runs on postbacks as well, so the grid is filled again from the data layer on every
        // request.
        BindList();
    }

    /// <summary>
    /// 列表绑定
    /// </summary>
    protected void BindList()
    {
        GridView1.DataSource = m_adminGroup.GetAllAdminGroup();
        GridView1.DataBind();
    }


    protected AdminGroupBll m_adminGroup
    {
        get
        {
            // Built on first use with the base page's conn and reused by BindList and
            // DeleteAdminGroup for the rest of this page instance.
            if (_adminGroup == null)
            {
                _adminGroup = new AdminGroupBll(conn);
                return _adminGroup;
            }
            return _adminGroup;
        }
    }
    private AdminGroupBll _adminGroup = null;


    /// <summary>
    /// 删除
    /// </summary>

    protected void DeleteAdminGroup(object sender, CommandEventArgs e)
    {
        // The command name carries the group ID; a non-numeric value makes Convert.ToInt32 throw.
        int groupId = Convert.ToInt32(e.CommandName);
        // Group ID 1 is refused before any member count is read.
        if (groupId == 1)
        {
            WriteErrMsg("", "分组管理员组不允许删除！", "");
        }
        else
        {
            int adminNum = m_adminGroup.GetAdminNumByGroupID(groupId);
            if (adminNum > 0)
            {
                WriteErrMsg("", "该组下有" + adminNum + "个管理员，请先移除！", "");
            }
            m_adminGroup.DeleteGroup(groupId);
            WriteLog("Delete", MelneNex.Common.Language.GetAdminMsg("Log/ObjectID", groupId.ToString()), "AdminGroup");
            BindList();
        }
    }

    /// <summary>
    /// 当鼠标在列表上移动时，改变背景色。
    /// </summary>

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Mouseover saves the row's current background in the script variable c before
        // highlighting, and mouseout restores it from c, so the two attributes work only as a
        // pair.
        e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
    }
}
