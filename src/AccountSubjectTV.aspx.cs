/*
 * Builds a tree picker of account subjects. Clicking a node sets the dialog's window.returnValue
 * to that subject's ID and closes the window. Page_Load checks admin permission 46. On the first
 * load only, it copies the DefaultValue query value into hfParentID and then binds the tree.
 * TreeViewClassBind adds a fixed root with value 0, then each subject whose parent is 0, and
 * ChildNode recursively adds each subject's children with one list query per node. Any node whose
 * value equals hfParentID is selected and shown with a silver background.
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


public partial class Admin_Admin_JXC_AccountSubjectTV : MelneNex.Web.Admin.Admin
{

    /// <summary>
    /// Created by BllAccountSubject on first use and reused for every query in the same page
    /// instance.
    /// </summary>
    private MelneNex.Data.Bll.AccountSubject bllAccountSubject;


    public MelneNex.Data.Bll.AccountSubject BllAccountSubject
    {
        get
        {
            if (bllAccountSubject == null)
            {
                bllAccountSubject = new MelneNex.Data.Bll.AccountSubject();
            }
            return bllAccountSubject;
        }

    }




    protected void Page_Load(object sender, EventArgs e)
    {

        // When the check fails, the access is logged and the permission error message is written.
        if (!admin.CheckAdminPower(46))

        {

            WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "Admin_Admin_JXC_AccountSubjectTV");

            WriteRightErrMsg();

        }
        // On postbacks the tree is not rebuilt here.
        if (!IsPostBack)
        {

            hfParentID.Value = Fetch.Get("DefaultValue");

            TreeViewClassBind();
        }
    }


    public void TreeViewClassBind()
    {


        TVAccountSubject.Nodes.Clear();
        TreeNode tn1 = new TreeNode();
        tn1.Text = "<a  style=\"cursor:pointer\" id='node0' onclick='javascript:window.returnValue=0;window.close();'>会计科目</a>";
        tn1.Value = "0";
        tn1.ImageUrl = "~/Admin/Images/base.gif";
        TVAccountSubject.Nodes.Add(tn1);

        // The root's value is "0", so a DefaultValue of 0 highlights the root itself.
        if (hfParentID.Value == "0")
        {
            tn1.Selected = true;
            TVAccountSubject.SelectedNodeStyle.BackColor = System.Drawing.Color.Silver;  //突出显示 类别信息
        }
        DataTable dt = BllAccountSubject.GetList("AccountSParentID=0").Tables[0];
        if (dt.Rows.Count != 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                TreeNode tn = new TreeNode();

                string name = dt.Rows[i]["AccountSName"].ToString();
                string value = dt.Rows[i]["AccountSubjectID"].ToString();
                // The ID goes into both the anchor id (node12 for ID 12) and the returned value;
                // only the name is HTML-encoded.
                string strs = "<a  style=\"cursor:pointer\" id='node" + value + "'onclick='javascript:window.returnValue=" +
                              value + ";window.close();'>" + HttpUtility.HtmlEncode(name) + "</a>";
                tn.Text = strs;
                tn.Value = value;
                tn.ImageUrl = "~/Admin/Images/folder_icon.gif";

                TVAccountSubject.Nodes.Add(tn);
                ChildNode(tn, tn.Value);
            }
        }
    }
    /// <summary>
    /// fid is this node's ID and also the parent filter for its children, and recursion ends at a
    /// subject with no child rows. For example, with fid "12" and DefaultValue 12, this node is
    /// selected and its children are queried with AccountSParentID=12.
    /// </summary>
    private void ChildNode(TreeNode node, string fid)
    {
        if (hfParentID.Value == fid)
        {
            node.Selected = true;
            TVAccountSubject.SelectedNodeStyle.BackColor = System.Drawing.Color.Silver;  //突出显示 类别信息
        }
        DataTable dt = BllAccountSubject.GetList("AccountSParentID=" + fid).Tables[0];
        if (dt.Rows.Count != 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                TreeNode tn = new TreeNode();

                string name = dt.Rows[i]["AccountSName"].ToString();
                string value = dt.Rows[i]["AccountSubjectID"].ToString();

                string strs = "<a  style=\"cursor:pointer\" id='node" + value + "'onclick='javascript:window.returnValue=" +
                              value + ";window.close();'>" + HttpUtility.HtmlEncode(name) + "</a>";
                tn.Text = strs;
                tn.Value = value;
                // Unlike top-level nodes, child nodes get no image.
                node.ChildNodes.Add(tn);
                ChildNode(tn, tn.Value);
            }
        }
    }
}
