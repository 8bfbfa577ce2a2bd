using System;
using System.Data;
using System.Xml;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Template projects (HL_TemplateProject: TemplateProjectID, TemplateProjectName, Intro, Content,
    /// SkinDir, IsDefault). A project is a set of templates in Template/&lt;name&gt;/ with its skins
    /// (HL_Skin.ProjectName) in Skin/&lt;SkinDir&gt;/; Content is its settings as XML (TemplateDir,
    /// Intro, SkinDir, TemplateSetList). The project marked IsDefault is the site's. IsDefault comes
    /// back as 'True'/'False', as the pages read it. It works on the page's Conn it is built with
    /// (null: each call opens and closes a connection of its own).
    /// </summary>
    public class TemProjectBll
    {
        private readonly Conn conn;

        public TemProjectBll(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        private const string Columns = "TemplateProjectID,TemplateProjectName,Intro,Content,SkinDir,case when IsDefault=1 then 'True' else 'False' end as IsDefault";

        public DataTable GetProjects()
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HL_TemplateProject order by TemplateProjectID"));
        }

        public DataTable GetProjectByID(int TemplateProjectID)
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HL_TemplateProject where TemplateProjectID=@ID",
                c.CreateParameter("@ID", DbType.Int32, TemplateProjectID)));
        }

        public DataTable GetProjectByName(string TemplateProjectName)
        {
            return Use(c => c.GetDataTable("select " + Columns + " from HL_TemplateProject where TemplateProjectName=@Name",
                c.CreateParameter("@Name", DbType.String, TemplateProjectName ?? "")));
        }

        /// <summary>The project's name ("" when there is none).</summary>
        public string GetProjectNameByID(int TemplateProjectID)
        {
            DataTable dt = GetProjectByID(TemplateProjectID);
            return dt.Rows.Count == 0 ? "" : StaticFun.IsNull(dt.Rows[0]["TemplateProjectName"]);
        }

        /// <summary>The site's project (the one marked IsDefault; no row when there is none).</summary>
        public DataTable GetDefaultProject()
        {
            return Use(c => c.GetDataTable("select top 1 " + Columns + " from HL_TemplateProject where IsDefault=1 order by TemplateProjectID"));
        }

        public string GetDefaultProjectName()
        {
            DataTable dt = GetDefaultProject();
            return dt.Rows.Count == 0 ? "" : StaticFun.IsNull(dt.Rows[0]["TemplateProjectName"]);
        }

        /// <summary>The site project's skin folder (under ~/Skin/).</summary>
        public string GetSkinDir()
        {
            DataTable dt = GetDefaultProject();
            return dt.Rows.Count == 0 ? "" : StaticFun.IsNull(dt.Rows[0]["SkinDir"]);
        }

        public bool AddProject(string TemplateProjectName, string Intro, string Content, int IsDefault, string SkinDir)
        {
            return Use(c => c.Execute("insert into HL_TemplateProject(TemplateProjectName,Intro,Content,SkinDir,IsDefault) values(@Name,@Intro,@Content,@SkinDir,@IsDefault)",
                c.CreateParameter("@Name", DbType.String, TemplateProjectName ?? ""),
                c.CreateParameter("@Intro", DbType.String, Intro ?? ""),
                c.CreateParameter("@Content", DbType.String, Content ?? ""),
                c.CreateParameter("@SkinDir", DbType.String, SkinDir ?? ""),
                c.CreateParameter("@IsDefault", DbType.Int16, (short)(IsDefault == 1 ? 1 : 0))) > 0);
        }

        /// <summary>
        /// Adds a copy of the project under a new name and skin folder: its settings point at
        /// /Template/&lt;new name&gt;/ and the new skin folder; the copy is not the site's.
        /// </summary>
        public bool BakProject(string NewProjectName, int TemplateProjectID, string SkinDir)
        {
            DataTable dt = GetProjectByID(TemplateProjectID);
            if (dt.Rows.Count == 0) return false;
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml("<Root>" + StaticFun.IsNull(dt.Rows[0]["Content"]) + "</Root>");
            SetNode(xml, "TemplateDir", "/Template/" + NewProjectName + "/");
            SetNode(xml, "SkinDir", SkinDir);
            return AddProject(NewProjectName, StaticFun.IsNull(dt.Rows[0]["Intro"]), xml.DocumentElement.InnerXml, 0, SkinDir);
        }

        private static void SetNode(XmlDocument xml, string name, string value)
        {
            XmlNode node = xml.DocumentElement.SelectSingleNode(name) ?? xml.DocumentElement.AppendChild(xml.CreateElement(name));
            node.InnerText = value ?? "";
        }

        /// <summary>Makes the project the site's (and no other).</summary>
        public void SetDefault(int TemplateProjectID)
        {
            Use(c => c.Execute("update HL_TemplateProject set IsDefault=case when TemplateProjectID=@ID then 1 else 0 end",
                c.CreateParameter("@ID", DbType.Int32, TemplateProjectID)));
        }

        public void DeleteProject(int TemplateProjectID)
        {
            Use(c => c.Execute("delete from HL_TemplateProject where TemplateProjectID=@ID", c.CreateParameter("@ID", DbType.Int32, TemplateProjectID)));
        }
    }
}
