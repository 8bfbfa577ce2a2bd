/*
 * Adds or edits a home-page article in the shop admin, using one page with two tables of which
 * only one is shown. Page_Load checks permission 10 and reads ArticleID. On the first request it
 * fills the channel, class and special drop-downs of both tables and wires client scripts. It then
 * shows the edit table filled from the stored article when Action is "Edit", or the add table with
 * defaults otherwise. The add and edit buttons read their own table's controls, upload an optional
 * picture through UploadPicUrl and call AddNewArticle or UpdateArticle; a successful edit also
 * writes the template path into the site config file.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using MelneNex.Web;
using MelneNex.Common;

public partial class SeltaRa_Admin_ShopIndexArticleAdd : MelneNex.Web.Admin.Admin
{
    #region 变量
    /// <summary>
    /// Created on first access with the page's connection and reused for the rest of the request,
    /// as are the other three objects below.
    /// </summary>
    private Shop_Article _Article = null;
    protected Shop_Article m_Article
    {
        get
        {
            if (_Article == null)
            {
                _Article = new Shop_Article(conn);
                return _Article;
            }
            return _Article;
        }
    }

    private Shop_Class _class = null;
    protected Shop_Class m_class
    {
        get
        {
            if (_class == null)
            {
                _class = new Shop_Class(conn);
                return _class;
            }
            return _class;
        }
    }
    private MelneNex.Web.SpecialBll _special = null;
    protected MelneNex.Web.SpecialBll m_special
    {
        get
        {
            if (_special == null)
            {
                _special = new SpecialBll(conn);
                return _special;
            }
            return _special;
        }
    }

    private MelneNex.Web.Shop_Module _module = null;
    protected MelneNex.Web.Shop_Module module
    {
        get
        {
            if (_module == null)
            {
                _module = new Shop_Module(conn);
                return _module;
            }
            return _module;
        }
    }


    /// <summary>
    /// Set in Page_Load from the ArticleID query value; the edit paths treat 0 as missing.
    /// </summary>
    private int m_ArticleID = 0;
    #endregion

    #region 初始化页面
    protected void Page_Load(object sender, EventArgs e)
    {
        //检查可否操作
        if (admin.CheckAdminPower(10) == false)
        {
            this.WriteLog("Modify", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "Article");
            WriteRightErrMsg();
        }


        m_ArticleID = MelneNex.Common.Fetch.GetID("ArticleID");



        // Controls are filled only on the first request, so postbacks keep the values the admin
        // typed.
        if (!IsPostBack)
        {
            // The lists are bound before BandEditTable or BandAddTable sets SelectedValue, which
            // needs the items to exist.
            BandChannellist();
            BandClasslist();
            BandSpeciallist();
            // These call the page scripts selectArtitleType and selectLinkType when the article
            // type or link type changes.
            Add_ArticleType.Attributes.Add("onchange", "selectArtitleType();");
            Add_LinkType.Attributes.Add("onclick", "selectLinkType();");

            Edit_ArticleType.Attributes.Add("onchange", "selectArtitleType();");
            Edit_LinkType.Attributes.Add("onclick", "selectLinkType();");

            // The date picker receives the text box's UniqueID and a yyyy-MM-dd format.
            Edit_InputTime.Attributes.Add("onclick", "SelectDate(" + Edit_InputTime.UniqueID + ",'yyyy-MM-dd');");
            Add_InputTime.Attributes.Add("onclick", "SelectDate(" + Add_InputTime.UniqueID + ",'yyyy-MM-dd');");
            if (Fetch.Get("Action") == "Edit")//修改操作
            {
                BandEditTable();
            }
            else//添加操作
            {
                BandAddTable();
            }

        }
    }
    #endregion

    #region 绑定内容
    /// <summary>
    /// 绑定单元
    /// </summary>
    protected void BandChannellist()
    {
        // One table feeds both the edit and add drop-downs, so the two offer the same channels.
        System.Data.DataTable dt = module.GerActiveIdTitle();
        Edit_Channel.DataSource = dt;
        Edit_Channel.DataBind();
        Add_Channel.DataSource = dt;
        Add_Channel.DataBind();
    }
    /// <summary>
    /// 绑定栏目类别
    /// </summary>
    protected void BandClasslist()
    {
        System.Data.DataTable dt = m_class.GetAllClassNameFillDropDown();
        Edit_ClassID.DataSource = dt;
        Edit_ClassID.DataBind();
        Add_ClassID.DataSource = dt;
        Add_ClassID.DataBind();
    }
    /// <summary>
    /// 绑定专刊
    /// </summary>
    protected void BandSpeciallist()
    {
        System.Data.DataTable dt = m_special.GetAllSpcilNameID();
        Edit_SpecialID.DataSource = dt;
        Edit_SpecialID.DataBind();
        Add_SpecialID.DataSource = dt;
        Add_SpecialID.DataBind();
    }
    /// <summary>
    /// 绑定添加列表
    /// </summary>
    protected void BandAddTable()
    {
        AddTable.Visible = true;
        EditTable.Visible = false;

        // Defaults for a new article are the index template from config, the current time, 0 hits,
        // the admin as editor and 7 for Validay.
        Add_TemplatePath.Text = config["Index"].ToString();
        Add_InputTime.Text = DateTime.Now.ToString();
        Add_Hits.Text = "0";
        Add_Editor.Text = admin.AdminName;
        Add_Validay.Text = "7";

        // A ModuleID in the query string preselects that channel and points the back link at the
        // article list filtered by it.
        if (!String.IsNullOrEmpty(Fetch.Get("ModuleID")))
        {
            Add_Channel.SelectedValue = Fetch.Get("ModuleID");
            ReturnBack.NavigateUrl = "Admin_ShopIndexArticle.aspx?ModuleID=" + Fetch.Get("ModuleID");
        }

    }
    /// <summary>
    /// 绑定修改列表
    /// </summary>
    protected void BandEditTable()
    {
        AddTable.Visible = false;
        EditTable.Visible = true;

        // A zero ID, or a lookup with no rows, is reported through WriteErrMsg before the row is
        // read.
        if (m_ArticleID == 0) this.WriteErrMsg("", MelneNex.Common.Language.GetAdminMsg("Common/ParamErr"), "");//参数错误

        DataTable dt = m_Article.GetArticleByArticleID(m_ArticleID);
        if (dt.Rows.Count <= 0) this.WriteErrMsg("", MelneNex.Common.Language.GetAdminMsg("Common/NotData"), "");

        DataRow dr = dt.Rows[0];


        Edit_ArticleID.Text = m_ArticleID.ToString();
        Edit_ShortTitle.Text = dr["ShortTitle"].ToString();
        Edit_LongTitle.Text = dr["LognTitle"].ToString();
        Edit_Channel.SelectedValue = dr["ChannelID"].ToString();
        Edit_ArticleType.Text = dr["ArticleType"].ToString();
        IndxeImg.ImageUrl = dr["UploadPicUrl"].ToString();
        Edit_IsHighDisplay.Text = dr["IsHighDisplay"].ToString();
        Edit_ClassID.SelectedValue = dr["ClassID"].ToString();
        Edit_Status.Text = dr["Status"].ToString();
        Edit_SpecialID.SelectedValue = dr["SpecialID"].ToString();
        // Flags are stored as text, and only "1" checks the box, so any other value, including
        // empty, leaves it clear.
        Edit_IsTop.Checked =dr["OnTop"].ToString() == "1" ? true : false ;
        Edit_IsElite.Checked = dr["Elite"].ToString() == "1" ? true : false;
        Edit_Editor.Text = dr["Editor"].ToString();
        Edit_Hits.Text = dr["Hits"].ToString();
        Edit_InputTime.Text = dr["InputTime"].ToString();
        Edit_Validay.Text = dr["Validay"].ToString();
        Edit_LinkType.Text = dr["LinkType"].ToString();
        Edit_LinkUrl.Text = dr["LinkUrl"].ToString();
        FCKeditor1.Text = dr["ArticleContent"].ToString();

        Edit_TemplatePath.Text = dr["TemplatePath"].ToString();

        // As in the add table, a ModuleID in the query overrides the stored channel.
        if (!String.IsNullOrEmpty(Fetch.Get("ModuleID")))
        {
            Edit_Channel.SelectedValue = Fetch.Get("ModuleID");
            ReturnBack.NavigateUrl = "Admin_ShopIndexArticle.aspx?ModuleID=" + Fetch.Get("ModuleID");
        }




    }
    #endregion

    #region 添加按钮事件
    protected void AddArticle_OnClick(object sender, EventArgs e)
    {


        string ShortTitle = Add_ShortTitle.Text;
        string LongTitle = Add_LongTitle.Text;
        // Convert.ToInt32 throws on empty or non-numeric text and Convert.ToDateTime on text it
        // cannot parse, so the selections, hits, input time and Validay must hold valid values.
        int ChannelID = Convert.ToInt32(Add_Channel.SelectedValue.ToString());
        int ModuleID = 0 ;
        string ArticleType = Add_ArticleType.Text;
        // Empty when no file was chosen or the upload failed.
        string UploadPicUrl = this.UploadPicUrl(Add_FileUpload);
        int IsHighDisplay = Convert.ToInt32(Add_IsHighDisplay.SelectedValue);
        int ClassID = Convert.ToInt32(Add_ClassID.SelectedValue);
        int SpecialID = Convert.ToInt32(Add_SpecialID.SelectedValue);
        int LinkType = Convert.ToInt32(Add_LinkType.SelectedValue);
        string LinkUrl = Add_LinkUrl.Text;
        int Status = Convert.ToInt32(Add_Status.SelectedValue);
        int OnTop = Add_IsTop.Checked ? 1 : 0;
        int Elite = Add_IsElite.Checked ? 1 : 0;
        string Editor = Add_Editor.Text;
        int Hits = Convert.ToInt32(Add_Hits.Text);
        DateTime Inputtime = Convert.ToDateTime(Add_InputTime.Text);
        int Validay = Convert.ToInt32(Add_Validay.Text);
        string TemplatePath = Add_TemplatePath.Text;
        string ArticleContent = txtContent.Text;
        // ModuleID and OnlyYill are always sent as 0, and the picture URL is passed in two
        // argument positions.
        int OnlyYill = 0;
        bool result = m_Article.AddNewArticle(ChannelID , ClassID, ArticleType, ModuleID, ShortTitle,
            LongTitle, ArticleContent, LinkUrl, OnlyYill, UploadPicUrl, Inputtime, Hits,
            Editor, OnTop, Elite, Validay, Status, SpecialID,
            UploadPicUrl, IsHighDisplay, LinkType, TemplatePath);
        if (result)
        {
            // Success is also reported through WriteErrMsg, with the list page as the target.
            this.WriteErrMsg("", MelneNex.Common.Language.GetAdminMsg("Common/AddSuccess"), "Admin_ShopIndexArticle.aspx");//添加文章成功
        }
        else
        {
            this.WriteErrMsg("", MelneNex.Common.Language.GetAdminMsg("Common/EditFail", "未知"), "");
        }


    }
    #endregion

    #region 修改按钮事件
    /// <summary>
    /// 事件执行
    /// </summary>
    protected void EditArticle_OnClick(object sender, EventArgs e)
    {

        // m_ArticleID is read again in Page_Load on every request, so a postback whose URL lacks
        // ArticleID reaches this error.
        if (m_ArticleID == 0) this.WriteErrMsg("", MelneNex.Common.Language.GetAdminMsg("Common/ParamErr"), "");

        string ShortTitle = Edit_ShortTitle.Text;
        string LongTitle = Edit_LongTitle.Text;
        int ChannelID = Convert.ToInt32(Edit_Channel.SelectedValue.ToString());
        int ModuleID = 0 ;
        string ArticleType = Edit_ArticleType.Text;
        // With no new file chosen this is empty, and that empty URL is what UpdateArticle
        // receives.
        string UploadPicUrl = this.UploadPicUrl(Edit_FileUpload);
        int IsHighDisplay = Convert.ToInt32(Edit_IsHighDisplay.SelectedValue);
        int ClassID = Convert.ToInt32(Edit_ClassID.SelectedValue);
        int SpecialID = Convert.ToInt32(Edit_SpecialID.SelectedValue);
        int LinkType = Convert.ToInt32(Edit_LinkType.SelectedValue);
        string LinkUrl = Edit_LinkUrl.Text;
        int Status = Convert.ToInt32(Edit_Status.SelectedValue);
        int OnTop = Edit_IsTop.Checked ? 1 : 0;
        int Elite = Edit_IsElite.Checked ? 1 : 0;
        string Editor = Edit_Editor.Text;
        int Hits = Convert.ToInt32(Edit_Hits.Text);
        DateTime Inputtime = Convert.ToDateTime(Edit_InputTime.Text);
        int Validay = Convert.ToInt32(Edit_Validay.Text);
        string TemplatePath = Edit_TemplatePath.Text;
        // The edit path takes its content from FCKeditor1, while the add path reads txtContent.
        string ArticleContent = FCKeditor1.Text;
        int OnlyYill = 0;
        bool result = m_Article.UpdateArticle(m_ArticleID, ChannelID, ClassID,
            ArticleType, ModuleID, ShortTitle, LongTitle,
            ArticleContent, LinkUrl, OnlyYill, UploadPicUrl, Hits,
            Editor, OnTop, Elite, Validay, Status, SpecialID, Inputtime, UploadPicUrl,
            IsHighDisplay, LinkType, TemplatePath);

        if (result)
        {
            XmlDocument xml = new XmlDocument();
            // A null resolver stops the XML loader from fetching external DTDs or entities.
            xml.XmlResolver = null;
            // Server.MapPath("~/") resolves the application root, and /App_Data/SiteConfig.config
            // is appended to it.
            string strFile = (Server.MapPath("~/") + "/App_Data/SiteConfig.config");
            xml.Load(strFile);
            // If the config has no SiteConfigInfo/TemplateSetList/Article node, xn is null and
            // setting InnerText throws, after the article has already been updated.
            XmlNode xn = xml.SelectSingleNode("SiteConfigInfo/" + "TemplateSetList" + "/" + "Article" + "");
            xn.InnerText = TemplatePath; ;
            // The file is rewritten only after UpdateArticle reports success.
            xml.Save(strFile);
            xml = null;
            this.WriteErrMsg("", MelneNex.Common.Language.GetAdminMsg("Common/EditSuccess"), "Admin_ShopIndexArticle.aspx");//文章修改成功
        }
        else
        {
            this.WriteErrMsg("", MelneNex.Common.Language.GetAdminMsg("Common/EditFail", "未知"), "");

        }

    }

    #endregion

    public string UploadPicUrl(FileUpload m_FileUpload)
    {
        // Only a non-empty posted file name triggers an upload; otherwise an empty string is
        // returned.
        if (m_FileUpload.PostedFile.FileName.Length > 0)
        {
            string UploadDir = "/" + System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString();
            // Names come from day, hour, minute and second, two digits each, e.g. 1 Feb 10:05:03
            // gives "01100503", so two uploads in the same second share a name.
            string FileName = "/" + System.DateTime.Now.ToString("ddHHmmss");
            //检查文件后缀名
            if (m_FileUpload.PostedFile.FileName.LastIndexOf(".") < 1)
            {
                // Names with no dot (index -1) or only a leading dot (index 0, as in ".jpg") are
                // rejected.
                this.WriteErrMsg("", "上传文件格式错误！", "");
                return string.Empty;
            }
            // The extension is copied with its dot from the last dot on, e.g. "photo.jpg" adds
            // ".jpg".
            FileName += m_FileUpload.PostedFile.FileName.Substring(m_FileUpload.PostedFile.FileName.LastIndexOf("."));
            // The path is month-based under InstallDir, e.g. ".../IndexArticle/20245/01100503.jpg"
            // for May 2024, with the month not padded.
            string url = InstallDir + "Shop/UploadFile/IndexArticle" + UploadDir + FileName;
            // UpLoadFile saves the control's file to url; on failure its ErrString is shown and an
            // empty string is returned.
            MelneNex.Web.UpLoadFile up = new UpLoadFile();
            up.myfile = m_FileUpload;
            if (up.UpLoad(url))
            {
                // The returned string is the value handed to AddNewArticle or UpdateArticle as the
                // picture URL.
                return url;
            }
            else
            {
                this.WriteErrMsg("", up.ErrString, "");
                return string.Empty;
            }
        }
        return string.Empty;
    }
}
