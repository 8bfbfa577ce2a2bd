/*
 * Lists user groups in a grid and deletes a group from a row command. Before deleting, it uses
 * GroupBll to check whether this is the last remaining group and whether the group still has
 * members, and reports an error through WriteErrMsg in either case. The grid is rebound after
 * every row command.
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
namespace MelneNex.Web
{
    public class SeltaRa_Admin_Group : MelneNex.Web.Admin.Admin
    {
        protected GridView GridView1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!admin.CheckAdminPower(28))
            {
                WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "UserGroup");
                WriteRightErrMsg();
            }
            if (!IsPostBack)
            {
                BindList();
            }
        }
        protected void BindList()
        {
            GroupBll bll = new GroupBll(conn);
            GridView1.DataSource = bll.GetGroups();
            GridView1.DataBind();
        }
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "com_del")
            {
                int intID = Convert.ToInt32(e.CommandArgument);
                GroupBll bll = new GroupBll(conn);
                int iCount = bll.CountGroup();
                // A count of exactly 1 means this is the only group left.
                if (iCount == 1)
                    WriteErrMsg("", Language.GetAdminMsg("UserGroup/GrouNumErr"), "");
                int intNum = bll.CountMemberNumByGroupID(intID);
                // The member count is passed into the error text so the message can show how many
                // users still belong to the group.
                if (intNum > 0)
                    WriteErrMsg("", Language.GetAdminMsg("UserGroup/UserNumErr", intNum.ToString()), "");
                bll.DeleteGroup(intID);
            }
            // Runs for every command name, not only com_del, so the list reflects the current data
            // after any command.
            BindList();
        }
    }
}
