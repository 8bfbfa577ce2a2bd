/*
 * Page class whose load handler is empty, so the page shows only what its markup and the base Page
 * class produce, with no data binding or state set here.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ASP;
using System.Web.SessionState;
using System.Web.Profile;
using System.Web.Caching;
using System.Web.UI.Adapters;
using System.Resources;
using System.Web.UI.WebControls.Adapters;

using MelneNex.Web;
using MelneNex.Common;
using MelneNex.Data.Bll;

public partial class Shop_Auction_LastVisited : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
