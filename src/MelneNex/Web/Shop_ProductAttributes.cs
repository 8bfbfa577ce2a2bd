using System;
using System.Data;
using MelneNex.Common;

namespace MelneNex.Web
{
    /// <summary>
    /// The product types and their attributes (HLShop_ProductAttributes) that a seller fills in when
    /// publishing, and the types' specifications (HLShop_Type_Spec). A type is kept as its rows: one
    /// without a name holds a type that has no attributes yet. Attributes_Methods: 0 手工录入, 1
    /// 从列表中选择 (Attributes_Value holds the choices, one a line), 2 多行文本框; Attributes_Select: 0
    /// 唯一属性, 1 单选属性, 2 复选属性.
    /// </summary>
    public class Shop_ProductAttributes : BllBase
    {
        private static readonly string[] Methods = { "手工录入", "从列表中选择", "多行文本框" };
        private static readonly string[] Selects = { "唯一属性", "单选属性", "复选属性" };

        public Shop_ProductAttributes()
        {
        }

        /// <summary>The types, by name: column Attributes_Type.</summary>
        public DataTable GetAllAttributesType()
        {
            return Table("select distinct Attributes_Type from HLShop_ProductAttributes order by Attributes_Type");
        }

        /// <summary>The types whose name holds the text ("" : all), with the number of their attributes (AttributesCount).</summary>
        public DataTable GetAllAttributesTypeAndCount(string Type)
        {
            return Table("select Attributes_Type,sum(case when Attributes_Name='' then 0 else 1 end) as AttributesCount from HLShop_ProductAttributes"
                + " where Attributes_Type like '%'+@p0+'%' group by Attributes_Type order by Attributes_Type", Type ?? "");
        }

        /// <summary>
        /// The attributes of the type ("" : of every type), in the order added, with Attributes_Methods
        /// and Attributes_Select as their names (手工录入, 唯一属性, ...).
        /// </summary>
        public DataTable GetAttributesNameByAttributesType(string Type)
        {
            DataTable dt = Table("select * from HLShop_ProductAttributes where Attributes_Name<>'' and (@p0='' or Attributes_Type=@p0) order by Attributes_ID", Type ?? "");
            foreach (DataRow row in dt.Rows)
            {
                row["Attributes_Methods"] = Named(Methods, row["Attributes_Methods"]);
                row["Attributes_Select"] = Named(Selects, row["Attributes_Select"]);
            }
            return dt;
        }

        private static string Named(string[] names, object code)
        {
            int i = StaticFun.ToInt32(code);
            return i >= 0 && i < names.Length ? names[i] : StaticFun.IsNull(code);
        }

        /// <summary>The attribute's row, its codes as stored.</summary>
        public DataTable GetAttributesById(int Id)
        {
            return Table("select * from HLShop_ProductAttributes where Attributes_ID=@p0", Id);
        }

        /// <summary>The type's rows (none: there is no such type).</summary>
        public DataTable GetAttributesByType(string Type)
        {
            return Table("select * from HLShop_ProductAttributes where Attributes_Type=@p0 order by Attributes_ID", Type ?? "");
        }

        public bool AddAttributes(string Type, string Name, string Value, string Methods, string Select)
        {
            return Execute("insert into HLShop_ProductAttributes(Attributes_Type,Attributes_Name,Attributes_Value,Attributes_Methods,Attributes_Select)"
                + " values(@p0,@p1,@p2,@p3,@p4)", Type ?? "", Name ?? "", Value ?? "", Methods ?? "0", Select ?? "0") > 0;
        }

        public bool UpdateAttributes(string Name, string Value, int Id, string Methods, string Select)
        {
            return Execute("update HLShop_ProductAttributes set Attributes_Name=@p0,Attributes_Value=@p1,Attributes_Methods=@p3,Attributes_Select=@p4"
                + " where Attributes_ID=@p2", Name ?? "", Value ?? "", Id, Methods ?? "0", Select ?? "0") > 0;
        }

        /// <summary>Deletes the attribute Id, or with Id 0 the whole type (its rows and its specifications).</summary>
        public bool DeleteAttributes(int Id, string Type)
        {
            if (Id > 0) return Execute("delete from HLShop_ProductAttributes where Attributes_ID=@p0", Id) > 0;
            Execute("delete from HLShop_Type_Spec where Attributes_Type=@p0", Type ?? "");
            return Execute("delete from HLShop_ProductAttributes where Attributes_Type=@p0", Type ?? "") > 0;
        }

        /// <summary>Renames a type in its rows, its specifications and the classes that use it.</summary>
        public bool UpdateType(string NewType, string OldType)
        {
            Execute("update HLShop_Type_Spec set Attributes_Type=@p0 where Attributes_Type=@p1", NewType ?? "", OldType ?? "");
            Execute("update HLShop_Class set Attributes_Type=@p0 where Attributes_Type=@p1", NewType ?? "", OldType ?? "");
            return Execute("update HLShop_ProductAttributes set Attributes_Type=@p0 where Attributes_Type=@p1", NewType ?? "", OldType ?? "") > 0;
        }

        /// <summary>The type's link to the specification sp_id (a row, or none).</summary>
        public DataTable GetType_SpecByTypeName(string Type, int sp_id)
        {
            return Table("select * from HLShop_Type_Spec where Attributes_Type=@p0 and sp_id=@p1", Type ?? "", sp_id);
        }

        /// <summary>Links the type to the specification sp_id.</summary>
        public bool GetAddtype_spec(string Type, int sp_id)
        {
            return Execute("insert into HLShop_Type_Spec(Attributes_Type,sp_id) values(@p0,@p1)", Type ?? "", sp_id) > 0;
        }

        /// <summary>Unlinks the type from the specification sp_id.</summary>
        public bool Getdeletetype_spec(string Type, int sp_id)
        {
            return Execute("delete from HLShop_Type_Spec where Attributes_Type=@p0 and sp_id=@p1", Type ?? "", sp_id) > 0;
        }
    }
}
