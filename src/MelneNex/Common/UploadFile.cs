using System;
using System.IO;
using System.Web.UI.WebControls;
using MelneNex.Web;

namespace MelneNex.Common
{
    /// <summary>
    /// Saves an upload into one site folder under a new name (through MelneNex.Web.UpLoadFile).
    /// Extension lists the extensions taken, e.g. ".png,.jpg,.gif,.bmp" ("" : any); after
    /// DoUploadFile, FileName is the name given in the folder.
    /// </summary>
    public class UploadFile
    {
        private readonly string folder;
        public string Extension = "";
        public string FileName = "";

        /// <param name="folder">The site folder, e.g. "/UpLoadFile/CommentPicture".</param>
        public UploadFile(string folder)
        {
            this.folder = folder;
        }

        /// <summary>Saves the upload (never resized: <paramref name="noCompress"/> is kept for the callers); "" when saved, else why not.</summary>
        public string DoUploadFile(FileUpload upload, bool noCompress)
        {
            UpLoadFile saver = new UpLoadFile();
            saver.myfile = upload;
            saver.Suffix = Extension.Replace(".", "").Replace(",", "|");
            string name = DateTime.Now.ToString("yyyyMMddHHmmssfff") + new Random().Next(100, 999)
                + (upload != null && upload.HasFile ? Path.GetExtension(upload.PostedFile.FileName).ToLowerInvariant() : "");
            if (!saver.UpLoad(folder.TrimEnd('/') + "/" + name)) return saver.ErrString;
            FileName = name;
            return "";
        }
    }
}
