/*
 * Renders one special record picked by the ID request value. Page_Init loads the row through
 * SpecialBll and binds either the row's named template file or the "SpecialDefault" template. It
 * then resolves a skin from the row's SkinID and adds it to the page header via
 * Shop_Shop.ChangeSkin. Page_Load then sets the title and adds keywords and description meta tags
 * from config.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web.Shop;
using MelneNex.Web;
using MelneNex.Common;
using MelneNex.Data;

public partial class Vertical_Specail : MelneNex.Web.Shop.Shop
{
    /// <summary>
    /// Stays 0 until Page_Init reads it; the GetSpecialByID lookup below uses this value.
    /// </summary>
    protected int SpecialID = 0;
    protected void Page_Init(object sender, EventArgs e)
    {
        SpecialID = Fetch.GetID("ID");
        // A value of zero or below is reported as a missing parameter through WriteErrMsg.
        if (Fetch.GetID("ID") <= 0)
            WriteErrMsg("", Language.Get("Common/LostParam"), "");
        SpecialBll sb = new SpecialBll(conn);
        DataTable dt = sb.GetSpecialByID(SpecialID);

        if (dt.Rows.Count > 0)
        {
            // A non-empty Template column names a file under the configured TemplateDir, joined
            // with a backslash, so TemplateDir "Tpl" and Template "a.html" load "Tpl\a.html".
            if (dt.Rows[0]["Template"] != null && dt.Rows[0]["Template"].ToString().Length > 0)
            {
                string Template = MelneNex.Web.Template.GetTemplate(config["TemplateDir"].ToString() + "\\" + dt.Rows[0]["Template"].ToString());
                MelneNex.Web.Template.BindTextToPage(this.Page, Template);
            }
            else
            {
                MelneNex.Web.Template.BindTemplateToPage(this.Page, "SpecialDefault");
            }
        }
        else
        {
            WriteErrMsg("", Language.Get("Common/NotData"), "");

        }
        //绑定回主题样式start
        string sdefaultskin = "";
        // SkinID picks the stylesheet: a positive value looks up that exact skin, -1 takes the
        // default skin of type "Special", and 0 or any other value adds no skin.
        int th = Convert.ToInt32(dt.Rows[0]["SkinID"]);
        SkinBll skinBLL = new SkinBll(conn);
        if (th > 0)
        {
            //绑定到指定文章样式
            DataTable dtsk = skinBLL.GetSkinBySkinID(th);
            if (dtsk.Rows.Count > 0)
            {
                if (StaticFun.IsNull(dtsk.Rows[0]["SkinPath"]) != null && StaticFun.IsNull(dtsk.Rows[0]["SkinPath"]) != "")
                {
                    sdefaultskin = dtsk.Rows[0]["SkinPath"].ToString();
                }
            }
        }
        else if (th == -1)
        {
            //绑定到默认文章样式
            DataTable dtsk = skinBLL.GetDefaultBySkinType("Special");
            if (dtsk.Rows.Count > 0)
            {
                if (StaticFun.IsNull(dtsk.Rows[0]["SkinPath"]) != "" || dtsk.Rows[0]["SkinPath"] != null)
                {
                    sdefaultskin = dtsk.Rows[0]["SkinPath"].ToString();
                }
            }
        }
        // An empty path means no skin was resolved, so nothing is added; leading slashes are
        // trimmed so the path joins onto ProjectSkinDir.
        if (sdefaultskin != "")
            Page.Header.Controls.Add(new Shop_Shop().ChangeSkin(new SysLabel(conn).ProjectSkinDir() + sdefaultskin.TrimStart('/')));
        //绑定回主题样式 end
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        HtmlMeta hmkeyword = new HtmlMeta();
        HtmlMeta hmdescription = new HtmlMeta();
        hmkeyword.Name = "keywords";
        hmkeyword.Content = config["MetaKeywords"].ToString();

        hmdescription.Name = "description";
        hmdescription.Content = config["MetaDescription"].ToString();
        
        // Each header step has its own try, so an exception in one still lets the later steps run;
        // the meta Content assignments above are outside these guards.
        try
        {
            // Title is SiteName and otherTitle joined by a literal "&nbsp;".
            this.Page.Title = config["SiteName"].ToString() + "&nbsp;" + config["otherTitle"].ToString();

        }
        catch { }
        try
        {
            this.Page.Header.Controls.Add(hmkeyword);
        }
        catch { }
        try
        {
            this.Page.Header.Controls.Add(hmdescription);
        }
        catch { }
    }

}
