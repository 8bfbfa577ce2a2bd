/*
 * Manages a tree of accounting subjects from one admin page, and the action query value picks the
 * mode. With no action it draws the whole tree; addinfo, addinfoChild and editinfo show a form
 * that btnAdd_Click saves. Page_Load chooses the panel through ShowPanelDisplay, and when InfoID
 * is positive InitPage fills the form from the stored record. Hidden fields carry the parent id,
 * root id and depth from that first render to the postback, where SetRootIDDepth copies them into
 * the model that GetInfoModel builds from the form. Subject numbers are generated by the page
 * rather than typed: a top-level number comes from the next root id, and a child's from its
 * parent's number plus a suffix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Drawing;
using MelneNex.Common;

using MelneNex.Data.Model;
using MelneNex.Data.Bll;
using MelneNex.Web.Admin;


public partial class Admin_Admin_JXC_AccountSubject : MelneNex.Web.Admin.Admin,System.Web.SessionState.IRequiresSessionState
{
    #region 自定义变量
    private string linkhead = "";
    /// <summary>
    /// Address of the list view that success messages return to. After adds, ASParentID is appended
    /// so the tree re-selects the parent.
    /// </summary>
    private string beforeurl = "Admin_JXC_AccountSubject.aspx?MenuName=进销存管理&FileName=会计科目管理";
    #endregion

    #region 自定义属性
    private string actionTab = "";
    /// <summary>
    /// The getter re-reads and trims the action query value on every get, so it reflects the
    /// request URL. An absent value gives an empty string, which ShowPanelDisplay treats as the
    /// tree view.
    /// </summary>
    public string ActionTab
    {
        get
        {
            if (Request.QueryString["action"] != null)
            {
                actionTab = Request.QueryString["action"].Trim();
            }
            else
            {
                actionTab = "";
            }
            return actionTab;
        }
        set { actionTab = value; }
    }

    private int infoID = 0;
    /// <summary>
    /// For editinfo this is the subject being edited; for addinfoChild it is the parent. It stays 0
    /// when absent, and a non-numeric value makes Convert.ToInt32 throw.
    /// </summary>
    public int InfoID
    {
        get
        {
            if (Request.QueryString["InfoID"] != null)
            {
                infoID = Convert.ToInt32(Request.QueryString["InfoID"].Trim());
            }
            return infoID;
        }
    }

    private int aSParentID = 0;
    /// <summary>
    /// Id of the tree node to highlight, 0 (the synthetic root) when absent. Every read also
    /// appends the matching fragment to linkhead, and ChildNode reads it once per node.
    /// </summary>
    public int ASParentID
    {
        get
        {
            if (Request.QueryString["ASParentID"] != null)
            {
                aSParentID = Convert.ToInt32(Request.QueryString["ASParentID"].Trim());
                linkhead += "&ASParentID=" + aSParentID;
            }
            else
            {
                aSParentID = 0;
                linkhead += "&ASParentID=0";
            }
            return aSParentID;
        }
    }

    #endregion

    #region 对象

    private MelneNex.Data.Bll.AccountSubject bllAccountSubject;
    /// <summary>
    /// Created on first use and reused for the rest of the request.
    /// </summary>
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

    #endregion



    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs only on the first request. On postback, the hidden fields and control state from
        // this render supply the values that btnAdd_Click reads.
        if (this.IsPostBack == false)
        {
            // Without the EstimateExpense power the access is logged and the rights error is
            // written.
            if (!admin.CheckAdminPower(AdminPower.EstimateExpense))
            {
                WriteLog("Modidy", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "Admin_JXC_AccountSubject");
                WriteRightErrMsg();
            }

            // The panel and title are set first; InitPage then fills the form for the modes that
            // need a stored record.
            ShowPanelDisplay(ActionTab);

            // The number box is read-only for the user; its value comes from
            // GetRootIDOrDepthByParentID or InitPage.
            txtAccountSNumber.Enabled = false;

            if (InfoID > 0)
            {
                InitPage();
            }
        }
    }





    #region 方法
    /// <summary>
    /// 绑定页面面板的显示
    /// </summary>
    /// <param name="DisplayName"></param>
    protected void ShowPanelDisplay(string DisplayName)
    {
        // Maps the mode to the visible placeholder. Any value other than the four named ones,
        // including empty, falls to the tree view.
        switch (DisplayName)
        {
            case "addinfo":
                phManage.Visible = false;
                phAddOrEdit.Visible = true;
                phCheck.Visible = false;
                table_item.Visible = false;

                ltrTitle.Text = "添加会计科目";
                btnAdd.Text = "添加";

                // A new top-level subject gets the next root id, depth 0 and a generated number,
                // and its parent is then set to 0.
                GetRootIDOrDepthByParentID();
                hfAccountSParentID.Value = "0";
                lblParentName.Text = "顶级科目";
                break;
            // Only titles are set here; InitPage fills the parent, root, depth and suggested
            // number from the InfoID record.
            case "addinfoChild":
                phManage.Visible = false;
                phAddOrEdit.Visible = true;
                phCheck.Visible = false;
                table_item.Visible = false;

                ltrTitle.Text = "添加子科目";
                btnAdd.Text = "添加";

                break;
            case "editinfo":
                phManage.Visible = false;
                phAddOrEdit.Visible = true;
                phCheck.Visible = false;
                table_item.Visible = false;

                ltrTitle.Text = "修改会计科目";
                btnAdd.Text = "修改";
                break;
            case "checkinfo":
                phManage.Visible = false;
                phAddOrEdit.Visible = false;
                phCheck.Visible = true;
                table_item.Visible = false;

                btnAdd.Text = "查看会计科目";

                break;
            default:
                phManage.Visible = true;
                phAddOrEdit.Visible = false;
                phCheck.Visible = false;
                table_item.Visible = true;
                TreeViewClassBind();
                break;
        }
    }


    /// <summary>
    /// 栏目树绑定
    /// </summary>
    protected void TreeViewClassBind()
    {
        //选中的颜色
        TVAccountSubject.SelectedNodeStyle.BackColor = System.Drawing.Color.Black;
        // Rebuilds the tree from scratch. A synthetic root with value 0 stands for the top level,
        // and ChildNode loads the subjects whose parent id is 0 beneath it.
        TVAccountSubject.Nodes.Clear();
        TreeNode rootNode = new TreeNode();
        rootNode.Text = "<a  style=\"cursor:pointer\" id='node0' onClick=\"GetAttribute('会计科目','0')\">会计科目</a>";
        rootNode.Value = "0";
        TVAccountSubject.Nodes.Add(rootNode);
        ChildNode(rootNode, rootNode.Value);
    }



    protected void ChildNode(TreeNode node, string fid)
    {
        // The node whose id equals ASParentID is marked selected, drawn silver and revealed by
        // expanding the whole tree. With no ASParentID the root is the selected node.
        if (ASParentID == Convert.ToInt32(fid))
        {
            node.Selected = true;
            TVAccountSubject.SelectedNodeStyle.BackColor = Color.Silver;
            TVAccountSubject.ExpandAll();
        }
        // Each node issues one query and recurses into its children. The edit refuses a parent that
        // is the subject itself or one below it, so the parent links stay a tree.
        DataTable dt = BllAccountSubject.GetList("AccountSParentID=" + fid).Tables[0];
        if (dt.Rows.Count != 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                TreeNode Base = new TreeNode();
                string NodeText = dt.Rows[i]["AccountSName"].ToString();
                string Nodeid = dt.Rows[i]["AccountSubjectID"].ToString();
                // For the link text the name is only HTML-encoded. For the onClick argument it is
                // HTML-encoded, then escaped for a JavaScript string, then encoded for the
                // attribute, so quotes in a name are escaped at each of the three levels it passes
                // through.
                string NodeName = "<a style=\"cursor:pointer\" id='node"
                            + Nodeid + "' onClick=\"GetAttribute('"
                            + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(NodeText))) + "','" 
                            + Nodeid + "')\">"
                            + HttpUtility.HtmlEncode(NodeText) + "</a>";
                Base.Text = NodeName;
                Base.Value = Nodeid;
                node.ChildNodes.Add(Base);
                // Recursion is depth-first, so each subtree is complete before the next sibling is
                // added.
                ChildNode(Base, Base.Value);
            }
        }
    }


    /// <summary>
    /// 初始化页面
    /// </summary>
    protected void InitPage()
    {
        // For editinfo this is the subject itself; for addinfoChild it is the parent of the one
        // being added. A missing record leaves the form empty.
        MelneNex.Data.Model.AccountSubject model = BllAccountSubject.GetModel(InfoID);

        if (model != null)
        {
            switch (ActionTab)
            {
                case "editinfo":
                    hfAccountSParentID.Value = model.AccountSParentID.ToString();
                    // Parent 0 means top level; otherwise the parent's display name is fetched.
                    if (model.AccountSParentID.ToString() != "0")
                    {
                        int parentID = Convert.ToInt32(model.AccountSParentID.ToString());
                        lblParentName.Text = BllAccountSubject.Display_ParentName(parentID);
                    }
                    else
                    {
                        lblParentName.Text = "顶级科目";
                    }
                    hfAccountSRootID.Value = model.AccountSRootID.ToString();
                    hfAccountSDepth.Value = model.AccountSDepth.ToString();
                    txtAccountSNumber.Text = model.AccountSNumber;
                    txtAccountSName.Text = model.AccountSName;
                    txtAccountSSpell.Text = model.AccountSSpell;
                    StaticFunApp.ddlSelect(ddlAccountSLend, model.AccountSLend);
                    ddlAccountSAuxiliaryCheck.SelectedValue = model.AccountSAuxiliaryCheck;
                    txtRemark.Text = model.Remark;
                    updateParent.Visible = true;
                    // The change-parent link passes the hidden field's client id, so the
                    // client-side picker can write the chosen parent into it for the postback.
                    updateParent.Attributes.Add("onclick", "SelectAccountSubjectParentID('" + hfAccountSParentID.ClientID + "');");

                    break;
                case "addinfoChild":

                    // The child inherits the parent's root id and sits one level below it; for
                    // example, parent depth 1 gives 2.
                    hfAccountSParentID.Value = model.AccountSubjectID.ToString();
                    hfAccountSRootID.Value = model.AccountSRootID.ToString();
                    hfAccountSDepth.Value = (Convert.ToInt32(model.AccountSDepth) + 1).ToString();

                    // Loads the existing children of this parent; the order clause rides on the
                    // end of the filter string.
                    DataTable dt = BllAccountSubject.GetList("AccountSParentID=" + model.AccountSubjectID + " order by AccountSRootID desc").Tables[0];
                    lblParentName.Text = BllAccountSubject.Display_ParentName(model.AccountSubjectID);

                    if (dt.Rows.Count > 0)
                    {
                        // The first guess is the parent number followed by the child count plus
                        // 10. For example, parent 101 with 3 children gives 10113, which is used
                        // if no child already has that number.
                        int chkLength = dt.Rows.Count + 10;
                        string AccountSNumber = model.AccountSNumber + chkLength;
                        bool bl = false;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string value = dt.Rows[i]["AccountSNumber"].ToString();
                            if (value == AccountSNumber)
                            {
                                bl = true;
                                break;
                            }
                        }
                        // When the guess is taken, the page lists the candidates parent+10 up to
                        // parent+(count+9), removes each one an existing child holds, and uses the
                        // first left. For example, children 10110, 10111 and 10113 give candidates
                        // 10110 to 10112, leaving 10112. If none remain, the box is left empty.
                        if (bl)
                        {
                            AccountSNumber = "";
                            ArrayList arrayList = new ArrayList();
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                string value = dt.Rows[i]["AccountSNumber"].ToString();
                                arrayList.Add(value);
                            }
                            ArrayList listDifferences = new ArrayList();
                            for (int i = 10; i < chkLength; i++)
                            {
                                string str = (model.AccountSNumber + i).ToString();
                                listDifferences.Add(str);
                            }
                            for (int i = 0; i < arrayList.Count; i++)
                            {
                                for (int j = 0; j < listDifferences.Count; j++)
                                {
                                    string v1 = arrayList[i].ToString();
                                    string v2 = listDifferences[j].ToString();
                                    if (v1 == v2)
                                    {
                                        listDifferences.Remove(v2);
                                        break;
                                    }
                                }
                            }
                            if (listDifferences.Count > 0)
                            {
                                AccountSNumber = listDifferences[0].ToString();
                            }
                        }
                        txtAccountSNumber.Text = AccountSNumber;
                    }
                    else
                    {
                        // A parent with no children starts at suffix 10; for example, 101 gives
                        // 10110.
                        txtAccountSNumber.Text = model.AccountSNumber + "10";
                    }

                    break;
                default:
                    break;
            }
        }
    }


    /// <summary>
    /// 获得实体
    /// </summary>
    /// <returns></returns>
    private MelneNex.Data.Model.AccountSubject GetInfoModel()
    {
        // Builds a model from the posted form only; the caller and SetRootIDDepth fill the id,
        // root id and depth. An empty or non-numeric parent hidden value makes Convert.ToInt32
        // throw.
        MelneNex.Data.Model.AccountSubject model = new MelneNex.Data.Model.AccountSubject();

        string parentID = hfAccountSParentID.Value;
        string numberID = txtAccountSNumber.Text;
        string nameID = txtAccountSName.Text;
        string spellID = txtAccountSSpell.Text;
        string lendID = ddlAccountSLend.SelectedValue;
        string checkID = ddlAccountSAuxiliaryCheck.SelectedValue;
        string remarkID = txtRemark.Text;

        model.AccountSParentID = Convert.ToInt32(parentID);
        model.AccountSNumber = numberID;
        model.AccountSName = nameID;
        model.AccountSSpell = spellID;
        model.AccountSLend = lendID;
        model.AccountSAuxiliaryCheck = checkID;
        model.Remark = remarkID;

        return model;
    }

    private bool CheckInput()
    {
        bool ret = true;


        return ret;
    }


    #endregion



    #region 控件事件
    protected void btnAdd_Click(object sender, EventArgs e)
    {

        if (CheckInput())
        {
            // ActionTab is read from the query string of the postback URL, so the save follows the
            // same mode as the first render.
            switch (ActionTab)
            {
                case "addinfo":
                    MelneNex.Data.Model.AccountSubject addmodel = GetInfoModel();

                    // Root id and depth come from the hidden fields set on first render. For
                    // addinfo these are the next root and depth 0; for addinfoChild, the parent's
                    // root and its depth plus one.
                    SetRootIDDepth(addmodel);

                    int iReturn = BllAccountSubject.Add(addmodel);

                    // A positive return from Add counts as success. The redirect carries the
                    // parent id so the tree reopens with that parent selected.
                    if (iReturn > 0)
                    {
                        this.WriteSuccessMsg("", "会计科目信息添加成功！", beforeurl + "&ASParentID=" + hfAccountSParentID.Value);
                    }
                    else
                    {
                        this.WriteErrMsg("", "会计科目信息添加失败！", "");
                    }
                    break;
                case "addinfoChild":
                    MelneNex.Data.Model.AccountSubject addmodelChild = GetInfoModel();

                    SetRootIDDepth(addmodelChild);

                    int iReturnChild = BllAccountSubject.Add(addmodelChild);

                    if (iReturnChild > 0)
                    {
                        this.WriteSuccessMsg("", "子科目信息添加成功！", beforeurl + "&ASParentID=" + hfAccountSParentID.Value);
                    }
                    else
                    {
                        this.WriteErrMsg("", "子科目信息添加失败！", "");
                    }
                    break;
                case "editinfo":

                    // Refuses a parent that is the subject itself or lies below it, by walking up
                    // from the chosen parent.
                    if (IsSelfOrDescendant(Convert.ToInt32(hfAccountSParentID.Value)))
                    {
                        this.WriteErrMsg("", "不能将科目本身或其下级科目设为上级科目！", "");
                        break;
                    }

                    // Root id and depth are recomputed from the parent chosen in the form, with
                    // depth one below that parent. A child moved to top level gets depth 0 and the
                    // next root id; otherwise, if no model is found for that id, the hidden
                    // values loaded by InitPage stay in place.
                    GetRootIDOrDepthByID(Convert.ToInt32(hfAccountSParentID.Value));
                    if (Convert.ToInt32(hfAccountSParentID.Value) == 0 && hfAccountSDepth.Value != "0")
                    {
                        // GetRootIDOrDepthByParentID also overwrites the number box, so the posted
                        // number is saved and put back. The branch runs only when the depth left
                        // from the old position is non-zero, so a subject already at the top keeps
                        // its root id.
                        string keepNumber = txtAccountSNumber.Text;
                        GetRootIDOrDepthByParentID();
                        txtAccountSNumber.Text = keepNumber;
                    }

                    MelneNex.Data.Model.AccountSubject editmodel = BllAccountSubject.GetModel(InfoID);
                    editmodel = GetInfoModel();
                    // GetInfoModel does not set the id, so it is taken from the query to make
                    // Update target the record being edited.
                    editmodel.AccountSubjectID = InfoID;


                    SetRootIDDepth(editmodel);



                    bool ret = BllAccountSubject.Update(editmodel);
                    if (ret)
                    {
                        this.WriteSuccessMsg("", "会计科目信息修改成功！", beforeurl);
                    }
                    else
                    {
                        this.WriteErrMsg("", "会计科目信息修改失败！", "");
                    }
                    break;
                default:

                    break;
            }
        }
    }
    #endregion



    #region 按上级来取得当前RootID、Depth  OR  按id取得RootID、Depth 
    /// <summary>
    /// 按上级来取得当前RootID、Depth
    /// </summary>
    private void GetRootIDOrDepthByParentID()
    {
        #region 根据上级ParentID和RootID 、Depth 计算，当前科目应该是多少

        #region 获取当前RootID
        // Sorts top-level rows by root id descending, so the first row holds the largest root id.
        DataTable dtRootID = BllAccountSubject.GetList("AccountSParentID=0 order by AccountSRootID desc").Tables[0];
        if (dtRootID.Rows.Count > 0)
        {
            string rootID = dtRootID.Rows[0]["AccountSRootID"].ToString();
            if (!string.IsNullOrEmpty(rootID))
            {
                // The next root id is the largest plus one, and the number joins root, depth and
                // 01. For example, largest root 3 gives root 4 and number 4001. An empty root
                // value in that row leaves the fields as they were.
                hfAccountSRootID.Value = (Convert.ToInt32(rootID) + 1).ToString();
                hfAccountSDepth.Value = "0";
                //根据ID获得值
                txtAccountSNumber.Text = hfAccountSRootID.Value + hfAccountSDepth.Value + "01";
            }
        }
        else
        {
            // With no top-level subjects, the first root id is 1 and the number is 1001.
            hfAccountSRootID.Value = "1";
            hfAccountSDepth.Value = "0";
            //根据ID获得值
            txtAccountSNumber.Text = hfAccountSRootID.Value + hfAccountSDepth.Value + "01";
        }
        #endregion





        #endregion
    }



    /// <summary>
    /// 按ID来取得当前RootID、Depth
    /// </summary>
    private void GetRootIDOrDepthByID(int id)
    {
        #region 根据上级ParentID和RootID 、Depth 计算，当前科目应该是多少
        // Given the chosen parent's id, the subject takes the parent's root id and a depth one
        // greater; a parent at depth 0 puts it at depth 1.
        MelneNex.Data.Model.AccountSubject model = BllAccountSubject.GetModel(id);
        if (model != null)
        {
            if (!string.IsNullOrEmpty(model.AccountSDepth.ToString()))
            {
                hfAccountSRootID.Value = model.AccountSRootID.ToString();
                hfAccountSDepth.Value = (model.AccountSDepth + 1).ToString();
            }
        }
        #endregion

    }



    /// <summary>
    /// 判断所选上级是否为当前科目本身或其下级
    /// </summary>
    private bool IsSelfOrDescendant(int parentID)
    {
        // Walks up from the proposed parent through parent links until it reaches 0, the top
        // level. Meeting InfoID on the way means the parent is the subject or one of its
        // descendants. For example, editing 5 with proposed parent 9, whose parent is 5, returns
        // true. A missing record ends the walk with false.
        int id = parentID;
        while (id != 0)
        {
            if (id == InfoID)
            {
                return true;
            }
            MelneNex.Data.Model.AccountSubject model = BllAccountSubject.GetModel(id);
            if (model == null)
            {
                return false;
            }
            id = Convert.ToInt32(model.AccountSParentID);
        }
        return false;
    }

    /// <summary>
    /// 设置值
    /// </summary>
    /// <param name="getinfo"></param>
    private void SetRootIDDepth(MelneNex.Data.Model.AccountSubject getinfo)
    {
        // Only non-empty hidden values are copied; an empty one leaves the model's own value in
        // place.
        if (!string.IsNullOrEmpty(hfAccountSRootID.Value))
        {
            getinfo.AccountSRootID = Convert.ToInt32(hfAccountSRootID.Value);
        }
        if (!string.IsNullOrEmpty(hfAccountSDepth.Value))
        {
            getinfo.AccountSDepth = Convert.ToInt32(hfAccountSDepth.Value);
        }
    }
    #endregion

}
