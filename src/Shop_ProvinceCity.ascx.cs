/*
 * Declares a page-load handler and province and city selection-change handlers whose bodies are
 * empty, so this control runs no server-side logic of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Data;

public partial class Shop_ProvinceCity : System.Web.UI.UserControl
{

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void OnProvinceSelectedIndexChanged(object sender, EventArgs e)
    {

    }

    protected void OnCitySelectedIndexChanged(object sender, EventArgs e)
    {

    }
}
