/*
 * Fills the hot-product repeater and replaces missing product pictures with a placeholder; the two
 * item handlers do the same check on different image controls.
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
using Wuqi.Webdiyer;
using MelneNex.Common;
using MelneNex.Data.Bll;

public partial class controls_news_ShopTop : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            ShowBestGoods();
        }
    }

    #region 显示热卖商品信息
    /// <summary>
    /// 显示热卖商品信息
    /// </summary>
	private void ShowBestGoods()
    {
        // Lists at most six products flagged HotShow, Audited and Sel, most recently modified
        // first.
        string sql = "select top 6 ProID,ProName,SmallImgUrl,ShichangPrice,NorleFenPrice,BuyCount from HLShop_Product where HotShow=1 and Audited=1 and Sel=1 order by modTime desc ";
        RepeaterBestGoods.DataSource = CommonProduct.GetSqlString(sql);
        RepeaterBestGoods.DataBind();
        RepeaterBestGoods.ItemDataBound += new RepeaterItemEventHandler(RepeaterBestGoods_ItemDataBound);
    
    }

    /// <summary>
    /// 当数据绑定到图片路径为空时显示默认图片
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void RepeaterBestGoods_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            // The column is read from the bound row view; DBNull is not null, but its text is
            // empty, so images with a null value also get the placeholder.
            object o = ((DataRowView)e.Item.DataItem)["SmallImgUrl"];
            if (null != o)
            {
                if (o.ToString().Length == 0)
                {
                    Image img = (Image)e.Item.FindControl("ImageBestGoods");
                    // The placeholder path is application-relative; the Image control resolves the
                    // tilde to the application root.
                    img.ImageUrl = "~/UploadFile/nopic.jpg";
                    img.ToolTip = img.AlternateText = "暂无图片";
                }
            }
        }
    }

    #endregion

    #region 显示为管理员推荐商品

    protected void RepeaterStoreBest_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            // This is the same check as RepeaterBestGoods_ItemDataBound, but the item's image
            // control is ImageStoreBest, so each repeater's template must use its own control id.
            object o = ((DataRowView)e.Item.DataItem)["SmallImgUrl"];
            if (null != o)
            {
                if (o.ToString().Length == 0)
                {
                    Image img = (Image)e.Item.FindControl("ImageStoreBest");
                    img.ImageUrl = "~/UploadFile/nopic.jpg";
                    img.ToolTip = img.AlternateText = "暂无图片";
                }
            }
        }
    }
    #endregion

}
