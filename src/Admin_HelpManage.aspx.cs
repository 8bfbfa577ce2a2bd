/*
 * Super-admin editor for help entries stored in App_Data/Help.config, where each child of the root
 * element is one entry. The element name is its "sys" key, the title attribute its heading and the
 * inner text its content. Without a sys value or action=add in the query, the page lists all
 * entries; otherwise it shows the form, in insert mode for add or bound to one entry. Each handler
 * loads the file afresh, changes the document, saves it and ends with a message pointing back to
 * the list.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;

using MelneNex.Common;
using MelneNex.Web;

public class SeltaRa_Admin_HelpManage : MelneNex.Web.Admin.Admin
{
    protected GridView GridView1;

    protected FormView FormView1;

    /// <summary>
    /// The sys query value, read on every request so the form binding can find its entry.
    /// </summary>
    private string sysstr = "";



    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.admin.CheckSuperAdmin())
        {
            this.WriteRightErrMsg();
        }
        sysstr = Fetch.Get("sys");
        if (!IsPostBack)
        {

            if (sysstr != string.Empty || Fetch.Get("action") == "add")
            {
                GridView1.Visible = false;
                FormView1.Visible = true;
                if (Fetch.Get("action") == "add")
                    FormView1.DefaultMode = FormViewMode.Insert;
                else
                    BindFormView1();
            }
            else
            {
                BindList();
            }
        }
    }
    protected void BindList()
    {
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver set, external DTDs and entities referenced by the file are not fetched
        // while loading.
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(Server.MapPath("~/") + "App_Data/Help.config");


        DataTable dt = new DataTable();

        dt.Columns.Add("sys");
        dt.Columns.Add("title");
        dt.Columns.Add("info");
        foreach (XmlNode node in xmlDoc.DocumentElement)
        {

            // Each child must be an element with a title attribute. Otherwise the attribute
            // indexer returns null and reading InnerText throws.
            object[] row = { node.Name, node.Attributes["title"].InnerText, node.InnerText };
            dt.Rows.Add(row);

        }
        ////返回数据集
        GridView1.DataSource = dt;

        GridView1.DataBind();

    }
    protected void BindFormView1()
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(Server.MapPath("~/") + "App_Data/Help.config");


        DataTable dt = new DataTable();

        dt.Columns.Add("sys");
        dt.Columns.Add("title");
        dt.Columns.Add("info");

        // The document element must be named root for the path to match. An unknown key leaves the
        // table empty, so the form binds no row.
        XmlNode node = xmlDoc.SelectSingleNode("root/" + sysstr);

        if (node != null)
            dt.Rows.Add(node.Name, node.Attributes["title"].InnerText, node.InnerText);
        ////返回数据集
        FormView1.DataSource = dt;

        FormView1.DataBind();

    }

    protected void OnSubmit(object sender, EventArgs e)
    {

        TextBox txtO_Msys = (TextBox)FormView1.FindControl("O_TxtSys");
        TextBox txtMsys = (TextBox)FormView1.FindControl("TxtSys");
        TextBox txttitle = (TextBox)FormView1.FindControl("TxtTitle");
        TextBox txtinfo = (TextBox)FormView1.FindControl("TxtInfo");

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(Server.MapPath("~/") + "App_Data/Help.config");
        // O_TxtSys holds the key the entry was loaded under, and TxtSys the possibly edited key.
        XmlNode node = xmlDoc.SelectSingleNode("root/" + txtO_Msys.Text);
        // A renamed key needs a new element, since an element's name cannot change; ReplaceChild
        // keeps the entry at its old position. CreateElement throws an XmlException for a key that
        // is not a valid XML name.
        if (node.Name != txtMsys.Text)
        {
            XmlNode newnode = xmlDoc.CreateElement(txtMsys.Text);

            newnode.InnerText = txtinfo.Text;

            XmlAttribute _attr = newnode.OwnerDocument.CreateAttribute("title");

            _attr.InnerText = txttitle.Text;

            newnode.Attributes.Append(_attr);

            xmlDoc.DocumentElement.ReplaceChild(newnode, node);
        }
        else
        {
            node.Attributes["title"].InnerText = txttitle.Text;

            node.InnerText = txtinfo.Text;
        }


        try
        {
            xmlDoc.Save(Server.MapPath("~/") + "App_Data/Help.config");

        }
        catch (Exception ex)
        {
            this.WriteErrMsg("", Language.Get("Common/Fail", ex.Message), "");
        }
        this.WriteSuccessMsg("", Language.Get("Common/Success"), "Admin_HelpManage.aspx");

    }

    protected void OnSubmitOnInsert(object sender, EventArgs e)
    {

        TextBox txtsys = (TextBox)FormView1.FindControl("TxtSys");
        TextBox txttitle = (TextBox)FormView1.FindControl("TxtTitle");
        TextBox txtinfo = (TextBox)FormView1.FindControl("TxtInfo");



        // Each check registers the same "msg" script key and returns, so only the first empty
        // field is reported.
        if (string.IsNullOrEmpty(txtsys.Text.Trim()))
        {
            Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('系统标记不能为空！');</script>");
            return;
        }

        if (string.IsNullOrEmpty(txttitle.Text.Trim()))
        {
            Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('标题不能为空！');</script>");
            return;
        }
        if (string.IsNullOrEmpty(txtinfo.Text.Trim()))
        {
            Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "msg", "<script>alert('内容不能为空！');</script>");
            return;
        }

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(Server.MapPath("~/") + "App_Data/Help.config");
        XmlNode node = xmlDoc.SelectSingleNode("root/" + txtsys.Text);
        // An existing element with the same key is reported as a duplicate.
        if (node != null)
        {
            this.WriteErrMsg("", "系统标记重复！", "");
        }
        node = xmlDoc.CreateElement(txtsys.Text);

        XmlAttribute _attr = node.OwnerDocument.CreateAttribute("title");

        _attr.InnerText = txttitle.Text;
            
        node.Attributes.Append(_attr);

        node.InnerText = txtinfo.Text;

        // New entries are appended, so they show last in the list.
        xmlDoc.DocumentElement.AppendChild(node);

        try
        {
            xmlDoc.Save(Server.MapPath("~/") + "App_Data/Help.config");

        }
        catch (Exception ex)
        {
            this.WriteErrMsg("", Language.Get("Common/Fail", ex.Message), "");
        }
        this.WriteSuccessMsg("", Language.Get("Common/Success"), "Admin_HelpManage.aspx");

    }

    protected void DelHelp(object sender, CommandEventArgs e)
    {
        if (e.CommandName != null)
        {
            // CommandName carries the key of the entry to remove; an empty key does nothing.
            string id = e.CommandName.ToString();

            if (id != "")
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(Server.MapPath("~/") + "App_Data/Help.config");
                XmlNode node = xmlDoc.SelectSingleNode("root/" + id);

                xmlDoc.DocumentElement.RemoveChild(node);
                try
                {
                    xmlDoc.Save(Server.MapPath("~/") + "App_Data/Help.config");
                }
                catch (Exception ex)
                {
                    this.WriteErrMsg("", Language.Get("Common/Fail", ex.Message), "");
                }
                this.WriteSuccessMsg("", Language.Get("Common/Success"), "Admin_HelpManage.aspx");

            }

        }
    }
}
