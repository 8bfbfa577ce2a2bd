/*
 * Shows one help entry: the "key" request value, prefixed with "root/", picks a node in App_Data
 * Help.config whose title attribute and text fill the two labels.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;

public partial class SeltaRa_Help : MelneNex.Web.Admin.Admin
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string key = Fetch.Get("key");
        // An empty key stops here, so the XML file is never loaded and both labels keep their
        // markup values.
        if (key == string.Empty) return;
        key = "root/" + key;
        XmlHelper xml = new XmlHelper();
        xml.Load(Server.MapPath("~/") + "App_Data\\Help.config");
        LatName.Text = xml.GetNodeKey(key, "title");
        LabContent.Text = xml.GetNodeText(key);
 
 }
}
