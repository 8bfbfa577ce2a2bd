/*
 * Shows a repeater of hot products and swaps in a placeholder picture where a product has no small
 * image.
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

public partial class controls_shop_ShopHot : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            ShowHotGoods();
        }
    }
    
    #region 显示主页商品
    private void ShowHotGoods()
    {
        // No data source is set here, so binding uses the repeater's own data source settings.
        RepeaterHotPic.DataBind();
    }

    /// <summary>
    /// 设置商品的图片路径
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void RepeaterBestPic_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            object o = ((DataRowView)e.Item.DataItem)["SmallImgUrl"];
            if (null != o)
            {
                // An empty SmallImgUrl, including a database null whose text is empty, switches
                // ImageBestPic to the no-picture image with matching tooltip and alt text.
                if (o.ToString().Length == 0)
                {
                    Image img = (Image)e.Item.FindControl("ImageBestPic");
                    img.ImageUrl = "~/UploadFile/nopic.jpg";
                    img.ToolTip = img.AlternateText = "暂无图片";

                }
            }
        }
    }
    #endregion
}
