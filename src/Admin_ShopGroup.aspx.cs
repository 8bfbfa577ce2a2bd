/*
 * Lets an administrator with power 17 list shop groups, add one, or edit the one named by the ID
 * query value, keeping each group's close date outside the database in App_Data/CloseDate.xml
 * under an element named s plus the group ID. Without a positive ID or Action=add the grid lists
 * the groups; otherwise the FormView is bound to ObjectDataSource2, and its data-bound handler
 * ticks the power and IsUseSecUrl boxes from the stored row. OnSubMit fills the Power and
 * IsUseSecUrl input parameters for the data source method, and after a write that returns true the
 * insert and update handlers copy the CloseDate text into the XML file. gid is read on every
 * request, so postback handlers reuse the ID from the URL, while DeleteGroup takes it from the
 * command argument instead.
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
using System.Xml;

public partial class SeltaRa_Admin_ShopGroup : MelneNex.Web.Admin.Admin
{
    #region 上方法重载 和调用实例
    /// <summary>
    /// Profile 使用特性提示
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    /// <summary>
    /// ApplicationInstance 使用特性提示
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }
    #endregion END
    /// <summary>
    /// 控件
    /// </summary>
    protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource2;
    protected global::System.Web.UI.WebControls.FormView FormView1;
    /// <summary>
    /// 属性
    /// </summary>
    protected int gid;
    /// <summary>
    /// 页面加载函数
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        if (!admin.CheckAdminPower(17))
        {
            WriteRightErrMsg();
        }
        // Read on postbacks too, because ObjectDataSource2_OnUpdated and FormView1_OnDataBound use
        // gid to find the row and the XML element; values of zero or less lead to the list view.
        gid = Fetch.GetID("ID");
        if (!IsPostBack)
        {
            if (gid > 0 || Fetch.Get("Action") == "add")
            {
                GridView1.Visible = false;
                // Only add switches to Insert; an edit keeps whatever DefaultMode the FormView
                // already has, and FormView1_OnDataBound fills the boxes only when that mode is
                // Edit.
                if (Fetch.Get("Action") == "add") FormView1.DefaultMode = FormViewMode.Insert;
                FormView1.DataSourceID = "ObjectDataSource2";
                FormView1.DataBind();
                FormView1.Visible = true;
                if (Fetch.Get("Action") != "add")
                {
                    XmlDocument xdoc = new XmlDocument();
                    // With no resolver, loading the file does not fetch external resources such as
                    // a referenced DTD.
                    xdoc.XmlResolver = null;
                    xdoc.Load(Server.MapPath("..") + "/App_Data/CloseDate.xml");
                    // For gid 12 the path is /Items/s12; when that element is absent the CloseDate
                    // box keeps its bound value.
                    XmlNode node = xdoc.SelectSingleNode("/Items/s" + gid.ToString());
                    if (node != null)
                    {
                        ((TextBox)FormView1.FindControl("CloseDate")).Text = node.InnerText;
                    }
                }
            }
            else
            {
                GridView1.DataSourceID = "ObjectDataSource1";
            }
        }
    }

    protected void OnSubMit(object sender, ObjectDataSourceMethodEventArgs e)
    {
        string GroupPower = "";
        CheckBoxList cblist = (CheckBoxList)FormView1.FindControl("GroupPower");
        foreach (ListItem li in cblist.Items)
        {
            // For ticked values 1 and 3 this builds "1,3,"; the extra comma below makes "1,3,,",
            // and removing ",," leaves "1,3".
            if (li.Selected) GroupPower += li.Value + ",";
        }

        if (GroupPower != "")
        {
            GroupPower += ",";
            GroupPower = GroupPower.Replace(",,", "");
        }
        // With nothing ticked an empty string is passed as Power.
        e.InputParameters["Power"] = GroupPower;
        int IsUseSecUrl = 0;
        // The flag stays 0 when the checkbox is missing or unticked, and becomes 1 only when it is
        // found and checked.
        CheckBox chk = (CheckBox)FormView1.FindControl("chk_IsUseSecUrl");
        if (chk != null)
        {
            if (chk.Checked)
            {
                IsUseSecUrl = 1;
            }
        }
        e.InputParameters["IsUseSecUrl"] = IsUseSecUrl;
    }
    protected void ObjectDataSource2_OnUpdated(object sender, ObjectDataSourceStatusEventArgs e)
    {

        if (e.ReturnValue == null) this.WriteErrMsg("", Language.GetAdminMsg("Common/EditFail", e.Exception.Message.ToString()), "");
        // The return value is compared as lowercased text, so a boolean true, which prints as
        // "True", matches.
        if (e.ReturnValue.ToString().ToLower() == "true")
        {
            XmlDocument xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.Load(Server.MapPath("..") + "/App_Data/CloseDate.xml");
            XmlNode node = xdoc.SelectSingleNode("/Items/s" + gid.ToString());
            // The first save for a group appends a new s-element under the root, so later loads
            // and saves find it.
            if (node == null)
            {
                node = xdoc.CreateElement("s" + gid.ToString());
                xdoc.DocumentElement.AppendChild(node);
            }
            node.InnerText = ((TextBox)FormView1.FindControl("CloseDate")).Text;
            // Save rewrites the whole file, including the elements of every other group.
            xdoc.Save(Server.MapPath("..") + "/App_Data/CloseDate.xml");
            this.WriteSuccessMsg("", Language.GetAdminMsg("Common/EditSuccess"), "Admin_ShopGroup.aspx");
        }
        else this.WriteErrMsg("", Language.GetAdminMsg("Common/EditFail", "0"), "");
    }

    protected void ObjectDataSource2_OnInserted(object sender, ObjectDataSourceStatusEventArgs e)
    {

        // Same checks and XML write as the update handler, but keyed to the ID found by the query
        // below.
        if (e.ReturnValue == null) this.WriteErrMsg("", Language.GetAdminMsg("Common/AddFail", e.Exception.Message.ToString()), "");
        if (e.ReturnValue.ToString().ToLower() == "true")
        {
            gid = Convert.ToInt32(conn.GetScalar("select max(ID) from HL_ShopGroup")); // the new group's ID (there is no ?ID when adding)
            XmlDocument xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.Load(Server.MapPath("..") + "/App_Data/CloseDate.xml");
            XmlNode node = xdoc.SelectSingleNode("/Items/s" + gid.ToString());
            if (node == null)
            {
                node = xdoc.CreateElement("s" + gid.ToString());
                xdoc.DocumentElement.AppendChild(node);
            }
            node.InnerText = ((TextBox)FormView1.FindControl("CloseDate")).Text;
            xdoc.Save(Server.MapPath("..") + "/App_Data/CloseDate.xml");
            this.WriteSuccessMsg("", Language.GetAdminMsg("Common/AddSuccess"), "Admin_ShopGroup.aspx");
        }
        else this.WriteErrMsg("", Language.GetAdminMsg("Common/AddFail", "0"), "");
    }

    //选定会员属性
    protected void FormView1_OnDataBound(object sender, EventArgs e)
    {
        if (FormView1.DefaultMode == FormViewMode.Edit)
        {
            ShopGroupBll bll = new ShopGroupBll(conn);
            DataTable dt = new DataTable();
            // Only the first row is read, so a row for gid must exist or the Rows[0] lookups below
            // fail.
            dt = bll.GetGroupByID(gid);
            CheckBoxList uInfoList = (CheckBoxList)FormView1.FindControl("GroupPower");
            string spower = dt.Rows[0]["Power"].ToString();
            foreach (ListItem li in uInfoList.Items)
            {
                // Each box's ticked state is decided by CheckGroupPower against the stored Power
                // text.
                li.Selected = bll.CheckGroupPower(spower, li.Value);
            }


            CheckBox chk_IsUseSecUrl = (CheckBox)FormView1.FindControl("chk_IsUseSecUrl");
            if (chk_IsUseSecUrl != null)
            {
                string value = dt.Rows[0]["IsUseSecUrl"].ToString();
                if (!string.IsNullOrEmpty(value))
                {
                    // A stored "1" ticks the box; an empty value or "0" leaves it as rendered.
                    if (value.Trim() != "0")
                    {
                        chk_IsUseSecUrl.Checked = true;
                    }
                }
            }
        }
    }
    protected void DeleteGroup(object sender, CommandEventArgs e)
    {
        // The group ID comes from the button's command argument, not from the query string.
        gid = Convert.ToInt32(e.CommandArgument);
        if (gid > 0)
        {
            ShopGroupBll bll = new ShopGroupBll(conn);
            // A group with a shop count above zero gets the ShopNumErr message before any delete
            // is attempted.
            if (bll.CountShopNum(gid) > 0) this.WriteErrMsg("", Language.GetAdminMsg("ShopGroup/ShopNumErr"), "");
            if (bll.DeleteGroup(gid)) this.WriteSuccessMsg("", Language.GetAdminMsg("Common/DeleteSuccess"), "Admin_ShopGroup.aspx");
        }
    }
}
