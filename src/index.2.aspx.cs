/*
 * Builds the home page's announcement list and two article lists on the first load, and supplies
 * display helpers and meta values to the markup. Data comes from singletons held in static fields,
 * so every request shares the same Conn, WebService, product and article instances. bindData binds
 * the announcements for group list {6} and two article tables from modules 19 and 20, disposing
 * each table after its bind.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Web.DataHelper;
using MelneNex.Common;
using MelneNex.Web;
public partial class index : System.Web.UI.Page
{
    
    /// <summary>
    /// Static, so one Conn instance serves all requests and threads of the application.
    /// </summary>
    private static MelneNex.Common.Conn conn = new MelneNex.Common.Conn();//新连接操作字符串
    private static WebService ws = WebService.instance;
    private static CM_ProductsBll bllProduct = CM_ProductsBll.instance;


    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            
            // The site name from configuration becomes the page title; only the first load sets
            // it.
            this.Page.Title = StaticFun.IsNull(StaticFunApp.SiteConfig["SiteName"]);
            bindData();

        }
    }

    /// <summary>
    /// 产品绑定
    /// </summary>
    private void bindData()
    {
        //获取通告
        Repeater_new_10.DataSource = MelneNex.Web.AnnounceBll.instance.GetAnnounceList(new int[]{6});
        Repeater_new_10.DataBind();

        // The table can be disposed right after DataBind because the repeater has already
        // enumerated its rows.
        DataTable dtxw = bllArticle.GetArticleByModuleID2(19, 6);
        Repeater_new_11.DataSource = dtxw;
        Repeater_new_11.DataBind();
        dtxw.Dispose();

        DataTable dthy = bllArticle.GetArticleByModuleID2(20, 6);
        Repeater_new_12.DataSource = dthy;
        Repeater_new_12.DataBind();
        dthy.Dispose();

    }

    /// <summary>
    /// 截取字符串
    /// </summary>
    public  string GetShortString(object obj, int n, params string[] EndString)
    {
        return StaticFun.GetShortString(obj, n, EndString);
    }

    /// <summary>
    /// A row whose ID text is "0" stays visible; any other value gets an inline display:none.
    /// </summary>
    protected string GetDisplay(object rowid)
    {
        return MelneNex.Common.StaticFun.IsNull(rowid)=="0"?"":" style=\"display:none;\"";
    }
    /// <summary>
    /// Pairs with GetDisplay: the visible row with ID "0" also gets the "on" class.
    /// </summary>
    protected string GetClassName(object rowid)
    {
        return MelneNex.Common.StaticFun.IsNull(rowid) == "0" ? "on pointer" : "pointer";
    }
    //分类中的展示
    private string  imgNoPath = "Skin/CommStyle/images/noneimg.jpg";
    /// <summary>
    /// Returns the stored path only when it maps to an existing file under the site. An empty path
    /// or a missing file gives the placeholder image.
    /// </summary>
    public string GetPruductImg(object obj)
    {
        string sPath = StaticFun.IsNull(obj);
        if (sPath != "")
        {
            if(!File.Exists(Server.MapPath(sPath)))
                return imgNoPath;
            else
                return obj.ToString();
        }
        else
        {
            return imgNoPath;
        }
    }
    /// <summary>
    /// Keeps five characters plus "..", so a seven-character name becomes seven characters long. A
    /// null obj throws.
    /// </summary>
    public string GetPruductName(object obj)
    {
        if (obj.ToString().Length > 5)
        {
            return obj.ToString().Substring(0, 5) + "..";
        }
        else
        {
            return obj.ToString();
        }
    }
    #region
    private Shop_Class sc = Shop_Class.instance;

    /// <summary>
    /// Static, and initialised before any page instance runs bindData.
    /// </summary>
    private static Shop_Article bllArticle = Shop_Article.instance;

    /// <summary>
    /// Both meta properties read the site configuration again on every access.
    /// </summary>
    protected string keywords
    {
        get{
          return  MelneNex.Common.StaticFun.IsNull(StaticFunApp.SiteConfig["MetaKeywords"]);
        }
    }
    protected string description
    {
        get{
         return   MelneNex.Common.StaticFun.IsNull(StaticFunApp.SiteConfig["MetaDescription"]);
        }
    }
    #endregion
}
