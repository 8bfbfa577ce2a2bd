/*
 * Admin page that loads the template file named by the Dir request value from the configured
 * template directory and shows its text. BindPage builds the path, checks that it resolves inside
 * the template directory, reads the file and passes the text through ReplaceSysLabel.
 * ReplaceSysLabel swaps each known configuration tag for its current value, wrapped in HTML
 * comment markers that name the tag. It then hands the text to ReplaceLabel, which turns custom
 * label tags into edit icons. A read or path failure is reported through WriteErrMsg.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Web;
using MelneNex.Common;

/// <summary>
/// 模板管理
/// </summary>
public partial class SeltaRa_Admin_TemplateView : MelneNex.Web.Admin.Admin
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // BindPage runs on every request, postbacks included, so the content shown is read from
        // the file each time.
        BindPage();
    }

    protected void BindPage()
    {
        // Forward slashes in the configured directory become backslashes, giving a Windows-style
        // path before Dir is appended.
        string PhysicalSkinDir = config["TemplateDir"].ToString().Replace("/", "\\");
        // This view shows the file name and the edit title and hides the name, path and title
        // controls.
        TemplateFileName.Visible = true;
        TemplateName.Visible = false;
        TemNameMsg.Visible = false;
        TemPath.Visible = false;
        TemplateTitle.Visible = false;
        EditTemplateTitle.Visible = true;
        string TemplateFile = Request["Dir"];
        // Encode mode HTML-encodes the Dir value, so the echoed file name renders as text and not
        // as markup.
        TemplateFileName.Mode = LiteralMode.Encode;
        TemplateFileName.Text = TemplateFile;
        // Dir is joined onto the template directory as it stands, and the resulting path must stay
        // inside the template directory before it is read.
        string TemplatePath = MelneNex.Common.Fetch.GetTruePath(PhysicalSkinDir + TemplateFile);
        string LabelContent = "";
        FileIO file = new FileIO();
        try
        {
            // Both sides go through GetFullPath, which resolves .. segments. A Dir that climbs out
            // of the directory therefore fails the prefix test and is reported as not found. The
            // comparison ignores case, as Windows paths do.
            if (!System.IO.Path.GetFullPath(TemplatePath).StartsWith(System.IO.Path.GetFullPath(MelneNex.Common.Fetch.GetTruePath(PhysicalSkinDir)), StringComparison.OrdinalIgnoreCase))
                throw new System.IO.FileNotFoundException(TemplateFile);
            LabelContent = file.ReadFromFile(TemplatePath);
            // Tags are replaced after reading, so the viewer sees current site values between
            // comment markers instead of bare tags.
            LabelContent = ReplaceSysLabel(LabelContent);
        }
        catch (Exception err)
        {
            // Any exception, the not-found thrown above included, becomes the admin message keyed
            // Template/ReadTemErr with the exception text.
            this.WriteErrMsg("", MelneNex.Common.Language.GetAdminMsg("Template/ReadTemErr", err.Message.ToString()), "");
        }
        TemplateContent.Text = LabelContent;
    }

    protected string ReplaceSysLabel(string LabelContent)
    {
        // SysLabel is built on the page's database connection and supplies most of the replacement
        // values.
        MelneNex.Web.SysLabel sl = new MelneNex.Web.SysLabel(conn);

        #region 如果有相关LabelContent替换信息
        // Each tag is tested with Contains before Replace, so a lookup such as ShowLogo runs only
        // for tags present in the file. A replaced tag keeps its name in the markers, e.g.
        // {HL.Config.SiteName} becomes
        // <!--{HL.Config.SiteName}-->value<!--{HL.Config.SiteName/}-->.
        if (LabelContent.Contains("{HL.Config.Logo}"))
            LabelContent = LabelContent.Replace("{HL.Config.Logo}", "<!--{HL.Config.Logo}-->" + sl.ShowLogo() + "<!--{HL.Config.Logo/}-->");
        // SiteName comes straight from the config row rather than from SysLabel.
        if (LabelContent.Contains("{HL.Config.SiteName}"))
            LabelContent = LabelContent.Replace("{HL.Config.SiteName}", "<!--{HL.Config.SiteName}-->" + config["SiteName"] + "<!--{HL.Config.SiteName/}-->");
        if (LabelContent.Contains("{HL.Config.InstallDir}"))
            LabelContent = LabelContent.Replace("{HL.Config.InstallDir}", "<!--{HL.Config.InstallDir}-->" + sl.ShowInstallDir() + "<!--{HL.Config.InstallDir/}-->");
        // Banner is the one tag whose markers carry a different name, ShowBanner, from the tag
        // they replace.
        if (LabelContent.Contains("{HL.Config.Banner}"))
            LabelContent = LabelContent.Replace("{HL.Config.Banner}", "<!--{HL.Config.ShowBanner}-->" + sl.ShowBanner() + "<!--{HL.Config.ShowBanner/}-->");
        if (LabelContent.Contains("{HL.Config.WebMaster}"))
            LabelContent = LabelContent.Replace("{HL.Config.WebMaster}", "<!--{HL.Config.WebMaster}-->" + sl.ShowWebMaster() + "<!--{HL.Config.WebMaster/}-->");
        if (LabelContent.Contains("{HL.Config.WebMasterEmail}"))
            LabelContent = LabelContent.Replace("{HL.Config.WebMasterEmail}", "<!--{HL.Config.WebMasterEmail}-->" + sl.ShowWebMasterEmail() + "<!--{HL.Config.WebMasterEmail/}-->");
        if (LabelContent.Contains("{HL.Config.SiteUrl}"))
            LabelContent = LabelContent.Replace("{HL.Config.SiteUrl}", "<!--{HL.Config.SiteUrl}-->" + sl.ShowSiteUrl() + "<!--{HL.Config.SiteUrl/}-->");
        if (LabelContent.Contains("{HL.Config.PageTitle}"))
            LabelContent = LabelContent.Replace("{HL.Config.PageTitle}", "<!--{HL.Config.PageTitle}-->" + sl.ShowPageTitle() + "<!--{HL.Config.PageTitle/}-->");
        if (LabelContent.Contains("{HL.Config.UserCookies}"))
            LabelContent = LabelContent.Replace("{HL.Config.UserCookies}", "<!--{HL.Config.UserCookies}-->" + sl.ShowUserCookie() + "<!--{HL.Config.UserCookies/}-->");
        if (LabelContent.Contains("{HL.Config.LogingUserName}"))
            LabelContent = LabelContent.Replace("{HL.Config.LogingUserName}", "<!--{HL.Config.LogingUserName}-->" + sl.ShowLogingName() + "<!--{HL.Config.LogingUserName/}-->");
        if (LabelContent.Contains("{HL.Config.LogingUserID}"))
            LabelContent = LabelContent.Replace("{HL.Config.LogingUserID}", "<!--{HL.Config.LogingUserID}-->" + sl.ShowLogingUserID() + "<!--{HL.Config.LogingUserID/}-->");
        if (LabelContent.Contains("{HL.Config.TemplateDir}"))
            LabelContent = LabelContent.Replace("{HL.Config.TemplateDir}", "<!--{HL.Config.TemplateDir}-->" + sl.GetTemplateDir() + "<!--{HL.Config.TemplateDir/}-->");
        if (LabelContent.Contains("{HL.Config.SkinDir}"))
            LabelContent = LabelContent.Replace("{HL.Config.SkinDir}", "<!--{HL.Config.SkinDir}-->" + sl.ProjectSkinDir() + "<!--{HL.Config.SkinDir/}-->");
        // The seven CSS tags all call GetDefaultIndexCss and differ only in the section name
        // passed in.
        if (LabelContent.Contains("{HL.Config.IndexCss}"))
            LabelContent = LabelContent.Replace("{HL.Config.IndexCss}", "<!--{HL.Config.IndexCss}-->" + sl.GetDefaultIndexCss("Index") + "<!--{HL.Config.IndexCss/}-->");
        if (LabelContent.Contains("{HL.Config.ShopCss}"))
            LabelContent = LabelContent.Replace("{HL.Config.ShopCss}", "<!--{HL.Config.ShopCss}-->" + sl.GetDefaultIndexCss("Shop") + "<!--{HL.Config.ShopCss/}-->");
        if (LabelContent.Contains("{HL.Config.SpecialCss}"))
            LabelContent = LabelContent.Replace("{HL.Config.SpecialCss}", "<!--{HL.Config.SpecialCss}-->" + sl.GetDefaultIndexCss("Special") + "<!--{HL.Config.SpecialCss/}-->");
        if (LabelContent.Contains("{HL.Config.ProductCss}"))
            LabelContent = LabelContent.Replace("{HL.Config.ProductCss}", "<!--{HL.Config.ProductCss}-->" + sl.GetDefaultIndexCss("Product") + "<!--{HL.Config.ProductCss/}-->");
        if (LabelContent.Contains("{HL.Config.ClassCss}"))
            LabelContent = LabelContent.Replace("{HL.Config.ClassCss}", "<!--{HL.Config.ClassCss}-->" + sl.GetDefaultIndexCss("Class") + "<!--{HL.Config.ClassCss/}-->");
        if (LabelContent.Contains("{HL.Config.BasicCss}"))
            LabelContent = LabelContent.Replace("{HL.Config.BasicCss}", "<!--{HL.Config.BasicCss}-->" + sl.GetDefaultIndexCss("Basic") + "<!--{HL.Config.BasicCss/}-->");
        if (LabelContent.Contains("{HL.Config.MemberCss}"))
            LabelContent = LabelContent.Replace("{HL.Config.MemberCss}", "<!--{HL.Config.MemberCss}-->" + sl.GetDefaultIndexCss("Member") + "<!--{HL.Config.MemberCss/}-->");

        // Custom labels are handled last, on text that already holds the config values.
        LabelContent = ReplaceLabel(LabelContent, "HL.Label");
        #endregion
        return LabelContent;
    }
    #region 替换用户自定义lable

    /// <summary>
    /// Replaces every custom tag that starts with LabelName with an edit icon whose alt text is the
    /// tag without its closing brace, in a single pass over the content.
    /// </summary>
    public string ReplaceLabel(string LabelContent, string LabelName)
    {
        string tmpLabelContent = LabelContent;
        // The braces are taken literally, and the lazy group stops at the first closing brace: in
        // {HL.Label(News,5)} the group covers (News,5).
        string p = "{" + LabelName + "(.*?)}";
        // IgnoreCase lets {hl.label...} match too. ExplicitCapture keeps the group from capturing,
        // since only the whole match is used.
        System.Text.RegularExpressions.MatchCollection mc = System.Text.RegularExpressions.Regex.Matches(LabelContent, p, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.ExplicitCapture | System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace);
        if (mc.Count > 0)
        {
            foreach (System.Text.RegularExpressions.Match m in mc)
            {
                // The icon keeps the opening brace in its alt text, so a second scan would match it
                // again: the replaced text is not scanned again.
                string Lable = "<IMG src=ButtonImage/standard/modeeditbtn.gif alt=" + m.Value.Replace("}", "") + " />";
                // String.Replace swaps every copy of this match at once, so a label repeated in
                // the file is converted everywhere on its first turn, and later identical matches
                // find nothing left.
                tmpLabelContent = tmpLabelContent.Replace(m.Value, Lable);
            }
            // All matches are replaced in this one pass, so the result is returned as it stands.
            return tmpLabelContent;
        }
        else
        {
            return LabelContent;
        }
    }

    #endregion
}
