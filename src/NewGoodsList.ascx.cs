/*
 * Binds a repeater with recently changed products and puts a placeholder picture on items that
 * have no small image.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MelneNex.Web;
using MelneNex.Web.Shop;
using MelneNex.Data.Bll;

public partial class controls_shop_NewGoodsList : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            ShowResultBestNewGoods();
        }
    }

    #region 根据不同的类别ID查询不同的商品信息
    /// <summary>
    /// 根据不同的类别ID查询不同的商品信息
    /// </summary>
    private void ShowResultBestNewGoods()
    {

        // Only products with Sel and Audited set and a modtime fewer than 20 day boundaries before
        // now are listed, newest first; DATEDIFF counts crossed midnights, so a product changed 19
        // days ago still shows and one at 20 does not.
        string sql = "select ProID,ProName,SmallImgUrl,ShichangPrice,NorleFenPrice,BuyCount from HLShop_Product where Sel=1 and Audited=1 and (DATEDIFF(DD,modtime,getdate())<20) order by Modtime desc";
        RepeaterBestGoods.DataSource = CommonProduct.GetSqlString(sql);
        RepeaterBestGoods.DataBind();
        RepeaterBestGoods.ItemDataBound += new RepeaterItemEventHandler(RepeaterBestNewGoods_ItemDataBound);
    }

    /// <summary>
    /// 当单个商品的图片体积为0时显示默认商品的图片
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void RepeaterBestNewGoods_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            object o = ((DataRowView)e.Item.DataItem)["SmallImgUrl"];
            // A database null arrives as DBNull, not null, and its text is empty, so it also gets
            // the placeholder.
            if (null != o)
            {
                if (o.ToString().Length == 0)
                {
                    Image img = (Image)e.Item.FindControl("ImageBestNewGoods");
                    img.ImageUrl = "~/UploadFile/nopic.jpg";
                    img.ToolTip = img.AlternateText = "暂无图片";
                }
            }
        }
    }
    #endregion
}
