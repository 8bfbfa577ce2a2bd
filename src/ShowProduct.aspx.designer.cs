public partial class ShowProduct
{
    protected global::System.Web.UI.WebControls.RadioButton AllComment;

    protected global::System.Web.UI.WebControls.RadioButton BadComment;

    protected global::System.Web.UI.WebControls.RadioButton GoodComment;

    protected global::System.Web.UI.WebControls.RadioButton MiddleComment;

    protected global::System.Web.UI.WebControls.CheckBox cbHasContent;

    protected global::System.Web.UI.WebControls.Image BigImg;

    protected global::System.Web.UI.WebControls.Image WaitingImage;

    protected global::System.Web.UI.WebControls.ImageButton BuyImage;

    protected global::System.Web.UI.WebControls.ImageButton ShoppingCartImage;

    protected global::System.Web.UI.WebControls.ImageButton btnNeedPresentExp;

    protected global::System.Web.UI.WebControls.ImageButton OutStockImage;

    protected global::System.Web.UI.HtmlControls.HtmlInputText CheckCode;

    protected global::System.Web.UI.HtmlControls.HtmlInputText quantity;

    protected global::System.Web.UI.HtmlControls.HtmlTextArea Message_Content;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl CustomPriceDIV;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl currentPage;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl wish_product_name;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlContentLeft;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl pnlDetailContent;

    protected global::System.Web.UI.HtmlControls.HtmlImage wish_pro_img;

    protected global::System.Web.UI.WebControls.Repeater DataClassList;

    protected global::System.Web.UI.WebControls.Repeater Repeater1;

    protected global::System.Web.UI.WebControls.Repeater Repeater2;

    protected global::System.Web.UI.WebControls.Repeater Repeater3;

    protected global::System.Web.UI.WebControls.Repeater rptBuyRecord;

    protected global::System.Web.UI.WebControls.Repeater tptProductComment;

    protected global::System.Web.UI.HtmlControls.HtmlAnchor FirstLink;

    protected global::System.Web.UI.HtmlControls.HtmlAnchor LastLink;

    protected global::System.Web.UI.HtmlControls.HtmlAnchor NextLink;

    protected global::System.Web.UI.HtmlControls.HtmlAnchor EndLink;

    protected global::System.Web.UI.WebControls.HiddenField GuiGeValue;

    protected global::System.Web.UI.WebControls.HiddenField HiddenBackGroundImage;

    protected global::System.Web.UI.WebControls.HiddenField HiddenField1;

    protected global::System.Web.UI.WebControls.HiddenField HiddenField2;

    protected global::System.Web.UI.WebControls.HiddenField HiddenField3;

    protected global::System.Web.UI.WebControls.HiddenField HiddenField4;

    protected global::System.Web.UI.WebControls.HiddenField HiddenShopTitle;

    protected global::System.Web.UI.WebControls.HiddenField HiddenShowType;

    protected global::System.Web.UI.WebControls.HiddenField Hiddendianbiao;

    protected global::System.Web.UI.WebControls.HiddenField hfNeedPresentExp;

    protected global::System.Web.UI.WebControls.HiddenField hfStocks;

    protected global::System.Web.UI.WebControls.Panel Message_Panel1;

    protected global::System.Web.UI.WebControls.Panel Message_Panel2;

    protected global::System.Web.UI.WebControls.Panel pnlTopNew;

    protected global::System.Web.UI.WebControls.Panel pnlTopOld;

    protected global::System.Web.UI.WebControls.Label err_tips;

    protected global::System.Web.UI.WebControls.Literal ltrAuctionMall;

    protected global::System.Web.UI.WebControls.Literal ltrDeliverPay;

    protected global::System.Web.UI.WebControls.Literal ltrFavouriteCou;

    protected global::System.Web.UI.WebControls.Literal ltrGoodPercent;

    protected global::System.Web.UI.WebControls.Literal ltrGuige;

    protected global::System.Web.UI.WebControls.Literal ltrMarket;

    protected global::System.Web.UI.WebControls.Literal ltrNeedPresentExp;

    protected global::System.Web.UI.WebControls.Literal ltrProCount;

    protected global::System.Web.UI.WebControls.Literal ltrProType;

    protected global::System.Web.UI.WebControls.Literal ltrProductAttribute;

    protected global::System.Web.UI.WebControls.Literal ltrProductFav;

    protected global::System.Web.UI.WebControls.Literal ltrProductIntro;

    protected global::System.Web.UI.WebControls.Literal ltrProductName;

    protected global::System.Web.UI.WebControls.Literal ltrPromote;

    protected global::System.Web.UI.WebControls.Literal ltrSaleCrediet;

    protected global::System.Web.UI.WebControls.Literal ltrShopRegDate;

    protected global::System.Web.UI.WebControls.Literal ltrSmallPicCollection;

    protected global::System.Web.UI.WebControls.Literal ltrTuan;

    protected global::System.Web.UI.WebControls.Literal ltrTuanExplain;
}
