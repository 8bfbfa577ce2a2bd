/*
 * Lets an administrator browse the template install folder and install a template project from one
 * of its .config files. Page_Load checks the template permission, then BingFile resolves the
 * requested path under InstallDir, confines it to that root, and renders a drop-down of top-level
 * folders, a folder tree, and the subfolders and .config files of the current folder. Paths travel
 * as backslash-separated strings that begin with a backslash. Clicking install loads the chosen
 * XML, stores it as a project named after the file, then adds each skin it lists.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using MelneNex.Web.Admin;
using MelneNex.Common;
using MelneNex.Web;
public class SeltaRa_Admin_TemProjectInstall : Admin
{
    protected DropDownList FileList;
    protected Label conlist;
    protected Literal RootList;
    protected Literal FileNamelist;
    protected TextBox filename;
    protected Button OK;
    protected HtmlForm form1;
    /// <summary>
    /// Current path with backslashes doubled, filled only when the folder exists.
    /// </summary>
    protected string DefaultPath = "";
    protected string bojText = "ss";
    /// <summary>
    /// Request's style value; "1" leaves out the go-up entry in the file list.
    /// </summary>
    protected string style = "0";
    protected void Page_Load(object sender, EventArgs e)
    {
        // Without the template permission the access is logged and a rights error is written.
        if (!admin.CheckAdminPower(ECPower.PBTemP))
        {
            this.WriteLog(ECLog.View, Language.GetAdminMsg("Log/Access", "0"), ECLogType.Template.ToString());
            this.WriteRightErrMsg();
        }
        bojText = Request["obj"];
        style = Request["style"];
        BingFile(Request["path"]);
        FileList.Attributes.Add("onchange", "infiler(this.value)");
    }
    protected void BingFile(string path)
    {
        string up = "";
        string rootpath = null;
        rootpath = InstallDir;
        if (string.IsNullOrEmpty(rootpath))
        {
            this.WriteErrMsg("", Language.GetAdminMsg("Template/ProjPathErr"), "");
        }

        // The request path is appended to the mapped root with backslashes turned to slashes, e.g.
        // \Blue\Html becomes /Blue/Html.
        string nodepath = Fetch.GetTruePath(rootpath) + (path ?? "").Replace('\\', '/');
        DirectoryInfo fp;
        try
        {
            fp = new DirectoryInfo(nodepath);
            // A path that resolves outside the root, such as one climbing out with .., or one that
            // cannot form a DirectoryInfo, stops with a path error.
            if (!IsInsideFolder(Fetch.GetTruePath(rootpath), fp.FullName))
            {
                this.WriteErrMsg("", Language.GetAdminMsg("Template/PathErr"), "");
                return;
            }
        }
        catch
        {
            this.WriteErrMsg("", Language.GetAdminMsg("Template/PathErr"), "");
            return;
        }
        // The parent path drops the last segment: \Blue\Html gives \Blue, while \Blue, whose only
        // backslash is at index 0, leaves the root "".
        if (path != "" && path != null && path.LastIndexOf('\\') > 0)
        {
            up = path.Remove(path.LastIndexOf('\\'));
        }
        if (style == "1")
        {
            FileNamelist.Text = "";
        }
        else
        {
            FileNamelist.Text = "<div class=\"filel\" onclick=\"return infiler('" + Server.UrlEncode(up) + "')\">上一级</div>";
        }
        conlist.Text = "<img class=\"upbt\" onmouseover=\"this.className='upbt2'\" onmouseout=\"this.className='upbt'\" title=\"返回上一级\" src=\"Images/restore_f2.png\" border=0 onclick=\"return infiler('" + Server.UrlEncode(up) + "')\" />";

        if (fp.Exists)
        {
            string startFolder = "";
            string[] FolderList = null;
            DirectoryInfo rootfp = new DirectoryInfo(Fetch.GetTruePath(rootpath));
            if (path != null && path != "")
            {
                FolderList = path.Split('\\');
                if (FolderList != null)
                {
                    // The leading backslash makes element 0 empty, so \Blue\Html splits to "",
                    // Blue, Html and the top folder is Blue.
                    startFolder = FolderList[1];
                }
            }

            // Every folder directly under the root goes into the drop-down, and the one equal to
            // path is selected.
            DirectoryInfo[] subdire = rootfp.GetDirectories();
            for (int i = 0; i < subdire.Length; i++)
            {


                DirectoryInfo sfp=subdire[i];


				ListItem list=new ListItem();
				list.Text=sfp.Name;
				list.Value=Server.UrlEncode("\\"+sfp.Name);
				if("\\"+sfp.Name==path)
				{
					list.Selected=true;
				}
				FileList.Items.Add(list);
				
                // The same folders are also written as links that reload the page in style 1; the
                // current one gets class floer2.
                RootList.Text += "<div ";
                if ("\\" + sfp.Name == path)
                {
                    RootList.Text += " class=\"floer2\" ";
                }
                else
                {
                    RootList.Text += " class=\"floer\" ";
                }
                RootList.Text += "><img src=\"images/folder_icon.gif\" border=0/>&nbsp;<a href=\"?style=1&obj=" + Server.UrlEncode(bojText) + "&path=\\" + Server.UrlEncode(sfp.Name) + "\">" + sfp.Name + "</a></div>";
                if (startFolder != "")
                {
                    if (startFolder == sfp.Name)
                    {
                        if (FolderList != null)
                        {
                            string tempFolder = "\\" + sfp.Name;
                            // Under the matching top folder, each deeper segment of path becomes
                            // its own item, indented by one dot per depth and valued with its full
                            // path; for \Blue\Html this adds ..Html with value \Blue\Html,
                            // selected as the last segment.
                            for (int j = 2; j < FolderList.Length; j++)
                            {
                                list = new ListItem();
                                for (int k = 0; k < j; k++)
                                {
                                    list.Text += ".";
                                }
                                list.Text += FolderList[j];
                                list.Value = Server.UrlEncode(tempFolder + "\\" + FolderList[j]);
                                if (j + 1 == FolderList.Length)
                                {
                                    list.Selected = true;
                                }
                                FileList.Items.Add(list);
                                tempFolder = tempFolder +"\\"+ FolderList[j];
                            }
                        }
                    }
                }
            }
            // Subfolders of the current folder: one click passes the name to Clickfiler, a double
            // click opens the subfolder.
            subdire = fp.GetDirectories();
            for (int i = 0; i < subdire.Length; i++)
            {
                DirectoryInfo sfp=subdire[i];

                FileNamelist.Text += "<div class=\"floer\"><img src=\"images/folder_icon.gif\" border=0/>&nbsp;<a href=\"javascript:void(0)\" onClick=\"return Clickfiler('" + sfp.Name + "')\" ondblclick=\"return infiler('" + Server.UrlEncode(path + "\\" + sfp.Name) + "')\">" + sfp.Name + "</a></div>";
            }
            FileInfo[] fils = fp.GetFiles();
            for (int i = 0; i < fils.Length; i++)
            {
                FileInfo fi = fils[i];
                // Only files whose lower-cased extension is .config are listed, shown without the
                // extension; names without a dot yield "" and are skipped.
                int dot = fi.Name.LastIndexOf('.');
                string filename = dot >= 0 ? fi.Name.Substring(dot).ToLower() : "";
                if (filename == ".config")
                {
                    FileNamelist.Text += "<div class=\"filel\"><img src=\"images/install.png\" width=16 height=16 border=0/>&nbsp;<a href=\"javascript:void(0)\" onClick=\"return Clickfile('" + fi.Name + "')\" >" + fi.Name.Remove(fi.Name.LastIndexOf('.')) + "</a></div>";
                }
            }
            if (path != null)
            {
                DefaultPath = path.Replace("\\", "\\\\");
            }
        }


    }
    /// <summary>
    /// Compares full paths ignoring case after trimming trailing separators; requiring a separator
    /// after the base means base C:\skins accepts C:\skins\a but not C:\skins2.
    /// </summary>
    private static bool IsInsideFolder(string baseDir, string target)
    {
        string b = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        string t = Path.GetFullPath(target).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        return t.Equals(b, StringComparison.OrdinalIgnoreCase)
            || t.StartsWith(b + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// filename holds the chosen .config path; an empty one reports an error, and success is
    /// reported after the project and its skins are added.
    /// </summary>
    protected void InstallButton_OnClick(object sender, EventArgs e)
    {
        string filePath = filename.Text;
        if (!string.IsNullOrEmpty(filePath))
        {
            XmlDocument xml = new XmlDocument();
            // No external DTDs or entities are resolved while loading.
            xml.XmlResolver = null;
            try
            {
                xml.Load(Fetch.GetTruePath(filePath));
            }
            catch (Exception ex)
            {
                this.WriteErrMsg("", Language.GetAdminMsg("TemplateProject/InstallErr", ex.Message.ToString()), "");
            }
            TemProjectBll TB = new TemProjectBll(conn);
            int i = filePath.LastIndexOf('\\');
            string str = filePath.Substring(i);
            int j = str.LastIndexOf('.');
            str = str.Remove(j);
            str = str.Replace("\\", "");
            str = str.Replace("/", "");
            // A project already stored under the same name is reported as existing.
            if (TB.GetProjectByName(str).Rows.Count > 0)
            {
                this.WriteErrMsg("", Language.GetAdminMsg("TemplateProject/InstallErr", "方案已存在！"), "");
            }
            // The file's folder, with slashes, is stored as a leading TemplateDir element before
            // the root's inner XML; \Blue\Blue.config gives <TemplateDir>/Blue/</TemplateDir>.
            string s = filePath.Remove(i) + "/";
            s = s.Replace("\\", "/");
            s = "<TemplateDir>" + s + "</TemplateDir>";
            string xmlstring = xml.DocumentElement.InnerXml.ToString();
            xmlstring = s + xmlstring;
            // The root's Intro and SkinDir children supply the description and skin directory
            // stored with the project and passed on to each skin.
            string intro = xml.DocumentElement.SelectSingleNode("Intro").InnerText;
            string SkinDate = xml.DocumentElement.SelectSingleNode("SkinDir").InnerText;
            TB.AddProject(str, intro, xmlstring, 0, SkinDate);
            InstallSkin(xml, str, SkinDate);
        }
        else
        {
            this.WriteErrMsg("", Language.GetAdminMsg("TemplateProject/InstallErr", "文件名空！"), "");
        }

        this.WriteSuccessMsg("", Language.GetAdminMsg("TemplateProject/InstallSuccess"), "javascript:{opener.location.reload();}");
    }
    /// <summary>
    /// Adds one skin per Skin/Item under the root, tied to ProjectName and SkinDir; IsDefault "1"
    /// marks the default and any other value does not. A missing child element or a failed add
    /// reports a format error for that item.
    /// </summary>
    protected void InstallSkin(XmlDocument xml, string ProjectName, string SkinDir)
    {
        XmlElement docSkin = xml.DocumentElement;
        XmlNodeList listSkin = docSkin.SelectNodes("Skin/Item");
        SkinBll skin = new SkinBll(conn);
        foreach (XmlNode node in listSkin)
        {
            try
            {
                string name = node.SelectSingleNode("SkinName").InnerText;
                string dir = node.SelectSingleNode("SkinPath").InnerText;
                string type = node.SelectSingleNode("SkinType").InnerText;
                string de = node.SelectSingleNode("IsDefault").InnerText;
                string Preview = node.SelectSingleNode("SkinPreviewImg").InnerText;
                bool isDe = false;
                if (de == "1")
                {
                    isDe = true;
                }
                else
                {
                    isDe = false;
                }
                skin.AddSkin(name, null, isDe, false, ProjectName, type, SkinDir, dir, Preview);
            }
            catch
            {
                this.WriteErrMsg("", Language.GetAdminMsg("TemplateProject/InstallErr", "格式错误，安装中断！"), "");
            }
        }
    }
}
