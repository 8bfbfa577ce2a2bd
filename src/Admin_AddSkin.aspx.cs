/*
 * Lets an administrator add a skin stylesheet or edit an existing one, in a form that is opened as
 * a dialog window. Page_Load checks admin power 12 and reads the default template project into
 * SkinDir and CurProjectName, which both save handlers later pass to SkinBll. On first load it
 * remembers the referring page in a "backPage" cookie. It then either puts FormView1 into insert
 * mode with a preset type and path, or loads the current stylesheet text through GetSkinContent.
 * onAddSkin and onUpdateSkin read the form controls, upload an optional preview image through
 * GetUploadImgUrl, call SkinBll, and reply with a script that alerts and closes the dialog.
 */
using System;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Admin;
using MelneNex.Data;

public partial class SeltaRa_Admin_AddSkin : Admin
{
    /// <summary>
    /// Filled on every Page_Load from the default project's SkinDir column with a leading slash, so
    /// a column value of "blue" gives "/blue".
    /// </summary>
    protected string SkinDir = "";
    protected string CurProjectName = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(12))
        {
            WriteLog("View", Language.GetAdminMsg("Log/ObjectID", "0"), "Skin");
            WriteRightErrMsg();
        }
        // Runs on every request, postbacks included, so SkinDir and CurProjectName are already set
        // when onAddSkin or onUpdateSkin runs later in the page lifecycle.
        TemProjectBll curPj = new TemProjectBll(conn);
        System.Data.DataTable dt = curPj.GetDefaultProject();
        // Only the first row is used, and indexing Rows[0] throws if GetDefaultProject returns an
        // empty table.
        SkinDir = "/" + dt.Rows[0]["SkinDir"].ToString();
        CurProjectName = dt.Rows[0]["TemplateProjectName"].ToString();

        if (!IsPostBack)
        {
            if (Request.UrlReferrer != null)
            {
                Response.Cookies["backPage"].Value = Request.UrlReferrer.AbsolutePath;
            }

            // Reading Response.Cookies by name adds the cookie if it is not there yet, so the
            // two-hour expiry is set even when no referrer was stored.
            Response.Cookies["backPage"].Expires = System.DateTime.Now.AddHours(2);

            string act = Request.QueryString["Action"];
            if (act == "Add")
            {
                FormView1.DefaultMode = FormViewMode.Insert;
                // With SkinType=css in the query, the type list preselects "css" and the save path
                // becomes "/css/", to which onAddSkin later appends the file name.
                if (Fetch.Get("SkinType") != string.Empty)
                {
                    System.Web.UI.WebControls.DropDownList Skin_Type = (System.Web.UI.WebControls.DropDownList)FormView1.FindControl("Skin_Type");
                    Skin_Type.SelectedValue = Fetch.Get("SkinType");
                    System.Web.UI.WebControls.TextBox Skin_SavePath = (System.Web.UI.WebControls.TextBox)FormView1.FindControl("Skin_SavePath");
                    Skin_SavePath.Text = "/" + Fetch.Get("SkinType") + "/";
                }
            }
            else
            {
                // Any Action other than "Add" is treated as editing, and the bound save path
                // locates the file, so SkinDir "/blue" and path "/css/a.css" are read as
                // "../Skin/blue/css/a.css".
                System.Web.UI.WebControls.TextBox skin_css = (System.Web.UI.WebControls.TextBox)FormView1.FindControl("Skin_css");
                System.Web.UI.WebControls.TextBox Skin_SavePath = (System.Web.UI.WebControls.TextBox)FormView1.FindControl("Skin_SavePath");
                skin_css.Text = GetSkinContent(SkinDir + Skin_SavePath.Text);
                System.Web.UI.WebControls.Image img = (System.Web.UI.WebControls.Image)FormView1.FindControl("previewImgShow");
                // Any image URL shorter than 10 characters, the empty one included, counts as
                // having no preview and is replaced by the placeholder picture.
                if (img.ImageUrl.Length < 10)
                {
                    img.ImageUrl = "../Images/nopicture.gif";
                }
            }
            System.Web.UI.WebControls.FileUpload FileUpload1 = (System.Web.UI.WebControls.FileUpload)FormView1.FindControl("FileUpload1");
            FileUpload1.Attributes.Add("onchange", "return ShowImage(this)");
        }
    }

    protected void ObjectDataSource1_Init(object sender, EventArgs e)
    {
        // Sends no-store caching headers so the browser keeps no copy of the form page.
        Response.Cache.SetNoStore();
    }

    public void onUpdateSkin(object sender, EventArgs e)
    {
        System.Web.UI.WebControls.TextBox SkinName = (System.Web.UI.WebControls.TextBox)FormView1.FindControl("SkinName");
        System.Web.UI.WebControls.DropDownList Skin_Type = (System.Web.UI.WebControls.DropDownList)FormView1.FindControl("Skin_Type");
        System.Web.UI.WebControls.TextBox skin_css = (System.Web.UI.WebControls.TextBox)FormView1.FindControl("Skin_css");
        System.Web.UI.WebControls.TextBox ProjectName = (System.Web.UI.WebControls.TextBox)FormView1.FindControl("Skin_ProjectName");
        System.Web.UI.WebControls.TextBox strPath = (System.Web.UI.WebControls.TextBox)FormView1.FindControl("Skin_SavePath");
        System.Web.UI.WebControls.CheckBox IsDefault = (System.Web.UI.WebControls.CheckBox)FormView1.FindControl("IsDefault");

        string skinName = SkinName.Text;
        string skinCss = skin_css.Text;
        bool isDefault = false;
        if (IsDefault.Checked) { isDefault = true; }
        string projectName = ProjectName.Text;
        // Request[] searches the query string, form, cookies and server variables, and int.Parse
        // throws when SkinID is missing or not a number.
        int SkinId = int.Parse(Request["SkinID"]);
        string skinType = Skin_Type.SelectedValue;
        string skinpath = strPath.Text;
        string previewimgurl = GetUploadImgUrl();

        SkinBll skins = new SkinBll();
        if (skins.UpateSkin(skinName, skinCss, isDefault, projectName, SkinId, skinType, SkinDir, skinpath, previewimgurl))
        {
            // On success the opener window is reloaded so its list shows the change; a false
            // result is reported as a probable lack of write permission on the file.
            Response.Write("<script type=\"text/javascript\">alert('修改成功！');window.returnValue=true;window.close();window.opener.location.reload();</script>");
        }
        else
        {
            Response.Write("<script type=\"text/javascript\">alert('修改失败，可能文件没有写入权限！');window.returnValue=false;window.close();</script>");
        }
    }

    public void onAddSkin(object sender, EventArgs e)
    {
        System.Web.UI.WebControls.TextBox SkinName = (System.Web.UI.WebControls.TextBox)FormView1.FindControl("SkinName");
        System.Web.UI.WebControls.DropDownList Skin_Type = (System.Web.UI.WebControls.DropDownList)FormView1.FindControl("Skin_Type");
        System.Web.UI.WebControls.TextBox skin_css = (System.Web.UI.WebControls.TextBox)FormView1.FindControl("Skin_css");
        System.Web.UI.WebControls.TextBox ProjectName = (System.Web.UI.WebControls.TextBox)FormView1.FindControl("Skin_ProjectName");
        System.Web.UI.WebControls.TextBox strPath = (System.Web.UI.WebControls.TextBox)FormView1.FindControl("Skin_SavePath");
        System.Web.UI.WebControls.CheckBox IsDefault = (System.Web.UI.WebControls.CheckBox)FormView1.FindControl("IsDefault");

        string skinName = SkinName.Text;
        string skinCss = skin_css.Text;
        bool isDefault = false;
        if (IsDefault.Checked) { isDefault = true; }
        // The project name sent to SkinBll is the default project's, while the project-name
        // textbox only supplies the file name on the next line.
        string projectName = CurProjectName;
        string skinType = Skin_Type.SelectedValue;
        // A save path of "/css/" and a project-name box of "red" give "/css/red.css".
        string skinUrl = strPath.Text + ProjectName.Text + ".css";
        string skinimg = GetUploadImgUrl();

        SkinBll skins = new SkinBll(conn);
        if (skins.AddSkin(skinName, skinCss, isDefault, true, projectName, skinType, SkinDir, skinUrl, skinimg))
        {
            if (Request.Cookies["backPage"].Value != null)
            {
                // If the user declines to add another skin, the script navigates to the file-name
                // part of the stored back page, so "/Admin/Admin_Skin.aspx" becomes
                // "Admin_Skin.aspx". It is escaped and apostrophes become %27 so the text cannot
                // close the JavaScript string, and the t parameter appends the client's day of the
                // month.
                Response.Write("<script type=\"text/javascript\">if(confirm('添加成功，需要继续添加吗？')){window.returnValue=true;window.close();window.opener.location.reload();}else{window.location.href='" + Uri.EscapeDataString(Request.Cookies["backPage"].Value.Substring(Request.Cookies["backPage"].Value.LastIndexOf('/') + 1)).Replace("'", "%27") + "?t='+new Date().getDate();}</script>");
            }
            else
            {
                Response.Write("<script type=\"text/javascript\">if(confirm('添加成功，需要继续添加吗？')){window.returnValue=true;window.close();window.opener.location.reload();}</script>");
            }
        }
        else
        {
            Response.Write("<script type=\"text/javascript\">alert('添加失败，可能文件没有写入权限！');window.returnValue=false;window.close();</script>");
        }
    }

    /// <summary>
    /// Returns an empty string when no file was chosen. Otherwise it uploads the file under the
    /// name built from the skin type and save path text, and returns the site-relative URL under
    /// /UploadFile/Preview/ with the file name that UploadPic returns.
    /// </summary>
    protected string GetUploadImgUrl()
    {
        string previewimgurl = "";
        System.Web.UI.WebControls.FileUpload FileUpload1 = (System.Web.UI.WebControls.FileUpload)FormView1.FindControl("FileUpload1");
        if (FileUpload1.FileName.Length > 0)
        {
            System.Web.UI.WebControls.DropDownList Skin_Type = (System.Web.UI.WebControls.DropDownList)FormView1.FindControl("Skin_Type");
            System.Web.UI.WebControls.TextBox strPath = (System.Web.UI.WebControls.TextBox)FormView1.FindControl("Skin_SavePath");
            string skinType = Skin_Type.SelectedValue;
            string imgfilename = skinType + "_preview_" + strPath.Text;
            Watermark waterClass = new Watermark();
            // MapPath("..") resolves the parent of the current page's folder, so the files land in
            // UploadFile\Preview beside it.
            string path = Server.MapPath("..").ToString() + "\\UploadFile\\Preview\\";
            string img = waterClass.UploadPic(FileUpload1.PostedFile, path, imgfilename, false, false, 150, 203);
            previewimgurl = "/UploadFile/Preview/" + img;
        }
        return previewimgurl;
    }

    /// <summary>
    /// Prefixes "../Skin" to the given path, maps it and reads the file. Any exception, such as a
    /// missing file or bad path, is turned into returned text, so the stylesheet box shows the
    /// error plus the instruction to clear the content, correct the path and save before editing
    /// again.
    /// </summary>
    protected string GetSkinContent(string SkinPath)
    {
        SkinPath = "../Skin" + SkinPath;
        string sFile = "";
        try
        {
            sFile = Server.MapPath(SkinPath);
            MelneNex.Common.FileIO fio = new MelneNex.Common.FileIO();
            return fio.ReadFromFile(sFile);
        }
        catch (Exception ex)
        {
            return ex.Message + "\r\n请清空风格内容后并修改风格路径保存后再进行修改!";
        }
    }
}
