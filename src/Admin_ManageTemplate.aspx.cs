/*
 * Lets an admin browse, create, copy, rename, upload and delete files and folders under the
 * configured template directory. Each request turns the Dir query value into a backslash path
 * relative to that root, binds the grid to that folder and disables buttons the admin lacks rights
 * for. The click handlers then act on m_Dir and rebind. Each handler that writes to disk checks
 * its target paths with IsInTemplateDir first. Grid row links are rewritten after binding so that
 * they open a subfolder or a file for editing.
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
using MelneNex.Common;
using System.IO;

public partial class SeltaRa_Admin_ManageTemplate : MelneNex.Web.Admin.Admin
{
    /// <summary>
    /// Current folder relative to the template root. After BindPage it uses backslashes and ends
    /// with one, e.g. "\" for the root itself.
    /// </summary>
    protected string m_Dir = "";
    protected string m_TemplateDir = "" ;
	private FileIO m_fileio = null;

	protected FileIO m_FileIO
	{
		get
		{
			// The getter does not store what it creates, so while m_fileio is null each access
			// builds a new FileIO.
			if(m_fileio == null)  
			{
				return new FileIO();
			}
			else
			{
				return m_fileio;
			}
		}
	}

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(44))
        {
            WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "Template");
            WriteRightErrMsg();
        }
        m_TemplateDir = config["TemplateDir"].ToString().Replace("/", "\\");
        // BindPage also runs on postbacks, so m_Dir is set before any click handler reads it.
        BindPage();
    }
	protected void BindPage()
    {
        if (Request["Dir"] != null && Request["Dir"] != "")
        {
            m_Dir = Request["Dir"];
        }

        if (m_Dir != null && m_Dir != "")
        {
            CurrentDir.Mode = LiteralMode.Encode;
            CurrentDir.Text = m_Dir;
            m_Dir = m_Dir.Replace("\\", "/");
            int nPos = m_Dir.LastIndexOf("/");
            // Example: Dir "/default/css" gives the parent "/default" for the up-link. m_Dir then
            // becomes "\default\css" and gets its trailing backslash below. An empty Dir means the
            // root.
            string m_subDir = m_Dir.Substring(0, nPos);
            GoPrePage.NavigateUrl = "?Dir=" + Server.UrlEncode(m_subDir);
            m_Dir = m_Dir.Replace("/", "\\");
        }
        else
        {
            CurrentDir.Text = "/";
            m_Dir = "\\";
        }
        if (m_Dir.LastIndexOf("\\") != m_Dir.Length - 1)
        {
            m_Dir += "\\";
        }

        // Listing is refused when the combined path, once normalized, falls outside the template
        // root, for example when Dir holds ".." segments.
        if (!IsInTemplateDir(Fetch.GetTruePath(m_TemplateDir + m_Dir)))
        {
            WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
            return;
        }

		GridView1.DataSource = m_FileIO.GetDirectoryInfo(Fetch.GetTruePath( m_TemplateDir + m_Dir));
        GridView1.DataBind();

        if (!admin.CheckAdminPower(45))
        {
            CreateTemplateButton.Enabled = false;
            AddFolder.Enabled = false;
            CreateTem.Enabled = false;
            UploadTem.Enabled = false;
            ReNameButton.Enabled = false;
            AddFolder_Button.Enabled = false;
            UploadTemButton.Enabled = false;
        }
        if (!admin.CheckAdminPower(46))
        {
            DeleteButton.Enabled = false;
        }
    }

    protected void DeleteButton_Click(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(46))
        {
            WriteLog("Delete", Language.GetAdminMsg("Log/Access", "0"), "Template");
            WriteRightErrMsg();
            return;
        }
        string m_IDArray = Request["chkSelect"];
        // When several checkboxes named chkSelect are ticked, the form value holds all of their
        // values joined by commas.
        if (!(string.IsNullOrEmpty(m_IDArray)))
        {
             DeleteTem(m_IDArray);
        }
        GridView1.DataSource =
           m_FileIO.GetDirectoryInfo(Fetch.GetTruePath(m_TemplateDir + m_Dir));
        GridView1.DataBind();
    }
    protected void DeleteButton_Click(object sender, CommandEventArgs e)
    {
        if (!admin.CheckAdminPower(46))
        {
            WriteLog("Delete", Language.GetAdminMsg("Log/Access", "0"), "Template");
            WriteRightErrMsg();
            return;
        }
        if (e.CommandArgument==null)
        {
            return;
        }
        string m_IDArray = e.CommandArgument.ToString();
        if (!(string.IsNullOrEmpty(m_IDArray)))
        {
            DeleteTem(m_IDArray);
        }
        GridView1.DataSource =
           m_FileIO.GetDirectoryInfo(Fetch.GetTruePath(m_TemplateDir + m_Dir));
        GridView1.DataBind();
    }

    protected void DeleteTem(string m_IDArray)
    {
        // Each comma-separated value is URL-decoded and resolved through Fetch.GetTruePath on its
        // own, without m_TemplateDir in front, then checked and deleted in turn. The first path
        // outside the root stops the loop, and entries already processed stay deleted.
        if (m_IDArray.Contains(","))
        {
            string[] Arrstr = m_IDArray.Split(',');
            foreach (string StrID in Arrstr)
            {
                string filePath = Fetch.GetTruePath(Server.UrlDecode(StrID));
                if (!IsInTemplateDir(filePath))
                {
                    WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
                    return;
                }
                m_FileIO.DeleteFileFolder(filePath);
            }
        }
        else
        {
            string filePath = Fetch.GetTruePath(Server.UrlDecode(m_IDArray));
            if (!IsInTemplateDir(filePath))
            {
                WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
                return;
            }
            m_FileIO.DeleteFileFolder(filePath);
        }
    }

    /// <summary>
    /// Compares normalized absolute paths, giving both sides exactly one trailing separator and
    /// ignoring case. The root "C:\site\Template\" does not match the sibling
    /// "C:\site\Template2\a\", while the root itself does match.
    /// </summary>
    private bool IsInTemplateDir(string filePath)
    {
        char[] seps = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        string root = Path.GetFullPath(Fetch.GetTruePath(m_TemplateDir)).TrimEnd(seps) + Path.DirectorySeparatorChar;
        string target = Path.GetFullPath(filePath).TrimEnd(seps) + Path.DirectorySeparatorChar;
        return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Builds the client confirm call for a delete link. It passes '2' when a dot appears after the
    /// first character. Otherwise it passes '1' if any '/'-separated segment resolves to a folder
    /// holding files at any depth, else '0'. Example: "a.html" has its dot at index 1, giving '2'.
    /// </summary>
    public string HasFile(string m_IDArray)
    {
        int i = 0;
        string[] Arrstr = m_IDArray.Split('/');
        if (m_IDArray.IndexOf(".") > 0)
        {
            return "return DeleteFile('2')";
        }
        else
        {
            foreach (string StrID in Arrstr)
            {
                bool isFile =
                    IsExitFile(Fetch.GetTruePath(Server.UrlDecode(StrID)));
                if (isFile)
                {
                    i = 1;
                    break;
                }
            }
            return "return DeleteFile('" + i + "')";
        }
    }

    /// <summary>
    /// 文件夹是否有文件(true:有文件)
    /// </summary>
    private bool IsExitFile(string filePath)
    {
       
        // Returns true as soon as this folder, or any nested subfolder searched depth-first, holds
        // at least one file.
        if (Directory.Exists(filePath) && Directory.GetFiles(filePath).Length>0)
        {
            return true;
        }

        string[] diArr = Directory.GetDirectories(filePath);
        foreach (string strpath in diArr)
        {
            if (IsExitFile(strpath))
            {
                return true;
            }
        }
        return false;
    }

    protected void AddNewTemplateButton_Click(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(45))
        {
            WriteLog("AddNew", Language.GetAdminMsg("Log/Access", "0"), "Template");
            WriteRightErrMsg();
        }

        Response.Redirect("Admin_Template.aspx?action=add&Dir=" + m_Dir);
    }

    protected void AddNewFolder_Click(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(45))
        {
            WriteLog("AddNew", Language.GetAdminMsg("Log/Access", "0"), "Template");
            WriteRightErrMsg();
            return;
        }
        TextBox m_name = (TextBox)AddFolder;
        string Name = m_name.Text;
        // The new folder is placed inside the current folder, and the range check rejects a name
        // that climbs out of the template root.
        string folderPath = Fetch.GetTruePath(m_TemplateDir + m_Dir + "\\" + Name);
        if (!IsInTemplateDir(folderPath))
        {
            WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
            return;
        }
        m_FileIO.CreateFolder(folderPath);
        GridView1.DataSource = m_FileIO.GetDirectoryInfo(Fetch.GetTruePath(m_TemplateDir + m_Dir));
        GridView1.DataBind();
    }

    protected void Copy_OnCommand(object sender, CommandEventArgs e)
    {
        if (!admin.CheckAdminPower(45))
        {
            WriteLog("AddNew", Language.GetAdminMsg("Log/Access", "0"), "Template");
            WriteRightErrMsg();
            return;
        }
        string m_getname = e.CommandName.ToString();
        string m_path = Fetch.GetTruePath(m_TemplateDir + m_Dir);

        // Both the source and the copy, which is named with the fixed prefix before the original
        // name, must lie inside the root. The copy is created in the same folder.
        if (!IsInTemplateDir(m_path + m_getname) || !IsInTemplateDir(m_path + "复件 " + m_getname))
        {
            WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
            return;
        }
        m_FileIO.CopyDirectoryFile(m_path + m_getname, m_path + "复件 " + m_getname);
        GridView1.DataSource = m_FileIO.GetDirectoryInfo(Fetch.GetTruePath(m_TemplateDir + m_Dir));
        GridView1.DataBind();
    }

    protected void ReNameButton_Click(object sender, EventArgs e)
    {
        string oldname = Request["old_name"];
        string newname = ReNameText.Text;
        string path = Fetch.GetTruePath(m_TemplateDir + m_Dir);

        // Renames only when both names are non-empty and differ. ReName receives the new path
        // first and the old path second.
        if (newname != "" && oldname != "" && newname != oldname)
        {
            if (!IsInTemplateDir(path + newname) || !IsInTemplateDir(path + oldname))
            {
                WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
                return;
            }
            m_FileIO.ReName(path + newname, path + oldname);
        }
        GridView1.DataSource = m_FileIO.GetDirectoryInfo(Fetch.GetTruePath(m_TemplateDir + m_Dir));
        GridView1.DataBind();
    }

    protected void UploadTemplate_Click(object sender, EventArgs e)
    {
        if (!admin.CheckAdminPower(45))
        {
            WriteLog("AddNew", Language.GetAdminMsg("Log/Access", "0"), "Template");
            WriteRightErrMsg();
        }

        string fileName = Path.GetFileName(UploadTemplate.PostedFile.FileName);
        if (fileName.LastIndexOf(".") < 0)
        {
            WriteErrMsg("", Language.GetAdminMsg("Template/UpLoadFileErr", CanNotUpLoadTypeMsg.Text.ToString()), "");
            return;
        }
        // Takes the text after the last dot, e.g. "page.tpl.html" yields "html"; a name with no
        // dot was turned away above.
        string fileNameEnd = fileName.Substring(fileName.LastIndexOf(".")).ToString().Replace(".", "");

        // The check is a case-insensitive substring search in the allowed-types text, so an
        // extension passes if that text contains it anywhere.
        if (CanUpLoadType.Text.ToLower().IndexOf(fileNameEnd.ToLower()) < 0)
        {
            WriteErrMsg("", Language.GetAdminMsg("Template/UpLoadFileErr", CanNotUpLoadTypeMsg.Text.ToString()), "");
        }

        string path = Fetch.GetTruePath(m_TemplateDir + m_Dir + fileName);

        if (!IsInTemplateDir(path))
        {
            WriteErrMsg("", Language.GetAdminMsg("Common/ParamErr"), "");
            return;
        }

        try
        {
            m_FileIO.UploadFile(UploadTemplate.PostedFile, path);
        }
        catch (Exception ex)
        {
            // An upload failure is reported with the exception's message. The catch does not
            // return, so execution continues to the rebind below.
            WriteErrMsg("", Language.GetAdminMsg("Template/UpLoadFileErr", ex.Message.ToString()), "");
        }

        GridView1.DataSource = m_FileIO.GetDirectoryInfo(Fetch.GetTruePath(m_TemplateDir + m_Dir));
        GridView1.DataBind();
    }

    protected void GridView1_DataBound(object sender, EventArgs e)
    {
        // This handler runs after the whole grid is bound, which is why it walks GridView1.Rows
        // instead of handling rows one at a time.
        foreach (GridViewRow row in GridView1.Rows)
        {
            if (row.RowType == DataControlRowType.DataRow)
            {
                //当鼠标停留时更改背景色
                row.Attributes.Add("onmouseover", "c=this.style.backgroundColor;this.style.backgroundColor='#E7EDFE'");
                //当鼠标移开时还原背景色
                row.Attributes.Add("onmouseout", "this.style.backgroundColor=c;");
                HyperLink url = (HyperLink)row.Cells[1].FindControl("name_url");
                // The bound NavigateUrl is read back and rewritten. Every occurrence of the
                // template root, in forward-slash form, is removed and "/" is prefixed. Rows whose
                // type cell holds the folder label link back to this page with Dir, and other rows
                // open Admin_Template.aspx in modify mode.
                string name = url.NavigateUrl;
                if (row.Cells[3].Text == "文件夹")
                {
                    url.NavigateUrl = "?Dir=" + Server.UrlEncode("/" + name.Replace(m_TemplateDir.Replace("\\", "/"), ""));
                }
                else
                {
                    url.NavigateUrl = "Admin_Template.aspx?action=modify&Dir=" + Server.UrlEncode("/" + name.Replace(m_TemplateDir.Replace("\\", "/"), ""));
                }
            }
        }
    }
}
