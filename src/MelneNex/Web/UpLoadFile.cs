using System;
using System.Data;
using System.IO;
using System.Web.UI.WebControls;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Saves what members and administrators upload. Paths handed in and returned are site paths
    /// ("/UpLoadFile/Product/x.jpg"; '\' counts as '/'). After a failure ErrString says why.
    /// </summary>
    public class UpLoadFile
    {
        private static readonly string[] Pictures = { ".jpg", ".jpeg", ".gif", ".png", ".bmp" };
        private static readonly string[] Videos = { ".flv", ".mp4", ".swf", ".wmv", ".avi", ".mpg", ".mpeg", ".rm", ".rmvb", ".mov" };

        /// <summary>The upload control UpLoad saves.</summary>
        public FileUpload myfile;

        /// <summary>The extensions UpLoad accepts, e.g. "gif|jpg|jpeg|bmp" ("" : any).</summary>
        public string Suffix = "";

        /// <summary>The site folder UploadPic saves into ("" : /UpLoadFile/Product/).</summary>
        public string SaveInFoder = "";

        /// <summary>The name (without extension) UploadPic gives the picture ("" : a new name from the time).</summary>
        public string NewFileName = "";

        /// <summary>Why the last upload failed.</summary>
        public string ErrString = "";

        public UpLoadFile()
        {
        }

        private static bool Posted(FileUpload upload)
        {
            return upload != null && upload.PostedFile != null && upload.PostedFile.ContentLength > 0 && !string.IsNullOrEmpty(upload.PostedFile.FileName);
        }

        private static string Extension(FileUpload upload)
        {
            return Path.GetExtension(upload.PostedFile.FileName).ToLowerInvariant();
        }

        // Something was posted and it has one of the extensions; else ErrString says which is wrong.
        private bool Accepts(FileUpload upload, string[] extensions, string what)
        {
            ErrString = !Posted(upload) ? "没有选择上传的" + what + "！"
                : Array.IndexOf(extensions, Extension(upload)) < 0 ? "上传的" + what + "格式错误！" : "";
            return ErrString == "";
        }

        private static string SitePath(string path)
        {
            return "/" + (path ?? "").Replace('\\', '/').TrimStart('~', '/');
        }

        /// <summary>
        /// Saves myfile at that site path (folders made when missing). False, with ErrString, when
        /// nothing was posted, its extension is not in Suffix, or it can't be written.
        /// </summary>
        public bool UpLoad(string path)
        {
            ErrString = "";
            if (!Posted(myfile))
            {
                ErrString = "没有选择上传的文件！";
                return false;
            }
            string extension = Extension(myfile).TrimStart('.');
            if (!string.IsNullOrEmpty(Suffix) && Array.IndexOf(Suffix.ToLowerInvariant().Split('|'), extension) < 0)
            {
                ErrString = "上传文件格式错误，只允许：" + Suffix.Replace("|", "、");
                return false;
            }
            try
            {
                string file = Fetch.GetTruePath(SitePath(path));
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                myfile.PostedFile.SaveAs(file);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                ErrString = ex.Message;
                return false;
            }
        }

        // Where a new upload goes: the old path when one is given (it is replaced), else the folder
        // with the given or a new name and the upload's extension.
        private static string Target(string oldPath, string folder, string name, string extension)
        {
            if (!string.IsNullOrEmpty(oldPath) && Path.HasExtension(oldPath)) return SitePath(oldPath);
            if (string.IsNullOrEmpty(name)) name = DateTime.Now.ToString("yyyyMMddHHmmssfff") + new Random().Next(100, 999);
            return SitePath(folder).TrimEnd('/') + "/" + name + extension;
        }

        /// <summary>
        /// Saves a picture (jpg, jpeg, gif, png, bmp) in SaveInFoder, or over <paramref name="oldPath"/>
        /// when given, with a thumbnail "name_small.ext" beside it that fits the site's small
        /// picture size (config SamllPic_DefaultWidth x SamllPic_DefaultHieght). Returns the site
        /// path, or "" with ErrString.
        /// </summary>
        public string UploadPic(FileUpload upload, DataRow config, string oldPath)
        {
            if (!Accepts(upload, Pictures, "图片")) return "";
            string path = Target(oldPath, SaveInFoder == "" ? "/UpLoadFile/Product/" : SaveInFoder, NewFileName, Extension(upload));
            int width = config == null ? 0 : StaticFun.ToInt32(config["SamllPic_DefaultWidth"]);
            int height = config == null ? 0 : StaticFun.ToInt32(config["SamllPic_DefaultHieght"]);
            return SavePicture(upload, path, true, width, height);
        }

        /// <summary>As UploadPic, for a try-out product's picture (folder /UpLoadFile/TryProduct/).</summary>
        public string UploadTryProduct(FileUpload upload, DataRow config, string oldPath)
        {
            if (SaveInFoder == "") SaveInFoder = "/UpLoadFile/TryProduct/";
            return UploadPic(upload, config, oldPath);
        }

        private string SavePicture(FileUpload upload, string path, bool smallPic, int width, int height)
        {
            try
            {
                string folder = Fetch.GetTruePath(path.Substring(0, path.LastIndexOf('/') + 1));
                string name = new Watermark().UploadPic(upload.PostedFile, folder, Path.GetFileName(path), false, smallPic, width, height);
                if (name == "")
                {
                    ErrString = "上传的文件不是图片！";
                    return "";
                }
                return path.Substring(0, path.LastIndexOf('/') + 1) + name;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is System.Runtime.InteropServices.ExternalException)
            {
                ErrString = ex.Message;
                return "";
            }
        }

        /// <summary>
        /// Saves a video (flv, mp4, swf, wmv, avi, mpg, mpeg, rm, rmvb, mov) in /UpLoadFile/Video/
        /// (or SaveInFoder), or over <paramref name="oldPath"/> when given. Returns the site path,
        /// or "" with ErrString.
        /// </summary>
        public string UploadVideo(FileUpload upload, DataRow config, string oldPath)
        {
            if (!Accepts(upload, Videos, "视频")) return "";
            string path = Target(Path.GetExtension(oldPath ?? "").ToLowerInvariant() == Extension(upload) ? oldPath : "",
                SaveInFoder == "" ? "/UpLoadFile/Video/" : SaveInFoder, NewFileName, Extension(upload));
            myfile = upload;
            return UpLoad(path) ? path : "";
        }

        /// <summary>
        /// A shop's logo (<paramref name="kind"/> 1, at most 230 x 70 pixels) or banner background
        /// (kind 2, at most 950 x 150) saved in <paramref name="folder"/> as "Shop_&lt;id&gt;_&lt;kind&gt;.ext".
        /// Returns the site path, or "1" when the picture is too large, "2" when it is no picture,
        /// "3" when nothing was posted.
        /// </summary>
        public string UploadShopPrc(FileUpload upload, string folder, int shopID, int kind)
        {
            if (!Posted(upload)) return "3";
            if (Array.IndexOf(Pictures, Extension(upload)) < 0) return "2";
            int maxWidth = kind == 1 ? 230 : 950, maxHeight = kind == 1 ? 70 : 150;
            try
            {
                upload.PostedFile.InputStream.Position = 0;
                using (System.Drawing.Image image = System.Drawing.Image.FromStream(upload.PostedFile.InputStream))
                    if (image.Width > maxWidth || image.Height > maxHeight) return "1";
            }
            catch (ArgumentException)
            {
                return "2";
            }
            upload.PostedFile.InputStream.Position = 0;
            string path = Target("", folder, "Shop_" + shopID + "_" + kind, Extension(upload));
            string saved = SavePicture(upload, path, false, 0, 0);
            return saved == "" ? "2" : saved;
        }
    }
}
