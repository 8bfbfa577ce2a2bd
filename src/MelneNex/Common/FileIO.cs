using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace MelneNex.Common
{
    /// <summary>
    /// Files and folders on disk for the back office (templates, skins, static pages, backups).
    /// Paths are full paths on disk unless a member says otherwise; '\' and '/' both separate.
    /// </summary>
    public class FileIO
    {
        public FileIO()
        {
        }

        private static string Disk(string path)
        {
            return (path ?? "").Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>The full path on disk of a site path ("\\Backup\\a.bak", "/x", "~/x").</summary>
        public string GetTruePath(string path)
        {
            return Fetch.GetTruePath(path);
        }

        public bool FileExists(string path)
        {
            return File.Exists(Disk(path));
        }

        /// <summary>Makes the folder (and the folders above it) when missing.</summary>
        public void CreateFolder(string path)
        {
            Directory.CreateDirectory(Disk(path));
        }

        /// <summary>Makes an empty file (and its folder) when it does not exist yet.</summary>
        public bool CreateFile(string path)
        {
            string file = Disk(path);
            if (File.Exists(file)) return false;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (File.Create(file)) { }
            return true;
        }

        /// <summary>
        /// Writes the text to the file in that encoding, making its folder when missing. An existing
        /// file is replaced when <paramref name="overwrite"/>, otherwise left as it is (false).
        /// </summary>
        public bool CreateFile(string path, string content, Encoding encoding, bool overwrite)
        {
            string file = Disk(path);
            if (File.Exists(file) && !overwrite) return false;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, content ?? "", encoding ?? new UTF8Encoding(false));
            return true;
        }

        /// <summary>Writes a template or static page (UTF-8), replacing the file; false when it can't be written.</summary>
        public bool CreateTemplateFile(string content, string path)
        {
            try
            {
                return CreateFile(path, content, new UTF8Encoding(false), true);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                StaticFun.WriteErrorLog(ex, "FileIO.CreateTemplateFile: " + path);
                return false;
            }
        }

        /// <summary>The file's text (the encoding read from its byte-order mark, else UTF-8).</summary>
        public string ReadFromFile(string path)
        {
            using (StreamReader reader = new StreamReader(Disk(path), Encoding.UTF8, true))
                return reader.ReadToEnd();
        }

        /// <summary>Deletes the file, or the folder with everything in it; nothing when neither exists.</summary>
        public void DeleteFileFolder(string path)
        {
            string p = Disk(path).TrimEnd(Path.DirectorySeparatorChar);
            if (File.Exists(p)) File.Delete(p);
            else if (Directory.Exists(p)) Directory.Delete(p, true);
        }

        /// <summary>Renames (moves) the file or folder at <paramref name="oldPath"/> to <paramref name="newPath"/>.</summary>
        public void ReName(string newPath, string oldPath)
        {
            string from = Disk(oldPath).TrimEnd(Path.DirectorySeparatorChar), to = Disk(newPath).TrimEnd(Path.DirectorySeparatorChar);
            if (File.Exists(from)) File.Move(from, to);
            else if (Directory.Exists(from)) Directory.Move(from, to);
        }

        /// <summary>Copies a file, or a folder with everything in it, to <paramref name="target"/> (replacing files there).</summary>
        public void CopyDirectoryFile(string source, string target)
        {
            string from = Disk(source).TrimEnd(Path.DirectorySeparatorChar), to = Disk(target).TrimEnd(Path.DirectorySeparatorChar);
            if (File.Exists(from))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(from, to, true);
                return;
            }
            if (!Directory.Exists(from)) return;
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(from))
                CopyDirectoryFile(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        /// <summary>Saves the upload at that path on disk, making its folder when missing.</summary>
        public void UploadFile(HttpPostedFile file, string path)
        {
            string target = Disk(path);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            file.SaveAs(target);
        }

        /// <summary>
        /// What the folder holds, folders first, then files, each by name. Columns: Name, Path (the
        /// site path, '/'-separated, from the site root: "/Template/Default/a.html"), Type ("文件夹" for a
        /// folder, else the file's extension without the dot), Size (bytes, 0 for a folder),
        /// UpdateTime.
        /// </summary>
        public DataTable GetDirectoryInfo(string path)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Path", typeof(string));
            dt.Columns.Add("Type", typeof(string));
            dt.Columns.Add("Size", typeof(long));
            dt.Columns.Add("UpdateTime", typeof(DateTime));
            DirectoryInfo dir = new DirectoryInfo(Disk(path));
            if (!dir.Exists) return dt;
            string root = (HttpRuntime.AppDomainAppPath ?? "").TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            Func<string, string> site = full => full.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                ? "/" + full.Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/') : full;
            DirectoryInfo[] dirs = dir.GetDirectories();
            Array.Sort(dirs, (a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
            foreach (DirectoryInfo d in dirs)
                dt.Rows.Add(d.Name, site(d.FullName), "文件夹", 0L, d.LastWriteTime);
            FileInfo[] files = dir.GetFiles();
            Array.Sort(files, (a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
            foreach (FileInfo f in files)
                dt.Rows.Add(f.Name, site(f.FullName), f.Extension.TrimStart('.'), f.Length, f.LastWriteTime);
            return dt;
        }

        /// <summary>The page at that address, read in that encoding; throws when it can't be had (e.g. 404).</summary>
        public string GetUrlHtml(string url, Encoding encoding)
        {
            using (WebClient client = new WebClient())
                return (encoding ?? Encoding.UTF8).GetString(client.DownloadData(url));
        }
    }
}
