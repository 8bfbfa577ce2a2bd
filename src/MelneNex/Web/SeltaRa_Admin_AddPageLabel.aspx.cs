/*
 * Lets an administrator create a new page label or edit an existing one, each with a name, a
 * category and template text. Page_Load picks the mode from the query string: action=modify
 * together with a positive id means edit. On first load it fills the form from the stored label
 * and fills the category list. onClick_submit then validates the three fields and routes to
 * AddPageLabel or ModifyPageLabel. Every database call goes through one lazily created
 * PageLabelBll.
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
namespace MelneNex.Web
{
    public class SeltaRa_Admin_AddPageLabel : MelneNex.Web.Admin.Admin
    {
        protected TextBox LabelName;
        protected Label LabelNameErr;
        protected TextBox LabelClass;
        protected DropDownList LabelClassSelect;
        protected Label LabelClassErr;
        protected Label temErr;
        protected TextBox TemplateContent;
        protected Button submit;

        /// <summary>
        /// Zero means add mode. Page_Load sets it on every request, postbacks included, so
        /// onClick_submit still knows which record to update.
        /// </summary>
        private int ID = 0;
        private PageLabelBll _pagelabel = null;

        /// <summary>
        /// Created on first access with the page's connection and reused for the rest of the
        /// request.
        /// </summary>
        protected PageLabelBll pagelabel { get { if (_pagelabel == null) { _pagelabel = new PageLabelBll(conn); return _pagelabel; } else return _pagelabel; } }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!admin.CheckAdminPower(1))
            {
                WriteLog("View", Language.GetAdminMsg("Log/Access", Fetch.GetID("id").ToString()), "PageLabel");
                WriteRightErrMsg();
            }
            // Any other action leaves ID at 0, so the form saves a new label even when an id is
            // present.
            if (Fetch.Get("action") == "modify") { ID = Fetch.GetID("id"); }
            if (!IsPostBack)
            {
                if (ID > 0)
                {
                    BingPageLabel(ID); submit.Text = "修 改";
                }
                // TypeList returns null when no categories exist, so the list then binds with no
                // items.
                LabelClassSelect.DataSource = TypeList();
                LabelClassSelect.DataTextField = "Type";
                LabelClassSelect.DataValueField = "Type";
                LabelClassSelect.DataBind();
                // Picking a category copies its value into the LabelClass text box, which is the
                // value that gets saved; the text box still accepts a category typed by hand.
                LabelClassSelect.Attributes.Add("onchange", "document.getElementById('"+LabelClass.ClientID+"').value=this.value");
                // dragend and movePoint are client-side functions that the page's script has to
                // define.
                TemplateContent.Attributes.Add("onmouseup", "dragend();");
                TemplateContent.Attributes.Add("onmousemove", "movePoint();");
            }
        }
        /// <summary>
        /// Checks the name, then the category, then the content, and stops at the first empty one,
        /// so only one error label is filled at a time. Each earlier error label is cleared as its
        /// check passes.
        /// </summary>
        protected void onClick_submit(object sender, EventArgs e)//submit.click
        {
            if (LabelName.Text == null || LabelName.Text == "")
            {
                LabelNameErr.Text = "<font color=red >请输入标签名称！</font>";
            }
            else
            {
                LabelNameErr.Text = "";
                if (LabelClass.Text == null || LabelClass.Text == "")
                {
                    LabelClassErr.Text = "<font color=red >请输入标签分类，方便查找！</font>";
                }
                else
                {
                    LabelClassErr.Text = "";
                    if (TemplateContent.Text == null || TemplateContent.Text == "")
                    {
                        temErr.Text = "<font color=red >请输入标签的内容！</font><br/>";
                    }
                    else
                    {
                        temErr.Text = "";
                        if (ID > 0)
                        {
                            ModifyPageLabel(ID);
                        }
                        else
                        {
                            AddPageLabel();
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Refuses a name that already matches any row: a second label with the same name gets the
        /// duplicate message and nothing is written.
        /// </summary>
        protected void AddPageLabel()
        {
            DataTable table = pagelabel.GetPageLabelByName(LabelName.Text.ToString());
            if (table.Rows.Count > 0)
            {
                LabelNameErr.Text = "<font color=red >输入的标签重复！</font>"; return;
            }
            LabelNameErr.Text = "";
            pagelabel.AddPageLabel(LabelName.Text, LabelClass.Text, TemplateContent.Text);
            WriteSuccessMsg("",Language.GetAdminMsg("Common/AddSuccess"), "Admin_PageLable.aspx");
        }
        /// <summary>
        /// Copies Name, Type and Template from the first returned row; an unknown id shows the
        /// no-data message instead.
        /// </summary>
        protected void BingPageLabel(int Id)
        {
            DataTable table = pagelabel.GetPageLabelByID(Id);
            if (table.Rows.Count > 0)
            {
                LabelName.Text = table.Rows[0]["Name"].ToString();
                LabelClass.Text = table.Rows[0]["Type"].ToString();
                TemplateContent.Text = table.Rows[0]["Template"].ToString();
            }
            else
            {
                WriteErrMsg("",Language.GetAdminMsg("Common/NotData"), "");
            }

        }
        /// <summary>
        /// Unlike AddPageLabel, no duplicate-name check is made before updating.
        /// </summary>
        protected void ModifyPageLabel(int Id)
        {
            pagelabel.UpdatePageLabel(Id, LabelName.Text, LabelClass.Text, TemplateContent.Text);
            WriteSuccessMsg("",Language.GetAdminMsg("Common/EditSuccess"), "Admin_PageLable.aspx");

        }
        protected DataTable TypeList()
        {
            DataTable table = pagelabel.GetPageLabelType();
            if (table.Rows.Count > 0)
            {
                return table;
            }
            else
                return null;
        }
    }
}
