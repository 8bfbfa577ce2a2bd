/*
 * Builds an admin picker for the template folder. After a rights check it reads the target text
 * box id, a display style and a relative path from the request. BingFile then writes HTML into the
 * page's literals for the top-level folder list, a dropdown, and the current folder's subfolders
 * and files. The requested path is resolved under the configured template root, and IsInFolder
 * rejects it when its full path falls outside that root. DefaultPath, bojText and style hold
 * values for the page markup.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using MelneNex.Common;
using MelneNex.Data;
using MelneNex.Web;
using MelneNex.Web.Admin;


public partial class SeltaRa_Admin_PageFileList : MelneNex.Web.Admin.Admin
{
    protected void Page_Load(object sender, EventArgs e)
    {

            // Power 13 is required; a failed check logs the access attempt before writing the
            // rights error.
            if (!admin.CheckAdminPower(13))

            {

                WriteLog("View", Language.GetAdminMsg("Log/Access", "0"), "MyPage");

                WriteRightErrMsg();

            }

        bojText = Request["obj"];
        style = Request["style"];
        BingFile(Request["path"]);
        // Changing the dropdown calls the client-side infiler function with the selected,
        // URL-encoded path.
        FileList.Attributes.Add("onchange", "infiler(this.value)");




    }

    protected void BingFile(string path)
    {
        string fpath = "";
        string TemplateDir = null;
        try
        {
            // A missing config entry is caught and reported; an empty value gets its own message.
            TemplateDir = config["TemplateDir"].ToString();
        }
        catch
        {
            WriteErrMsg("", Language.GetAdminMsg("Template/PathErr"), "");
        }
        if (string.IsNullOrEmpty(TemplateDir))
        {
            WriteErrMsg("", Language.GetAdminMsg("Template/ProjPathErr"), "");
        }
        string rootpath = Fetch.GetTruePath(TemplateDir);
        // A null path means the root itself; for example, path \skin\css becomes root + /skin/css.
        string pagepath = rootpath + (path ?? "").Replace('\\', '/');
        DirectoryInfo dire;
        bool inRoot = false;

        try
        {
            dire = new DirectoryInfo(pagepath);
            // The resolved full name must equal the root or sit under it. Invalid path text throws
            // and is reported the same way as a path outside the root.
            inRoot = IsInFolder(rootpath, dire.FullName);
        }
        catch
        {
            WriteErrMsg("", Language.GetAdminMsg("Template/PathErr"), "");
            return;
        }
        if (!inRoot)
        {
            WriteErrMsg("", Language.GetAdminMsg("Template/PathErr"), "");
            return;
        }

        // Parent path for the back buttons: \skin\css gives \skin, while \skin (separator at index
        // 0) leaves an empty string, meaning the root.
        if (path != "" && path != null && path.LastIndexOf('\\') > 0)
        {
            fpath = path.Remove(path.LastIndexOf('\\'));
        }

        // Style 1, used by the root folder links below, omits the parent entry in the file list;
        // the image button is written in both styles.
        if (style == "1")
        {
            FileNamelist.Text = "";
        }
        else
        {
            FileNamelist.Text = "<div class=\"filel\" onclick=\"return infiler('" + Server.UrlEncode(fpath) + "')\">上一级</div>";
        }
        conlist.Text = "<img class=\"upbt\" onmouseover=\"this.className='upbt2'\" onmouseout=\"this.className='upbt'\" title=\"返回上一级\" src=\"Images/restore_f2.png\" border=0 onclick=\"return infiler('" + Server.UrlEncode(fpath) + "')\" />";

        if (dire.Exists)
        {
            string fastp = "";
            string[] filepath = null;
            DirectoryInfo folder = new DirectoryInfo(Fetch.GetTruePath(TemplateDir));
            // For \skin\css the split gives an empty first part, skin and css, so fastp is the
            // top-level folder name skin.
            if (path != null && path != "")
            {
                filepath = path.Split('\\');
                if (filepath != null)
                {
                    fastp = filepath[1];
                }
            }

            // Top-level folders are always listed from the template root, whichever folder is
            // open; the one matching path exactly is selected and highlighted.
            DirectoryInfo[] folderlist = folder.GetDirectories();

            for (int i = 0; i < folderlist.Length; i++)
            {
                DirectoryInfo nashi = folderlist[i];
                ListItem nashi2 = new ListItem();
                nashi2.Text = nashi.Name;
                nashi2.Value = Server.UrlEncode("\\" + nashi.Name);
                if ("\\" + nashi.Name == path)
                {
                    nashi2.Selected = true;
                }
                FileList.Items.Add(nashi2);
                RootList.Text += "<div ";
                if ("\\" + nashi.Name == path)
                {
                    RootList.Text += " class=\"floer2\" ";
                }
                else
                {
                    RootList.Text += " class=\"floer\" ";
                }
                RootList.Text += "><img src=\"images/folder_icon.gif\" border=0/>&nbsp;<a href=\"Admin_PageFileList.aspx?style=1&obj=" + Server.UrlEncode(bojText) + "&path=\\" + Server.UrlEncode(nashi.Name) + "\">" + nashi.Name + "</a></div>";

                if (fastp != "")
                {
                    if (fastp == nashi.Name)
                    {
                        if (filepath != null)
                        {
                            string NPath = "\\" + nashi.Name;
                            // Adds one dropdown item per deeper level of path under its top
                            // folder, prefixed with as many dots as its index. For \skin\css\img
                            // this yields ..css (\skin\css) and ...img (\skin\css\img), and the
                            // last one is selected.
                            for (int m = 2; m < filepath.Length; m++)
                            {
                                nashi2 = new ListItem();
                                for (int n = 0; n < m; n++)
                                {
                                    nashi2.Text += ".";
                                }
                                nashi2.Text += filepath[m];
                                nashi2.Value = Server.UrlEncode(NPath + "\\" + filepath[m]);
                                if (m + 1 == filepath.Length)
                                {
                                    nashi2.Selected = true;
                                }
                                FileList.Items.Add(nashi2);
                                NPath = NPath + "\\" + filepath[m];
                            }
                        }
                    }
                }
            }


            // Lists the opened folder's own subfolders and files; double-clicking a subfolder
            // navigates to path plus its name.
            folderlist = dire.GetDirectories();
            for (int i = 0; i < folderlist.Length; i++)
            {
                DirectoryInfo nashi = folderlist[i];
                FileNamelist.Text += "<div class=\"floer\"><img src=\"images/folder_icon.gif\" border=0/>&nbsp;<a href=\"javascript:void(0)\" onClick=\"return Clickfiler('" + nashi.Name + "')\" ondblclick=\"return infiler('" + Server.UrlEncode(path + "\\" + nashi.Name) + "')\">" + nashi.Name + "</a></div>";
            }
            FileInfo[] filelist = dire.GetFiles();
            for (int i = 0; i < filelist.Length; i++)
            {
                FileInfo nashi = filelist[i];
                FileNamelist.Text += "<div class=\"filel\"><img src=\"images/license.png\" border=0/>&nbsp;<a href=\"javascript:void(0)\" onClick=\"return Clickfile('" + nashi.Name + "')\" ondblclick=\"return dbClickfile('" + nashi.Name + "')\">" + nashi.Name + "</a></div>";
            }
            if (path != null)
            {
                // Backslashes are doubled, because a JavaScript string literal needs them escaped.
                DefaultPath = path.Replace("\\", "\\\\");
            }
        }


    }


    private static bool IsInFolder(string root, string fullPath)
    {
        // Both sides drop trailing separators, and the comparison ignores case. Requiring a
        // separator after the root prefix stops a sibling such as Templates2 from matching the
        // root Templates.
        string rootFull = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        string target = fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        return target.Equals(rootFull, StringComparison.OrdinalIgnoreCase)
            || target.StartsWith(rootFull + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
    }

    protected string DefaultPath = "";   //默认显示的路径
    protected string bojText = "ss";    //需要接收图片路径的文本框的id
    protected string style = "0";       //风格
}
