/*
 * Checks the site's source files against a stored MD5 baseline and shows the differences as HTML
 * tables. With a non-empty "cmd" query value the page first walks the application root, hashes
 * every .aspx, .cs, .html, .htm, .css and .js file, and writes the baseline file. Each load then
 * reads the baseline into standardArray and hashes the live tree into compareArray. CheckResult
 * marks each live file as normal, changed or unknown, and appends baseline entries that have no
 * live match as deleted. ShowResult then prints one table per top-level directory.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Diagnostics;
using MelneNex.Common;

public partial class SeltaRa_Admin_CheckFile : MelneNex.Web.Admin.Admin
{

    public int filenums = 0;
    /// <summary>
    /// Receives the HTML tables built by ShowResult, one per root directory, before they go into
    /// checkResult.
    /// </summary>
    private StringBuilder sb = new StringBuilder();
    /// <summary>
    /// Collects the baseline lines across the recursive CreateMd5File calls until CreateFile writes
    /// them out in one go.
    /// </summary>
    private StringBuilder sb_w = new StringBuilder();
    /// <summary>
    /// Entries read from the baseline file; Check starts at 0 and CheckResult sets it to 5 once a
    /// live file has claimed the entry.
    /// </summary>
    public List<MD5File> standardArray = new List<MD5File>();

    /// <summary>
    /// Entries for the live files; after CheckResult it also holds the unmatched baseline entries
    /// and is sorted by RootDir.
    /// </summary>
    public List<MD5File> compareArray = new List<MD5File>();
    /// <summary>
    /// One hashed file, keyed by a site-relative path such as "/admin/index.aspx", and ordered only
    /// by its top-level directory.
    /// </summary>
    public class MD5File : IComparable<MD5File>{
        private string _md5 = "";
        private string _filepath = "";
        private int _check = 0;
        private string _length = "";
        private string _lastwritetime = "";
        private string _rootdir="/";
        public String MD5Code {
            get { return _md5; }
            set { _md5 = value; }
        }
        public String FilePath {
            get { return _filepath; }
            set { _filepath = value; }
        }
        /// <summary>
        /// Status code: 0 unchecked or deleted, 1 unchanged, 2 modified, 3 not in the baseline, 5
        /// baseline entry already matched.
        /// </summary>
        public int Check {
            get { return _check; }
            set { _check = value; }
        }
        public String Length {
            get { return _length; }
            set { _length = value; }
        }
        public String LastWriteTime {
            get { return _lastwritetime; }
            set { _lastwritetime = value; }
        }
        public String RootDir {
            get { return _rootdir; }
        }

         public MD5File(string md5, string filepath,int check) {
            _md5 = md5;
            _filepath = filepath;
            _check = check;
            // The search starts at index 1 to skip the leading slash: "/admin/x.aspx" gives index
            // 6 and RootDir "/admin", while "/default.aspx" gives -1 and keeps "/".
            int index = filepath.IndexOf("/", 1);
            if (index>0) {
                _rootdir = filepath.Substring(0, filepath.IndexOf("/", 1));
            }
        }

        public int CompareTo(MD5File other)
        {
            // Sorting by top-level directory alone is what lets ShowResult group rows by watching
            // for a change in RootDir.
            return this.RootDir.CompareTo(other.RootDir);
        }

    }
    protected void Page_Load(object sender, EventArgs e)
        {
            // Regenerates the baseline from the current files before the comparison below runs.
            if (Fetch.Get("cmd") != "") CreateFile();
            Stopwatch sw = new Stopwatch();
            sw.Reset();
            sw.Start();
            //初始化标准数组（序号，md5值，文件名）
            InitStandardArray();
            //初始化对比数组（序号，md5值，文件名）
            InitCompareArray();
            // Sends whatever is already buffered to the client before the comparison and the
            // rendering start.
            Response.Flush();
            //进行对比  
            CheckResult();
            //打印对比的结果
            ShowResult();
            sw.Stop();
            execute_time.Text = "查询耗时共:" + sw.ElapsedMilliseconds + " 毫秒";
    }

    protected void ShowResult() {
		
        // {0} is the directory name, {1} the counts line, {2} the rows.
        string OutTemplate = "<table cellpadding=\"0\" cellspacing=\"0\">\r\n" +
"<thread><tr><td colspan=\"2\"><b>{0}</b></td><td colspan=\"2\">{1}</td></tr></thread>"+
"<tr><th width=\"50%\">文件名</th><th  width=\"15%\">文件大小</th><th  width=\"20%\">最后修改时间</th><th  width=\"15%\">状态</th></tr>\r\n{2}</table>\r\n";
        // The "c" attribute carries the raw Check code, so the page markup can tell the row
        // statuses apart.
        string OutTemplate_LI = "<tr c=\"{4}\"><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td></tr>\r\n";
        // Starts the first group with the RootDir of the first entry; this relies on CheckResult
        // having sorted the list.
        String rootdir = compareArray[0].RootDir;
        StringBuilder li = new StringBuilder();
        int iChange=0;
        int iUnknow=0;
        int iDelete=0;
        String NumString="";

        for (int i = 0; i < compareArray.Count; i++) {
                // 如果当前值输出，重置头部信息
                if (compareArray[i].RootDir != rootdir) {
                    NumString = string.Format("文件被修改: {0}&nbsp;&nbsp;&nbsp;文件被删除: {1}&nbsp;&nbsp;&nbsp;文件未知: {2}", iChange, iDelete, iUnknow);
                    sb.AppendFormat(OutTemplate, rootdir, NumString, li.ToString());
                    rootdir = compareArray[i].RootDir;
                    //初始化为空
                    li = new StringBuilder();
                    iChange = 0;
                    iUnknow = 0;
                    iDelete = 0;
                }
                // Only codes 2, 3 and 0 are counted; code 1 rows are listed but not counted.
                switch (compareArray[i].Check) {
                    case 2:
                        iChange++; break;
                    case 3:
                        iUnknow++; break;
                    case 0:
                        iDelete++; break;
                }
                li.AppendFormat(OutTemplate_LI,
                    compareArray[i].FilePath,
                    compareArray[i].Length,
                    compareArray[i].LastWriteTime.ToString(),
                    ResultDictionary(compareArray[i].Check),
                    compareArray[i].Check
                    );

            }
            // The loop only flushes a group when the next one begins, so the last group is written
            // here.
            NumString = string.Format("文件被修改: {0}&nbsp;&nbsp;&nbsp;文件被删除: {1}&nbsp;&nbsp;&nbsp;文件未知: {2}", iChange, iDelete, iUnknow);
            sb.AppendFormat(OutTemplate, rootdir, NumString, li.ToString());
            //生成页面内容
            checkResult.Text = sb.ToString();
    }

    /// <summary>
    /// Maps a Check code to its display label; codes other than 0, 1 and 2 fall back to the unknown
    /// label.
    /// </summary>
    protected string ResultDictionary(int checktype) {
        switch (checktype) {
            case 0:
                return "<b>被删除</b>";
            case 1:
                return "正常";
            case 2:
                return "<span>被修改</span>";
            case 3:
                return "<em>未知</em>";
            default:
                return "<em>未知</em>";
        }
    }

    //对比标准库和当前站点的异同
    protected void CheckResult() {
        //步骤1.1：对对比数组，进行循环
        for (int i = 0; i < compareArray.Count; i++) {
            // Stays false unless some baseline entry has the same path, which decides the unknown
            // status below.
            bool flag = false;
            //步骤1.2：在标准数组中，查找到对应的文件名，并试着用对比对应的md5值，如果正确，修改测试结果。如果错误，另外输出
            for (int j = 0; j < standardArray.Count; j++) {
                // Skips baseline entries already claimed, so each baseline line matches at most
                // one live file.
                if (standardArray[j].Check != 0) continue;
                if (compareArray[i].FilePath == standardArray[j].FilePath ) {
                    //标记为已对比
                    standardArray[j].Check = 5;
                    flag = true;
                    // Same path with a different hash means the file was edited; the hex strings
                    // are compared exactly.
                    if (compareArray[i].MD5Code == standardArray[j].MD5Code) {
                        compareArray[i].Check = 1;
                    } else {
                        //修改的文件 
                        compareArray[i].Check = 2;
                    }
                    break;
                }
            }
            //步骤1.3：在标准库中，没有找到当前文件对应的文件名
            if (!flag) {
                //标记为未知文件
                compareArray[i].Check = 3;
            }
        }
        //步骤1.4：对于在标准库中有，当前站点没有的文件，将放在最后显示删除的文件
        for (int i = 0; i < standardArray.Count; i++) {
            // Baseline entries nobody claimed are moved into the result list; they keep code 0 and
            // have empty size and time.
            if (standardArray[i].Check == 0) {
                //没有对应的文件，表示删除或者移动了。（在用户修改了某些水印图片的时候，即同名的图片替换，都有可能导致些种结果）
                compareArray.Add(standardArray[i]);
            }
        }
        // Groups entries by top-level directory for ShowResult; the order within a group is not
        // guaranteed.
        compareArray.Sort();
    }

    //创建标准文件
    protected void CreateFile()
    {
        //标准md5文件路径
        string sExtension = Server.MapPath("") + @"\howaefile.md5";

        //获取根目录信息
        DirectoryInfo dir = new DirectoryInfo(Server.MapPath("~"));
        //递归取得文件
        CreateMd5File(dir, "/");
        //写文件
        using (StreamWriter writer = new StreamWriter(sExtension, false, Encoding.UTF8))
        {
            // Writes in UTF-8 and overwrites any earlier baseline, since the append flag is false.
            writer.Write(sb_w.ToString());
            writer.Dispose();
        }
        WriteErrMsg("", "标准文件生成成功<br/>", "");
    }
    //文件遍历
    protected void CreateMd5File(DirectoryInfo dr, string ParentDirName)
    {
        // Files come before subdirectories, so a directory's own files are listed before those of
        // its children.
        FileInfo[] filenames = dr.GetFiles();
        for (int i = 0; i < filenames.Length; i++)
        {
            FileInfo fl = (FileInfo)filenames[i];
            string fileExtension = fl.Extension.ToLower();
            // Only these extensions take part; matching is case-insensitive through ToLower.
            if (fileExtension == ".aspx" || fileExtension == ".cs" || fileExtension == ".html" ||
                fileExtension == ".htm" || fileExtension == ".css" || fileExtension == ".js"
            ) {
                sb_w.Append(md5_hash(fl.FullName) + " *" + ParentDirName + fl.Name + "\r\n");
            }
        }


        DirectoryInfo[] li = dr.GetDirectories();
        for (int i = 0; i < li.Length; i++)
        {
            DirectoryInfo dir = (DirectoryInfo)li[i];
            // Recurses with the path extended by the directory name and a slash, so paths look
            // like "/sub/dir/file.js".
            CreateMd5File(dir, ParentDirName + dir.Name + "/");
        }
    }

    #region Admin.checkfile初始化三种机制的数据
    //读取网站的标准md5库
    protected void InitStandardArray() {
        string msFilePath=Server.MapPath("");
        DirectoryInfo msDr = new DirectoryInfo(msFilePath);
        string sExtension = Server.MapPath("") + @"\howaefile.md5";
        FileInfo fi = new FileInfo(sExtension);
        // Reports a missing baseline before the read below is attempted.
        if (!fi.Exists) {
            WriteErrMsg("", "校验原文件不存在或已经被删除!", "");
        }
        using (StreamReader sr = new StreamReader(sExtension, Encoding.UTF8))
        {
            string line = "";
            while ((line = sr.ReadLine()) != null)
            {
                // Splits "HASH *path" into the hash and the path; both are trimmed, which removes
                // the space before the asterisk.
                string[] eles = line.Split('*');
                string md5code = eles[0].ToString().Trim();
                string fn = eles[1].ToString().Trim();

                MD5File md5File = new MD5File(md5code, fn, 0);
                standardArray.Add(md5File);
            }
        }
    }
    //对当前运行的网站进行md5码计算
    protected void InitCompareArray() {
        DirectoryInfo dir = new DirectoryInfo(Server.MapPath("~"));
        // Walks the live tree with the same root and the same path scheme as CreateMd5File, so
        // paths match baseline paths exactly.
        CompareFile(dir, "/");
    }

    protected void CompareFile(DirectoryInfo dr, string ParentDirName) {
        FileInfo[] filenames = dr.GetFiles();
        for (int i = 0; i < filenames.Length; i++)
        {
            FileInfo fl = (FileInfo)filenames[i];
            string fileExtension = fl.Extension.ToLower();
            if (fileExtension == ".aspx" || fileExtension == ".cs" || fileExtension == ".html" ||
                fileExtension == ".htm" || fileExtension == ".css" || fileExtension == ".js"
            )
            {
                string md5code = GetFileMd5Code(fl.FullName);
                // Every live entry starts at Check 0; CheckResult then gives it its final status.
                MD5File md5File = new MD5File(md5code, ParentDirName + fl.Name,0);
                // Size and modification time are kept only for display; the comparison uses the
                // hash alone.
                md5File.Length = fl.Length.ToString();
                md5File.LastWriteTime = fl.LastWriteTime.ToString();
                compareArray.Add(md5File);
            }
        }


        DirectoryInfo[] li = dr.GetDirectories();
        for (int i = 0; i < li.Length; i++)
        {
            DirectoryInfo dir = (DirectoryInfo)li[i];
            CompareFile(dir, ParentDirName + dir.Name + "/");
        }
    }

    //获取单个文件的md5计算值
    protected string GetFileMd5Code(string filepath) {
        // Returns an empty string for a missing file instead of hashing it.
        FileInfo mFileInfo = new FileInfo(filepath);
        //从当前服务器（IIS）中获取md5码
        if (mFileInfo.Exists)
        {
            return md5_hash(filepath);
        }
        else
            return "";
    }

    //比较文件相同
    protected string CompareToStandFile(string filepath,string md5code) {
        // The relative path is joined directly onto the physical application root. The method
        // returns "-1" when no hash is obtained, "1" on a match and "2" on a difference.
        filepath = Server.MapPath("~") + filepath;
        string op2mdmcode = GetFileMd5Code(filepath);
        if(op2mdmcode=="")
            return "-1";
        else if(op2mdmcode==md5code)
        {
            return "1";
        }
        else
        {
            return "2";
        }
    }
    #endregion

    #region refresh.js文件的obj扩展
    protected string md5_img(string filename)
    {
        FileInfo fi = new FileInfo(filename);
        return md5_img(fi);
    }
    /// <summary>
    /// Builds a cheap fingerprint from the last write time text and the length, not from the
    /// content; a missing file gives "delete".
    /// </summary>
    protected string md5_img(FileInfo fi)
    {
        if (fi.Exists)
        {
            DateTime MyDate = fi.LastWriteTime;
            String str1 = MyDate.ToString();
            long flag = fi.Length;
            String str2 = flag.ToString();
            String md5Pwd = Text.Md5(str1 + "-" + str2);
            return md5Pwd;
        }
        else return "delete";
    }
    #endregion

    #region 计算文件的md5值
    /// <summary>
    /// 获取文件md值
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public string md5_hash(string path)
    {
        try
        {
            // Opens the file read-only and lets other readers share it while it is hashed.
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();


            byte[] retVal = md5.ComputeHash(file);


            // BitConverter gives "0C-C1-..."; removing the dashes leaves a 32-character uppercase
            // hex string like the ones in the baseline.
            string readFileMD5 = BitConverter.ToString(retVal);
            readFileMD5 = readFileMD5.Replace("-", "");
            file.Dispose();
            md5.Clear();

            return readFileMD5;
        }
        catch (Exception ex)
        {
            // On any failure the exception text is returned in place of a hash, and it then fails
            // to equal any stored hash.
            return (ex.ToString());
        }
    }
    #endregion
}
