/*
 * Chooses a width token for the footer from the lowercased request path on each load, and exposes
 * it and the path through protected properties that the control's markup can read.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using MelneNex.Web.DataHelper;
using MelneNex.Common;

public partial class UserControls_CMYP_Foot : System.Web.UI.UserControl
{
    protected string requestpage { get; set; }
    protected string wwidth { get; set; }

    protected void Page_Load(object sender, EventArgs e)
    {

        // Lowercasing first makes the path checks case-insensitive, so /Tuan/List.aspx still maps
        // to w960.
        requestpage = Request.Url.AbsolutePath.ToLower();
        if (requestpage == "/default.aspx" || requestpage.StartsWith("/tuan/"))
        {
            wwidth = "w960";
        }
        else if (requestpage == "/index1.aspx")
        {
            wwidth = "w1220";
        }
        else
            wwidth = "w990";
    }
}
