/*
 * Runs an admin page that lists, adds, edits and deletes rows of the HL_Dictionary table, where
 * each row ties a title, display text and stored value to a table and column of the database. On
 * first load the query-string action picks either the paged, searchable list or the add/edit form.
 * The form's table and column drop-downs are filled from the SQL Server catalog views. The
 * linkHead field is state shared across one request: GetQuery appends the search term to it, and
 * the page links and delete redirects append it to their URLs. Saving checks for a duplicate value
 * when adding, then builds a model from the form and adds or updates it through the business
 * layer.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web.Admin;
using MelneNex.Data.Bll;
using MelneNex.Data.Model;
using MelneNex.Web;

public partial class Admin_Admin_Dictionary : Admin
{ 
    /// <summary>
    /// Starts empty on every request and is only appended to by GetQuery, so it carries the search
    /// filter only after BindDictionary has run in the same request.
    /// </summary>
    string linkHead = "";
    /// <summary>
    /// Base address of this page, to which the filter and page parameters are appended for page
    /// links and post-save redirects.
    /// </summary>
    string beforeUrl = "Admin_Dictionary.aspx?MenuID=6&MenuName=&#x7CFB;&#x7EDF;&FileName=字典表管理";
    /// <summary>
    /// 当前动作
    /// </summary>
    public string ActionTab
    {
        // Re-read from the query string on every get, so a value given to the setter is replaced
        // on the next read; a missing action gives an empty string, which ShowPanelDisplay treats
        // as the list view.
        get
        {
            if (Request.QueryString["action"] != null)
            {
                actionTab = Request.QueryString["action"].Trim();
            }
            else
            {
                actionTab = "";
            }
            return actionTab;
        }
        set { actionTab = value; }
    }
    string actionTab = "";
    int fieldID = 0;
    /// <summary>
    /// 字段编号
    /// </summary>
    public int FieldID
    {
        // When fieldID is in the query string it overwrites the stored value on each read;
        // otherwise the last stored value is returned, 0 by default.
        get
        {
            if (Request.QueryString["fieldID"] != null)
            {
                fieldID = Convert.ToInt32(Request.QueryString["fieldID"].Trim());
            }
            return fieldID;
        }
        set { fieldID = value; }
    }
   

    protected void Page_Load(object sender, EventArgs e)
    {
        // Checked on every request, postbacks included; the denied access is logged before the
        // rights error is written.
        if (!admin.CheckSuperAdmin())
        {
            WriteLog("Modidy", Language.GetAdminMsg("Log/Access", "0"), "Admin_Dictionary");
            WriteRightErrMsg();
        }
        // Panels are chosen only on the first load; on postbacks the controls keep their state and
        // the event handlers rebind what they need.
        if (!IsPostBack)
        {
            ShowPanelDisplay(ActionTab);
        }
    }

    /// <summary>
    /// 显示面板
    /// </summary>
    /// <param name="DisplayName"></param>
    protected void ShowPanelDisplay(string DisplayName)
    {
        switch (DisplayName)
        {
            case "addinfo":
                pnlManage.Visible = false;
                pnlAddOrEditInfo.Visible = true;
                lblAddOrEditTitle.Text = "添加字典表信息";
                BindTableName();
                break;
            case "editinfo":
                pnlManage.Visible = false;
                pnlAddOrEditInfo.Visible = true;
                lblAddOrEditTitle.Text = "修改字典表信息";
                BindTableName();
                // The table list must be bound before InitPage, because InitPage selects the
                // stored table in that list and then loads its columns.
                InitPage();
                break;
            default:
                pnlManage.Visible = true;
                pnlAddOrEditInfo.Visible = false;
                BindDictionary();
                break;
        }
    }

    /// <summary>
    /// 绑定字典数据
    /// </summary>
    protected void BindDictionary()
    {
        string QueryStr = string.Empty;
        string OrderStr = string.Empty;
        QueryStr = GetQuery();
        OrderStr = GetQueryByOrder();

        int pageIndex = gvManage.PageIndex;
        // A pageindex query value, as used in the page links, is taken as one-based and 0 becomes
        // 1; e.g. pageindex=3 with a page size of 20 gives records 41 to 60 below.
        if (Fetch.Get("pageindex") != null)
        {
            pageIndex = Fetch.GetID("pageindex");
            if (pageIndex == 0)
            {
                pageIndex = 1;
            }
        }

        // The "where 1=1" lets GetQuery append "and ..." clauses without a special first case, and
        // both the count and the page query share this text so the total matches the filtered
        // rows.
        string countStr = " from HL_Dictionary where 1=1 ";
        int pageSize = gvManage.PageSize;
        ClientByPage ClientList = new ClientByPage();
        int countList = ClientList.GetListCount("select count(*)" + countStr + QueryStr);
        int nStartRecord = (pageIndex - 1) * pageSize + 1;
        int nEndRecord = pageIndex * pageSize;
        // The order from GetQueryByOrder goes inside the OVER clause, numbering the filtered rows
        // in a column named row that is passed to GetListPage with the start and end record
        // numbers.
        string strFld = "ROW_NUMBER() OVER (" + OrderStr + ") as row,* ";
        string strSQL = "select " + strFld + countStr + QueryStr;
        DataTable q_dt = ClientList.GetListPage(strSQL, "row", nStartRecord, nEndRecord);

        gvManage.DataSource = q_dt;
        gvManage.DataBind();

        CurrPageLinks upl = new CurrPageLinks();
        // The URL ends in the bare parameter name pageindex, preceded by any search filter kept in
        // linkHead.
        string pageUrl = this.beforeUrl + this.linkHead + "&pageindex";
        ltrPagePanel.Text = upl.CurrPageLink(pageIndex, pageSize, countList, "条记录&nbsp;&nbsp;每页&nbsp;" + pageSize + "&nbsp;条记录", pageUrl);
    }

    private string GetQuery()
    {
        string queryStr = "";

        // A TitleS query value from a page link takes precedence and is copied into the search
        // box; otherwise the box's posted text is used.
        string titleS = Fetch.Get("TitleS");
        if (!string.IsNullOrEmpty(titleS))
        {
            txtSearchTitle.Text = titleS;
        }
        else
        {
            titleS = txtSearchTitle.Text;
        }
        if (!string.IsNullOrEmpty(titleS))
        {
            // Single quotes are doubled so the term stays inside the SQL string literal, e.g.
            // O'Neil becomes like '%O''Neil%'.
            queryStr += " and Title like '%" + titleS.Replace("'", "''") + "%'";
            this.linkHead += "&TitleS=" + Server.UrlEncode(titleS);
        }
        return queryStr;
    }

    private string GetQueryByOrder()
    {
        // Fixed ordering, used only inside ROW_NUMBER's OVER clause, not at the end of the query.
        string queryStr = "order by FieldID,TableName desc";
        return queryStr;
    }

    protected void gvManage_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // The row's previous background is kept in the client variable c so the mouseout
            // handler can restore it.
            e.Row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
        }
    }

    protected void gvManage_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // BindDictionary still prefers a pageindex query value over this GridView index when one
        // is present.
        this.gvManage.PageIndex = e.NewPageIndex;
        BindDictionary();
    }

    protected void Button_Command(object sender, CommandEventArgs e)
    {
        string memType = e.CommandName;
        string pageUrl = this.linkHead + "&pageindex";

        if (memType == "DelInfo")
        {
            string MemID = e.CommandArgument.ToString();
            // Nothing happens, neither message nor redirect, when the argument is empty or no
            // record has that ID; the argument must be an integer string.
            if (!string.IsNullOrEmpty(MemID))
            {
                MelneNex.Data.Model.Dictionary model = MelneNex.Data.Bll.Dictionary.instance.GetModel(Convert.ToInt32(MemID));
                if (model != null)
                {
                    bool isOk = MelneNex.Data.Bll.Dictionary.instance.Delete(Convert.ToInt32(MemID));
                    if (isOk)
                    {
                        WriteSuccessMsg("", "删除成功！", beforeUrl + pageUrl);
                    }
                    else
                    {
                        WriteErrMsg("", "删除失败！", beforeUrl + pageUrl);
                    }
                }
            }
        }
    }

    protected void SeachBut_Click(object sender, EventArgs e)
    {
        BindDictionary();
    }

    private void BindFieldName()
    {
        ddlFieldName.Items.Clear();
        // The placeholder item has an empty value, so choosing it leaves the column list empty.
        if (ddlTableName.SelectedValue.Trim() != "")
        {
            // Column names come from sys.columns, matched by the object_id of the chosen table in
            // sys.tables; quotes in the name are doubled.
            string sql = "select name from sys.columns where object_id in (select object_id from  sys.tables where name='" + ddlTableName.SelectedValue.Trim().Replace("'", "''") + "')";
            DataTable dt = conn.GetDataTable(sql);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string FieldName = dt.Rows[i]["name"].ToString();
                ListItem item = new ListItem();
                item.Text = FieldName;
                item.Value = FieldName;
                ddlFieldName.Items .Add (item );
            }
        }
    }

    private void BindTableName()
    {
        ddlTableName.Items.Clear();
        string sql = "select * from sys.tables order by name asc";
        DataTable dt = conn.GetDataTable(sql);
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            string TableName = dt.Rows[i]["name"].ToString();
            ListItem item = new ListItem();
            item.Text = TableName;
            item.Value = TableName;
            ddlTableName.Items.Add(item);
        }
        // Inserted after the loop at index 0 so the placeholder is listed first and selected by
        // default.
        ddlTableName.Items.Insert(0, new ListItem("——请选择——", ""));
    }

    protected void ddlTableName_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Rebuilding the column list drops any column chosen before the table changed.
        BindFieldName();
    }

    private void InitPage()
    {
        // Only a positive ID loads a record; an unknown ID leaves the form blank. The table must
        // be selected and its columns rebuilt before the stored column can be selected, since the
        // column list is empty until then.
        if (FieldID > 0)
        {
            MelneNex.Data.Model.Dictionary dictionary = MelneNex.Data.Bll.Dictionary.instance.GetModel(FieldID);
            if (dictionary != null)
            {
                StaticFunApp.ddlSelect(ddlTableName, dictionary.TableName);
                BindFieldName();
                StaticFunApp.ddlSelect(ddlFieldName, dictionary.FieldName);
                txtTitle.Text = dictionary.Title;
                txtFieldText.Text = dictionary.FieldText;
                txtFieldValue.Text = dictionary.FieldValue;
                txtFieldValue.Enabled = false;  // 修改时不能改动实际值
            }
        }
    }

    private MelneNex.Data.Model.Dictionary GetInfoModel()
    {
        // FieldID is left unset here; btnSave_Click sets it for edits. Drop-down values are
        // trimmed, text box values are not.
        MelneNex.Data.Model.Dictionary dictionary = new MelneNex.Data.Model.Dictionary();
        string tableName = this.ddlTableName.SelectedValue.Trim();
        string fieldName = this.ddlFieldName.SelectedValue.Trim();
        string title = this.txtTitle.Text;
        string fieldText = this.txtFieldText.Text;
        string fieldValue = this.txtFieldValue.Text;
        dictionary.TableName = tableName;
        dictionary.FieldName = fieldName;
        dictionary.Title = title;
        dictionary.FieldText = fieldText;
        dictionary.FieldValue = fieldValue;
        return dictionary;
    }

    private bool CheckInput()
    {
        bool isOk = true;
        // Only adds are checked: an existing entry with the same trimmed value blocks the save,
        // and the message names its table, column and title. Edits skip this check.
        if (ActionTab == "addinfo")
        {
            MelneNex.Data.Model.Dictionary dictionary = MelneNex.Data.Bll.Dictionary.instance.GetDictionary(txtFieldValue.Text.Trim());
            if (dictionary != null)
            {
                MessageBox.Show(this, "字段的实际值不能重复!在" + dictionary.TableName + "表中字段为" + dictionary.FieldName + ",名称为" + dictionary.Title + "存在字段的实际值！");
                isOk = false;
            }
        }
        return isOk;
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (CheckInput())
        {
            MelneNex.Data.Model.Dictionary diction = GetInfoModel();
            // ActionTab is still read from the page's query string on postback, so the mode chosen
            // on first load also drives the save.
            switch (ActionTab)
            {
                case "addinfo":
                    // Add counts as successful only when it returns a positive number; success
                    // redirects to the unfiltered list, failure shows the error with no redirect
                    // address.
                    int nOkAdd = MelneNex.Data.Bll.Dictionary.instance.Add(diction);
                    if (nOkAdd > 0)
                    {
                        WriteSuccessMsg("", "字典表添加成功！", beforeUrl);
                    }
                    else
                    {
                        WriteErrMsg("", "字典表添加失败！", "");
                    }
                    break;
                case "editinfo":
                    // The fieldID from the query string identifies the row to update.
                    diction.FieldID = FieldID;
                    bool isOkUpdate = MelneNex.Data.Bll.Dictionary.instance.Update(diction);
                    if (isOkUpdate)
                    {
                        WriteSuccessMsg("", "字典表修改成功！", beforeUrl);
                    }
                    else
                    {
                        WriteErrMsg("", "字典表修改失败！", "");
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
