/*
 * Shows a form to add or edit a user group and prepares its values before the ObjectDataSource
 * writes them. Page_Load reads Action and GroupID, switches the FormView to Insert for "AddGroup",
 * and checks the admin's view and edit rights. In edit mode, FormView1_OnDataBound reloads the
 * group's power list and its show and lock flags into the checkbox and radio lists. Before a
 * write, OnSubmit joins the ticked powers into one comma-separated string and turns the two radio
 * lists into 1 or 0. The Inserted and Updated handlers then log the action and show a success
 * message that links back to Admin_Group.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Admin;

namespace JALMENO.Admin
{
    /// <summary>
    /// 添加和编辑用户组
    /// </summary>
    public class SeltaRa_Admin_GroupEdit : MelneNex.Web.Admin.Admin
    {
        /// <summary>
        /// 用户组ID
        /// </summary>
        protected int GroupID ;
        /// <summary>
        /// 执行动作
        /// </summary>
        protected string Action ;

        protected FormView FormView1;
        protected ObjectDataSource ObjectDataSource1;
        
        /// <summary>
        /// 设置页面属性
        /// </summary>
        /// <param name="e">属性名</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Any exception in this try block, including from these two reads, goes to the
                // catch below, which shows a parameter error and ends the response.
                Action=Fetch.Get("Action");
                GroupID=Fetch.GetID("GroupID");

                // Only "AddGroup" switches the form to Insert. FormView1_OnDataBound preloads the
                // selections only when DefaultMode is Edit.
                if (Action == "AddGroup")
                {
                    FormView1.DefaultMode = FormViewMode.Insert;
                }

                // If the admin lacks View rights, the attempt is logged with the requested GroupID
                // before the rights error is written.
                if (! admin.CheckAdminPower(MyEnums.AdminPower.View))
                {
                    WriteLog("View", Language.GetAdminMsg("Log/Access", GroupID.ToString()), "UserGroup");
                    WriteRightErrMsg();
                }
            }
            catch
            {
                WriteErrMsg("", Language.Get("Common/ParamErr", "Admin"), "");
                Response.End();
            }

            // This check is outside the try. An admin with View rights but without UserGroupEdit
            // still sees the form, but disabled.
            if (!admin.CheckAdminPower(MyEnums.AdminPower.UserGroupEdit))
			    FormView1.Enabled = false;
        }
       
       
        /// <summary>
        /// 提交返回,显示一些信息
        /// </summary>
        /// <param name="sender"></param>
		/// <param name="e"></param>
        protected void ObjectDataSource1_Inserted(object sender, ObjectDataSourceStatusEventArgs e)
        {
            // A null ReturnValue from the insert method writes neither a log entry nor a success
            // message.
            if (e.ReturnValue != null)
            {
                // 操作日志
                WriteLog("AddNew", Language.GetAdminMsg("Log/ObjectID", e.ReturnValue.ToString()), "UserGroup");
                WriteSuccessMsg("", Language.GetAdminMsg("Common/AddSuccess"), "Admin_Group.aspx");
            }
        }

        protected void ObjectDataSource1_Updated(object sender, ObjectDataSourceStatusEventArgs e)
        {
            // This handler runs whatever the update returned, and it logs the literal object ID
            // "0".
            WriteLog("Modify", Language.GetAdminMsg("Log/ObjectID", "0"), "UserGroup");
            WriteSuccessMsg("", Language.GetAdminMsg("Common/EditSuccess"), "Admin_Group.aspx");
        }


        /// <summary>
        /// 在提交前,获得选中的权限,用值相加起来
        /// </summary>
        /// <param name="sender"></param>
		/// <param name="e"></param>
        protected void OnSubmit(object sender, ObjectDataSourceMethodEventArgs e)
        {
            // Mono's ObjectDataSource passes an empty box as "" where ASP.NET passes null.
            if (string.IsNullOrEmpty(e.InputParameters["GroupName"] as string))
            {

                // Empty and null are treated alike here, so a blank group name gets the
                // missing-parameter message.
                WriteErrMsg("", Language.Get("Common/LostParam", "GroupName"), "");
            }

            if (string.IsNullOrEmpty(e.InputParameters["GroupIntro"] as string))
            {
                WriteErrMsg("", Language.Get("Common/LostParam", "GroupIntro"), "");
            }
            if (e.InputParameters["GroupIntro"] == null)
            {
                WriteErrMsg("", Language.Get("Common/LostParam", "GroupIntro"), "");
            }

            String strPower = "";


            // FindControl returns null if the template has no such control, and the foreach below
            // would then throw.
            CheckBoxList chklist = (CheckBoxList)FormView1.FindControl("GroupPower");
            RadioButtonList IsShow = (RadioButtonList)FormView1.FindControl("IsShow");
            RadioButtonList Locked = (RadioButtonList)FormView1.FindControl("Locked");


            // The ticked values are joined with a trailing comma. For example, ticking "a" and "b"
            // gives "a,b,".
            foreach (ListItem li in chklist.Items)
            {
                if (li.Selected)
                    strPower = strPower + li.Value + ",";

            }
            if (strPower != "")
            {
                // Continuing the example, "a,b," becomes "a,b,,", and replacing ",," with ""
                // leaves "a,b". With nothing ticked the string stays "".
                strPower += ",";
                strPower = strPower.Replace(",,", "");
            }
            // Whatever the form bound to GroupPower is replaced by the joined string.
            e.InputParameters["GroupPower"] = strPower;
			
            // 显示设置
            if (IsShow.Items[0].Selected)
            {
                // Only the first radio item counts as 1. Selecting the second item, or neither,
                // gives 0.
                e.InputParameters["IsShow"] = 1;
            }
            else
            {
                e.InputParameters["IsShow"] = 0;

            }

            // 是否加锁
            if (Locked.Items[0].Selected)
            {
                // Same rule as IsShow: only the first item selected gives 1.
                e.InputParameters["Locked"] = 1;
            }
            else
            {
                e.InputParameters["Locked"] = 0;
            }


        }

        /// <summary>
        /// 在显示后,修改显示checkbox为选中
        /// </summary>
        /// <param name="sender"></param>
		/// <param name="e"></param>
        protected void FormView1_OnDataBound(object sender, EventArgs e)
        {
            // In Insert mode the lists keep the defaults set in the markup.
            if (FormView1.DefaultMode == FormViewMode.Edit)
            {
                try
                {
                    CheckBoxList chklist = (CheckBoxList)FormView1.FindControl("GroupPower");
                    GroupBll Grp = new GroupBll(conn);//权限
					RadioButtonList IsShow = (RadioButtonList)FormView1.FindControl("IsShow");//是否显示
                    RadioButtonList Locked = (RadioButtonList)FormView1.FindControl("Locked");//是否加锁
                    
                    // If the group has no row, dt.Rows[0] throws, and the catch shows the missing
                    // Action or GroupID message.
                    DataTable dt = Grp.GetGroupPowerByID(GroupID);
                    string gp = dt.Rows[0]["GroupPower"].ToString();

                    foreach (ListItem li in chklist.Items)
                    {
                        // Every checkbox is set from CheckGroupPower, so boxes whose value is not
                        // in the stored power string are cleared, not just left alone.
                        li.Selected = Grp.CheckGroupPower(gp, li.Value);
                    }

                    // 显示设置
                    if (dt.Rows[0]["IsShow"].ToString() == "1")
                    {
                        IsShow.Items[0].Selected = true;
                    }
                    else
                    {
                        IsShow.Items[1].Selected = true;

                    }

                    // 是否加锁
                    if (dt.Rows[0]["Locked"].ToString() == "1")
                    {
                        Locked.Items[0].Selected = true;
                    }
                    else
                    {
                        Locked.Items[1].Selected = true;
                    }

                }
                catch
                {
                    WriteErrMsg("", Language.Get("Common/LostParam", "Action或GroupID"), "");
                    Response.End();
                }
            }
        }


    }
}
