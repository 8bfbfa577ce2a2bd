public partial class Store_Edit_module
{
    protected global::System.Web.UI.WebControls.HiddenField HiddenShopID;

    protected global::System.Web.UI.WebControls.Panel Shoplogo;

    protected global::System.Web.UI.WebControls.Panel PanelAgree;

    protected global::System.Web.UI.WebControls.Panel PanelUploadLogo;

    protected global::System.Web.UI.WebControls.FileUpload FileUpload1;

    protected global::System.Web.UI.WebControls.Panel SetBackgroundImage;

    protected global::System.Web.UI.WebControls.HiddenField HiBackground;

    protected global::System.Web.UI.WebControls.FileUpload FileBackground;

    protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox J_iShowDlogo;

    protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox J_iShowDtitle;

    protected global::System.Web.UI.WebControls.Panel EliteShopProduct;

    protected global::System.Web.UI.HtmlControls.HtmlSelect SelectElitePic;

    protected global::System.Web.UI.HtmlControls.HtmlSelect SelectEliteNum;

    protected global::System.Web.UI.HtmlControls.HtmlSelect SelectEliteOrderBy;

    protected global::System.Web.UI.WebControls.Panel ShopProductList;

    protected global::System.Web.UI.HtmlControls.HtmlInputText PLModuleName;

    protected global::System.Web.UI.HtmlControls.HtmlInputText ProductKeyword;

    protected global::System.Web.UI.HtmlControls.HtmlSelect PLSelectClass;

    protected global::System.Web.UI.HtmlControls.HtmlInputText PListprice1;

    protected global::System.Web.UI.HtmlControls.HtmlInputText PListprice2;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdUnlimited;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoNew;

    protected global::System.Web.UI.HtmlControls.HtmlInputRadioButton rdoOld;

    protected global::System.Web.UI.HtmlControls.HtmlSelect picSize;

    protected global::System.Web.UI.HtmlControls.HtmlSelect itemNum;

    protected global::System.Web.UI.HtmlControls.HtmlSelect orderType;

    protected global::System.Web.UI.WebControls.Panel ShopSlider;

    protected global::System.Web.UI.WebControls.Panel EditExchangeArea;

    protected global::System.Web.UI.HtmlControls.HtmlSelect selectOrderBy;

    protected global::System.Web.UI.HtmlControls.HtmlSelect selectThreadNum;

    protected global::System.Web.UI.WebControls.Panel PHShopSearch;

    protected global::System.Web.UI.WebControls.Literal PopularSearch;

    protected global::System.Web.UI.WebControls.Panel ShopRank;

    protected global::System.Web.UI.HtmlControls.HtmlInputText RankModuleName;

    protected global::System.Web.UI.HtmlControls.HtmlSelect RankSelectClass;

    protected global::System.Web.UI.HtmlControls.HtmlSelect displayCount;

    protected global::System.Web.UI.HtmlControls.HtmlInputText RankPriceRange1;

    protected global::System.Web.UI.HtmlControls.HtmlInputText RankPriceRange2;

    protected global::System.Web.UI.HtmlControls.HtmlSelect displayContent;

    protected global::System.Web.UI.WebControls.Panel Friendlinks;

    protected global::System.Web.UI.WebControls.TextBox UserNameBox;

    protected global::System.Web.UI.WebControls.Label lbError;

    protected global::System.Web.UI.WebControls.Repeater Repeater1;

    protected global::System.Web.UI.WebControls.Panel SuccessIssue;

    protected global::System.Web.UI.WebControls.Panel setCustomizeComment;

    protected global::System.Web.UI.WebControls.HiddenField hiddenJust;

    protected global::System.Web.UI.HtmlControls.HtmlInputText CusTitle;

    protected global::System.Web.UI.WebControls.TextBox ProductDescripe;
}
