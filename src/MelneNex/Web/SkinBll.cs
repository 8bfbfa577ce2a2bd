using System;
using System.Data;
using System.IO;
using System.Text;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Skins (HL_Skin: SkinID, SkinName, SkinType, ProjectName, SkinPath, SkinPreviewImg, IsDefault,
    /// CreateTime): style sheets of a template project (HL_TemplateProject) by page type ("Shop",
    /// "Special", ...). A skin's CSS file is ~/Skin/&lt;project's SkinDir&gt;&lt;SkinPath&gt;; IsDefault
    /// marks the skin a type uses by default within its project. The site's skins are those of the
    /// project marked IsDefault. Built with a page's Conn it works on that connection; built
    /// without one each call opens and closes a connection of its own.
    /// </summary>
    public class SkinBll
    {
        private readonly Conn conn;

        public SkinBll()
        {
        }

        public SkinBll(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        private const string Columns = "SkinID,SkinName,SkinType,ProjectName,SkinPath,SkinPreviewImg,IsDefault,CreateTime";
        private const string SiteProject = "(select top 1 TemplateProjectName from HL_TemplateProject where IsDefault=1 order by TemplateProjectID)";

        /// <summary>The site's skins (those of the default project) of that type, the default one first.</summary>
        public DataTable GetProSkinBySkinType(string SkinType)
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HL_Skin where SkinType=@SkinType and ProjectName=" + SiteProject
                + " order by IsDefault desc, SkinID", c.CreateParameter("@SkinType", DbType.String, SkinType ?? "")));
        }

        /// <summary>The site's default skin of that type (no row when there is none).</summary>
        public DataTable GetDefaultBySkinType(string SkinType)
        {
            return Use(c => c.GetDataTable("select top 1 " + Columns + " from HL_Skin where SkinType=@SkinType and IsDefault=1 and ProjectName=" + SiteProject
                + " order by SkinID", c.CreateParameter("@SkinType", DbType.String, SkinType ?? "")));
        }

        public DataTable GetSkinBySkinID(int SkinID)
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HL_Skin where SkinID=@SkinID",
                c.CreateParameter("@SkinID", DbType.Int32, SkinID)));
        }

        /// <summary>Every skin of the project, by type.</summary>
        public DataTable GetSkinByProjectName(string ProjectName)
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HL_Skin where ProjectName=@ProjectName order by SkinType, SkinID",
                c.CreateParameter("@ProjectName", DbType.String, ProjectName ?? "")));
        }

        /// <summary>
        /// Adds a skin to the project. With <paramref name="WriteCss"/> the CSS text is written to
        /// its file ~/Skin/&lt;SkinDir&gt;&lt;SkinPath&gt; first; false when that file can't be written. A
        /// default skin takes the place of the type's earlier default in the project.
        /// </summary>
        public bool AddSkin(string SkinName, string SkinCss, bool IsDefault, bool WriteCss, string ProjectName, string SkinType,
            string SkinDir, string SkinPath, string SkinPreviewImg)
        {
            if (WriteCss && !WriteCssFile(SkinDir, SkinPath, SkinCss)) return false;
            return Use(c =>
            {
                if (IsDefault) ClearDefault(c, ProjectName, SkinType);
                return c.Execute("insert into HL_Skin(SkinName,SkinType,ProjectName,SkinPath,SkinPreviewImg,IsDefault,CreateTime)"
                    + " values(@SkinName,@SkinType,@ProjectName,@SkinPath,@SkinPreviewImg,@IsDefault,getdate())",
                    c.CreateParameter("@SkinName", DbType.String, SkinName ?? ""),
                    c.CreateParameter("@SkinType", DbType.String, SkinType ?? ""),
                    c.CreateParameter("@ProjectName", DbType.String, ProjectName ?? ""),
                    c.CreateParameter("@SkinPath", DbType.String, SkinPath ?? ""),
                    c.CreateParameter("@SkinPreviewImg", DbType.String, SkinPreviewImg ?? ""),
                    c.CreateParameter("@IsDefault", DbType.Int16, (short)(IsDefault ? 1 : 0))) > 0;
            });
        }

        /// <summary>
        /// Saves the skin and writes its CSS text (when not null) to its file; an empty preview
        /// keeps the stored one. False when the file can't be written or there is no such skin.
        /// </summary>
        public bool UpateSkin(string SkinName, string SkinCss, bool IsDefault, string ProjectName, int SkinID, string SkinType,
            string SkinDir, string SkinPath, string SkinPreviewImg)
        {
            if (SkinCss != null && !WriteCssFile(SkinDir, SkinPath, SkinCss)) return false;
            return Use(c =>
            {
                if (IsDefault) ClearDefault(c, ProjectName, SkinType);
                bool preview = !string.IsNullOrEmpty(SkinPreviewImg);
                return c.Execute("update HL_Skin set SkinName=@SkinName,SkinType=@SkinType,ProjectName=@ProjectName,SkinPath=@SkinPath,IsDefault=@IsDefault"
                    + (preview ? ",SkinPreviewImg=@SkinPreviewImg" : "") + " where SkinID=@SkinID",
                    c.CreateParameter("@SkinName", DbType.String, SkinName ?? ""),
                    c.CreateParameter("@SkinType", DbType.String, SkinType ?? ""),
                    c.CreateParameter("@ProjectName", DbType.String, ProjectName ?? ""),
                    c.CreateParameter("@SkinPath", DbType.String, SkinPath ?? ""),
                    c.CreateParameter("@IsDefault", DbType.Int16, (short)(IsDefault ? 1 : 0)),
                    preview ? c.CreateParameter("@SkinPreviewImg", DbType.String, SkinPreviewImg) : null,
                    c.CreateParameter("@SkinID", DbType.Int32, SkinID)) > 0;
            });
        }

        private static void ClearDefault(Conn c, string ProjectName, string SkinType)
        {
            c.Execute("update HL_Skin set IsDefault=0 where ProjectName=@ProjectName and SkinType=@SkinType",
                c.CreateParameter("@ProjectName", DbType.String, ProjectName ?? ""),
                c.CreateParameter("@SkinType", DbType.String, SkinType ?? ""));
        }

        private static bool WriteCssFile(string SkinDir, string SkinPath, string SkinCss)
        {
            try
            {
                string file = Fetch.GetTruePath("~/Skin/" + (SkinDir ?? "").Trim('/', '\\') + "/" + (SkinPath ?? "").TrimStart('/', '\\'));
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, SkinCss ?? "", new UTF8Encoding(false));
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                StaticFun.WriteErrorLog(ex, "SkinBll: " + SkinDir + SkinPath);
                return false;
            }
        }

        public void DeleteSkinByProName(string ProjectName)
        {
            Use(c => c.Execute("delete from HL_Skin where ProjectName=@ProjectName",
                c.CreateParameter("@ProjectName", DbType.String, ProjectName ?? "")));
        }

        /// <summary>Copies the skins of project <paramref name="ProjectName"/> to the new project <paramref name="NewProjectName"/>.</summary>
        public void BakProjectSkin(string ProjectName, string NewProjectName)
        {
            Use(c => c.Execute("insert into HL_Skin(SkinName,SkinType,ProjectName,SkinPath,SkinPreviewImg,IsDefault,CreateTime)"
                + " select SkinName,SkinType,@NewProjectName,SkinPath,SkinPreviewImg,IsDefault,getdate() from HL_Skin where ProjectName=@ProjectName",
                c.CreateParameter("@NewProjectName", DbType.String, NewProjectName ?? ""),
                c.CreateParameter("@ProjectName", DbType.String, ProjectName ?? "")));
        }

        /// <summary>
        /// For a project that becomes the site's: each skin type of the project that has no default
        /// skin gets its first skin as the default, so that every type has one.
        /// </summary>
        public void SetIsDefaultInProject(string ProjectName)
        {
            Use(c => c.Execute("update HL_Skin set IsDefault=1 where ProjectName=@ProjectName and SkinID in"
                + " (select min(SkinID) from HL_Skin s where s.ProjectName=@ProjectName group by s.SkinType having max(s.IsDefault)=0)",
                c.CreateParameter("@ProjectName", DbType.String, ProjectName ?? "")));
        }
    }
}
