/*
 * Fills the agriculture landing page on its first load. It binds two product lists from fixed
 * class IDs, four most-hit lists (each row joined to its shop), and a three-item image list. All
 * of them are read as DataTables through the inherited conn helper. Each query method builds its
 * SQL with the class ID passed through Convert.ToInt32, so a non-numeric ID throws FormatException
 * before any query runs. GetStr and GetPruductImg format names and image paths for display.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelneNex.Common;
using MelneNex.Web.DataHelper;
using MelneNex.Web.Shop;
using MelneNex.Web;

public partial class Agriculture : MelneNex_Root
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Postbacks skip all six queries and bindings.
        if (!IsPostBack)
        {
            //1F
            string classId1 = "543";
            dlProduct1F.DataSource = GetProductByClassID(classId1);
            dlProduct1F.DataBind();
            //2F
            string classId2 = "139";
            dlProduct2F.DataSource = GetProductByClassID(classId2);
            dlProduct2F.DataBind();
            //行情动态
            //金牛在线/领导之窗
            dlProductHits1.DataSource = GetProductHitsByClassID("131");
            dlProductHits1.DataBind();
            //数据专区/经济新闻
            dlProductHits2.DataSource = GetProductHitsByClassID("502");
            dlProductHits2.DataBind();
            //需求图鉴/政策法规
            dlProductHits3.DataSource = GetProductHitsByClassID("503");
            dlProductHits3.DataBind();
            //会展活动/农时物候
            dlProductHits4.DataSource = GetProductHitsByClassID("506");
            dlProductHits4.DataBind();
            //图片
            repPic.DataSource = GetProductPromoteImg();
            repPic.DataBind();
        }
    }

    #region 获取商品
    //获取某类下商品
    protected DataTable GetProductByClassID(string classId)
    {
        // Returns at most eight rows, highest ProductID first; classId "543" becomes the literal
        // 543 in the WHERE clause.
        string sql = "select top 8 ProductID,ProductImageUrl,ProductName,StandPrice from dbo.HLShop_Product where ClassID=" + Convert.ToInt32(classId) + " order by ProductID desc";
         DataTable dt = conn.GetDataTable(sql); 
        return dt;
    }
    //获取店铺点击量最高的前三个商品
    protected DataTable GetProductHitsByClassID(string classId)
    {
        // The inner join drops products whose ShopID has no HLShop_Shop row, so fewer than three
        // rows can come back even when the class holds three products. Rows with equal Hits have
        // no fixed order.
        string sql = "select top 3  ProductID,dbo.HLShop_Product.ShopID,SalerID,Hits,ProductImageUrl,ProductName,StandPrice,ShopName from dbo.HLShop_Product inner join dbo.HLShop_Shop on dbo.HLShop_Product.ShopID=dbo.HLShop_Shop.ShopID where dbo.HLShop_Product.ClassID=" + Convert.ToInt32(classId) + " order by Hits desc";

         DataTable dt = conn.GetDataTable(sql); 
        return dt;

    }
    //获取促销信息促销图前三个
    protected DataTable GetProductPromoteImg()
    {
        // There is no WHERE or ORDER BY, so the three rows are whichever the server returns first,
        // whatever their BeginDate and EndDate.
        string sql = "select top 3 ProductID,ProductImageUrl,ProductName,BeginDate,EndDate from dbo.HLShop_Product";
         DataTable dt = conn.GetDataTable(sql); 
        return dt;

    }
    #endregion
    /// <summary>
    /// Cuts to num characters and appends "...". With num 4, "abcdef" gives "abcd...", while a
    /// string of exactly num characters comes back unchanged. A null strName throws.
    /// </summary>
    public string GetStr(int num, string strName)
    {
        if (strName.Length > num)
        {
            return strName.Substring(0, num) + "...";
        }
        else
        {
            return strName;
        }
    }
    /// <summary>
    /// DBNull and empty text both map to the placeholder image; a null obj throws on ToString.
    /// </summary>
    public string GetPruductImg(object obj)
    {
        if (!string.IsNullOrEmpty(obj.ToString()))
        {
            return obj.ToString();
        }
        return "Skin/CommStyle/images/noneimg.jpg";
    }
}
