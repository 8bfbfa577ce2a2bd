/*
 * Final step of the label wizard, where the XSL template of a label is written, previewed, saved
 * and turned into a static file. For action=add, the label definition comes from a session
 * DataTable stored under the plain label name, and the parameter rows come from a second table
 * under "Parm_Table_" plus the name; for action=modify, both come from the database by ID through
 * the lazily created LabelBll. On the first request Page_Load fills the template box, the
 * parameter and system-label chips, the class dropdown and the parameter input fields. Buttons
 * then preview the label, toggle between source and rendered view, go back a step, save, or write
 * the static output file.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.SessionState;
using System.Xml;
using System.Data;
using MelneNex.Common;

public class SeltaRa_Admin_LabelTemplate : MelneNex.Web.Admin.Admin, IRequiresSessionState
{
	protected HtmlGenericControl closeBar;

	protected HtmlGenericControl bar;

	protected Literal ParmList;

	protected TextBox LabelName;

	protected Button ShowButton2;

	protected Button ShowButton3;

	protected Literal ShowPlace;

	protected Button closeB;

	protected Panel Panel1;

	protected TextBox TemplateContent;

	protected DropDownList LabelClassSelect;

	protected Literal SysLabel;

	protected Literal ParmLabel;

	protected Button PreStepButton;

	protected Button FinishButton;

	protected Button CreateLabelButton;

	protected Panel Panel2;

	protected new DefaultProfile Profile
	{
		get
		{
			return (DefaultProfile)Context.Profile;
		}
	}

	protected new ASP.global_asax ApplicationInstance
	{
		get
		{
			return (ASP.global_asax)Context.ApplicationInstance;
		}
	}

	private MelneNex.Web.LabelBll _lb = null;

	/// <summary>
	/// Created on first use with the page's conn and reused for the rest of the request.
	/// </summary>
	protected MelneNex.Web.LabelBll lb
	{
		get
		{
			if (_lb != null)
			{
				return _lb;
			}
			else
			{
				_lb = new MelneNex.Web.LabelBll(conn);
				return _lb;
			}
		}
	}

	/// <summary>
	/// The controls are filled only on the first request; postbacks rely on the values already held
	/// by the controls.
	/// </summary>
	protected void Page_Load(object sender, System.EventArgs e)
	{
		if (!Page.IsPostBack)
		{
			BindPage();
			BingSysLabel();
			DataTable dt = lb.GetLabelType();
			LabelClassSelect.DataSource = dt;
			LabelClassSelect.DataTextField = "Type";
			LabelClassSelect.DataValueField = "Type";
			LabelClassSelect.DataBind();
			// For name=News this gives {HL.Label ID="News" }, the label tag that preview and
			// static generation resolve.
			LabelName.Text = "{HL.Label ID=\"" + Request["name"] + "\" }";
			listParameter();
		}
	}

	//系统标签
	protected void BingSysLabel()
	{
		// Each chip carries its insert text in a value attribute for the client-side cit/dit
		// handlers; dit gets 6 here, 4 for parameter chips and 7 for labels of other classes. Text
		// is appended, so callers clear SysLabel first when rebuilding.
		SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(6)\" class=\"label_square\" value=\"SiteName\">" + "网站名称" + "</div>" + System.Environment.NewLine;
		SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(6)\" class=\"label_square\" value=\"Logo\">" + "网点Logo" + "</div>" + System.Environment.NewLine;
		SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(6)\" class=\"label_square\" value=\"InstallDir\">" + "站点安装路径" + "</div>" + System.Environment.NewLine;
		SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(6)\" class=\"label_square\" value=\"Banner\">" + "网点Banner" + "</div>" + System.Environment.NewLine;
		SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(6)\" class=\"label_square\" value=\"WebMaster\">" + "站长名" + "</div>" + System.Environment.NewLine;
		SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(6)\" class=\"label_square\" value=\"WebMasterEmail\">" + "站长名Email" + "</div>" + System.Environment.NewLine;
		SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(6)\" class=\"label_square\" value=\"SiteUrl\">" + "网站Url" + "</div>" + System.Environment.NewLine;
		SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(6)\" class=\"label_square\" value=\"PageTitle\">" + "当前页面标题" + "</div>" + System.Environment.NewLine;
		SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(6)\" class=\"label_square\" value=\"UserCookies\">" + "曾经登录用户名" + "</div>" + System.Environment.NewLine;
		SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(6)\" class=\"label_square\" value=\"LogingUserName\">" + "当前登录用户名" + "</div>" + System.Environment.NewLine;
		SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(6)\" class=\"label_square\" value=\"LogingUserID\">" + "当前登录用户ID" + "</div>" + System.Environment.NewLine;
		SysLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(6)\" class=\"label_square\" value=\"CopyRight\">" + "版权信息" + "</div>" + System.Environment.NewLine;
	}

	//载入参数
	public void listParameter()
	{
		string xmlDefine;
		if (Fetch.Get("action") == "add" && !string.IsNullOrEmpty(Fetch.Get("name")))
		{
			// This is the definition table under the plain label name, not the "Parm_Table_"
			// parameter table.
			DataTable dt = (DataTable)this.Session[Fetch.Get("name")];

			xmlDefine = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root>";
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				for (int j = 0; j < dt.Columns.Count; j++)
				{
					// Each column becomes an element. Values are escaped with
					// SecurityElement.Escape, except ParmArray, which already holds XML markup and
					// is inserted raw.
					xmlDefine += "<" + dt.Columns[j].ColumnName.ToString() + ">" + (dt.Columns[j].ColumnName == "ParmArray" ? dt.Rows[i][j].ToString() : System.Security.SecurityElement.Escape(dt.Rows[i][j].ToString())) + "</" + dt.Columns[j].ColumnName.ToString() + ">\n";
				}
			}
			xmlDefine += "</root>";
			// Removing the ParmArray wrapper lifts its contents to direct children of root. A
			// ParmArray of <parms><name>n</name><intro>i</intro></parms> becomes root/parms, which
			// the query below reads.
			xmlDefine = xmlDefine.Replace("<ParmArray>", "");
			xmlDefine = xmlDefine.Replace("</ParmArray>", "");
		}
		else
		{
			DataTable p = lb.GetLabelByLabelName(Request["name"]);
			if (!(p.Rows.Count > 0))
			{
				WriteErrMsg("", Language.GetAdminMsg("Common/NotData"), "");
			}
			// In modify mode the stored Define column already holds the full XML definition.
			xmlDefine = p.Rows[0]["Define"].ToString();
			if (xmlDefine == null || xmlDefine == "")
			{
				WriteErrMsg("", "错误的标签！", "");
			}
		}

		//读取参数
		XmlDocument xmlDoc = new XmlDocument();
		// A null resolver keeps LoadXml from fetching external DTDs or entities.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(xmlDefine);
		// Each root/parms node produces one row: its intro is the caption, and its name is both
		// the id and the name of an input that calls SetParam on blur.
		XmlNodeList xnl = xmlDoc.SelectNodes("root/parms");
		ParmList.Text = "";
		if (xnl != null)
		{
			foreach (XmlNode node in xnl)
			{
				XmlNode pName = node.SelectSingleNode("name");
				XmlNode pIntro = node.SelectSingleNode("intro");
				// A parms node needs both a name and an intro child to count as a valid label.
				if (pName == null || pIntro == null)
				{
					WriteErrMsg("", "错误的标签！", "");
				}
				ParmList.Text += "<div style=\"width:100%; text-align:left;\">\n";
				ParmList.Text += "    <div style=\"float:left; width:15%; text-align:right; line-height:25px;\">" + pIntro.InnerXml + "：</div>\n";
				ParmList.Text += "    <div style=\"float:left;\"><input onblur=\"return SetParam(this)\" id=\"" + pName.InnerXml + "\" name=\"" + pName.InnerXml + "\"/></div>\n";
				ParmList.Text += "</div>\n";
			}
		}

		//支持分页标签
		XmlNode enablePage = xmlDoc.SelectSingleNode("/root/EnablePage");
		// Only an EnablePage value of exactly "1" adds the Page and MaxPerPage inputs.
		if (enablePage != null)
		{
			string s = enablePage.InnerXml;
			if (s == "1")
			{
				ParmList.Text += "<div style=\"width:100%; text-align:left;\">\n";
				ParmList.Text += "    <div style=\"float:left; width:15%; text-align:right; line-height:25px;\">当前页：</div>\n";
				ParmList.Text += "    <div style=\"float:left;\"><input id=\"Page\" name=\"Page\"/></div>\n";
				ParmList.Text += "</div>\n";

				ParmList.Text += "<div style=\"width:100%; text-align:left;\">\n";
				ParmList.Text += "    <div style=\"float:left; width:15%; text-align:right; line-height:25px;\">每页显示数：</div>\n";
				ParmList.Text += "    <div style=\"float:left;\"><input onblur=\"return SetParam(this)\" id=\"MaxPerPage\" name=\"MaxPerPage\"/></div>\n";
				ParmList.Text += "</div>\n";
			}
		}
	}

	protected void BindPage()
	{
		// Hooks the textarea into the client-side drag-and-drop that drops chips into the
		// template.
		TemplateContent.Attributes.Add("onmouseup", "dragend();");
		TemplateContent.Attributes.Add("onmousemove", "movePoint();");

		if (!string.IsNullOrEmpty(Fetch.Get("action")))
		{
            DataTable dtParms = new DataTable();
			if (Fetch.Get("action") == "add")
			{
				string Output = "";
				// Without a parameter table in session, Output stays empty and the template box
				// starts blank.
				if (Session["Parm_Table_" + Request["name"]] != null)
				{
                    dtParms = (DataTable)Session["Parm_Table_" + Fetch.Get("name")];

					// Builds an XSL skeleton with one xsl:param per parameter row; rows named
					// count and cid yield <xsl:param name="count" /> and <xsl:param name="cid" />,
					// followed by a template matching /NewDataSet/Table.
					Output = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + System.Environment.NewLine;
					Output = Output + "<xsl:transform version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\" xmlns:hl=\"labelproc\" exclude-result-prefixes=\"hl\">" + System.Environment.NewLine;
					Output = Output + "<xsl:output method=\"html\" />" + System.Environment.NewLine;

					for (int i = 0; i < dtParms.Rows.Count; i++)
					{
						Output = Output + "<xsl:param name=\"" + dtParms.Rows[i]["name"].ToString() + "\" />" + System.Environment.NewLine;
					}
					Output = Output + "<xsl:template match=\"/NewDataSet/Table\">" + System.Environment.NewLine;
					Output = Output + "\t\t在此输入模板代码！" + System.Environment.NewLine;
					Output = Output + "</xsl:template>" + System.Environment.NewLine;
					Output = Output + "</xsl:transform>" + System.Environment.NewLine;
				}
				TemplateContent.Text = Output;
				// A new label has no stored record yet, so static generation is disabled until it
				// is saved.
				CreateLabelButton.Text = "请先保存";
				CreateLabelButton.Enabled = false;
			}
			else if (Fetch.Get("action") == "modify" && Fetch.GetID("ID") > 0)
			{
				int ID = Fetch.GetID("ID");
				DataTable dt = lb.GetLabelByLabelID(ID);
				// Exactly one row is required; the stored Define is then parsed into the parameter
				// table used for the chips below.
				if (dt.Rows.Count == 1)
				{
					TemplateContent.Text = dt.Rows[0]["Template"].ToString();
					dtParms = lb.GetParmDataTable(dt.Rows[0]["Define"].ToString());
					CreateLabelButton.Text = "更新静态标签页";
				}
				else
				{
					WriteErrMsg("", Language.GetAdminMsg("Common/NotData"), "");
				}
			}

			//显示标签参数
			if (dtParms != null && dtParms.Rows.Count > 0)
			{
				foreach (DataRow dr in dtParms.Rows)
				{
					// The chip value is an xsl:value-of on $name with its quotes written as
					// &quot;, so it survives inside the value attribute; the intro is the visible
					// text.
					ParmLabel.Text += "<div onclick=\"cit()\" onmousedown=\"dit(4)\" class=\"label_square\" value=\"<xsl:value-of select=&quot;$" + dr["name"].ToString() + "&quot; />\">" + dr["intro"].ToString() + "</div>";
				}
			}
			else
			{
				// The label name is attribute-encoded before it goes into the link back to the
				// parameter page.
				ParmLabel.Text = "你还没有添加作何参数" + "<a href=\"Admin_LabelParms.aspx?action=add&name=" + HttpUtility.HtmlAttributeEncode(Request["name"]) + "\" class=\"label_square\">" + "添加标签" + "</a>";
			}
		}
	}

	protected void select_LabelClassSelect(object sender, EventArgs e)
	{
		SysLabel.Text = "";
		// The system class rebuilds the fixed chips; any other class lists that class's labels
		// from the database.
		if (LabelClassSelect.SelectedValue == "系统标签")
		{
			BingSysLabel();
		}
		else
		{
			DataTable dt = lb.GetLabelByType(LabelClassSelect.SelectedValue);
			if (dt.Rows.Count > 0)
			{
				foreach (DataRow dr in dt.Rows)
				{
					SysLabel.Text += "<div title=\"" + dr["Name"].ToString() +"\" onclick=\"cit()\" onmousedown=\"dit(7)\" class=\"label_square\" value=\"" + dr["Name"].ToString() + "\">";
					// Names longer than 8 characters show only their first 8, so "NewsListTop"
					// shows "NewsList"; the full name stays in title and value.
					if (dr["Name"].ToString().Length > 8)
					{
						SysLabel.Text += dr["Name"].ToString().Substring(0, 8);
					}
					else
					{
						SysLabel.Text += dr["Name"].ToString();
					}
					SysLabel.Text+="</div>"+System.Environment.NewLine;
				}
			}
		}
	}

	protected void ShowButton_Click(object sender, EventArgs e)
	{
		// Preview needs both a label name and template text; the buttons are then set so that the
		// next toggle shows source.
		if (!string.IsNullOrEmpty(LabelName.Text) && !string.IsNullOrEmpty(TemplateContent.Text))
		{
			ShowPlace.Text = GetLabelHTML();
			ShowButton2.Text = "刷 新";
			ShowButton3.Text = "源 码";
		}
	}

	//效果预览 刷新
	protected void ShowButton_Click2(object sender, EventArgs e)
	{
		if (ShowPlace.Text != "" && ShowPlace.Text != null)
		{
			// The caption of ShowButton3 holds the view state: "源 码" means rendered, so the
			// preview is encoded to show source, and "效 果" reverses that. An empty preview is left
			// alone.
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

	protected void PreStepButton_Click(object sender, EventArgs e)
	{
		if (!string.IsNullOrEmpty(Fetch.Get("action")) && !string.IsNullOrEmpty(Fetch.Get("name")))
		{
			int ID = Fetch.GetID("ID");
			DataTable dt;
			//创建
			if (Fetch.Get("action") == "add")
			{
				dt = (DataTable)Session[Request["name"]];
				// The OutType of the definition picks the previous step: "programe" goes back to
				// the parameter page, and any other value to the SQL builder page. Add reads it
				// from the session table, modify from the database by ID.
				if (StaticFun.IsNull(dt.Rows[0]["OutType"]) == "programe")
				{
					Response.Redirect("Admin_LabelParms.aspx?action=add&id=0&name=" + Request["name"]);
				}
				else
				{
					Response.Redirect("Admin_LabelSqlBuild.aspx?action=add&id=0&name=" + Request["name"]);
				}
			}
			//修改
			else
			{
				dt = lb.GetLabelDefineByLabelID(ID);
				if (StaticFun.IsNull(dt.Rows[0]["OutType"]) == "programe")
				{
					Response.Redirect("Admin_LabelParms.aspx?action=modify&id=" + Request["id"] + "&name=" + Request["name"]);
				}
				else
				{
					Response.Redirect("Admin_LabelSqlBuild.aspx?action=modify&id=" + Request["id"] + "&name=" + Request["name"]);
				}
			}
		}
	}

	//确定提交
	protected void FinishButton_Click(object sender, EventArgs e)
	{
		if (!string.IsNullOrEmpty(Fetch.Get("action")))
		{
			//新建标签
			if (Fetch.Get("action") == "add" && Session[Fetch.Get("name")] != null)
			{
				// Every field except the template comes from the first row of the session
				// definition; the template comes from the textbox.
				DataTable dt = (DataTable)Session[Fetch.Get("name")];
				if (dt.Rows.Count > 0)
				{
					DataRow dr = dt.Rows[0];
					string labelName = dr["Name"].ToString();
					string labelClassName = dr["Type"].ToString();
					string labelIntro = dr["LabelIntro"].ToString();
					string labelDataType = dr["LabelDataType"].ToString();
					string cacheTime = dr["CacheTime"].ToString();
					string labelType = dr["LabelType"].ToString();
					string connStr = dr["ConnStr"].ToString();
					string labelTemplate = TemplateContent.Text;
					string sqlStr = dr["SqlStr"].ToString();
					string pageSqlStr = dr["PageSqlStr"].ToString();
					string parmArray = dr["ParmArray"].ToString();
					string outPutType = dr["OutPutType"].ToString();
					string staticOutPut = dr["StaticOutPut"].ToString();
					if (lb.AddLabel(labelName, labelClassName, labelIntro, labelDataType, cacheTime, labelType, connStr, labelTemplate, sqlStr, pageSqlStr, outPutType, staticOutPut, parmArray))
					{
						// Both session entries for this label are removed only after AddLabel
						// succeeds, so a failed save keeps the wizard data.
						Session.Remove(Fetch.Get("name"));
						Session.Remove("Parm_Table_" + Fetch.Get("name"));
						WriteSuccessMsg("", Language.GetAdminMsg("Common/EditSuccess"), "Admin_Lable.aspx");
					}
				}
			}
			//修改标签
			else if (Fetch.Get("action") == "modify" && Fetch.GetID("ID") > 0)
			{
				int ID = Fetch.GetID("ID");
				string[,] Parms = new string[0, 0];
				// The modify path passes the template text and an empty 0×0 parameter array; all
				// other fields are sent as empty strings.
				if (lb.UpdateLabel(ID, "", "", "", "", "", "", "", TemplateContent.Text, "", "", "", "", "", Parms))
				{
					Response.Redirect("Admin_Lable.aspx");
				}
				else
				{
					WriteErrMsg("", Language.GetAdminMsg("Common/EditFail", "未知"), "");
				}
			}
		}
	}

	//转换标签成HTML格式
	protected string GetLabelHTML()
	{
		string xmlDefine;
		DataTable dt;
		// Builds the definition XML the same way listParameter does; outside add mode an empty
		// definition is passed instead.
		if (Fetch.Get("action") == "add" && Fetch.Get("name") != null)
		{
			dt = (DataTable)Session[Fetch.Get("name")];

			xmlDefine = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root>";
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				for (int j = 0; j < dt.Columns.Count; j++)
				{
					xmlDefine += "<" + dt.Columns[j].ColumnName.ToString() + ">" + (dt.Columns[j].ColumnName == "ParmArray" ? dt.Rows[i][j].ToString() : System.Security.SecurityElement.Escape(dt.Rows[i][j].ToString())) + "</" + dt.Columns[j].ColumnName.ToString() + ">\n";
				}
			}
			xmlDefine += "</root>";
			xmlDefine = xmlDefine.Replace("<ParmArray>", "");
			xmlDefine = xmlDefine.Replace("</ParmArray>", "");
		}
		else
		{
			xmlDefine = "";
		}
		// Renders the label tag against the definition and the current template text for the
		// preview area.
		string s = MelneNex.Web.Template.GetContentFormLabel(LabelName.Text, xmlDefine, TemplateContent.Text, false);
		return s;
	}

	//生成标签页
	protected void CreateLabel_Click(object sender, EventArgs e)
	{
		if (!string.IsNullOrEmpty(LabelName.Text) && !string.IsNullOrEmpty(TemplateContent.Text))
		{
			// Content is generated from the label tag before the output file name is known.
			string content = MelneNex.Web.Template.TransferLabelToHtml(LabelName.Text, false);
            string staticOutPut = "";
            string fileName = "";
			// staticOutPut is still empty here, so htmlPath is only the LabelOutPut folder; the
			// file name is appended when the file is written.
			string htmlPath = Server.MapPath("~/") + "\\Label\\LabelOutPut\\" + staticOutPut;

			DataTable dt;
			if (Request["action"] != null && Request["action"] == "add" && Request["name"] != null)
			{
				dt = (DataTable)Session[Request["name"]];
				if (dt.Rows.Count > 0)
				{
					DataRow dr = dt.Rows[0];
					string outPutType = dr["OutPutType"].ToString();
					staticOutPut = dr["StaticOutPut"].ToString();
				}
				dt.Dispose();
			}
			else if (Fetch.Get("action") == "modify" && Fetch.GetID("ID") > 0)
			{
				int labelID = 0;
				try
				{
					labelID = Fetch.GetID("ID");
					dt = lb.GetLabelByLabelID(labelID);
					if (dt.Rows.Count == 1)
					{
						staticOutPut = dt.Rows[0]["StaticOutPut"].ToString();
					}
					else
					{
						WriteErrMsg("", Language.GetAdminMsg("Common/NotData"), "");
					}
				}
				catch
				{
					WriteErrMsg("", Language.GetAdminMsg("Common/NotData"), "");
				}
			}

			// Nothing is written when no static output name was found.
			if (staticOutPut != "")
			{
				string temp = staticOutPut;
				string[] temps = temp.Split('.');
				// The extension is taken only when the name splits into exactly two parts:
				// "news.js" gives "js", while "a.b.js" gives three parts, leaves fileName empty
				// and skips the JS wrapping.
				if (temps.Length == 2)
				{
					fileName = temps[1];
				}

				//如果是JS文件
				FileIO fso = new FileIO();
				if (fileName.ToLower() == "js")
				{
					//去掉换行符
					content = content.Replace('\r'.ToString(), "");
					content = content.Replace('\n'.ToString(), "");
					// Line breaks are removed and double quotes become single quotes so the
					// content fits one JavaScript string; <a href="x">A</a> becomes
					// document.write("<a href='x'>A</a>");.
					content = "document.write(\"" + content.Replace("\"", "'") + "\");";
				}
				//生成静态页面
				if (fso.CreateTemplateFile(content, htmlPath+ "/" + staticOutPut))
				{
					WriteSuccessMsg("", "标签生成成功！", "Admin_Lable.aspx");
				}
				else
				{
					WriteErrMsg("", Language.Get("Common/Fail", "标签页已被其它进程访问或该标签没有写入权限！"), "");
				}
			}
		}
	}
}
