/*
 * Lists template labels for administrators and lets them filter, delete, copy and open labels for
 * editing. Page_Load needs power 56 to view and hides bulk delete without power 58. It builds the
 * bar of type links, regenerates a static label when action=updateLabel, and binds the grid on
 * first load. BindList asks QuestString to build a WHERE clause and a parameter list from the type
 * and keyword. When any filter is present it runs a parameterized query, otherwise LabelBll
 * returns every label. Deleting needs power 58 and copying power 59, and GridView1_DataBound hides
 * row buttons to match.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web;
using MelneNex.Web.Admin;

public partial class SeltaRa_Admin_Lable : Admin
{
    private LabelBll _lb = null;
    /// <summary>
    /// Creates a LabelBll on the first access and returns the same instance for the rest of the
    /// request.
    /// </summary>
    protected LabelBll lb
    {
        get
        {
            if (_lb == null)
            {
                _lb = new LabelBll(conn);
                return _lb;
            }
            else
            {
                return _lb;
            }
        }
    }
    /// <summary>
    /// Stays true until Sreach_OnClick clears it, so that after a search click the textbox keyword
    /// wins over the query-string keyword.
    /// </summary>
    private bool tag = true;
    ArrayList al = new ArrayList();
    /// <summary>
    /// Remains null when no filter was given, which makes BindList take the unfiltered LabelBll
    /// branch.
    /// </summary>
    IDbDataParameter[] param = null;
    private string wherestr = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(56))
        {
            WriteLog("View",Language.GetAdminMsg("Log/Access","0"), "Lable");
            WriteRightErrMsg();
        }
        if (!admin.CheckAdminPower(58))
            DeleteALL.Visible = false;

        LableManage.Text = ShowLabelType();
        if (!string.IsNullOrEmpty(Fetch.Get("action")) && Fetch.Get("action") == "updateLabel")
        {
            // int.Parse throws if id is missing or not numeric.
            int id = int.Parse(Fetch.Get("id"));
            lb.CreateStaticLabel(id);
        }
        if (!IsPostBack)
            BindList();
    }

    protected void BindList()
    {
        QuestString();
        if (al.Count > 0)
        {
            param = new IDbDataParameter[al.Count];
            al.CopyTo(param, 0);
        }
        if (param != null)
            GridView1.DataSource = conn.GetDataTable("Select * From [HL_Label] " + wherestr + "  order by  UpdateTime DESC, ID DESC", param);
        else
            GridView1.DataSource = lb.GetAllLabel();
        GridView1.DataBind();
    }

    protected void QuestString()
    {
        string type = Fetch.Get("type", "string");
        if (type != string.Empty)
        {
            wherestr += "and [Type] = @Type ";
            al.Add(this.conn.CreateParameter("@Type", DbType.String, type));
        }
        string keyword = Fetch.Get("keyword", "string");
        // On first load a keyword from the query string is copied into the search box. After a
        // search click, or without a query keyword, the box's current text is used instead.
        if (keyword != string.Empty && tag)
        {
            this.Txtkeyword.Text = keyword;
        }
        else
        {
            keyword = this.Txtkeyword.Text;
        }
        if (keyword != string.Empty)
        {
            // The keyword is bound as a parameter and wrapped in % inside the SQL, so it matches
            // names that contain it anywhere.
            wherestr += "and [Name] like '%'+ @Name +'%' ";
            al.Add(this.conn.CreateParameter("@Name", DbType.String, keyword));
        }
        if (wherestr != string.Empty)
        {
            wherestr = "and" + wherestr;
            wherestr = wherestr.Replace("andand", "where");
        }
    }

    protected void Sreach_OnClick(object sender, EventArgs e)
    {
        tag = false;
        BindList();
    }

    public string ShowLabelType()
    {
        DataTable dt = lb.GetLabelType();

        System.Text.StringBuilder li = new System.Text.StringBuilder();

        if (dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                // Each type name is URL-encoded in the link and followed by " | ", the last one
                // included; an empty type table yields an empty string.
                li.Append("<a href=\"Admin_Lable.aspx?type=" + Server.UrlEncode(dt.Rows[i]["Type"].ToString()) + "\">" + dt.Rows[i]["Type"].ToString() + "</a> | ");
            }
        }
        return li.ToString();
    }

    protected void Delete_Click(object sender, CommandEventArgs e)
    {
        if (!admin.CheckAdminPower(58))
        {
            WriteLog("Delete", Language.GetAdminMsg("Log/Access",e.CommandArgument.ToString()), "Lable");
            WriteRightErrMsg();
        }
        if (e.CommandArgument != null)
        {
            lb.DeleteLabel(int.Parse(e.CommandArgument.ToString()));
            BindList();
        }
    }

    protected void DeleteALL_OnClick(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(58))
        {
            WriteLog("Delete", Language.GetAdminMsg("Log/Access", Fetch.GetOrPost("IDs")), "Lable");
            WriteRightErrMsg();
        }
        string idlist = Fetch.GetOrPost("IDs");
        if (idlist != string.Empty)
        {
            // The ID list is concatenated into the IN clause, so the delete runs only after
            // Text.CheckNumList accepts it with ',' as separator; an empty list does nothing.
            if (Text.CheckNumList(idlist, ','))
            {
                conn.Execute("Delete From [HL_Label] Where ID in(" + idlist + ")");
                BindList();
            }
        }
    }
    protected void CopyButton_OnCommodn(object sender, CommandEventArgs e)
    {
        if (!admin.CheckAdminPower(59))
        {
            WriteLog("Check", Language.GetAdminMsg("Log/Access", "0"), "Lable");
            WriteRightErrMsg();
        }
        // The label ID travels in CommandName here, not CommandArgument, and the grid is rebound
        // only when the copy succeeds.
        if (lb.CopyLabelByID(int.Parse(e.CommandName)))
        {
            BindList();
        }
    }
    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        bool isDelete = admin.CheckAdminPower(58);
        bool isCopy = admin.CheckAdminPower(59);
        foreach (GridViewRow g in GridView1.Rows)
        {
            // Column 4 holds the row's action controls by position: index 1 is hidden without
            // power 58, indexes 0 and 3 without power 59.
            if (!isDelete)
                g.Cells[4].Controls[1].Visible = false;
            if (!isCopy)
            {
                g.Cells[4].Controls[0].Visible = false;
                g.Cells[4].Controls[3].Visible = false;
            }
        }
    }
    protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // The source is rebound first, because the grid keeps no data across postbacks, and only
        // then is the new page index applied.
        BindList();
        GridView1.PageIndex = e.NewPageIndex;
        GridView1.DataBind();
    }
    protected void GoConetent(object sender, CommandEventArgs e)
    {
        string link = "Admin_LabelTemplateStatic.aspx";
        LabelBll labelbll = new LabelBll(conn);

        DataTable labeldefine = labelbll.GetLabelDefineByLabelID(Convert.ToInt32(e.CommandArgument));
        string labelDataType = labeldefine.Rows[0]["LabelDataType"].ToString();
        // Labels whose LabelDataType is "static" open the static template editor and all others
        // open Admin_LabelTemplate.aspx; Rows[0] throws if the label has no definition row.
        if (labelDataType != "static")
            link = "Admin_LabelTemplate.aspx";
        Response.Redirect(link + "?action=modify&id=" + e.CommandArgument + "&name=" + e.CommandName);
    }
}
