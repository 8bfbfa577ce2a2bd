/*
 * Prepares the class-choice step of product publishing under the AuctionClassChoose template. On
 * the first load it copies product fields posted from an earlier form into hidden fields when
 * change_class is true. It then picks the publish mode from the request (RequestProduct,
 * H_ProductID or acution_type), records it in h_Request and h_c_p_type, and shows a matching
 * image.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using MelneNex.Web.Shop;
using MelneNex.Common;

public partial class Shop_Auction_ShopClassChoose : MelneNex.Web.Shop.Shop
{
    protected void Page_PreInit(object sender, EventArgs e)
    {
        try
        {
            // Template errors are caught and passed to WriteTemErrMsg so the page reports them.
            MelneNex.Web.Template.BindTemplateToPage(this.Page, "AuctionClassChoose");
        }
        catch (Exception ex)
        {
            WriteTemErrMsg(ex.Message.ToString());
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included, ahead of the first-load block.
        ShowCityArea();

        //加载信息
        if (!IsPostBack)
        {
            string product_type = "a";
            if (Request["change_class"] != null && Request["change_class"] == "true")
            {
                // p_info is empty, so keys are read as plain names such as ProductName.
                string p_info = "";
                h_c_p_name.Value = Request[p_info + "ProductName"];
                h_c_p_type.Value = Request[p_info + "H_ProductType"];
                h_c_p_changeclass.Value = "true";
                switch (h_c_p_type.Value)
                {
                    case "a":
                        h_c_p_standprice.Value = Request[p_info + "StandPrice"];
                        break;
                    case "b":
                        h_c_p_auction_price.Value = Request[p_info + "AuctionPrice"];
                        break;
                    case "t":
                        h_c_p_teamprice5.Value = Request[p_info + "TeamPrice5"];
                        h_c_p_teamprice4.Value = Request[p_info + "TeamPrice4"];
                        h_c_p_teamprice3.Value = Request[p_info + "TeamPrice3"];
                        h_c_p_teamprice2.Value = Request[p_info + "TeamPrice2"];
                        h_c_p_teamprice1.Value = Request[p_info + "TeamPrice1"];
                        break;
                }
                h_c_p_stocks.Value = Request[p_info + "ProductStock"];
                // These keys use the posted names of the MelnenexProvinceCity1 control's Province
                // and City fields.
                h_c_p_province.Value = Request[p_info + "MelnenexProvinceCity1$Province"];
                h_c_p_city.Value = Request[p_info + "MelnenexProvinceCity1$City"];
                h_c_p_desc.Value = Request[p_info + "ProductDescripe"];
            }

            //变更发布方式（参考价格/定价/求购/竞价）
            if (Request["RequestProduct"] != null && Request["RequestProduct"] == "true")
            {
                // Request mode marks h_Request as 1; the switch below shows offer.gif and leaves
                // h_c_p_type as it was.
                product_type = "r";
                h_Request.Value = "1";
            }
            else if (Request["H_ProductID"] != null && Request["H_ProductID"] != "")
            {
                // Editing an existing product keeps product_type at a, so the switch sets
                // h_c_p_type to a even if change_class copied another type earlier.
                h_productID.Value = Request["H_ProductID"];
                h_Request.Value = "2";
            }
            else
            {
                h_Request.Value = "0";
                // A missing acution_type gives null here, which falls to the default case:
                // standprice.gif and type a.
                product_type = Request["acution_type"];
            }
            // Example: acution_type=t shows Teamprice.gif and sets h_c_p_type to t.
            switch (product_type)
            {
                case "a":
                    SellProductPic.ImageUrl = "/Images/standprice.gif";
                    h_c_p_type.Value = "a";
                    break;
                case "b":
                    SellProductPic.ImageUrl = "/Images/auction.gif";
                    h_c_p_type.Value = "b";
                    break;
                case "t":
                    SellProductPic.ImageUrl = "/Images/Teamprice.gif";
                    h_c_p_type.Value = "t";
                    break;
                case "r":
                    SellProductPic.ImageUrl = "/Images/offer.gif";
                    break;
                default:
                    SellProductPic.ImageUrl = "/Images/standprice.gif";
                    h_c_p_type.Value = "a";
                    break;
            }
        }
    }
}
