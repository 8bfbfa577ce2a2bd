/*
 * Runs the first step of a label wizard: it shows a label's basic settings, checks them, and
 * either passes them on through Session or saves them directly. BindPage fills the form from the
 * database when an id is given, or from a DataTable kept in Session under the label name when
 * action is add. It then builds the category list and the client script hooks. NextSetp_Click puts
 * the form values in a one-row DataTable, stores it under Session[label name] and redirects to the
 * parameters page, which reads it there. SaveButton_Click writes the edited settings back for an
 * existing label.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Web;
using MelneNex.Web.Admin;

public partial class SeltaRa_Admin_AddLabel : Admin
{
    #region fields
    /// <summary>
    /// Created on first use by the lb property and reused for the rest of the request.
    /// </summary>
    private LabelBll _lb = null;
    #endregion

    #region Properties
        protected LabelBll lb
        {
            get
            {
                // Builds the LabelBll with the page's conn only once per page instance; later
                // reads return the same object.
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
    #endregion

    #region event
    protected void Page_Load(object sender, EventArgs e)
    {
        //检查是否登录且是否有编辑权限
        if (!admin.CheckAdminPower((int)AdminPower.Label))
        {
            // Logs the denied access with the requested id before showing the rights error.
            WriteLog("View", Language.GetAdminMsg("Log/Access",Fetch.GetID("id").ToString()), "Label");
            WriteRightErrMsg();
        }

        // Changing the data source on the client calls display_labelTemplate with the new value
        // and the client ID of the connection box, so the script can reach that box.
        LabelDataSourceSet.Attributes.Add("onchange", "display_labelTemplate(this.value,'" + LabelDataSourceConn.ClientID + "')");

        // Fields are filled only on first load; on postback the posted values are kept so the
        // click handlers read what the user entered.
        if (!IsPostBack)
            BindPage();
    }

    protected void BindPage()
    {
        DataTable dt = new DataTable();
        // A positive id means an existing label: the form is filled from the database, and the
        // save button and the step jump list are shown.
        if (Fetch.GetID("id") > 0)
        {
            int currentLabelID = Fetch.GetID("id");
            SaveButton.Visible = true;
            dt = lb.GetLabelDefineByLabelID(currentLabelID);
            // Assumes the lookup returns a row. For id 5 and name Top the suffix is
            // ?action=modify&id=5&name=Top, which is appended to each wizard page URL below.
            string labelid = "?action=modify&id=" + currentLabelID + "&name=" + Server.UrlEncode(dt.Rows[0]["Name"].ToString());

            //标签向导设置页面

            GoToStep.Visible = true;
            // Picking an entry navigates to its value; the first entry's value # keeps the page
            // where it is.
            GoToStep.Attributes.Add("onchange", "location.href=this.value");
            GoToStep.Items.Add(new ListItem("跳转到其它标签参数设置步骤...", "#"));
            GoToStep.Items.Add(new ListItem("设置标签参数", "Admin_LabelParms.aspx" + labelid));
            // Static labels skip the query step and use the static content page; every other data
            // type gets both the query and content steps.
            if (dt.Rows[0]["LabelDataType"].ToString() != "static")
            {
                GoToStep.Items.Add(new ListItem("设置查询语句", "Admin_LabelSqlBuild.aspx" + labelid));
                GoToStep.Items.Add(new ListItem("设置标签内容", "Admin_LabelTemplate.aspx" + labelid));
            }
            else
            {
                GoToStep.Items.Add(new ListItem("设置标签内容", "Admin_LabelTemplateStatic.aspx" + labelid));
            }
        }
        else if (Fetch.Get("action") == "add")
        {
            //通过向导添加的相关处理
            if (!string.IsNullOrEmpty(Fetch.Get("name")))
            {
                string labelAddSession = Fetch.Get("name");
                // This is the table NextSetp_Click stored under the label name; if the session no
                // longer holds it, dt stays empty and the form keeps its defaults.
                if (Session[labelAddSession] != null)
                {
                    dt = (DataTable)Session[labelAddSession];
                }
            }

        }
        // Only a single-row table fills the form, so the empty DataTable from a plain add leaves
        // every control as it is.
        if (dt.Rows.Count == 1)
        {
            DataRow dr = dt.Rows[0];

            LabelName.Text = dr["Name"].ToString();
            LabelClass.Text = dr["Type"].ToString();
            LabelTemplateType.SelectedValue = dr["LabelType"].ToString();
            LabelIntro.Text = dr["LabelIntro"].ToString();
            LabelDataSourceSet.SelectedValue = dr["LabelDataType"].ToString();
            LabelCacheTime.Text = dr["CacheTime"].ToString();
            LabelDataSourceConn.Text = dr["ConnStr"].ToString();
            // The column checks let a table without OutPutType or StaticOutPut fall back to
            // activity output.
            if ((dt.Columns.Contains("OutPutType")&&dr["OutPutType"].ToString() != null) && dr["OutPutType"].ToString() != "")
            {
                LabelOutPutType.SelectedValue = dr["OutPutType"].ToString();
                if ((dt.Columns.Contains("StaticOutPut")&&dr["StaticOutPut"].ToString() != null) && dr["StaticOutPut"].ToString() != "")
                {
                    string StaticOutPath = dr["StaticOutPut"].ToString();
                    // StaticOutPut is kept as name.extension: index.html splits into index and
                    // html, while a value with no dot or with more than one dot leaves both fields
                    // untouched.
                    string[] parm = StaticOutPath.Split('.');
                    if (parm.Length == 2)
                    {
                        StaticLabelOutPutName.Text = parm[0];
                        StaticLabelOutPutType.SelectedValue = parm[1];
                    }
                }
            }
            else
            {
                LabelOutPutType.SelectedValue = "activity";
            }
            // When OutType has a value it overrides the template type just set from LabelType.
            if (dr["OutType"].ToString() != "")
            {
                LabelTemplateType.SelectedValue = dr["OutType"].ToString();
            }


        }

        //绑定标签分类下拉表
        DataTable dt2 = lb.GetLabelType();
        // The category list is bound on every first load, whether or not a label was found;
        // picking a category copies it into the LabelClass text box on the client.
        if (dt2.Rows.Count > 0)
        {
            LabelClassSelect.DataSource = dt2;
            LabelClassSelect.DataTextField = "Type";
            LabelClassSelect.DataValueField = "Type";
            LabelClassSelect.DataBind();
            LabelClassSelect.Attributes.Add("onchange", "document.getElementById('" + LabelClass.ClientID + "').value=this.value");
        }
        LabelOutPutType.Attributes.Add("onchange", "ShowLabelType(this.value)");
        // Emits a script call with the current output type, so the page shows the matching fields
        // on load before any change event fires.
        show_label_type_js.Text = "<script type=\"text/javascript\">ShowLabelType('" + LabelOutPutType.SelectedValue + "')</script>";

    }

    /// <summary>
    /// Validates name and category, rejects a duplicate name, then hands the form values to the
    /// next wizard step through Session. Each failed check writes its message and returns without
    /// redirecting.
    /// </summary>
    protected void NextSetp_Click(object sender, EventArgs e)
    {
        if (LabelName.Text == "" || LabelName.Text == null)
        {
            LabelNameErr.Text = "<font color='red'>请输入标签名称！</font>";
            return;
        }
        else
        {
            LabelNameErr.Text = "";
        }
        if (LabelClass.Text == "" || LabelClass.Text == null)
        {
            LabelClassErr.Text = "<font color='red'>请输入标签分类，方便查找！</font>";
            return;
        }
        else
        {
            LabelClassErr.Text = "";
        }
        DataTable labelTable = new DataTable();

        labelTable = lb.GetLabelByLabelName(LabelName.Text);
        if (labelTable.Rows.Count > 0)
        {
            // A name match counts as a duplicate when adding, or when modifying and the found
            // row's ID differs from the edited label; a match on the label's own ID passes.
            if ((Fetch.GetID("ID") != Convert.ToInt32(labelTable.Rows[0]["ID"]) && Fetch.Get("action") == "modify") || Fetch.Get("action") == "add")
            {
                LabelNameErr.Text = "<font color='red'>标签名称重复！</font>";
                return;
            }
            else
            {
                LabelNameErr.Text = "";
            }
        }
        else
        {
            LabelNameErr.Text = "";
        }

        // The columns mirror the ones BindPage reads back, so the table can round-trip through
        // Session when the user returns to this step.
        DataTable dt = new DataTable();
        dt.Columns.Add("Name");
        dt.Columns.Add("Type");
        dt.Columns.Add("LabelType");
        dt.Columns.Add("LabelIntro");
        dt.Columns.Add("OutType");
        dt.Columns.Add("LabelDataType");
        dt.Columns.Add("CacheTime");
        dt.Columns.Add("ConnStr");
        dt.Columns.Add("ParmArray");
        dt.Columns.Add("LabelContent");
        dt.Columns.Add("SqlStr");
        dt.Columns.Add("PageSqlStr");
        dt.Columns.Add("EnablePage");
        dt.Columns.Add("OutPutType");
        dt.Columns.Add("StaticOutPut");
        DataRow dr = dt.NewRow();
        dr["Name"] = LabelName.Text;
        dr["Type"] = LabelClass.Text;
        dr["LabelType"] = LabelTemplateType.SelectedValue;
        dr["LabelIntro"] = LabelIntro.Text;
        dr["LabelDataType"] = LabelDataSourceSet.SelectedValue;
        dr["CacheTime"] = LabelCacheTime.Text;
        dr["ConnStr"] = LabelDataSourceConn.Text;
        // OutType takes the same value as LabelType, defaulting to simple when nothing is
        // selected.
        dr["OutType"] = LabelTemplateType.SelectedValue;
        if (LabelTemplateType.SelectedValue == null || LabelTemplateType.SelectedValue == "")
        {
            dr["OutType"] = "simple";
        }

        dr["OutPutType"] = LabelOutPutType.SelectedValue;
        // Joined back into name.extension; an empty name still gives a leading dot, such as .html.
        dr["StaticOutPut"] = StaticLabelOutPutName.Text + "." + StaticLabelOutPutType.SelectedValue;


        dt.Rows.Add(dr);
        // The Session key is the label name itself, which the redirect passes as the name
        // parameter so the next page can find this table.
        Session[LabelName.Text] = dt;
        // An existing label keeps its id in the redirect; a new one passes id=0 with action=add.
        if (Fetch.GetID("id") > 0)
        {
            Response.Redirect("Admin_LabelParms.aspx?action=modify&id=" + Request["id"] + "&name=" + Server.UrlEncode(LabelName.Text));
        }
        else
        {
            Response.Redirect("Admin_LabelParms.aspx?action=add&id=0&name=" + Server.UrlEncode(LabelName.Text));
        }
    }

    /// <summary>
    /// Saves the basic settings of an existing label straight to the database, outside the wizard.
    /// The ID must be non-zero and the name must not belong to another label.
    /// </summary>
    protected void SaveButton_Click(object sender, EventArgs e)
    {
        int ID = Fetch.GetID("ID");
        if (ID == 0)
        {
            WriteErrMsg("", Language.Get("Common/LostParam", "ID"), "");
        }

        DataTable labelTable = new DataTable();
        labelTable = lb.GetLabelByLabelName(LabelName.Text);
        if (labelTable.Rows.Count > 0)
        {
            if (ID != Convert.ToInt32(labelTable.Rows[0]["ID"]))
            {
                LabelNameErr.Text = "<font color='red'>标签名称重复！</font>";
                return;
            }
            else
            {
                LabelNameErr.Text = "";
            }
        }
        else
        {
            LabelNameErr.Text = "";
        }


        DataTable dateTable = lb.GetLabelDefineByLabelID(ID);
        DataRow dr = dateTable.Rows[0];

        string LabelName2 = LabelName.Text;
        string LabelClass2 = LabelClass.Text;
        string LabelIntro2 = LabelIntro.Text;
        string LabelDataSourceSet2 = LabelDataSourceSet.SelectedValue;
        string LabelCacheTime2 = LabelCacheTime.Text;
        // An empty template type is stored as simple, the same default NextSetp_Click uses.
        string breakSkeleton = LabelTemplateType.SelectedValue;
        string LabelDataSourceConn2 = LabelDataSourceConn.Text;
        string LType2 = LabelOutPutType.SelectedValue;
        string StaticOutPut2 = StaticLabelOutPutName.Text + "." + StaticLabelOutPutType.SelectedValue;

        string[,] parms = new string[0, 0];
        if (breakSkeleton == null || breakSkeleton == "")
        {
            breakSkeleton = "simple";
        }
        // Passes four empty strings and an empty 0 by 0 parameter array along with the form
        // values; only a true result shows the success message.
        if (lb.UpdateLabel(ID, LabelName2, LabelClass2, LabelIntro2, LabelDataSourceSet2, LabelCacheTime2, breakSkeleton, LabelDataSourceConn2, "", "", "", "", LType2, StaticOutPut2, parms))
        {
            WriteSuccessMsg("", Language.GetAdminMsg("Common/EditSuccess"), "Admin_Lable.aspx");
        }
    }
    #endregion
}
