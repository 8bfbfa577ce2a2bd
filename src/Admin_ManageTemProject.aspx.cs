/*
 * Admin page for managing template projects, each pairing a template folder under Template with a
 * skin folder under Skin and a set of skin records. The grid lists projects; its row commands
 * delete a project, make one the default, or open a panel to clone one. Cloning is two-step:
 * ShowNewProject stores the source ID and name in page controls, and NewProject reads them back on
 * a later postback to copy folders and records. OutPutTem packs the default project's skin files,
 * template files and a generated config into an archive and streams it to the browser. Business
 * objects are built on the shared conn.
 */
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Admin;
using System;
using System.Data;
using System.IO;
using System.Web.UI.WebControls;
using System.Xml;

public class SeltaRa_Admin_ManageTemProject : MelneNex.Web.Admin.Admin
{
    protected GridView GridView1;
    protected Button InstallProButton;
    protected Button OutPutBtn;
    protected Button CeanlButton;
    protected Literal OldTemplateProjectName;
    protected HiddenField TemplateProjectID;
    protected TextBox TemplateProjectName;
    protected TextBox SkinDir;
    protected Button Button1;
    protected PlaceHolder NewPanel;

    /// <summary>
    /// Backing field for m_TemProject, created on first use so each request builds at most one
    /// instance.
    /// </summary>
    private TemProjectBll _temproject = null;

