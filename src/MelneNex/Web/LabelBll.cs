using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// Labels (HL_Label), the pieces that templates show through {HL.Label ID="Name" } (see Template).
    /// A label has a name, a class (Type), a data type (LabelDataType: "static" shows its Template as
    /// it is, any other runs SqlStr and transforms the rows with the Template as XSLT), a template type
    /// (LabelType, the same value kept in OutType: "programe" edits the template as XSLT), and its
    /// output (OutPutType "static" also writes it to ~/Label/LabelOutPut/&lt;StaticOutPut&gt;). Define
    /// holds the definition as XML: root with LabelDataType, CacheTime, ConnStr, SqlStr, PageSqlStr,
    /// EnablePage and one parms element (name, default, intro) per parameter. Built with a page's Conn
    /// it works on that connection; built without one each call opens and closes a connection of its own.
    /// </summary>
    public class LabelBll
    {
        private readonly Conn conn;

        public LabelBll()
        {
        }

        public LabelBll(Conn conn)
        {
            this.conn = conn;
        }

        private T Use<T>(Func<Conn, T> work)
        {
            if (conn != null) return work(conn);
            using (Conn own = new Conn()) return work(own);
        }

        /// <summary>The label classes in use (column Type), by name.</summary>
        public DataTable GetLabelType()
        {
            return Use(c => c.GetDataTable("select distinct Type from HL_Label where Type<>'' order by Type"));
        }

        /// <summary>Every label, the last changed first.</summary>
        public DataTable GetAllLabel()
        {
            return Use(c => c.GetDataTable("select * from HL_Label order by UpdateTime desc, ID desc"));
        }

        /// <summary>The labels of that class ("": every label), by name.</summary>
        public DataTable GetLabelByType(string Type)
        {
            if (string.IsNullOrEmpty(Type)) return Use(c => c.GetDataTable("select * from HL_Label order by Name"));
            return Use(c => c.GetDataTable("select * from HL_Label where Type=@Type order by Name", c.CreateParameter("@Type", DbType.String, Type)));
        }

        public DataTable GetLabelByLabelID(int ID)
        {
            return Use(c => c.GetDataTable("select * from HL_Label where ID=@ID", c.CreateParameter("@ID", DbType.Int32, ID)));
        }

        public DataTable GetLabelByLabelName(string Name)
        {
            return Use(c => c.GetDataTable("select * from HL_Label where Name=@Name", c.CreateParameter("@Name", DbType.String, Name ?? "")));
        }

        /// <summary>The label's settings as the wizard's first step shows them (no row when there is no such label).</summary>
        public DataTable GetLabelDefineByLabelID(int ID)
        {
            return Use(c => c.GetDataTable("select ID,Name,Type,LabelType,LabelIntro,OutType,LabelDataType,CacheTime,ConnStr,SqlStr,PageSqlStr,"
                + "OutPutType,StaticOutPut from HL_Label where ID=@ID", c.CreateParameter("@ID", DbType.Int32, ID)));
        }

        /// <summary>The parameters in a label's Define (columns name, default, intro, in this order).</summary>
        public DataTable GetParmDataTable(string Define)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("name");
            dt.Columns.Add("default");
            dt.Columns.Add("intro");
            if (string.IsNullOrEmpty(Define)) return dt;
            XmlDocument xml = LoadDefine(Define);
            foreach (XmlNode parm in xml.SelectNodes("root/parms"))
                dt.Rows.Add(NodeText(parm, "name"), NodeText(parm, "default"), NodeText(parm, "intro"));
            return dt;
        }

        /// <summary>
        /// Adds a label. ParmArray is the parameters as a run of parms elements
        /// (&lt;parms&gt;&lt;name/&gt;&lt;default/&gt;&lt;intro/&gt;&lt;/parms&gt;...); the template type is kept as LabelType and OutType.
        /// </summary>
        public bool AddLabel(string Name, string Type, string LabelIntro, string LabelDataType, string CacheTime, string LabelType,
            string ConnStr, string Template, string SqlStr, string PageSqlStr, string OutPutType, string StaticOutPut, string ParmArray)
        {
            Dictionary<string, string> label = new Dictionary<string, string>
            {
                { "Name", Name }, { "Type", Type }, { "LabelIntro", LabelIntro }, { "LabelDataType", LabelDataType },
                { "LabelType", LabelType }, { "OutType", LabelType }, { "CacheTime", CacheTime }, { "ConnStr", ConnStr },
                { "Template", Template }, { "SqlStr", SqlStr }, { "PageSqlStr", PageSqlStr }, { "EnablePage", "" },
                { "OutPutType", OutPutType }, { "StaticOutPut", StaticOutPut }
            };
            XmlDocument parms = LoadDefine("<root>" + ParmArray + "</root>");
            label["Define"] = BuildDefine(label, parms.SelectNodes("root/parms"));
            return Use(c => c.Execute("insert into HL_Label(Name,Type,LabelIntro,LabelDataType,LabelType,OutType,CacheTime,ConnStr,Template,SqlStr,"
                + "PageSqlStr,OutPutType,StaticOutPut,Define,UpdateTime) values(@Name,@Type,@LabelIntro,@LabelDataType,@LabelType,@OutType,"
                + "@CacheTime,@ConnStr,@Template,@SqlStr,@PageSqlStr,@OutPutType,@StaticOutPut,@Define,getdate())", Parameters(c, label)) > 0);
        }

        /// <summary>
        /// Saves the label's fields: a blank value leaves that field as it is. The parameters are
        /// left as they are when parms is empty (0 x 0); otherwise its rows (name, default, intro;
        /// a 1 x 1 array has none) become the label's parameters. False when there is no such label.
        /// </summary>
        public bool UpdateLabel(int ID, string Name, string Type, string LabelIntro, string LabelDataType, string CacheTime, string LabelType,
            string ConnStr, string Template, string SqlStr, string PageSqlStr, string EnablePage, string OutPutType, string StaticOutPut, string[,] parms)
        {
            DataTable dt = GetLabelByLabelID(ID);
            if (dt.Rows.Count == 0) return false;
            DataRow row = dt.Rows[0];
            XmlDocument define = LoadDefine(StaticFun.IsNull(row["Define"]));
            Dictionary<string, string> label = new Dictionary<string, string>();
            string[,] fields =
            {
                { "Name", Name }, { "Type", Type }, { "LabelIntro", LabelIntro }, { "LabelDataType", LabelDataType }, { "LabelType", LabelType },
                { "OutType", LabelType }, { "CacheTime", CacheTime }, { "ConnStr", ConnStr }, { "Template", Template }, { "SqlStr", SqlStr },
                { "PageSqlStr", PageSqlStr }, { "EnablePage", EnablePage }, { "OutPutType", OutPutType }, { "StaticOutPut", StaticOutPut }
            };
            for (int i = 0; i < fields.GetLength(0); i++)
            {
                string name = fields[i, 0], value = fields[i, 1];
                if (!string.IsNullOrEmpty(value)) label[name] = value;
                else label[name] = name == "EnablePage" ? NodeText(define, "root/EnablePage") : StaticFun.IsNull(row[name]);
            }
            if (parms != null && parms.Length > 0)
            {
                XmlDocument given = LoadDefine("<root />");
                for (int i = 0; i < parms.Length / 3; i++)
                {
                    XmlElement parm = given.CreateElement("parms");
                    string[] names = { "name", "default", "intro" };
                    for (int j = 0; j < 3; j++) parm.AppendChild(given.CreateElement(names[j])).InnerText = parms[i, j] ?? "";
                    given.DocumentElement.AppendChild(parm);
                }
                define = given;
            }
            label["Define"] = BuildDefine(label, define.SelectNodes("root/parms"));
            List<IDbDataParameter> ps = new List<IDbDataParameter>();
            return Use(c =>
            {
                ps.AddRange(Parameters(c, label));
                ps.Add(c.CreateParameter("@ID", DbType.Int32, ID));
                return c.Execute("update HL_Label set Name=@Name,Type=@Type,LabelIntro=@LabelIntro,LabelDataType=@LabelDataType,LabelType=@LabelType,"
                    + "OutType=@OutType,CacheTime=@CacheTime,ConnStr=@ConnStr,Template=@Template,SqlStr=@SqlStr,PageSqlStr=@PageSqlStr,"
                    + "OutPutType=@OutPutType,StaticOutPut=@StaticOutPut,Define=@Define,UpdateTime=getdate() where ID=@ID", ps.ToArray()) > 0;
            });
        }

        public bool DeleteLabel(int ID)
        {
            return Use(c => c.Execute("delete from HL_Label where ID=@ID", c.CreateParameter("@ID", DbType.Int32, ID)) > 0);
        }

        /// <summary>Copies the label under the name "&lt;name&gt;_复件" (its static output file is not copied).</summary>
        public bool CopyLabelByID(int ID)
        {
            return Use(c => c.Execute("insert into HL_Label(Name,Type,LabelIntro,LabelDataType,LabelType,OutType,CacheTime,ConnStr,SqlStr,PageSqlStr,"
                + "Define,Template,OutPutType,StaticOutPut,UpdateTime) select Name+'_复件',Type,LabelIntro,LabelDataType,LabelType,OutType,"
                + "CacheTime,ConnStr,SqlStr,PageSqlStr,Define,Template,OutPutType,'',getdate() from HL_Label where ID=@ID",
                c.CreateParameter("@ID", DbType.Int32, ID)) > 0);
        }

        /// <summary>
        /// Writes the output of a label whose OutPutType is "static" to ~/Label/LabelOutPut/&lt;StaticOutPut&gt;;
        /// a .js file gets it as one document.write. False when the label has no static output or
        /// the file can't be written.
        /// </summary>
        public bool CreateStaticLabel(int ID)
        {
            DataTable dt = GetLabelByLabelID(ID);
            if (dt.Rows.Count == 0 || StaticFun.IsNull(dt.Rows[0]["OutPutType"]) != "static") return false;
            string file = StaticFun.IsNull(dt.Rows[0]["StaticOutPut"]);
            if (file.Split('.').Length != 2 || file.StartsWith(".")) return false;
            string content = Template.TransferLabelToHtml("{HL.Label ID=\"" + StaticFun.IsNull(dt.Rows[0]["Name"]) + "\" }", false);
            if (file.EndsWith(".js", StringComparison.OrdinalIgnoreCase))
                content = "document.write(\"" + content.Replace("\r", "").Replace("\n", "").Replace("\"", "'") + "\");";
            return new FileIO().CreateTemplateFile(content, Fetch.GetTruePath("~/Label/LabelOutPut/" + file));
        }

        private static IDbDataParameter[] Parameters(Conn c, Dictionary<string, string> label)
        {
            List<IDbDataParameter> ps = new List<IDbDataParameter>();
            foreach (KeyValuePair<string, string> field in label)
            {
                if (field.Key == "EnablePage") continue;
                if (field.Key == "CacheTime") ps.Add(c.CreateParameter("@CacheTime", DbType.Int32, StaticFun.ToInt32(field.Value)));
                else ps.Add(c.CreateParameter("@" + field.Key, DbType.String, field.Value ?? ""));
            }
            return ps.ToArray();
        }

        // The Define XML of the label's fields and these parms elements.
        private static string BuildDefine(Dictionary<string, string> label, XmlNodeList parms)
        {
            XmlDocument xml = LoadDefine("<root />");
            string[] names = { "LabelDataType", "CacheTime", "ConnStr", "SqlStr", "PageSqlStr", "EnablePage" };
            foreach (string name in names)
                xml.DocumentElement.AppendChild(xml.CreateElement(name)).InnerText = label[name] ?? "";
            foreach (XmlNode parm in parms)
                xml.DocumentElement.AppendChild(xml.ImportNode(parm, true));
            return xml.OuterXml;
        }

        private static XmlDocument LoadDefine(string define)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(string.IsNullOrEmpty(define) ? "<root />" : define);
            return xml;
        }

        private static string NodeText(XmlNode parent, string path)
        {
            XmlNode node = parent.SelectSingleNode(path);
            return node == null ? "" : node.InnerText;
        }
    }
}
