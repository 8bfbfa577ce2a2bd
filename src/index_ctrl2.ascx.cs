/*
 * Binds up to six products of one class to the Repeater_hot repeater on the first load. The table
 * comes from a cache entry keyed by classid or, on a miss, from a query ordered by BuyTimes and
 * then UpdateTime. The table is sliced with selectcount and selectindex, then padded when
 * datacount is positive.
 */
using MelneNex.Common;
using MelneNex.Web.DataHelper;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Data;

public partial class UserControls_index_ctrl2 : System.Web.UI.UserControl
{
    public int classid { get; set; }        //分类id
    public int selectcount { get; set; } //查询数量
    public int selectindex { get; set; } //查询开端
    public int datacount { get; set; } //查询后追加空数量（适用于样式里的格子数量判断）

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            DataTable dts = null;
            string cachestr = "UserControls_index_ctrl2_dt"+classid;

            // Only a missing entry triggers the query. A cached table with no rows is reused as
            // is, unlike the controls that also re-query on empty.
            object dts2 = DataCache.GetCache(cachestr);
            if (dts2 != null)
            {
                dts = ((DataTable)dts2); 
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("select top 6 ");
                sb.Append(" p.ProductID,p.ProductName,p.ClassID,p.ProductImageUrl ");
                sb.Append(" ,p.ProductType,p.CurrentPrice,p.StandPrice,p.Stocks ");
                sb.Append(" from BraroRia_Product p ");
                sb.Append(" where IsApprove=1 and EnableSale=1  ");
                sb.Append(" and EnableSingleSell=1 and Stocks>0 ");
                sb.AppendFormat(" and classid={0} ", classid);
                // Ordering ignores IsPageElite: higher BuyTimes first, ties broken by the most
                // recent UpdateTime.
                sb.Append(" order by p.BuyTimes desc,UpdateTime desc ");

                dts = Conn.Query(sb.ToString()).Tables[0];
                sb.Clear(); sb = null;
                // Cached with a lifetime argument of 2 and TimeSpan.Zero as the sliding value.
                DataCache.SetCacheSecond(cachestr, dts, 2, TimeSpan.Zero);
            }
            DataTable dt = dts;
            dt = StaticFun.SubTable(dt, selectcount, selectindex);
            if (datacount > 0)
                dt = StaticFun.PlusTable(dt, datacount);

            Repeater_hot.DataSource = dt;
            Repeater_hot.DataBind();
        }
    }
}
