/*
 * Lets an administrator create or edit an HTML template file under the configured template
 * directory. The action and Dir request values drive both the first load and the save. BindPage
 * prepares the form either for 'add', with a starter XHTML document, or for 'modify', by reading
 * the existing file. SaveTemplateButton_Click writes the text back to a path built from the same
 * values, and before any read or write the resolved path is checked by IsInTemplateDir. The
 * remaining methods fill side panels with system, custom and page label entries that carry cit and
 * dit client handlers.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Common;
using MelneNex.Web;
using System.Web.Profile;
using ASP;

public class SeltaRa_Admin_Template : MelneNex.Web.Admin.Admin
{
    protected Literal TemplateTitle;
    protected Literal EditTemplateTitle;
    protected Literal TemPath;
    protected Literal TemplateFileName;
    protected TextBox TemplateName;
    protected Literal TemNameMsg;
    protected TextBox TemplateContent;
    protected DropDownList LabelClassSelect;
    protected Literal LabelList;
    protected DropDownList PageLabelClassSelect;
    protected Literal PageLabelList;
    protected Literal SysLabell;
    protected RequiredFieldValidator rfv1;
    protected Button ButViewModify;
    protected Button SaveTemplateButton;

    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)Context.Profile;
        }
    }

    protected global_asax ApplicationInstance
    {
        get
        {
            return (global_asax)this.Context.ApplicationInstance;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // These are filled only on the first request; the handlers below refill a panel when
            // its type filter changes.
            BindPage();
            BindLabel();
            BindPageLabel("");
            BingSysLabel();
            LabelBll tbll = new LabelBll();
            DataTable ldt = tbll.GetLabelType();
            // Both type drop-downs bind the Type column as text and value, so the selected value
            // is the raw type name passed back to GetLabelByType or GetPageLabelByType.
            LabelClassSelect.DataSource = ldt;
            LabelClassSelect.DataTextField = "Type";
            LabelClassSelect.DataValueField = "Type";
            LabelClassSelect.DataBind();
            PageLabelBll plbll = new PageLabelBll();
            DataTable dt = plbll.GetPageLabelType();
            PageLabelClassSelect.DataSource = dt;
            PageLabelClassSelect.DataTextField = "Type";
            PageLabelClassSelect.DataValueField = "Type";
            PageLabelClassSelect.DataBind();
           

        }
        // Hooks the editor's mouse events to the client functions dragend and movePoint on every
        // request.
        TemplateContent.Attributes.Add("onmouseup", "dragend();");
        TemplateContent.Attributes.Add("onmousemove", "movePoint();");
        // Encode mode makes these literals HTML-encode the request-derived path text instead of
        // rendering it as markup.
        TemPath.Mode = LiteralMode.Encode;
        TemplateFileName.Mode = LiteralMode.Encode;
      
    }
    // 绑定系统标签
    protected void BingSysLabel()
    {
        // A fixed list of system labels, appended to any existing text. The dit argument is 1 for
        // the three list labels, 3 for DefaultCss and 0 for the rest, while page labels use 2.
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(1)\" class=\"label_square\" value=\"ShowProduct\">商品列表标签</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(1)\" class=\"label_square\" value=\"ShowShop\">店铺列表标签</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(1)\" class=\"label_square\" value=\"ShowArticle\">文章列表标签</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"SiteName\">网站名称</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"Logo\">网点Logo</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"InstallDir\">站点安装路径</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"Banner\">网点Banner</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"WebMaster\">站长名</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"WebMasterEmail\">站长名Email</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(3)\" class=\"label_square\" value=\"DefaultCss\">网站样式</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"SiteUrl\">网站Url</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"PageTitle\">当前页面标题</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"UserCookies\">曾经登录用户名</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"LogingUserName\">当前登录用户名</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"LogingUserID\">当前登录用户ID</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"TemplateDir\">当前模板目录</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"SkinDir\">当前风格目录</div>" + Environment.NewLine;
        SysLabell.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"CopyRight\">版权信息</div>" + Environment.NewLine;

    }
    // 绑定页面
    protected void BindPage()
    {
        // Both action and Dir are required; a missing one writes the lost-parameter message naming
        // it.
        if (Request["action"] != null)
        {
            if (Request["Dir"] != null)
            {
                // The button's existing OnClientClick is used as a format string, with its {0}
                // placeholder replaced by the URL-encoded Dir.
                string viewM = ButViewModify.OnClientClick;
                ButViewModify.OnClientClick = String.Format(viewM, Server.UrlEncode(Request["Dir"]));
                // Forward slashes in the configured TemplateDir become backslashes, so it joins
                // with backslash-separated relative paths.
                string _Firstpath = config["TemplateDir"].ToString().Replace("/", "\\");

                switch (Request["action"])
                {
                    case "add"://添加页面，绑定相应控件属性
                        TemplateFileName.Visible = false;
                        TemplateTitle.Visible = true;
                        EditTemplateTitle.Visible = false;
                        // Dir is shown with forward slashes; SaveTemplateButton_Click later
                        // converts TemPath back to backslashes to build the save path.
                        TemPath.Text = Request["Dir"].Replace("\\", "/");
                        // New templates start from an XHTML skeleton with a server-side head and
                        // form, which the user replaces.
                        TemplateContent.Text = "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\n";
                        TemplateContent.Text += "<html xmlns=\"http://www.w3.org/1999/xhtml\">\n";
                        TemplateContent.Text += "<head runat=\"server\">\n";
                        TemplateContent.Text += "<title>新建模板文档</title>\n";
                        TemplateContent.Text += "</head>\n\n";
                        TemplateContent.Text += "<body>\n";
                        TemplateContent.Text += "<form id=\"form_9\" runat=\"server\">\n\n\n";
                        TemplateContent.Text += "     请在这里输入模板的内容\n\n";
                        TemplateContent.Text += "</form>\n";
                        TemplateContent.Text += "</body>\n";
                        TemplateContent.Text += "</html>\n";

     
                        break;
                    case "modify"://修改页面内容
                        // For editing, the name box, its message, its validator and the folder
                        // path are hidden. TemplateFileName shows Dir, and the save reads the
                        // relative path back from that literal.
                        TemplateFileName.Visible = true;
                        TemplateName.Visible = false;
                        TemNameMsg.Visible = false;
                        rfv1.Visible = false;
                        TemPath.Visible = false;
                        TemplateTitle.Visible = false;
                        EditTemplateTitle.Visible = true;
                        string Dir = Request["Dir"];
                        TemplateFileName.Text = Dir;
                        // The combined path goes through Fetch.GetTruePath, and reading stops with
                        // an error message when the result lies outside the template directory.
                        string file = Fetch.GetTruePath(_Firstpath + Dir);
                        if (!IsInTemplateDir(_Firstpath, file))
                        {
                            WriteErrMsg("", Language.GetAdminMsg("Template/ReadTemErr", Dir), "");
                            break;
                        }
                        FileIO tmpfile = new FileIO();
                        try
                        {
                            // Any read failure shows its exception message instead of the file
                            // content.
                            TemplateContent.Text = tmpfile.ReadFromFile(file);//读取选中页面内容进行修改
                        }
                        catch (Exception ex)
                        {
                            WriteErrMsg("", Language.GetAdminMsg("Template/ReadTemErr", ex.Message.ToString()), "");
                        }
                        break;
                    default:
                        break;
                }



            }
            else
            {
                WriteErrMsg("", Language.Get("Common/LostParam", "Dir"), "");
            }
        }
        else
        {
            WriteErrMsg("", Language.Get("Common/LostParam", "action"), "");
        }
    }

    // 绑定选择的页面标签的相应条目
    protected void BindPageLabel_Change(object sender, EventArgs e)
    {

        // The catch-all entry maps to an empty type, the same value used on first load.
        if (PageLabelClassSelect.SelectedValue == "全部分页标签")

            BindPageLabel("");

        else
            BindPageLabel(PageLabelClassSelect.SelectedValue);

    }

    /// <summary>
    /// Builds page-label entries for the given type, each passing dit(2) on mousedown.
    /// </summary>
    protected void BindPageLabel(string PageLabelType)
    {//绑定页面标签的相应条目
        PageLabelBll plbll = new PageLabelBll();
        DataTable dt = plbll.GetPageLabelByType(PageLabelType);
        // Rows are rendered only when some exist; with none, PageLabelList keeps its previous
        // text.
        if (dt.Rows.Count > 0)
        {
            PageLabelList.Text = "";
            foreach (DataRow dr in dt.Rows)
            {
                // The full name goes into title and value, and the visible text is cut to 8
                // characters: 'ABCDEFGHIJ' shows as 'ABCDEFGH' but keeps its full name in value.
                PageLabelList.Text = PageLabelList.Text + "<div onclick=\"cit()\" onmousedown=\"dit(2)\" class=\"label_square\" title=\"" + dr["Name"].ToString() + "\" value=\"" + dr["Name"].ToString() + "\">";
                if (dr["Name"].ToString().Length > 8)
                {
                    PageLabelList.Text += dr["Name"].ToString().Substring(0, 8);
                }
                else
                {
                    PageLabelList.Text += dr["Name"].ToString();
                }
                PageLabelList.Text = PageLabelList.Text + "</div>" + Environment.NewLine;
            }
        }
    }


    protected void BindLabel()
    {//绑定标签的相应条目
        LabelBll tbll = new LabelBll();
        // Loads labels of every type and appends to LabelList without clearing it first.
        DataTable tdt = tbll.GetLabelByType("");
        if (tdt.Rows.Count > 0)
        {
            foreach (DataRow dr in tdt.Rows)
            {
                LabelList.Text = LabelList.Text + "<div title=\"" + dr["Name"].ToString() + "\" onclick=\"cit()\" onmousedown=\"dit(1)\" class=\"label_square\" value=\"" + dr["Name"].ToString() + "\">";
                if (dr["Name"].ToString().Length > 8)
                {
                    LabelList.Text += dr["Name"].ToString().Substring(0, 8);
                }
                else
                {
                    LabelList.Text += dr["Name"].ToString();
                }
                LabelList.Text = LabelList.Text + "</div>" + Environment.NewLine;
            }
        }
    }

    protected void select_LabelClassSelect(object sender, EventArgs e)
    {
        // Cleared first, unlike in BindLabel, because this runs on postbacks where the panel
        // already holds entries. These entries carry no title attribute.
        LabelList.Text = "";
        LabelBll tbll = new LabelBll();
        DataTable tdt;
        // The catch-all entry loads labels of every type through an empty type value.
        if (LabelClassSelect.SelectedValue == "全部标签")
        {
            tdt = tbll.GetLabelByType("");
        }
        else
        {
            tdt = tbll.GetLabelByType(LabelClassSelect.SelectedValue);
        }
        if (tdt.Rows.Count > 0)
        {
            foreach (DataRow dr in tdt.Rows)
            {
                LabelList.Text = LabelList.Text + "<div onclick=\"cit()\" onmousedown=\"dit(1)\" class=\"label_square\" value=\"" + dr["Name"].ToString() + "\">";
                if (dr["Name"].ToString().Length > 8)
                {
                    // The same 8-character cut of the displayed name as in BindPageLabel.
                    LabelList.Text += dr["Name"].ToString().Substring(0, 8);
                }
                else
                {
                    LabelList.Text += dr["Name"].ToString();
                }
                LabelList.Text = LabelList.Text + "</div>" + Environment.NewLine;
            }
        }

    }

    // 保存页面，将页面保存在指定路径
    protected void SaveTemplateButton_Click(object sender, EventArgs e)
    {
        // Saving needs admin permission 45; without it the attempt is logged, the rights error is
        // written and the method returns.
        if (!admin.CheckAdminPower(45))
        {
            WriteLog("AddNew", Language.GetAdminMsg("Log/Access", "0"), "Template");
            WriteRightErrMsg();
            return;
        }
        FileIO fileio = new FileIO();
        // The same backslash form of TemplateDir as in BindPage.
        string _Firstpath = config["TemplateDir"].ToString().Replace("/", "\\");
        string fileContent = "";//文件内容
        string fileName = "";//文件名
        string savePath = "";//文件路径
        if (Request["action"] != null)
        {
            if (Request["Dir"] != null)
            {
                switch (Request["action"])
                {
                    case "add":
                        fileContent = TemplateContent.Text;
                        // The user enters the name without an extension, and '.html' is appended.
                        fileName = TemplateName.Text;//获取文件名
                        if (String.IsNullOrEmpty(fileName))
                        {
                            WriteErrMsg("", Language.GetAdminMsg("Template/TemFileNameErr"), "");
                        }
                        fileName += ".html"; //添加后缀
                        // Example: TemplateDir 'Template', TemPath 'default/shop' and name 'index'
                        // give 'Template\default\shop\index.html' before Fetch.GetTruePath
                        // resolves it.
                        savePath = _Firstpath + "\\" + TemPath.Text.Replace("/", "\\") + "\\" + fileName;
                        savePath = Fetch.GetTruePath(savePath);
                        // A path that leaves the template directory, such as one using '..'
                        // segments, is refused before any write.
                        if (!IsInTemplateDir(_Firstpath, savePath))
                        {
                            WriteErrMsg("", Language.GetAdminMsg("Template/SaveTemErr", fileName), "");
                            return;
                        }
                        try
                        {
                            fileio.CreateTemplateFile(fileContent, savePath);//执行文件内容保存
                        }
                        catch (Exception ex)
                        {
                            WriteErrMsg("", Language.GetAdminMsg("Template/SaveTemErr", ex.Message.ToString()), "");
                        }
                        // The success link reopens the manager on the same folder, URL-encoded
                        // with forward slashes.
                        WriteSuccessMsg("", Language.GetAdminMsg("Template/SaveTemSuccess"), "Admin_ManageTemplate.aspx?Dir=" + Server.UrlEncode(TemPath.Text.Replace("\\", "/")));
                        break;
                    case "modify":
                        fileContent = TemplateContent.Text;
                        // The relative path comes from the TemplateFileName literal set in
                        // BindPage, converted to backslashes.
                        string Dir = TemplateFileName.Text.Replace("/", "\\");
                        string temDir = Dir.Substring(0, Dir.LastIndexOf("\\"));
                        savePath = _Firstpath + "\\" + Dir;
                        savePath = Fetch.GetTruePath(savePath);
                        if (!IsInTemplateDir(_Firstpath, savePath))
                        {
                            WriteErrMsg("", Language.GetAdminMsg("Template/SaveTemErr", Dir), "");
                            return;
                        }
                        try
                        {
                            fileio.CreateTemplateFile(fileContent, savePath);
                        }
                        catch (Exception ex)
                        {
                            WriteErrMsg("", Language.GetAdminMsg("Template/SaveTemErr", ex.Message.ToString()), "");
                        }
                        // After an edit, the success link returns to the template manager without
                        // a folder.
                        WriteSuccessMsg("", Language.GetAdminMsg("Template/SaveTemSuccess"), "Admin_ManageTemplate.aspx");
                        break;

                    default:
                        break;
                }
            }
            else
            {
                WriteErrMsg("", Language.Get("Common/LostParam", "Dir"), "");
            }
        }
        else
        {
            WriteErrMsg("", Language.Get("Common/LostParam", "action"), "");
        }

    }

    // 判断文件路径是否位于模板目录之内
    private bool IsInTemplateDir(string templateDir, string path)
    {
        // Both paths are made absolute with Path.GetFullPath, which also collapses '..' segments.
        // The root gets exactly one trailing separator, so a sibling folder sharing the prefix
        // fails: root 'C:\site\Template\' does not prefix 'C:\site\Template2\a.html'. The
        // comparison ignores case.
        string root = System.IO.Path.GetFullPath(Fetch.GetTruePath(templateDir)).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
        string full = System.IO.Path.GetFullPath(path);
        return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
}
