/*
 * Runs the admin page for editing a static label's template. It shows existing labels, twelve
 * built-in system fields and the label's own parameters as clickable squares. It builds parameter
 * input boxes from the label's XML definition, previews the template, and saves it or generates
 * its static output. For action=add the label data comes from a DataTable kept in Session under
 * the raw name query value; for action=modify it comes from the database through lb, keyed by the
 * id query value. Page_Load does all binding only on the first request, and the button handlers
 * run on postback.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Common;
using MelneNex.Web;
using System.Xml;
using System.Security;

public partial class SeltaRa_Admin_LabelTemplateStatic : MelneNex.Web.Admin.Admin
{
    #region 全局变量
    /// <summary>
    /// Backing field for lb; stays null until lb is first read.
    /// </summary>
    LabelBll _lb = null;
    protected LabelBll lb
    {
        get
        {
            // Lazily creates one LabelBll per page instance with the page's conn, so every later
            // lb call in the same request reuses it.
            if (_lb != null)
                return _lb;
            _lb = new LabelBll(conn);
            return _lb;
        }
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        // All binding happens on the first request only; on postback the literals and dropdown
        // keep their content through view state.
        if (!IsPostBack)
        {
            BindLabelList();
            BindPage();
            DataTable dr = lb.GetLabelType();
            LabelClassSelect.DataSource = dr;
            LabelClassSelect.DataTextField = "Type";
            LabelClassSelect.DataValueField = "Type";
            LabelClassSelect.DataBind();

            // Builds the label tag from the name query value, e.g. name=News gives {HL.Label
            // ID="News" }; GetLabelHTML and CreateLabel_Click read this text back.
            LabelName.Text = "{HL.Label ID=\"" + Request["name"] + "\" }";
            listParameter();
        }
    }
    /// <summary>
    /// Gets the label's XML definition and writes one captioned input per root/parms node into
    /// ParmList.
    /// </summary>
    public void listParameter()
    {
        String xml = null;
        if (Request["action"] != null && Request["action"] == "add" && Request["name"] != null)
        {

            // For add, the label is not yet stored, so its single-row table is read from Session
            // under the name value.
            DataTable dt_Array = (DataTable)Session[Request["name"]];
            xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root>";
            for (int i = 0; i < dt_Array.Rows.Count; i++)
            {
                for (int j = 0; j < dt_Array.Columns.Count; j++)
                {
                    // Each column becomes an element named after it. Values are escaped with
                    // SecurityElement.Escape, except ParmArray, whose text is inserted as markup.
                    xml += "<" + dt_Array.Columns[j].ColumnName.ToString() + ">" +
                        (dt_Array.Columns[j].ColumnName == "ParmArray" ? dt_Array.Rows[i][j].ToString() : SecurityElement.Escape(dt_Array.Rows[i][j].ToString())) +
                        "</" + dt_Array.Columns[j].ColumnName.ToString() + ">\n";
                }
            }
            xml += "</root>";
            // Stripping the ParmArray wrapper tags leaves its inner markup directly under root,
            // where the root/parms query below looks for it.
            xml = xml.Replace("<ParmArray>", "");
            xml = xml.Replace("</ParmArray>", "");

        }
        else
        {
            // Any action other than add reads the stored Define column by label name.
            DataTable lr = lb.GetLabelByLabelName(Request["name"]);

            // Response.End stops the request when no label matches, so Rows[0] below is reached
            // only with a row.
            if (lr.Rows.Count <= 0)
            {
                Response.Write("找不到标签！可能已被删除！");
                Response.End();
            }
            xml = lr.Rows[0]["Define"].ToString();
            if (xml == null || xml == "")
            {
                Response.Write("错误的标签！");
                Response.End();
            }

        }

        XmlDocument xml_Doc = new XmlDocument();
        // With no resolver, LoadXml does not fetch external DTDs or entities referenced by the
        // definition.
        xml_Doc.XmlResolver = null;
        xml_Doc.LoadXml(xml);
        XmlNodeList nodelist = xml_Doc.SelectNodes("root/parms");
        // SelectNodes returns an empty list when nothing matches, so a definition without parms
        // leaves ParmList empty.
        if (nodelist != null)
        {
            ParmList.Text = "";
            foreach (XmlNode xn in nodelist)
            {
                XmlNode xn_name = xn.SelectSingleNode("name");
                XmlNode xn_intro = xn.SelectSingleNode("intro");
                // Every parms node needs both name and intro children; a node missing either ends
                // the response with an error message.
                if (xn_name == null || xn_intro == null)
                {
                    Response.Write("错误的标签参数！");
                    Response.End();
                }
                // 显示已经存在的参数
                ParmList.Text += "<div style=\"width:100%; text-align:left;\">\n";
                // intro becomes the right-aligned caption, and name becomes the input's id and
                // name. The client-side SetParam handler runs when the input loses focus.
                ParmList.Text += "    <div style=\"float:left; width:15%; text-align:right; line-height:25px;\">" + xn_intro.InnerXml + "：</div>\n";
                ParmList.Text += "    <div style=\"float:left;\"><input onblur=\"return SetParam(this)\" id=\"" + xn_name.InnerXml + "\" name=\"" + xn_name.InnerXml + "\"/></div>\n";
                ParmList.Text += "</div>\n";
            }
        }
    }

    /// <summary>
    /// Fills the LabelList, SysLabel and LabelParms literals and sets up CreateLabelButton
    /// according to the action query value.
    /// </summary>
    protected void BindPage()
    {
        // Uses the same empty type that select_LabelClassSelect passes for its catch-all dropdown
        // value, so the list starts with that selection.
        DataTable dt = lb.GetLabelByType("");
        if (dt.Rows.Count > 0)
        {
            foreach (DataRow dr in dt.Rows)
            {
                // The full name goes into title and value. dit(1), dit(0) and dit(2) tell the
                // client which group was clicked: existing labels, system fields or parameters.
                LabelList.Text += @"<div title=""" + dr["Name"].ToString() + @""" onclick=""cit()"" onmousedown=""dit(1)"" class=""label_square"" value=""" + dr["Name"].ToString() + @""">";
                // Only the first 8 characters are shown, so a 12-character name displays 8; the
                // title attribute still carries all 12.
                if (dr["Name"].ToString().Length > 8)
                {
                    LabelList.Text += dr["Name"].ToString().Substring(0, 8);
                }
                else
                {
                    LabelList.Text += dr["Name"].ToString();
                }
                LabelList.Text += "</div>" + Environment.NewLine;
            }
        }

        // The value attribute carries the system field key that the client receives on click.
        SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"SiteName\">网站名称</div>" + Environment.NewLine;
        SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"Logo\">网点Logo</div>" + Environment.NewLine;
        SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"InstallDir\">站点安装路径</div>" + Environment.NewLine;
        SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"Banner\">网点Banner</div>" + Environment.NewLine;
        SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"WebMaster\">站长名</div>" + Environment.NewLine;
        SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"WebMasterEmail\">站长名Email</div>" + Environment.NewLine;
        SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"SiteUrl\">网站Url</div>" + Environment.NewLine;
        SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"PageTitle\">当前页面标题</div>" + Environment.NewLine;
        SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"UserCookies\">曾经登录用户名</div>" + Environment.NewLine;
        SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"LogingUserName\">当前登录用户名</div>" + Environment.NewLine;
        SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"LogingUserID\">当前登录用户ID</div>" + Environment.NewLine;
        SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(0)\" class=\"label_square\" value=\"CopyRight\">版权信息</div>" + Environment.NewLine;

        // Parameter squares and the generate button are set up only when both action and name are
        // present.
        if (Request["action"] != null && Request["name"] != null)
        {
            DataTable dr_Parms = new DataTable();
            if (Request["action"] == "add")
            {
                // For add, parameters come from Session under "Parm_Table_" plus the name. Without
                // that entry dr_Parms stays an empty table and the link branch below is taken.
                if (Session["Parm_Table_" + Request["name"]] != null)
                {
                    dr_Parms = (DataTable)Session["Parm_Table_" + Request["name"]];
                }
                // Generation needs a stored label, so the button stays disabled until the add is
                // saved.
                CreateLabelButton.Text = "请先保存";
                CreateLabelButton.Enabled = false;
            }
            else if (Request["action"] == "modify" && Request["id"] != null && Request["id"] != "0")
            {
                // int.Parse throws on a non-numeric id.
                int dataid = int.Parse(Request["id"]);
                DataTable lr = lb.GetLabelByLabelID(dataid);
                if (lr.Rows.Count == 1)
                {
                    // The stored definition is turned into a table; its name and intro columns
                    // feed the squares below.
                    dr_Parms = lb.GetParmDataTable(lr.Rows[0]["Define"].ToString());
                    if (!IsPostBack)
                    {
                        TemplateContent.Text = lr.Rows[0]["Template"].ToString();
                    }
                }
                CreateLabelButton.Text = "更新静态";
            }
            if (dr_Parms != null && dr_Parms.Rows.Count > 0)
            {
                // Each parameter square uses the name as its value and the intro as its visible
                // text.
                foreach (DataRow dr in dr_Parms.Rows)
                {
                    LabelParms.Text += @"<div onclick=""cit()"" onmousedown=""dit(2)"" class=""label_square"" value=""" + dr["name"].ToString() + @""">" + dr["intro"].ToString() + @"</div>" + Environment.NewLine;
                }
            }
            else
            {
                // With no parameters, a link back to Admin_LabelParms.aspx is shown. It carries
                // the same action plus the URL-encoded name, and the id for modify.
                if (Request["action"] != null && Request["action"] == "modify")
                {
                    LabelParms.Text = "你还没有添加作何参数<a href=\"Admin_LabelParms.aspx?action=modify&name=" + HttpUtility.UrlEncode(Request["name"]) + "&id=" + HttpUtility.UrlEncode(Request["id"]) + "\" class=\"label_square\">添加标签</a>";
                }
                else
                {
                    LabelParms.Text = "你还没有添加作何参数<a href=\"Admin_LabelParms.aspx?action=add&name=" + HttpUtility.UrlEncode(Request["name"]) + "\" class=\"label_square\">添加标签</a>";
                }
            }
        }
    }

    protected void BindLabelParm()
    {
    }


    #region  显示按扭事件处理
    protected void ShowButton_Click(object sender, EventArgs e)
    {
        // Expands the labels in the template text with TransferLabelToHtml and shows the resulting
        // HTML in ShowPlace. The two toggle buttons are set to their refresh and source states.
        if (LabelName.Text != null && TemplateContent.Text != null)
        {
            string copyHtml = MelneNex.Web.Template.TransferLabelToHtml(TemplateContent.Text, false);
            ShowPlace.Text = copyHtml;
            ShowButton2.Text = "刷 新";
            ShowButton3.Text = "源 码";
        }
    }
    protected void ShowButton_Click2(object sender, EventArgs e)
    {
        // Flips ShowPlace between rendered HTML and its encoded source. ShowButton3's text records
        // which state is current, so each encode is undone by exactly one decode.
        if (ShowPlace.Text != "" && ShowPlace.Text != null)
        {
            if (ShowButton3.Text == "源 码")
            {
                ShowPlace.Text = Server.HtmlEncode(ShowPlace.Text);
                ShowButton3.Text = "效 果";
            }
            else if (ShowButton3.Text == "效 果")
            {
                ShowPlace.Text = Server.HtmlDecode(ShowPlace.Text);
                ShowButton3.Text = "源 码";
            }
        }
    }
    #endregion

    protected void select_LabelClassSelect(object sender, EventArgs e)
    {
        // Cleared first because the loop below appends.
        LabelList.Text = "";
        DataTable dt;
        // The catch-all dropdown value maps to an empty type; any other value filters by that
        // type.
        if (LabelClassSelect.SelectedValue == "全部标签")
        {
            dt = lb.GetLabelByType("");
        }
        else
        {
            dt = lb.GetLabelByType(LabelClassSelect.SelectedValue);
        }
        if (dt.Rows.Count > 0)
        {
            foreach (DataRow dr in dt.Rows)
            {
                LabelList.Text += @"<div title=""" + dr["Name"].ToString() + @""" onclick=""cit()"" onmousedown=""dit(1)"" class=""label_square"" value=""" + dr["Name"].ToString() + @""">";
                if (dr["Name"].ToString().Length > 8)
                {
                    LabelList.Text += dr["Name"].ToString().Substring(0, 8);
                }
                else
                {
                    LabelList.Text += dr["Name"].ToString();
                }
                LabelList.Text += "</div>" + Environment.NewLine;
            }
        }
    }
    protected void BindLabelList()
    {
        // Hooks the client-side drag-and-drop handlers onto the template box, so squares dragged
        // from the lists drop into it.
        TemplateContent.Attributes.Add("onmouseup", "dragend();");
        TemplateContent.Attributes.Add("onmousemove", "movePoint();");
    }

    protected void BindJsToControl()
    {
    }
    protected void PreStepButton_Click(object sender, EventArgs e)
    {
        // Returns to the parameter step. For add, id=0 is sent so that page starts without a
        // stored label.
        if (Request["action"] != null)
        {
            if (Request["action"] == "add")
            {
                Response.Redirect("Admin_LabelParms.aspx?action=add&id=0&name=" + Request["name"]);
            }
            else
            {
                Response.Redirect("Admin_LabelParms.aspx?action=modify&id=" + Request["id"] + "&name=" + Request["name"]);
            }
        }
    }

    #region 保存按扭事件处理
    /// <summary>
    /// 保存按扭事件处理
    /// </summary>
    protected void FinishButton_Click(object sender, EventArgs e)
    {
        // Saves the template. For add it builds a new label from the Session row; for modify it
        // sends only the new template for the given id.
        if (Request["name"] != null && Request["name"] != "" && Request["action"] != null)
        {
            if (Request["action"] == "add" && Session[Request["name"]] != null)
            {
                DataTable dr = (DataTable)Session[Request["name"]];
                if (dr.Rows.Count > 0)
                {
                    // Only the first row of the Session table is read; all fields except Template
                    // come from it.
                    DataRow LabelData = dr.Rows[0];
                    string Name = LabelData["Name"].ToString();
                    string Type = LabelData["Type"].ToString();
                    string LabelIntro = LabelData["LabelIntro"].ToString();
                    string LabelDataType = LabelData["LabelDataType"].ToString();
                    string CacheTime = LabelData["CacheTime"].ToString();
                    string LabelType = LabelData["LabelType"].ToString();
                    string Template = TemplateContent.Text;
                    string ParmArray = LabelData["ParmArray"].ToString();
                    //2010-3-7
                    string OutPutType = LabelData["OutPutType"].ToString();
                    string StaticOutPut = LabelData["StaticOutPut"].ToString();

                    // Arguments are positional; the three empty strings fill slots this page never
                    // sets.
                    if (lb.AddLabel(Name, Type, LabelIntro, LabelDataType, CacheTime, LabelType, "", Template, "", "", OutPutType, StaticOutPut, ParmArray))
                    {
                        // Both Session entries are removed only after AddLabel succeeds, so a
                        // failed add keeps the data for another try.
                        Session.Remove(Request["name"]);
                        Session.Remove("Parm_Table_" + Request["name"]);
                        Response.Redirect("Admin_Lable.aspx");
                    }


                }

            }
            else if (Request["action"] == "modify" && Request["id"] != "0")
            {
                // id=0 is excluded above; int.Parse throws on a non-numeric id.
                int id = int.Parse(Request["id"]);

                string[,] Parm_Array = new string[0, 0];
                // Only TemplateContent carries a value; every other field is an empty string and
                // the parameter array is 0 by 0.
                if (lb.UpdateLabel(id, "", "", "", "", "", "", "", TemplateContent.Text, "", "", "", "", "", Parm_Array))
                {
                    Response.Redirect("Admin_Lable.aspx");
                }
                else
                {
                    // On failure a startup alert is registered and the page stays open for a
                    // retry.
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "alert", "<script>alert('保存数据出错！请联系管理员')</script>", false);
                }

            }
        }
    }
    #endregion

    #region 点击创建静态按钮响应事件
    /// <summary>
    /// 创建静态
    /// </summary>
    /// <returns></returns>
    protected string GetLabelHTML()
    {
        // For add, builds the same XML as listParameter but with no escaping. Other actions pass
        // an empty definition.
        string xml = "";
        if (Request["action"] != null && Request["action"] == "add" && Request["name"] != null)
        {
            DataTable dt_Array = (DataTable)Session[Request["name"]];
            xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root>";
            for (int i = 0; i < dt_Array.Rows.Count; i++)
            {
                for (int j = 0; j < dt_Array.Columns.Count; j++)
                {
                    xml += "<" + dt_Array.Columns[j].ColumnName.ToString() + ">" +
                        dt_Array.Rows[i][j].ToString() +
                        "</" + dt_Array.Columns[j].ColumnName.ToString() + ">\n";
                }
            }
            xml += "</root>";
            xml = xml.Replace("<ParmArray>", "");
            xml = xml.Replace("</ParmArray>", "");

        }
        else
        {
            xml = "";
        }

        // The label tag, definition XML and template text are combined by GetContentFormLabel; the
        // false flag matches the one passed to TransferLabelToHtml.
        string labelHtml = Template.GetContentFormLabel(LabelName.Text, xml, TemplateContent.Text, false); //从标签得到Label内容
        return labelHtml;
    }

    /// <summary>
    /// 生成静态
    /// </summary>
    protected void CreateLabel_Click(object sender, EventArgs e)
    {
        string filePath = "";
        // Works only when both the label tag and the template text are non-empty.
        if (LabelName.Text != "" && LabelName.Text != null && TemplateContent.Text != "" && TemplateContent.Text != null)
        {
            switch (Request["action"])
            {
                case "add":
                    if (Request["name"] != null && Request["name"] != "")
                    {
                        // For add, the output path is the StaticOutPut field of the Session row.
                        DataTable dr = (DataTable)Session[Request["name"]];
                        if (dr.Rows.Count > 0)
                        {
                            DataRow LabelData = dr.Rows[0];
                            string StaticOutPut = LabelData["OutPutType"].ToString();
                            filePath = LabelData["StaticOutPut"].ToString();
                        }
                        dr.Dispose();
                    }

                    break;
                case "modify":
                    // For modify, the output path is read from the stored label.
                    if (Request["id"] != null && Request["id"] != "0")
                    {
                        int id = 0;
                        try
                        {
                            // A non-numeric id throws into the catch, which writes the not-found
                            // message.
                            id = int.Parse(Request["id"]);
                            DataTable dr = lb.GetLabelByLabelID(id);
                            if (dr.Rows.Count == 1)
                            {
                                filePath = dr.Rows[0]["StaticOutPut"].ToString();
                            }
                            else
                            {
                                Response.Write("你要找的标签不存在");
                                Response.End();
                            }
                        }
                        catch
                        {
                            Response.Write("你要找的标签不存在");
                            Response.End();
                        }
                    }
                    break;
                default:
                    break;
            }

            // An empty output path means the label is not static; the alert then sends the user
            // back to the label list.
            if (filePath != "" && LabelName.Text != null && LabelName.Text != "")
            {
                // Generation is keyed by Fetch.GetID("id"), not by filePath. On success the
                // message page leads to Admin_Lable.aspx; on failure a localized error is shown.
                if (lb.CreateStaticLabel(Fetch.GetID("id"))) WriteSuccessMsg("", "标签生成成功！", "Admin_Lable.aspx");
                else WriteErrMsg("", Language.Get("Common/Fail", "标签页已被其它进程访问或该标签没有写入权限！"), "");
            }
            else
            {

                Page.ClientScript.RegisterStartupScript(Page.GetType(), "msg", "<script>alert('此标签非静态标签，请重新设置再生成！');location.href='Admin_Lable.aspx'</script>");
            }
        }
    }



    #endregion

}
