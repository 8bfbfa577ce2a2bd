/*
 * Shows the PrintContent request value, unchanged, as the text of the print label.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Shop_Member_Shop_PrintOrder : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string strContent = Request["PrintContent"];
        this.PrintContenLab.Text = strContent;
    }
}
