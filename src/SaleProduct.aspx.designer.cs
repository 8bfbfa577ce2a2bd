public partial class Web_SaleProduct
{
    protected global::System.Web.UI.WebControls.TextBox AuctionAddPrice;

    protected global::System.Web.UI.WebControls.TextBox AuctionPrice;

    protected global::System.Web.UI.WebControls.TextBox CountBox;

    protected global::System.Web.UI.WebControls.TextBox priceBox;

    protected global::System.Web.UI.WebControls.TextBox CustomPrice;

    protected global::System.Web.UI.WebControls.TextBox ImgPath;

    protected global::System.Web.UI.WebControls.TextBox KeyWord;

    protected global::System.Web.UI.WebControls.TextBox MarketPrice;

    protected global::System.Web.UI.WebControls.TextBox OrderMoneyPercent;

    protected global::System.Web.UI.WebControls.TextBox OriginallyPrice;

    protected global::System.Web.UI.WebControls.TextBox ProductDescripe;

    protected global::System.Web.UI.WebControls.TextBox ProductName;

    protected global::System.Web.UI.WebControls.TextBox ProductStock;

    protected global::System.Web.UI.WebControls.TextBox Product_VideoUrl;

    protected global::System.Web.UI.WebControls.TextBox PromotePrice;

    protected global::System.Web.UI.WebControls.TextBox StandPrice;

    protected global::System.Web.UI.WebControls.TextBox TeamName1;

    protected global::System.Web.UI.WebControls.TextBox TeamName2;

    protected global::System.Web.UI.WebControls.TextBox TeamName3;

    protected global::System.Web.UI.WebControls.TextBox TeamName4;

    protected global::System.Web.UI.WebControls.TextBox TeamName5;

    protected global::System.Web.UI.WebControls.TextBox TeamNumber1;

    protected global::System.Web.UI.WebControls.TextBox TeamNumber2;

    protected global::System.Web.UI.WebControls.TextBox TeamNumber3;

    protected global::System.Web.UI.WebControls.TextBox TeamNumber4;

    protected global::System.Web.UI.WebControls.TextBox TeamNumber5;

    protected global::System.Web.UI.WebControls.TextBox TeamPrice1;

    protected global::System.Web.UI.WebControls.TextBox TeamPrice2;

    protected global::System.Web.UI.WebControls.TextBox TeamPrice3;

    protected global::System.Web.UI.WebControls.TextBox TeamPrice4;

    protected global::System.Web.UI.WebControls.TextBox TeamPrice5;

    protected global::System.Web.UI.WebControls.TextBox TxtDiscount;

    protected global::System.Web.UI.WebControls.TextBox TxtDiscount1;

    protected global::System.Web.UI.WebControls.TextBox TxtDiscount2;

    protected global::System.Web.UI.WebControls.TextBox TxtDiscount3;

    protected global::System.Web.UI.WebControls.TextBox TxtPresentExp;

    protected global::System.Web.UI.WebControls.TextBox TxtPresentExp1;

    protected global::System.Web.UI.WebControls.TextBox TxtPresentExp2;

    protected global::System.Web.UI.WebControls.TextBox TxtPresentExp3;

    protected global::System.Web.UI.WebControls.TextBox TxtPresentMoney;

    protected global::System.Web.UI.WebControls.TextBox TxtPresentMoney1;

    protected global::System.Web.UI.WebControls.TextBox TxtPresentMoney2;

    protected global::System.Web.UI.WebControls.TextBox TxtPresentMoney3;

    protected global::System.Web.UI.WebControls.TextBox TxtPresentPoint;

    protected global::System.Web.UI.WebControls.TextBox TxtPresentPoint1;

    protected global::System.Web.UI.WebControls.TextBox TxtPresentPoint2;

    protected global::System.Web.UI.WebControls.TextBox TxtPresentPoint3;

    protected global::System.Web.UI.WebControls.TextBox TxtPuint;

    protected global::System.Web.UI.WebControls.TextBox TxtTaxRate;

    protected global::System.Web.UI.WebControls.TextBox UserRemark;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl AttributesDiv;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl previewImage;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl showviewImage2;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl showviewImage3;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl showviewImage4;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl showviewImage5;

    protected global::System.Web.UI.WebControls.Panel AttributesPanel;

    protected global::System.Web.UI.WebControls.CheckBox AutoPostBack;

    protected global::System.Web.UI.WebControls.CheckBox CheckBox_Integral;

    protected global::System.Web.UI.WebControls.CheckBox IsElite;

    protected global::System.Web.UI.HtmlControls.HtmlInputText BeginTimeDay;

    protected global::System.Web.UI.HtmlControls.HtmlInputText EndTimeDay;

    protected global::System.Web.UI.HtmlControls.HtmlInputText PublishStartDay;

    protected global::System.Web.UI.WebControls.DropDownList BeginTimeHour;

    protected global::System.Web.UI.WebControls.DropDownList BeginTimeMM;

    protected global::System.Web.UI.WebControls.DropDownList EndTimeHour;

    protected global::System.Web.UI.WebControls.DropDownList EndTimeMM;

    protected global::System.Web.UI.WebControls.DropDownList PublishStartHour;

    protected global::System.Web.UI.WebControls.DropDownList PublishStartMin;

    protected global::System.Web.UI.WebControls.DropDownList DropDownList_Attributes;

    protected global::System.Web.UI.WebControls.DropDownList DropTeamNum;

    protected global::System.Web.UI.WebControls.DropDownList TemplateID;

    protected global::System.Web.UI.WebControls.DropDownList SkinID;

    protected global::System.Web.UI.WebControls.DropDownList ValidDay;

    protected global::System.Web.UI.WebControls.CheckBoxList CheckBoxList_Color;

    protected global::System.Web.UI.WebControls.CheckBoxList CheckBoxList_DeliverType;

    protected global::System.Web.UI.WebControls.CheckBoxList CheckBoxList_OnlinePayType;

    protected global::System.Web.UI.WebControls.HiddenField ClassID;

    protected global::System.Web.UI.WebControls.HiddenField Hidden1;

    protected global::System.Web.UI.WebControls.HiddenField Hidden2;

    protected global::System.Web.UI.WebControls.HiddenField Hidden3;

    protected global::System.Web.UI.WebControls.HiddenField Hidden4;

    protected global::System.Web.UI.WebControls.HiddenField Hidden5;

    protected global::System.Web.UI.WebControls.FileUpload FileUpload1;

    protected global::System.Web.UI.WebControls.FileUpload FileUpload2;

    protected global::System.Web.UI.WebControls.FileUpload FileUpload3;

    protected global::System.Web.UI.WebControls.FileUpload FileUpload4;

    protected global::System.Web.UI.WebControls.FileUpload FileUpload5;

    protected global::System.Web.UI.WebControls.FileUpload FileUploadVideo;

    protected global::System.Web.UI.WebControls.RadioButtonList Guarantee;

    protected global::System.Web.UI.WebControls.RadioButtonList NeedInvoice;

    protected global::System.Web.UI.WebControls.RadioButtonList ProductPublishTime;

    protected global::System.Web.UI.WebControls.RadioButtonList ProductStandard;

    protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonList_Color;

    protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonList_Size;

    protected global::System.Web.UI.WebControls.RadioButtonList Radio_DeliverPayType;

    protected global::Shop_UserControls_MelnenexProvinceCity ProvinceCity;

    protected global::System.Web.UI.WebControls.PlaceHolder ShowIntegral;

    protected global::System.Web.UI.WebControls.PlaceHolder ShowMarketPrice;

    protected global::System.Web.UI.HtmlControls.HtmlInputHidden Text_SizeSum;

    protected global::System.Web.UI.WebControls.Button btnUploadPic1;

    protected global::System.Web.UI.WebControls.Button btnUploadPic2;

    protected global::System.Web.UI.WebControls.Button btnUploadPic3;

    protected global::System.Web.UI.WebControls.Button btnUploadPic4;

    protected global::System.Web.UI.WebControls.Button btnUploadPic5;

    protected global::System.Web.UI.WebControls.ListBox listGet;

    protected global::System.Web.UI.WebControls.ListBox listGoods;

    protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonList_ProductType;

    protected global::System.Web.UI.WebControls.RadioButtonList proudct_video_type;

    protected global::System.Web.UI.WebControls.Label deliverText;

    protected global::System.Web.UI.WebControls.Label paytypeText;

    protected global::System.Web.UI.HtmlControls.HtmlTableRow upload_video_tr;
}
