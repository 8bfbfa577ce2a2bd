/*
 * Edits the list of named parameters (name, default, intro) for a label as one step in a chain of
 * label pages. The working parameter table is kept in session under "Parm_Table_" plus the name
 * request value, so the add, edit, update and delete postbacks all change that table and then
 * rebind through BindGridView. In add mode the label's own data comes from session under the bare
 * name key; in modify mode it is loaded through LabelBll by ID. The Next step serialises the
 * parameters to XML into the session label row and redirects according to the label's data type
 * and output type; Update saves them straight away through UpdateLabel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Data.Model;
using System.Data;
using System.Text;
using System.Xml;
using MelneNex.Web;


public class SeltaRa_Admin_LabelParms : MelneNex.Web.Admin.Admin
{
    protected GridView GridView1;
    protected TextBox AddName;
    protected TextBox AddDefault;
    protected TextBox AddIntro;
    protected Button AddButton;
    protected Button PreStepButton;
    protected Button NextStepButton;
    protected Button UpdateButton;
    protected HiddenField h_parms;
    protected HiddenField h_labeDatalType;
    protected HiddenField h_OutType;

    public string m_XMLContent = "";
    /// <summary>
    /// Holds the action request value. "add" and "modify" decide where the label data comes from
    /// and which way the step buttons go.
    /// </summary>
    public string m_action = "";
    public int m_id = 0;

    /// <summary>
    /// LabelBll is created on first access with the page's connection and then reused.
    /// </summary>
    protected LabelBll lb
    {
        get
        {
            if (_lb == null)
            {
                return _lb = new LabelBll(conn);
            }
            return _lb;
        }
    }


    private LabelBll _lb = null;
    protected void Page_Load(object sender, System.EventArgs e)
    {
        m_action = Fetch.Get("action");
        m_id = Fetch.GetID("ID");

        if (!IsPostBack)
        {
            BindGridView();
        }
    }
    protected void BindGridView()
    {
        DataTable dt = new DataTable();
        DataTable dtparm = new DataTable();
        // Nothing is bound unless the name request value is non-null.
        if (Fetch.Get("name") != null)
        {
            if (m_action == "add")
            {
                if (Session[Fetch.Get("name")] != null)
                    dt = (DataTable)Session[Fetch.Get("name")];
            }
            else if (m_action == "modify" && m_id > 0)
            {
                // The stored parameter table is parsed from the Define column only when exactly
                // one label row is returned.
                DataTable dtLable = lb.GetLabelByLabelID(m_id);
                if (dtLable.Rows.Count == 1)
                {
                    dtparm = lb.GetParmDataTable(dtLable.Rows[0]["Define"].ToString());
                    
                }
                dt = lb.GetLabelDefineByLabelID(m_id);
                UpdateButton.Visible = true;
            }
            // Once a session parameter table exists, it takes priority over anything just loaded,
            // so edits survive postbacks. On the first visit, the loaded table, or an empty one,
            // is stored for later handlers.
            if (Session["Parm_Table_" + Fetch.Get("name")] != null)
            {
                dtparm = (DataTable)Session["Parm_Table_" + Fetch.Get("name")];
            }
            else
            {
                Session["Parm_Table_" + Fetch.Get("name")] = dtparm;
            }
            // These hidden fields carry the label data type and output type to
            // NextStepButton_Click, which routes on them.
            if (dt != null && dt.Rows.Count > 0)
            {
                h_labeDatalType.Value = dt.Rows[0]["LabelDataType"].ToString();
                h_OutType.Value = dt.Rows[0]["OutType"].ToString();

            }
            GridView1.DataSource = dtparm;
            GridView1.DataBind();
        }
    }
    protected void GridView1_RowEditing(object sender, GridViewEditEventArgs e)
    {
        // Setting EditIndex and rebinding makes the grid render the editing row.
        GridView1.EditIndex = e.NewEditIndex;
        BindGridView();
    }
    /// <summary>
    /// Reads the default and intro text boxes from cells 1 and 2; the name is not edited here. The
    /// grid row index is used directly as the index into the session table.
    /// </summary>
    protected void GirdView1_RowUpdatting(object sender, GridViewUpdateEventArgs e)
    {
        GridViewRow row = GridView1.Rows[e.RowIndex];

        string default_v = ((TextBox)row.Cells[1].Controls[0]).Text.ToString().Trim();
        string intro = ((TextBox)row.Cells[2].Controls[0]).Text.ToString().Trim();

        DataTable dt = (DataTable)this.Session["Parm_Table_" + Fetch.Get("name")];
        dt.Rows[e.RowIndex]["default"] = default_v;
        dt.Rows[e.RowIndex]["intro"] = intro;

        GridView1.EditIndex = -1;
        BindGridView();
    }

    protected void GridView1_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
    {
        GridView1.EditIndex = -1;
        BindGridView();
    }

    /// <summary>
    /// Removes the row at the same index from the session table, then rebinds with no row in edit
    /// mode.
    /// </summary>
    protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        DataTable dt = (DataTable)this.Session["Parm_Table_" + Fetch.Get("name")];
        DataRow dr = dt.Rows[e.RowIndex];
        dt.Rows.Remove(dr);
        GridView1.EditIndex = -1;
        BindGridView();
    }

    /// <summary>
    /// Passes empty strings for every other label field and sends only the parameter array. A
    /// failed update writes no message.
    /// </summary>
    protected void UpdateButton_Click(object sender, EventArgs e)
    {

        string[,] ParmArray = AddParmArray();
        if (lb.UpdateLabel(m_id, "", "", "", "", "", "", "", "", "", "", "", "", "", ParmArray))
        {
            WriteSuccessMsg("", Language.GetAdminMsg("Common/EditSuccess"), "Admin_Lable.aspx");
        }
    }

    /// <summary>
    /// Returns a rows×3 array from the first three columns, which AddButton_Click creates in the
    /// order name, default, intro. When there is no table or no rows, it returns a 1×1 array with a
    /// null entry.
    /// </summary>
    protected string[,] AddParmArray()
    {
        string[,] ParmArray = new string[1, 1];
        if (Session["Parm_Table_" + Fetch.Get("name")] != null)
        {
            DataTable dtAdd = (DataTable)Session["Parm_Table_" + Fetch.Get("name")];

            if (dtAdd != null && dtAdd.Rows.Count > 0)
            {
                StringBuilder stb = new StringBuilder();
                ParmArray = new string[dtAdd.Rows.Count, 3];
                for (int i = 0; i < dtAdd.Rows.Count; i++)
                {
                    for (int j = 0; j <= 2; j++)
                        ParmArray[i, j] = dtAdd.Rows[i][j].ToString();
                }
            }
        }
        return ParmArray;
    }

    /// <summary>
    /// Prefixes an XML declaration, removes any existing parms elements under root, and appends one
    /// parms element per row. Length/3 gives the row count: 2 rows × 3 gives 6/3 = 2, and the 1×1
    /// fallback gives 1/3 = 0, so no elements are added.
    /// </summary>
    protected void AddParm(string[,] ParmArray, string XmlContent)
    {
        if (XmlContent == "")
            XmlContent = "<root></root>";
        XmlContent = "<?xml version=\"1.0\"?>" + XmlContent;

        XmlDocument xmldoc = new XmlDocument();

        xmldoc.LoadXml(XmlContent);
        XmlNode root = xmldoc.SelectSingleNode("root");

        XmlNodeList nodelist = xmldoc.SelectNodes("root/parms");
        if (nodelist != null)
        {
            foreach (XmlNode itemNode in nodelist)
            {
                root.RemoveChild(itemNode);
            }
        }
        for (int i = 0; i < ParmArray.Length / 3; i++)
        {

            XmlElement parms = xmldoc.CreateElement("parms");

            XmlElement name = xmldoc.CreateElement("name");
            name.InnerText = ParmArray[i, 0].ToString();

            XmlElement def = xmldoc.CreateElement("default");
            def.InnerText = ParmArray[i, 1].ToString();

            XmlElement intro = xmldoc.CreateElement("intro");
            intro.InnerText = ParmArray[i, 2].ToString();


            parms.AppendChild(name);
            parms.AppendChild(def);
            parms.AppendChild(intro);
            root.AppendChild(parms);
        }
        string xmlstr = xmldoc.InnerXml;

        // The declaration added above is 21 characters long, so cutting 21 characters leaves
        // "<root>…</root>" in h_parms.
        if (xmlstr.Length > 20)
        {
            xmlstr = xmlstr.Substring(21, xmlstr.Length - 21);

            h_parms.Value = xmlstr;
        }
    }

    /// <summary>
    /// Reuses the session table. If it is the column-less empty table stored by BindGridView, or if
    /// no table exists yet, the name, default and intro columns are added first. An empty name
    /// falls back to "参数". The table is stored back, the inputs are cleared, and the grid is
    /// rebound.
    /// </summary>
    protected void AddButton_Click(object sender, EventArgs e)
    {
        DataTable dt = new DataTable();
        if (Session["Parm_Table_" + Fetch.Get("name")] != null)
        {
            dt = (DataTable)Session["Parm_Table_" + Fetch.Get("name")];
            if (dt.Rows.Count == 0 && dt.Columns.Count == 0)
            {
                dt.Columns.Add("name");
                dt.Columns.Add("default");
                dt.Columns.Add("intro");
            }
        }
        else
        {
            dt.Columns.Add("name");
            dt.Columns.Add("default");
            dt.Columns.Add("intro");
        }

        DataRow dr = dt.NewRow();
        if (AddName.Text != null && AddName.Text != "")
            dr[0] = AddName.Text;
        else
            dr[0] = "参数";
        dr[1] = AddDefault.Text;
        dr[2] = AddIntro.Text;
        dt.Rows.Add(dr);

        Session["Parm_Table_" + Fetch.Get("name")] = dt;
        AddName.Text = AddDefault.Text = AddIntro.Text = "";
        BindGridView();
    }
    /// <summary>
    /// Goes back to the label page with the same action and URL-encoded name; modify mode also
    /// passes the ID.
    /// </summary>
    protected void PreStepButton_Click(object sender, EventArgs e)
    {
        if (m_action == "add")
        {
            Response.Redirect("Admin_AddLabel.aspx?&action=add&name=" + Server.UrlEncode(Fetch.Get("name")));
        }
        else
        {
            Response.Redirect("Admin_AddLabel.aspx?&action=modify&id=" + Fetch.GetID("ID").ToString() + "&name=" + Server.UrlEncode(Fetch.Get("name")));
        }
    }
    /// <summary>
    /// In add mode, and only when the name and its session label table exist, the parameters are
    /// turned into XML. The root tags are stripped and the result is written to the ParmArray
    /// column of that table's first row. In modify mode only the ID is picked up, and id stays "0"
    /// in add mode.
    /// </summary>
    protected void NextStepButton_Click(object sender, EventArgs e)
    {
        DataTable dt = new DataTable();
        string id = "0";
        if (m_action == "add")
        {
            if (!string.IsNullOrEmpty(Fetch.Get("name")) && Session[Fetch.Get("name")] != null)
            {
                string[,] ParmArray = AddParmArray();

                AddParm(ParmArray, "<root></root>");

                dt = (DataTable)Session[Fetch.Get("name")];
                DataRow dr = dt.Rows[0];
                dr["ParmArray"] = h_parms.Value.Replace("<root>", "").Replace("</root>", "");
            }
        }
        else if (Fetch.GetID("ID") > 0) { id = Fetch.GetID("ID").ToString(); }
        // Any data type other than "static" goes to the SQL build page. A static label goes to
        // Admin_LabelTemplate.aspx when its output type is "programe" and to
        // Admin_LabelTemplateStatic.aspx otherwise.
        if (h_labeDatalType.Value != "static")
        {
            Response.Redirect("Admin_LabelSqlBuild.aspx?action=" + Request["action"] + "&id=" + id + "&name=" + Server.UrlEncode(Request["name"]));

        }
        else
        {
            if (h_OutType.Value == "programe")
            {
                Response.Redirect("Admin_LabelTemplate.aspx?action=" + Request["action"] + "&id=" + id + "&name=" + Server.UrlEncode(Request["name"]));

            }
            else
            { 
                Response.Redirect("Admin_LabelTemplateStatic.aspx?action=" + Request["action"] + "&id=" + id + "&name=" + Server.UrlEncode(Request["name"]));
            }
        }
    }

}
