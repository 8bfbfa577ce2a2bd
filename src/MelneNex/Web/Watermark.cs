using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Web;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Pictures: saving an uploaded picture (optionally with the site's name written on it and a
    /// thumbnail beside it) and making thumbnails.
    /// </summary>
    public class Watermark
    {
        private static readonly string[] PictureExtensions = { ".jpg", ".jpeg", ".gif", ".png", ".bmp" };

        public Watermark()
        {
        }

        /// <summary>
        /// Makes a thumbnail of the picture at <paramref name="oldPath"/> that fits in
        /// width x height, keeping its proportions (a smaller picture keeps its size), and saves it
        /// at <paramref name="newPath"/>. Paths are site-relative ("/Images/Product/a.jpg"). False
        /// when the source is missing or not a picture.
        /// </summary>
        public bool CreateSmallPic(string oldPath, string newPath, int width, int height)
        {
            try
            {
                string source = MapPath(oldPath);
                string target = MapPath(newPath);
                if (!File.Exists(source)) return false;
                using (Image image = LoadImage(source))
                {
                    if (image == null) return false;
                    SaveResized(image, target, width, height);
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is ArgumentException || ex is ExternalException
                || ex is UnauthorizedAccessException || ex is OutOfMemoryException || ex is HttpException)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves an uploaded picture in <paramref name="folder"/> (a full path on disk, made when
        /// missing) and returns the file's name, or "" when nothing was posted or it is not a
        /// picture (jpg, jpeg, gif, png, bmp).
        /// </summary>
        /// <param name="postedFile">the upload</param>
        /// <param name="folder">the folder on disk</param>
        /// <param name="fileName">the name to give it; a name without a picture extension ("" too) is
        /// the start of a new name, followed by the time and the upload's extension</param>
        /// <param name="addWatermark">write the site's name in the lower right corner</param>
        /// <param name="createSmallPic">keep the picture as it is and save a thumbnail that fits in
        /// width x height beside it, named "name_small.ext"; when false the picture itself is made
        /// to fit in width x height (0: any size)</param>
        /// <param name="width">the largest width</param>
        /// <param name="height">the largest height</param>
        public string UploadPic(HttpPostedFile postedFile, string folder, string fileName, bool addWatermark, bool createSmallPic, int width, int height)
        {
            if (postedFile == null || postedFile.ContentLength <= 0 || string.IsNullOrEmpty(postedFile.FileName)) return "";
            string extension = Path.GetExtension(postedFile.FileName).ToLowerInvariant();
            if (Array.IndexOf(PictureExtensions, extension) < 0) return "";

            string name = fileName ?? "";
            foreach (char bad in Path.GetInvalidFileNameChars()) name = name.Replace(bad, '_');
            name = name.Replace('/', '_').Replace('\\', '_');
            if (Array.IndexOf(PictureExtensions, Path.GetExtension(name).ToLowerInvariant()) < 0)
                name += DateTime.Now.ToString("yyyyMMddHHmmssfff") + new Random().Next(100, 999) + extension;

            string dir = (folder ?? "").Replace('\\', Path.DirectorySeparatorChar);
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);

            Image image;
            try
            {
                image = Image.FromStream(postedFile.InputStream);
            }
            catch (ArgumentException)
            {
                return "";
            }
            using (image)
            {
                if (createSmallPic || width <= 0 || height <= 0 || (image.Width <= width && image.Height <= height))
                {
                    if (addWatermark)
                    {
                        using (Bitmap copy = new Bitmap(image))
                        {
                            DrawMark(copy);
                            copy.Save(path, FormatOf(extension));
                        }
                    }
                    else
                    {
                        postedFile.InputStream.Position = 0;
                        postedFile.SaveAs(path);
                    }
                    if (createSmallPic && width > 0 && height > 0)
                    {
                        string small = Path.Combine(dir, Path.GetFileNameWithoutExtension(name) + "_small" + Path.GetExtension(name));
                        SaveResized(image, small, width, height);
                    }
                }
                else
                {
                    SaveResized(image, path, width, height, addWatermark);
                }
            }
            return name;
        }

        private static string MapPath(string path)
        {
            if (HttpContext.Current != null) return HttpContext.Current.Server.MapPath(path);
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (path ?? "").TrimStart('~', '/', '\\'));
        }

        private static Image LoadImage(string file)
        {
            try
            {
                // Read through a copy in memory so the source file is not held open.
                byte[] bytes = File.ReadAllBytes(file);
                return new Bitmap(new MemoryStream(bytes));
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        private static void SaveResized(Image image, string target, int width, int height, bool addWatermark = false)
        {
            int w = image.Width, h = image.Height;
            if (width > 0 && height > 0 && (w > width || h > height))
            {
                double scale = Math.Min((double)width / w, (double)height / h);
                w = Math.Max(1, (int)Math.Round(w * scale));
                h = Math.Max(1, (int)Math.Round(h * scale));
            }
            string dir = Path.GetDirectoryName(target);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
            ImageFormat format = FormatOf(Path.GetExtension(target));
            using (Bitmap small = new Bitmap(w, h))
            {
                using (Graphics g = Graphics.FromImage(small))
                {
                    if (format.Equals(ImageFormat.Jpeg) || format.Equals(ImageFormat.Bmp)) g.Clear(Color.White);
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    g.DrawImage(image, new Rectangle(0, 0, w, h));
                }
                if (addWatermark) DrawMark(small);
                small.Save(target, format);
            }
        }

        private static ImageFormat FormatOf(string extension)
        {
            switch ((extension ?? "").ToLowerInvariant())
            {
                case ".png": return ImageFormat.Png;
                case ".gif": return ImageFormat.Gif;
                case ".bmp": return ImageFormat.Bmp;
                default: return ImageFormat.Jpeg;
            }
        }

        // The site's name in the lower right corner, white with a dark shadow.
        private static void DrawMark(Bitmap picture)
        {
            string text = MarkText();
            if (text == "" || picture.Width < 40 || picture.Height < 20) return;
            using (Graphics g = Graphics.FromImage(picture))
            {
                float size = Math.Max(8f, Math.Min(picture.Width, picture.Height) / 20f);
                using (Font font = new Font(FontFamily.GenericSansSerif, size, FontStyle.Bold, GraphicsUnit.Pixel))
                using (Brush shadow = new SolidBrush(Color.FromArgb(128, 0, 0, 0)))
                using (Brush white = new SolidBrush(Color.FromArgb(160, 255, 255, 255)))
                {
                    SizeF measured = g.MeasureString(text, font);
                    float x = Math.Max(0, picture.Width - measured.Width - size / 2);
                    float y = Math.Max(0, picture.Height - measured.Height - size / 2);
                    g.DrawString(text, font, shadow, x + 1, y + 1);
                    g.DrawString(text, font, white, x, y);
                }
            }
        }

        private static string MarkText()
        {
            try
            {
                DataTable dt = new SiteConfigBll().GetSiteConfig();
                if (dt.Rows.Count == 0) return "";
                foreach (string column in new[] { "WatermarkText", "SiteName" })
                    if (dt.Columns.Contains(column) && dt.Rows[0][column] != DBNull.Value && dt.Rows[0][column].ToString().Trim() != "")
                        return dt.Rows[0][column].ToString().Trim();
            }
            catch (Exception)
            {
                // No settings to be had: the picture is saved without a mark.
            }
            return "";
        }
    }
}