    protected void DeleteProject_OnClick(object sender, CommandEventArgs e)
    {
        if (!this.admin.CheckAdminPower(0x2e))
        {
            this.WriteRightErrMsg();
        }
        if (e.CommandArgument != null)
        {
            // The command argument carries the project ID bound into the row's delete button.
            int projectID = Convert.ToInt32(e.CommandArgument.ToString());
            // The name is read before the delete so that the skins tied to that project name can
            // still be removed afterwards.
            string projectNameByID = this.m_TemProject.GetProjectNameByID(projectID);
            this.m_TemProject.DeleteProject(projectID);
            SkinBll bll = new SkinBll(conn);
            bll.DeleteSkinByProName(projectNameByID);
            // Rebinds after the change so the grid reflects the removal within this postback.
            this.GridView1.DataSource = this.m_TemProject.GetProjects();
            this.GridView1.DataBind();
        }
    }

    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        foreach (GridViewRow row in this.GridView1.Rows)
        {
            if (row.RowType == DataControlRowType.DataRow)
            {
                // Hover highlight stores the row's current colour in a page-global variable c and
                // restores it on mouse-out.
                row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
                row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
                // The third cell holds the default flag. A value of "true" in any letter case
                // shows the localized Yes and disables both the set-default and uninstall links
                // for that row.
                if (row.Cells[2].Text.ToLower() == "true")
                {
                    row.Cells[2].Text = MelneNex.Common.Language.Get("Common/Yes");
                    LinkButton setDefaultButton = (LinkButton)row.FindControl("SetDefaultButton");
                    LinkButton unInstallButton = (LinkButton)row.FindControl("UnInstallProButton");
                    setDefaultButton.OnClientClick = "";
                    setDefaultButton.Enabled = false;
                    unInstallButton.OnClientClick = "";
                    unInstallButton.Enabled = false;
                }
                else
                {
                    row.Cells[2].Text = MelneNex.Common.Language.Get("Common/No");
                }
            }
        }
    }

    protected void NewProject(object sender, CommandEventArgs e)
    {
        // TemplateProjectID and OldTemplateProjectName are filled by ShowNewProject. When the ID
        // is not positive, nothing is copied and the page just finishes and redirects.
        int projectID = Convert.ToInt32(this.TemplateProjectID.Value);
        if (projectID > 0)
        {
            TemProjectBll bll = new TemProjectBll(conn);
            DataTable projectByName = bll.GetProjectByName(this.TemplateProjectName.Text);
            if (projectByName.Rows.Count > 0)
            {
                this.WriteErrMsg("", "方案已存在！", "");
            }
            if (this.SkinDir.Text == "")
            {
                this.WriteErrMsg("", "风格目录不能为空！", "");
            }
            // Target skin folder is built from the user-entered directory and then checked against
            // the Skin root to keep it from resolving outside that folder.
            string newSkinDir = base.Server.MapPath("~/") + "Skin/" + this.SkinDir.Text;
            if (!IsInsideFolder(newSkinDir, base.Server.MapPath("~/") + "Skin"))
            {
                this.WriteErrMsg("", "风格目录无效！", "");
            }
            FileIO fio = new FileIO();
            if (Directory.Exists(newSkinDir))
            {
                this.WriteErrMsg("", "风格目录已经存在！", "");
            }
            // The new template folder is named after the new project, and both the folder and its
            // future config file path must resolve inside the Template root.
            string path = base.Server.MapPath("~/") + "Template/" + this.TemplateProjectName.Text;
            if (!IsInsideFolder(path, base.Server.MapPath("~/") + "Template")
                || !IsInsideFolder(path + "\\" + this.TemplateProjectName.Text + ".config", base.Server.MapPath("~/") + "Template"))
            {
                this.WriteErrMsg("", "方案名称无效！", "");
            }
            try
            {
                fio.CreateFolder(newSkinDir);
                fio.CreateFolder(path);
            }
            catch
            {
                fio.DeleteFileFolder(newSkinDir);
                fio.DeleteFileFolder(path);
                this.WriteErrMsg("", "复制文件失败，请检查路径是否有写入权限！", "");
            }
            finally
            {
                fio.DeleteFileFolder(newSkinDir);
                fio.DeleteFileFolder(path);
            }
            // Source skin folder comes from the existing project's SkinDir column, looked up by
            // the numeric ID.
            string skinDir = (string)conn.GetScalar("Select SkinDir From [HL_TemplateProject] Where TemplateProjectID=" + projectID, new IDbDataParameter[0]);
            fio.CopyDirectoryFile(base.Server.MapPath("~/") + "Skin\\" + skinDir, newSkinDir);
            fio.CopyDirectoryFile(base.Server.MapPath("~/") + "Template\\" + this.OldTemplateProjectName.Text, path);
            // The copied config still carries the old project's name, so it is renamed only when
            // such a file exists in the copied folder.
            if (File.Exists(path + "/" + this.OldTemplateProjectName.Text + ".config"))
            {
                fio.ReName(path + "\\" + this.TemplateProjectName.Text + ".config", path + "\\" + this.OldTemplateProjectName.Text + ".config");
            }
            // Skin records are duplicated under the new project name only if the project row
            // itself was copied successfully.
            if (bll.BakProject(this.TemplateProjectName.Text, projectID, this.SkinDir.Text))
            {
                SkinBll skinBll = new SkinBll(conn);
                skinBll.BakProjectSkin(bll.GetProjectNameByID(projectID), this.TemplateProjectName.Text);
            }
        }
        this.Finish();
        // Redirecting to the same page drops the postback state, so the list reloads through
        // Page_Load's first-request path.
        base.Response.Redirect("Admin_ManageTemProject.aspx", true);
    }

    protected void OutPutTem(object sender, CommandEventArgs e)
    {
        string content = "";
        string skinDir = "";
        int fileCount = 0;
        XmlHelper helper = new XmlHelper();
        helper.Load(base.Server.MapPath("~/") + "\\App_Data\\SiteConfig.config");
        // Template file entries in the site config are relative to this directory, which is
        // converted to backslash form before being joined with each entry.
        string templateDir = helper.GetNodeText("SiteConfigInfo/TemplateDir");
        templateDir = templateDir.Replace("/", "\\");
        XmlNodeList nodesList = helper.GetNodesList("SiteConfigInfo/TemplateSetList");
        // Reloads the helper with the inner XML of the first TemplateSetList node, so its document
        // element's children are the template entries counted and walked below.
        helper.SetRootXml(nodesList[0].InnerXml);
        fileCount += helper.GetXml().DocumentElement.ChildNodes.Count;
        SkinBll bll = new SkinBll(conn);
        string projectName = this.m_TemProject.GetDefaultProjectName();
        skinDir = this.m_TemProject.GetSkinDir();
        DataTable skinByProjectName = bll.GetSkinByProjectName(projectName);
        fileCount += skinByProjectName.Rows.Count;
        // One slot per file: skins fill the front and template entries follow. For example, 3 skin
        // rows and 5 template entries give 8 slots, with skins at 0–2 and templates at 3–7.
        string[] filesToCreate = new string[fileCount];
        if (skinByProjectName.Rows.Count > 0)
        {
            content = "<Skin>";
            for (int i = 0; i < skinByProjectName.Rows.Count; i++)
            {
                // Each skin path is appended to the default project's skin folder, with forward
                // slashes turned into backslashes.
                filesToCreate[i] = base.Server.MapPath("~/") + "Skin/" + skinDir + skinByProjectName.Rows[i]["SkinPath"].ToString().Replace("/", "\\");
                // Skin names are XML-escaped, while path, type and preview values are inserted as
                // stored. IsDefault is written as "1" only when the column reads "1", otherwise
                // "0".
                string[] itemParts = new string[] { content, "<Item><SkinName>", System.Security.SecurityElement.Escape(skinByProjectName.Rows[i]["SkinName"].ToString()), "</SkinName><SkinPath>", skinByProjectName.Rows[i]["SkinPath"].ToString(), "</SkinPath><SkinType>", skinByProjectName.Rows[i]["SkinType"].ToString(), "</SkinType><SkinPreviewImg>", skinByProjectName.Rows[i]["SkinPreviewImg"].ToString(), "</SkinPreviewImg><IsDefault>", (skinByProjectName.Rows[i]["IsDefault"].ToString() == "1") ? "1" : "0", "</IsDefault></Item>" };
                content = string.Concat(itemParts);
            }
            content = content + "</Skin>";
        }
        for (int j = 0; j < helper.GetXml().DocumentElement.ChildNodes.Count; j++)
        {
            filesToCreate[skinByProjectName.Rows.Count + j] = Fetch.GetTruePath(templateDir + helper.GetXml().DocumentElement.ChildNodes[j].InnerText);
        }
        DataTable projectByName = this.m_TemProject.GetProjectByName(projectName);
        // Wraps everything into the config document that travels inside the archive: intro, skin
        // dir, the raw TemplateSetList XML and the Skin block built above, which is left out when
        // there are no skins.
        content = "<?xml version=\"1.0\" encoding=\"utf-8\"?><root><Intro>" + System.Security.SecurityElement.Escape(projectByName.Rows[0]["Intro"].ToString()) + "</Intro><SkinDir>" + System.Security.SecurityElement.Escape(projectByName.Rows[0]["SkinDir"].ToString()) + "</SkinDir><TemplateSetList>" + nodesList[0].InnerXml + "</TemplateSetList>" + content + "</root>";
        string destinationArchiveFileName = projectName + ".rar";
        // The generated config is written into the archive at Template\<name>\<name>.config,
        // beside files taken relative to the site root.
        new ZipFile().Create(filesToCreate, base.Server.MapPath("~/"), base.Server.MapPath("~/") + @"\Template\" + destinationArchiveFileName, 1, content, @"Template\" + projectName + @"\" + projectName + ".config");
        base.Response.Clear();
        // The file length is read from disk to set content-length before the archive body is
        // written.
        FileInfo archiveInfo = new FileInfo(base.Server.MapPath("~/") + "/Template/" + destinationArchiveFileName);
        base.Response.AddHeader("content-type", "application/zip");
        base.Response.Charset = "utf-8";
        base.Response.AddHeader("content-length", archiveInfo.Length.ToString());
        base.Response.AddHeader("content-disposition", "attachment;filename=" + destinationArchiveFileName);
        base.Response.WriteFile(base.Server.MapPath("~/") + "/Template/" + destinationArchiveFileName);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Viewing is logged before the rights error is written.
        if (!this.admin.CheckAdminPower(0x2c))
        {
            this.WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "Template");
            this.WriteRightErrMsg();
        }
        // The grid is bound only on the first request; the handlers rebind after each change.
        if (!base.IsPostBack)
        {
            this.GridView1.DataSource = this.m_TemProject.GetProjects();
            this.GridView1.DataBind();
        }
    }

    protected void SetDefault_OnClick(object sender, CommandEventArgs e)
    {
        if (!this.admin.CheckAdminPower(0x2d))
        {
            this.WriteRightErrMsg();
        }
        if (e.CommandArgument != null)
        {
            int templateProjectID = Convert.ToInt32(e.CommandArgument.ToString());
            DataTable projectByID = this.m_TemProject.GetProjectByID(templateProjectID);
            // The project's Content column holds the template-set XML that SetConfig applies. An
            // empty value writes an error message instead.
            string content = projectByID.Rows[0]["Content"].ToString();
            if (string.IsNullOrEmpty(content))
            {
                this.WriteErrMsg("", Language.GetAdminMsg("TemplateProject/SelectErr"), "");
            }
            // The site config is rewritten from the project content before the project is flagged
            // as default in the database and its skins are marked default.
            this.SetConfig(content);
            this.m_TemProject.SetDefault(templateProjectID);
            string templateProjectName = projectByID.Rows[0]["TemplateProjectName"].ToString();
            SkinBll bll = new SkinBll(conn);
            bll.SetIsDefaultInProject(templateProjectName);
            this.GridView1.DataSource = this.m_TemProject.GetProjects();
            this.GridView1.DataBind();
        }
    }

    private bool SetConfig(string m_Content)
    {
        XmlHelper helper = new XmlHelper();
        // Starts a document with a Root element, then replaces it with the stored content. The
        // content must therefore parse into a DataSet with a TemplateSetList table.
        helper.CreateXml("1.0", "GB2312", null, "Root");
        helper.SetRootXml(m_Content);
        DataSet set = helper.GetDataSet();
        // Only the first TemplateSetList row is used. Each column is cast straight to string, so a
        // missing column throws ArgumentException and a DBNull value throws InvalidCastException.
        DataRow row = set.Tables["TemplateSetList"].Rows[0];
        string templateDir = helper.GetNodeText("Root/TemplateDir");
        string userReg = (string)row["UserReg"];
        string login = (string)row["Login"];
        string password = (string)row["Password"];
        string passport = (string)row["Passport"];
        string showProduct = (string)row["ShowProduct"];
        string sell = (string)row["Sell"];
        string productCompare = (string)row["ProductCompare"];
        string browseoffer = (string)row["Browseoffer"];
        string publishPreview = (string)row["PublishPreview"];
        string editProduct = (string)row["EditProduct"];
        string saleProduct = (string)row["SaleProduct"];
        string classChoose = (string)row["ClassChoose"];
        string requestProduct = (string)row["RequestProduct"];
        string categoryList = (string)row["CategoryList"];
        string productList = (string)row["ProductList"];
        string shopList = (string)row["ShopList"];
        string shopIndex = (string)row["ShopIndex"];
        string shopBuy = (string)row["ShopBuy"];
        string index = (string)row["Index"];
        string specialDefault = (string)row["SpecialDefault"];
        string searchProduct = (string)row["SearchProduct"];
        string searchShop = (string)row["SearchShop"];
        string article = (string)row["Article"];
        string articleList = (string)row["ArticleList"];
        string announce = (string)row["Announce"];
        string shopReview = (string)row["ShopReview"];
        string shopIntro = (string)row["ShopIntro"];
        string seniorShopIndex = (string)row["SeniorShopIndex"];
        string commonShopIndex = (string)row["CommonShopIndex"];
        string shopAllMessage = (string)row["ShopAllMessage"];
        string memberIndex = (string)row["MemberIndex"];
        string identifySuccess = (string)row["IdentifySuccess"];
        string identifyCompany = (string)row["IdentifyCompany"];
        string identifyUser = (string)row["IdentifyUser"];
        string identifyAgree = (string)row["IdentifyAgree"];
        string identifyChoose = (string)row["IdentifyChoose"];
        string identifyAlert = (string)row["IdentifyAlert"];
        string shopingCar = (string)row["ShopingCar"];
        string adminError = (string)row["AdminError"];
        string adminSuccess = (string)row["AdminSuccess"];
        string shopError = (string)row["ShopError"];
        string shopSuccess = (string)row["ShopSuccess"];
        string memberError = (string)row["MemberError"];
        string memberSuccess = (string)row["MemberSuccess"];
        SiteConfigBll bll = new SiteConfigBll();
        // The values are passed positionally, in an order that differs from the order they are
        // read above, so the argument list must match UpdateTemplateSet's parameter order.
        bll.UpdateTemplateSet(userReg, login, password, showProduct, sell, productCompare, categoryList, productList, shopList, shopBuy, shopIndex, index, specialDefault, browseoffer, searchProduct, article, articleList, shopReview, shopIntro, memberIndex, identifySuccess, identifyCompany, identifyUser, identifyAgree, identifyChoose, publishPreview, announce, commonShopIndex, seniorShopIndex, classChoose, saleProduct, editProduct, identifyAlert, searchShop, shopAllMessage, requestProduct, shopingCar, adminError, adminSuccess, shopError, shopSuccess, memberError, memberSuccess);
        bll.UpDateConfigNode("SiteConfigInfo/TemplateDir", templateDir);
        // Returns true on every path that does not throw.
        return true;
    }

    /// <summary>
    /// Tests whether path resolves to something strictly inside baseFolder after normalization. For
    /// example, base C:\site\Skin becomes C:\site\Skin\; a path of C:\site\Skin\..\x resolves to
    /// C:\site\x and fails, while C:\site\Skin itself fails the length test because it is not
    /// deeper than the base.
    /// </summary>
    private static bool IsInsideFolder(string path, string baseFolder)
    {
        // Slashes are unified before GetFullPath, and the trailing separator is added so a sibling
        // such as C:\site\SkinOld cannot pass the prefix check.
        string fullBase = Path.GetFullPath(baseFolder.Replace('\\', '/')).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path.Replace('\\', '/'));
        return fullPath.Length > fullBase.Length && fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
    }

    protected void ShowNewProject(object sender, CommandEventArgs e)
    {
        int templateProjectID = Convert.ToInt32(e.CommandArgument.ToString());
        // Reveals the clone panel and keeps the source ID and name in controls that survive the
        // postback NewProject reads them on.
        this.NewPanel.Visible = true;
        this.TemplateProjectID.Value = templateProjectID.ToString();
        TemProjectBll bll = new TemProjectBll(conn);
        this.OldTemplateProjectName.Text = bll.GetProjectNameByID(templateProjectID);
    }

    protected TemProjectBll m_TemProject
    {
        get
        {
            if (this._temproject == null)
            {
                this._temproject = new TemProjectBll(conn);
            }
            return this._temproject;
        }
    }
}
