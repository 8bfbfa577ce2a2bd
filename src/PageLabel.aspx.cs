/*
 * Serves an admin page that lists page labels of the type named by the "types" query value. Above
 * the grid it renders one link per label type for switching the filter. The copy and delete
 * commands take a label id from CommandArgument and re-list the type carried in CommandName. The
 * label business object is created lazily on the page's connection and shared by all handlers
 * within the request.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using MelneNex.Web;
using System.Text;
using MelneNex.Common;
using MelneNex.Web.Admin;
using MelneNex.Data;

public partial class SeltaRa_Admin_PageLabel : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Filled from the "types" query value on every load and used to pick which labels the grid
    /// shows.
    /// </summary>
    public  string PagelabelType ="";
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // A failed check for power 4 writes an access log entry before calling the rights error
        // output.
        if (!admin.CheckAdminPower(4))
        {
            WriteLog("View",Language.GetAdminMsg("Log/Access","0"),"PageLabel");
            WriteRightErrMsg();
        }
        // The grid is bound on the first load; postbacks keep its rows so row commands can run.
        PagelabelType = Fetch.Get("types", "string");
        if (!IsPostBack)
        {
            GridView1.DataSource = plb.GetPageLabelByType(PagelabelType);
            GridView1.DataBind();
        }
        LableManage.Text = ShowPageLabelType();
    }
    private PageLabelBll _plb=null;
    /// <summary>
    /// Creates the business object on first use and returns that same instance for the rest of the
    /// request.
    /// </summary>
    protected PageLabelBll plb
    {
        get
        {
           if (_plb == null)
           {
               _plb = new PageLabelBll(conn);
               return _plb;
           }
           else
           {
               return _plb;
           }
        }
    }
   
    public string ShowPageLabelType()
    {
        // Each type becomes one link followed by " | ", including the last one. An empty type
        // table yields an empty string.
        DataTable dt = plb.GetPageLabelType();
        StringBuilder sb = new StringBuilder();

        if (dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Type values go into the link text and query string encoded.
                sb.Append("<a href=\"Admin_PageLable.aspx?types=" + HttpUtility.UrlEncode(dt.Rows[i]["Type"].ToString()) + "\">" + HttpUtility.HtmlEncode(dt.Rows[i]["Type"].ToString()) + "</a> | ");
            }
        }
        return sb.ToString();
    }
  

    protected void CopyButton_OnCommodn(object sender, CommandEventArgs e)
    {
        // int.Parse throws on a non-numeric argument. The grid is rebound only when the copy
        // reports true, so on failure it keeps its current rows.
        if (plb.CopyPageLabelByID(int.Parse(e.CommandArgument.ToString())))
        {
            GridView1.DataSource = plb.GetPageLabelByType(e.CommandName.ToString());
            GridView1.DataBind();
        }
    }
    protected void Delete_Click(object sender, CommandEventArgs e)
    {
        // Same flow as copy: the id comes from CommandArgument, and the type to re-list comes from
        // CommandName.
        if (plb.DeletePageLabel(int.Parse(e.CommandArgument.ToString())))
        {
            GridView1.DataSource = plb.GetPageLabelByType(e.CommandName.ToString());
            GridView1.DataBind();
        }
    }

    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        // Both flags come from the same power 4 check.
        bool i = admin.CheckAdminPower(4);
        bool j = admin.CheckAdminPower(4);
        // Controls are found by position in the fifth cell. Adding or reordering controls in that
        // template column shifts which ones get hidden.
        foreach (GridViewRow row in GridView1.Rows)
        {
            if (!i)
                row.Cells[4].Controls[1].Visible = false;
            if (!j)
            {
                row.Cells[4].Controls[0].Visible = false;
                row.Cells[4].Controls[3].Visible = false;
            }
        }
    }
}
