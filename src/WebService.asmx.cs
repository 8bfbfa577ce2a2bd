/*
 * Exposes shop category, purchase and spec lookups as script-callable web methods. Most methods
 * build a SQL string, run it through the shared Conn field and pass the rows to DataSetToJson,
 * which returns a single-quoted JSON-like string under the key 'table1'. A few return a scalar or
 * a DataTable. Two methods read the logged-in user from the Shop base class. Category searches use
 * database functions that expand a class into its descendant IDs or its parent path.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using MelneNex.Common;
using MelneNex.Web.Shop;

/// <summary>
/// WebService 的摘要说明
/// </summary>
[WebService(Namespace = "http://tempuri.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[System.Web.Script.Services.ScriptService]
public class WebService : MelneNex.Web.Shop.Shop
{
    private static WebService _instance = null;
    /// <summary>
    /// The instance is created on first access and reused after that.
    /// </summary>
    public static WebService instance
    {
        get
        {
            if (_instance == null)
                _instance = new WebService();
            return _instance;
        }
    }

    private Conn conn = new Conn();

    public WebService()
    {
    }

    [WebMethod]
    public int GetClothesParentClassID()
    {
        // Finds the top-level class (ParentID 0) with the fixed clothing category name.
        return StaticFun.ToInt32(conn.GetScalar("select top 1 ClassID from HLShop_Class where ParentID=0 and ClassName='服装服饰'").ToString());
    }

    [WebMethod]
    public string GetChildrenClassIDByParentID(int parentid)
    {
        string result = conn.GetScalar("select dbo.GetChildrenClassIDByParentID(" + parentid + ")").ToString();
        // Trims commas from both ends of the function's list, so ",3,5," becomes "3,5".
        return result.Trim(",".ToCharArray());
    }

    [WebMethod]
    public DataTable GetBuyedGoodsByUserID(int UserID)
    {
        // Returns null when nobody is logged in or when the requested UserID is not the current
        // user's.
        if (base.user == null || StaticFun.ToInt32(base.user.UserID.ToString()) != UserID)
            return null;
        StringBuilder strSql = new StringBuilder();
        strSql.Append("select  oi.productid,oi.Quantity,sp.ClassID,sp.ProductName,sp.ProductSmallImageUrl ProductImg,sp.PUnit ");
        strSql.Append("from dbo.HLShop_OrderItem oi ");
        strSql.Append("left join dbo.HLShop_Product sp ");
        strSql.Append("on sp.ProductID=oi.productid ");
        strSql.Append("where oi.orderformnum in(");
        // Only orders with deliverstatus 2 are counted.
        strSql.AppendFormat("select orderformnum from  dbo.HLShop_Order where userid={0} and deliverstatus=2", UserID);
        strSql.Append(")order by oi.productid asc");
        DataTable dt = conn.GetDataTable(strSql.ToString());
        int rowCount = dt.Rows.Count;
        int j = 0;
        // Sorting by productid keeps equal IDs next to each other. j marks the first row of the
        // current run, and each later duplicate adds its Quantity to row j and is set to 0. For
        // example, rows (5,2),(5,3),(7,1) become (5,5),(5,0),(7,1).
        for (int i = 1; i < rowCount; i++)
        {
            if (dt.Rows[i]["productid"].ToString() == dt.Rows[j]["productid"].ToString())
            {
                dt.Rows[j]["Quantity"] = StaticFun.ToInt32(dt.Rows[i]["Quantity"].ToString()) + StaticFun.ToInt32(dt.Rows[j]["Quantity"].ToString());
                dt.Rows[i]["Quantity"] = 0;
            }
            else
            {
                j = i;
            }
        }
        // Every row left with Quantity 0 is deleted, including a row that held 0 to begin with.
        // AcceptChanges then commits the deletions before the table is returned.
        for (j = 0; j < dt.Rows.Count; j++)
        {
            if(dt.Rows[j]["Quantity"].ToString()=="0")
                dt.Rows[j].Delete();
        }
        dt.AcceptChanges();
        return dt;
    }

    //搜索类别名称，得到范围内的ClassID
    [WebMethod]
    public string GetRootClass()
    {
        DataTable strSql = conn.GetDataTable("Select * From [HLShop_Class] Where ParentID=0");
        // DataSetToJson returns an empty string when no root classes exist.
        return DataSetToJson(strSql);
    }
    [WebMethod]
    public string GetProductClassByParentID(int ParentID)
    {
        DataTable strSql = conn.GetDataTable("Select * From [HLShop_Class] Where ParentID=" + ParentID);
        return DataSetToJson(strSql);
    }

    [WebMethod]
    public string GetProductClassByClassID(int ClassID)
    {
        DataTable strSql = conn.GetDataTable("Select * From [HLShop_Class] Where ClassID=" + ClassID);
        return DataSetToJson(strSql);
    }

    [WebMethod]
    public string GetProductClassBySearch(string ClassName)
    {
        string ClassID = "";
        // Single quotes are doubled so the name stays inside the LIKE literal. A null name becomes
        // empty and matches every class.
        string strSql = @"Select ClassID From [HLShop_Class] where ClassName like '%" + (ClassName ?? "").Replace("'", "''") + "%'";

        DataTable dt = conn.GetDataTable(strSql);

        for (int i = 0; i < dt.Rows.Count; i++)
        {
            // Each matched class adds the function's result, then its own ID and a comma.
            ClassID += conn.GetScalar("select [dbo].[GetChildrenClassIDByParentID](" + dt.Rows[i]["ClassID"] + ")", 1) + dt.Rows[i]["ClassID"].ToString() + ",";

        }
        // No match returns an empty string before any query with an empty IN list is built.
        if (ClassID == "")
        {
            return "";
        }
        // Drops the final comma, so "8,9,4," becomes "8,9,4".
        if (ClassID[ClassID.Length - 1].ToString() == ",")
        {
            ClassID = ClassID.Substring(0, ClassID.Length - 1);
        }

        DataTable dt1 = conn.GetDataTable(@"select ClassID,dbo.GetClassParentPath(ClassID) as ClassName from  
                                                           [HLShop_Class] where ClassID in (" + ClassID + ")");
        return DataSetToJson(dt1);
    }

    [WebMethod]
    public string GetProductIDBySearch(string ID)
    {
        DataTable dt = conn.GetDataTable(@"select * from HLShop_Class where ClassID=" + StaticFun.ToInt32(ID));

        // Rows[0] requires the class to exist; an unknown ID throws. ParentPath is used as the IN
        // list, so the root classes on that path are returned.
        DataTable dt1 = conn.GetDataTable(@"select * from HLShop_Class  where ParentID=0 and ClassID in (" + dt.Rows[0]["ParentPath"] + ")");

        return DataSetToJson(dt1);

    }
    //end 

    //添加商品时，类别搜索框显示当前用户的常用类别

    [WebMethod]
    public string GetAddProductClassUser()
    {
        // CM_UsedClassID is placed directly into an IN list. With no user row or an empty value,
        // dtTwo stays null and the result is an empty string.
        string strsql = "select * from HL_UserInfo where UserID=" + base.user.UserID;

        DataTable dtOne = conn.GetDataTable(strsql);
        DataTable dtTwo = null;
        if (dtOne != null && dtOne.Rows.Count != 0)
        {
            if (!string.IsNullOrEmpty(dtOne.Rows[0]["CM_UsedClassID"].ToString()))
            {
                string ClassId = dtOne.Rows[0]["CM_UsedClassID"].ToString();
                dtTwo = conn.GetDataTable(@"select ClassID,dbo.GetClassParentPath(ClassID) as ClassName from  
                                                           [HLShop_Class] where ClassID in (" + ClassId + ")");
            }
        }
        return DataSetToJson(dtTwo);

    }

    //end

    //添加商品规格时，处理用搜索商品规格名

    [WebMethod]
    public string GetSpecByID(int sp_id)
    {
        string strSql = @"select * from HLShop_spec where sp_id=" + sp_id;
        DataTable dt = conn.GetDataTable(strSql);
        return DataSetToJson(dt);
    }

    [WebMethod]
    public string GetSpec_ValueByID(int sp_id)
    {
        string strSql = @"select * from dbo.HLshop_spec_value where sp_id=" + sp_id;
        DataTable dt = conn.GetDataTable(strSql);
        return DataSetToJson(dt);
    }

    //添加商品时，处理获取规格名

    [WebMethod]
    public string GetProSpec_valueByTypeName(int ClassID)
    {
        // Joins the class to its type specs through the shared Attributes_Type value.
        string strSql = @"select * from HLShop_Class c 
                                      inner join HLShop_Type_Spec  t
                                            on  c.Attributes_Type=t.Attributes_Type
                                                where c.ClassID=" + ClassID;
        DataTable dt = conn.GetDataTable(strSql);
        return DataSetToJson(dt);
    }

    [WebMethod]
    public string GetSpec_valueBySp_id(int sp_id)
    {
        string strSql = @"select * from HLShop_spec s 
                                      inner join HLshop_spec_value v
                                       on v.sp_id=s.sp_id
                                                where s.sp_id=" + sp_id + " order by s.sp_id desc";
        DataTable dt = conn.GetDataTable(strSql);
        return DataSetToJson(dt);
    }

    [WebMethod]
    public string GetSpecBySp_id(int sp_id)
    {
        string strSql = @"select * from HLShop_spec s 
                                                where s.sp_id=" + sp_id;
        DataTable dt = conn.GetDataTable(strSql);
        return DataSetToJson(dt);
    }

    //end


    #region DataTable 转换成Json格式
    /// <summary>  
    /// DataTable 转换成Json格式  
    /// </summary>  
    public static string DataSetToJson(DataTable dt)
    {
        string jsonString = string.Empty;
        try
        {
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }

            jsonString = "{";
            jsonString += "'table" + 1 + "':[";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                jsonString += "{";
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    jsonString += "'" + dt.Columns[j].ColumnName + "':'" + dt.Rows[i][j].ToString() + "'";
                    if (j < dt.Columns.Count - 1)
                    {
                        jsonString += ",";
                    }
                }
                jsonString += "}";
                if (i < dt.Rows.Count - 1)
                {
                    jsonString += ",";
                }
            }
            jsonString += "]";
            jsonString += "}";
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
        return jsonString;
    }
    #endregion 
}
