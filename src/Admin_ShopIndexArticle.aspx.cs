/*
 * Lists shop index articles page by page with filters, and lets an admin act on the checked ones.
 * BandPages first has GetQuestString turn the quick-search value and the attribute checkboxes into
 * a SQL where clause and a paging link tail. It then loads one page through Shop_Article and
 * renders its pager. On a plain request the filters come from the query string, but the change and
 * command handlers clear ebquest so the controls' posted state is used instead.
 * GridView1_DataBound then rewrites each row's type, status and preview link for display.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using MelneNex.Common;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Web;

using MelneNex.Web.Admin;



public partial class SeltaRa_Admin_ShopIndexArticle : MelneNex.Web.Admin.Admin, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Query-string tail appended to pager links so that later pages keep the same filters.
    /// </summary>
    protected string pagelinkhead = "";//分页链接头
    /// <summary>
    /// GetQuestString builds this as a chain of clauses that each start with "and", then turns it
    /// into a WHERE clause.
    /// </summary>
    protected string whereStr = "";//SQL查询子句
    /// <summary>
    /// True on a plain request; handlers set it false so GetQuestString reads the controls instead
    /// of the query string.
    /// </summary>
    protected bool ebquest = true;//是否Request
    protected int ModuleID = 0;  //FolderLink 时的  ModuleID
    /// <summary>
    /// Page number from the query, or 1 when absent or 0.
    /// </summary>
    private int pageIndx;//当前页的页的编号（页码）

    private MelneNex.Web.Shop_Module _module = null;
    /// <summary>
    /// Shop_Module here and Shop_Article below are created on first use with the page's connection
    /// and reused for the request.
    /// </summary>
    protected MelneNex.Web.Shop_Module module
    {
        get
        {
            if (_module == null)
            {
                _module = new MelneNex.Web.Shop_Module(conn);
                return _module;
            }
            else
                return _module;
        }
    }

    private MelneNex.Web.Shop_Article _article = null;
    protected MelneNex.Web.Shop_Article m_article
    {
        get
        {
            if (_article == null)
            {
                _article = new MelneNex.Web.Shop_Article(conn);
                return _article;
            }
            else
                return _article;
        }
    }



    protected void Page_Load(object sender, EventArgs e)
    {
        // Checked on every request, postbacks included.
        if (!admin.CheckAdminPower(AdminPower.PublicArticle))
        {
            WriteLog("View", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "Article");
            WriteRightErrMsg();
        }

        // Set when the page is opened from a folder link. It preselects the quick search and makes
        // the add link open that module.
        ModuleID = MelneNex.Common.Fetch.GetID("ModuleID");
        //在页面被打开时对变量进行初始化
        pageIndx = MelneNex.Common.Fetch.GetID("Page");
        if (pageIndx == 0)
            pageIndx = 1;
        if (!Page.IsPostBack)
        {
            if (ModuleID > 0) //如果是在FolderLink 时
                AddNew.NavigateUrl = "Admin_ShopIndexArticleAdd.aspx?ModuleID=" + ModuleID;
            BindQuickSearch();//绑定模型
            BandPages();//绑定文章

        }
    }

    /// <summary>
    /// 绑定快捷搜索
    /// </summary>
    protected void BindQuickSearch()
    {
        DataTable dt = module.GetAllModule();
        QuickSearch.DataSource = dt;
        QuickSearch.DataTextField = "Title";
        QuickSearch.DataValueField = "id";
        QuickSearch.DataBind();

        //代表该信息足FolderLink 传过来的   
        if (ModuleID > 0)
        {
            // Any exception from the selection is ignored, so a ModuleID not in the list just
            // leaves the default choice.
            try { QuickSearch.SelectedValue = ModuleID.ToString(); }
            catch { }
        }
    }

    /// <summary>
    /// 分页
    /// </summary>
    protected void BandPages()
    {
        //读取什么类型的信息
        GetQuestString();

        #region 获得记录集
        int pageSize = 15;

        // Uses the grid's own page size when non-zero, otherwise 15.
        if (GridView1.PageSize != 0)
            pageSize = GridView1.PageSize;

        GridView1.DataSource = m_article.GetAllArticle(pageIndx, whereStr, pageSize);
        GridView1.DataBind();
        // The pager links carry pagelinkhead, so every page repeats the same filters.
        pagePanel.Text = m_article.ShowPagePanel(pagelinkhead);
        #endregion
    }

    /// <summary>
    /// 获得查询条件
    /// </summary>
    protected void GetQuestString()
    {
        #region 查询字符串（快捷方式
        string quick = MelneNex.Common.Fetch.Get("QuickSearch");
        // A query value wins only on a plain request; otherwise the posted dropdown choice is
        // used. 0 or empty means no filter.
        if (quick != "" && quick != "0" && ebquest)
        {
            //推荐 快捷搜索
            QuickSearch.SelectedValue = quick;
        }
        else
            quick = QuickSearch.SelectedValue.ToString();
        if (quick != "" && quick != "0")
        {
            // Positive values are channel ids. -1, -2 and -3 filter on Status 0, -1 and 1, and any
            // other non-positive value adds no clause. A non-numeric value makes Convert.ToInt32
            // throw.
            if (Convert.ToInt32(quick) > 0)//代表ChannelID  
            {
                whereStr += "and ChannelID=" + Convert.ToInt32(quick) + " ";
                AddNew.NavigateUrl = "Admin_ShopIndexArticleAdd.aspx?ModuleID=" + Convert.ToInt32(QuickSearch.SelectedValue);
            }
            else  //代表不是ChannelID
            {
                switch (quick)
                {
                    case "-1": whereStr += "and [HLShop_IndexArticle].[Status]=0 "; break;
                    case "-2": whereStr += "and [HLShop_IndexArticle].[Status]=-1 "; break;
                    case "-3": whereStr += "and [HLShop_IndexArticle].[Status]=1 "; break;
                }
                AddNew.NavigateUrl = "Admin_ShopIndexArticleAdd.aspx";
            }
            pagelinkhead = pagelinkhead + "&QuickSearch=" + quick;
        }
        #endregion
        #region 查询字符串 (CheckBoxList)
        string att = MelneNex.Common.Fetch.Get("Att");
        if (att != string.Empty && ebquest)
        {
            // Each checkbox is ticked when its value appears anywhere in the Att text, which is a
            // substring test rather than an exact match.
            for (int i = 0; i < this.CheckBoxList1.Items.Count; i++)
                if (att.Contains(this.CheckBoxList1.Items[i].Value))
                {
                    this.CheckBoxList1.Items[i].Selected = true;
                }
            pagelinkhead = pagelinkhead + "&Att=" + Server.UrlEncode(att);
        }
        else
        {
            string obj = "";
            // Builds a comma list of ticked values, collapsing leading commas on each pass. A
            // leading comma may remain, which does not change the filter because att is only
            // tested with Contains.
            for (int i = 0; i < this.CheckBoxList1.Items.Count; i++)
            {
                if (this.CheckBoxList1.Items[i].Selected == true)
                    obj = obj + "," + this.CheckBoxList1.Items[i].Value;
                if (obj != "")
                {
                    obj = "," + obj;
                    obj = obj.Replace(",,", "");
                }
            }
            if (obj != "")
            {
                att = obj;
                pagelinkhead = pagelinkhead + "&Att=" + Server.UrlEncode(obj);
            }
        }
        // ontop requires OnTop=1, iselite requires Elite=1, and ishots requires at least 50 hits.
        if (att != string.Empty)
        {
            if (att.Contains("ontop"))
            {
                whereStr += "and [HLShop_IndexArticle].[OnTop]=1 ";
            }
            if (att.Contains("iselite"))
            {
                whereStr += "and [HLShop_IndexArticle].[Elite]=1 ";
            }
            if (att.Contains("ishots"))
            {
                whereStr += "and [HLShop_IndexArticle].[Hits]>=50 ";
            }
        }
        #endregion

        MelneNex.Web.SiteConfigBll m_siteConfigBll = new SiteConfigBll();
        // When the CityArea setting is not 0, admins other than the super admin see only articles
        // whose Editor is their own name. Single quotes in the name are doubled inside the SQL
        // literal.
        if (m_siteConfigBll.GetSiteString("SiteConfigInfo/CityArea") != "0")
        {
            if (!admin.CheckSuperAdmin())
            {
                whereStr = whereStr + "and Editor = '" + (admin.AdminName ?? "").Replace("'", "''") + "'";
            }
        }

        //最终的整理
        if (whereStr != "")
        {
            // Every clause starts with "and", so prefixing another "and" and replacing "andand"
            // yields a WHERE clause. For example, "and ChannelID=3 " becomes "Where ChannelID=3 ".
            whereStr = "and" + whereStr;
            whereStr = whereStr.Replace("andand", "Where");
        }

    }


    /// <summary>
    /// 当QuickSearch 改变时
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void QuickSearch_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Keeps the add link in step with the chosen channel, then reloads from page 1 using the
        // posted control state. A non-numeric value throws.
        if (Convert.ToInt32(QuickSearch.SelectedValue) > 0)
            AddNew.NavigateUrl = "Admin_ShopIndexArticleAdd.aspx?ModuleID=" + Convert.ToInt32(QuickSearch.SelectedValue);
        else
            AddNew.NavigateUrl = "Admin_ShopIndexArticleAdd.aspx";

        ebquest = false;

        pageIndx = 1;

        BandPages();
    }

    protected void CheckBoxList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // As with the quick-search change, uses the posted checkbox state and returns to page 1.
        ebquest = false;

        pageIndx = 1;
        BandPages();
    }


    /// <summary>
    /// 文章管理按钮相应
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ArticleButtonOnCommon(object sender, CommandEventArgs e)
    {

        #region 操作分离
        if (e.CommandName == null)
            return;
        bool AdminRight = false;
        // Every named command needs the PublicArticle power. An unknown command name leaves
        // AdminRight false and gets the rights error.
        switch (e.CommandName.ToString())
        {
            case "delete":
                if (admin.CheckAdminPower(AdminPower.PublicArticle))
                    AdminRight = true;
                break;
            case "ontop":
                if (admin.CheckAdminPower(AdminPower.PublicArticle))
                    AdminRight = true;
                break;
            case "cancleontop":
                if (admin.CheckAdminPower(AdminPower.PublicArticle))
                    AdminRight = true;
                break;
            case "iselite":
                if (admin.CheckAdminPower(AdminPower.PublicArticle))
                    AdminRight = true;
                break;
            case "cancleelite":
                if (admin.CheckAdminPower(AdminPower.PublicArticle))
                    AdminRight = true;
                break;
            case "pass":
                if (admin.CheckAdminPower(AdminPower.PublicArticle))
                    AdminRight = true;
                break;
            case "nopass":
                if (admin.CheckAdminPower(AdminPower.PublicArticle))
                    AdminRight = true;
                break;
            default:
                break;
        }

        if (!AdminRight)
            WriteRightErrMsg();
        #endregion

        string id = "";
        // Holds the ticked row ids, comma-joined as the request returns same-named form fields.
        // Nothing is changed when none are ticked.
        id = this.Request["chk_select"];


        if (id != "" && id != null)
        {
            m_article.EditArticle(e.CommandName.ToString(), id);
        }

        // Rebinds with the posted filter controls, keeping the page number from the query.
        ebquest = false;
        BandPages();
    }
    /// <summary>
    /// 绑定数据后加载的事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        string BaseUrl = InstallDir;
        foreach (GridViewRow Row in this.GridView1.Rows)
        {
            if (Row.RowType == DataControlRowType.DataRow)
            {
                //权限 表示操作
                LinkButton LinkButton = (LinkButton)Row.FindControl("LinkButton");
                // Disables the row's action button for admins without the ShopIndexArticle power.
                if (!admin.CheckAdminPower(AdminPower.ShopIndexArticle))
                    if (LinkButton != null) LinkButton.Enabled = false;


                //鼠标变色
                Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
                Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");

                //文章类型
                Literal ArticleType = (Literal)Row.FindControl("ArticleType");
                HiddenField HF = (HiddenField)Row.FindControl("PicUrl");
                // Preview icon whose large_src holds the attribute-encoded picture URL for the
                // showPreview script; only IMG and IMGText rows get it.
                string ArticlePic = "<a href=\"#\" onmouseover='showPreview(event);' onmouseout='hidePreview(event);'><img src=\"Images/media.png\" large_src=\"" + HttpUtility.HtmlAttributeEncode(HF.Value) + "\" border=0/></a>";
                switch (ArticleType.Text)
                {
                    case "IMG":
                        ArticleType.Text = "图片" + ArticlePic;
                        break;
                    case "Text":
                        ArticleType.Text = "文字";
                        break;
                    case "IMGText":
                        ArticleType.Text = "图文" + ArticlePic;
                        break;
                }

                //当前状态
                Literal lc = (Literal)Row.FindControl("ChectType");
                //链接类型
                Literal link = (Literal)Row.FindControl("LinkType");
                //预览
                HyperLink Detail = (HyperLink)Row.FindControl("Detail");
                // Only rows that link to the article itself get a preview URL, built from the id
                // in the second cell.
                if (link.Text == "本文章链接")
                    Detail.NavigateUrl = BaseUrl + "ShowArticle.aspx?id=" + Row.Cells[1].Text;

                // Status 0, 1 and -1 become their localized labels; anything else shows 未知.
                switch (lc.Text)
                {
                    case "0":
                        lc.Text = MelneNex.Common.Language.GetAdminMsg("Article/Status/Status1");
                        break;
                    case "1":
                        lc.Text = MelneNex.Common.Language.GetAdminMsg("Article/Status/Status2");
                        break;
                    case "-1":
                        lc.Text = MelneNex.Common.Language.GetAdminMsg("Article/Status/Status3");
                        break;
                    default:
                        lc.Text = "未知";
                        break;
                }

            }
        }
    }
}
