/*
 * Lets an administrator edit the JavaScript file of an ad zone under the site's AD folder, and
 * shows the sizes of six ad templates. Page_Load checks modify permission and recomputes the
 * template sizes on every request. On first load, a ZoneType query value is resolved to a path
 * inside AD, stored in Session, read into TxtCode and shown in Panel2; without one, Panel1 is
 * shown. Button2_Click needs delete permission and rewrites the stored file with the edited text.
 * Both buttons return to Panel1.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;


public partial class SeltaRa_Admin_ManageJs : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Template sizes in thousands of bytes, left at 0 when a file is missing.
    /// </summary>
    public decimal FileSize1 = new Decimal(0);
    public decimal FileSize2 = new Decimal(0);
    public decimal FileSize3 = new Decimal(0);
    public decimal FileSize4 = new Decimal(0);
    public decimal FileSize5 = new Decimal(0);
    public decimal FileSize6 = new Decimal(0);
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower((int)ManageAdPower.Modify))
        {
            WriteLog("Modify", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "Ads");
            WriteRightErrMsg();
        }
        GetFileSize();
        if (!IsPostBack)
        {
            string jsFileName = null;
            if (Request.QueryString["ZoneType"] != null)
            {
                jsFileName = GetZoneJsPath(Request.QueryString["ZoneType"].ToString());
            }
            if (jsFileName != null)
            {

                Panel1.Visible = false;
                Panel2.Visible = true;
                // The path is kept in Session because Button2_Click reads it on the postback, so
                // that handler needs this first-load step to have run in the same session.
                Session["JSFileName"] = jsFileName;
                BandJsCode(Session["JSFileName"].ToString());
            }
            else
            {
                Panel2.Visible = false;
                Panel1.Visible = true;
            }
            // Without delete permission the save button is disabled, matching the check in
            // Button2_Click.
            if (!admin.CheckAdminPower((int)ManageAdPower.Delete))
            {
                Button2.Enabled = false;
            }
        }
    }
    /// <summary>
    /// GetFullPath resolves .. segments before the prefix test, so a ZoneType that climbs out of AD
    /// gives null and the page falls back to Panel1. The base keeps its trailing separator, so a
    /// sibling folder whose name merely starts with AD also fails the test.
    /// </summary>
    private string GetZoneJsPath(string zoneType)
    {
        string baseDir = Path.GetFullPath(Server.MapPath("..") + "/AD/");
        string fullPath = Path.GetFullPath(baseDir + zoneType);
        if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }
        return fullPath;
    }
    /// <summary>
    /// Text is appended line by line with CRLF endings. It is called only on first load, when
    /// TxtCode starts empty.
    /// </summary>
    protected void BandJsCode(string JsFileName)
    {
        // Read as GB2312, as saving writes it.
        using (StreamReader sr = new StreamReader(JsFileName, System.Text.Encoding.GetEncoding("GB2312")))
        {
            string codes;
            while ((codes = sr.ReadLine()) != null)
            {
                this.TxtCode.Text += codes + "\r\n";
            }
            sr.Close();
        }
    }
    protected void GetFileSize()
    {
        if (System.IO.File.Exists(Server.MapPath("..") + "/AD/ADTemplate/Template_Banner.js"))
        {
            FileInfo fileInfo = new FileInfo(Server.MapPath("..") + "/AD/ADTemplate/Template_Banner.js");

            // Length is a long, so the division truncates before the decimal conversion: 2500
            // bytes gives 2.
            FileSize1 = fileInfo.Length / 1000;
        }
        if (System.IO.File.Exists(Server.MapPath("..") + "/AD/ADTemplate/Template_Pop.js"))
        {
            FileInfo fileInfo = new FileInfo(Server.MapPath("..") + "/AD/ADTemplate/Template_Pop.js");

            FileSize2 = fileInfo.Length / 1000;
        }
        if (System.IO.File.Exists(Server.MapPath("..") + "/AD/ADTemplate/Template_Move.js"))
        {
            FileInfo fileInfo = new FileInfo(Server.MapPath("..") + "/AD/ADTemplate/Template_Move.js");

            FileSize3 = fileInfo.Length / 1000;
        }
        if (System.IO.File.Exists(Server.MapPath("..") + "/AD/ADTemplate/Template_Fixed.js"))
        {
            FileInfo fileInfo = new FileInfo(Server.MapPath("..") + "/AD/ADTemplate/Template_Fixed.js");

            FileSize4 = fileInfo.Length / 1000;
        }
        if (System.IO.File.Exists(Server.MapPath("..") + "/AD/ADTemplate/Template_Float.js"))
        {
            FileInfo fileInfo = new FileInfo(Server.MapPath("..") + "/AD/ADTemplate/Template_Float.js");

            FileSize5 = fileInfo.Length / 1000;
        }
        if (System.IO.File.Exists(Server.MapPath("..") + "/AD/ADTemplate/Template_Code.js"))
        {
            FileInfo fileInfo = new FileInfo(Server.MapPath("..") + "/AD/ADTemplate/Template_Code.js");

            FileSize6 = fileInfo.Length / 1000;
        }
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower((int)ManageAdPower.Delete))
        {
            WriteLog("Delete", MelneNex.Common.Language.GetAdminMsg("Log/Access", "0"), "Ads");
            WriteRightErrMsg();
        }
        // The file is deleted and then recreated. The trimmed text is written with WriteLine, so
        // the saved file ends in a line break.
        if (System.IO.File.Exists(Session["JSFileName"].ToString()))
        {
            System.IO.File.Delete(Session["JSFileName"].ToString());
        }
        using (StreamWriter sr = new StreamWriter(Session["JSFileName"].ToString(), false, System.Text.Encoding.GetEncoding("GB2312")))
        {
            StringBuilder strMessage = new StringBuilder();
            strMessage.Append(this.TxtCode.Text.Trim());
            sr.WriteLine(strMessage);

            sr.Flush();

            sr.Close();
        }
        Panel2.Visible = false;
        Panel1.Visible = true;
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        Panel2.Visible = false;
        Panel1.Visible = true;
    }
}
