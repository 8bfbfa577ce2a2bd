public partial class Member_Shop_AddOrderSend
{
    protected global::System.Web.UI.WebControls.HiddenField HFSalerName;

    protected global::System.Web.UI.WebControls.HiddenField H_OrderFormID;

    protected global::System.Web.UI.WebControls.HiddenField HiddenUserID;

    protected global::System.Web.UI.WebControls.HiddenField HiddenSalerID;

    protected global::System.Web.UI.WebControls.HiddenField HFCouponitemID;

    protected global::System.Web.UI.WebControls.HiddenField HFTradeType;

    protected global::System.Web.UI.WebControls.HiddenField HFPresentExpTotal;

    protected global::System.Web.UI.WebControls.HiddenField HFUserEmail;

    protected global::System.Web.UI.WebControls.HiddenField HFMobilePhone;

    protected global::System.Web.UI.WebControls.HiddenField HFUserGroupId;

    protected global::System.Web.UI.HtmlControls.HtmlInputText DeliverDate;

    protected global::System.Web.UI.HtmlControls.HtmlInputText ExpressCompany;

    protected global::System.Web.UI.HtmlControls.HtmlInputText ExpressNum;

    protected global::System.Web.UI.HtmlControls.HtmlInputText HandlerName;

    protected global::System.Web.UI.WebControls.Label LabOrderFormNum;

    protected global::System.Web.UI.WebControls.Label LabPayedMoney;

    protected global::System.Web.UI.WebControls.Label LabTotalMoney;

    protected global::System.Web.UI.WebControls.Label SendGoodTitle;

    protected global::System.Web.UI.WebControls.Label LabCusName;

    protected global::System.Web.UI.WebControls.Label LabConnetionName;

    protected global::System.Web.UI.WebControls.Label LabDeliverType;

    protected global::System.Web.UI.WebControls.Label DeliverSent_TiShi;

    protected global::System.Web.UI.WebControls.Literal ltrDeliverDate;

    protected global::System.Web.UI.WebControls.Literal ltrReturn_UserName;

    protected global::System.Web.UI.HtmlControls.HtmlTableRow tr_CusName;

    protected global::System.Web.UI.HtmlControls.HtmlTableRow tr_Receiver;

    protected global::System.Web.UI.HtmlControls.HtmlTableRow trReturn_UserName;

    protected global::System.Web.UI.HtmlControls.HtmlTableRow trReturn_Receiver;

    protected global::System.Web.UI.HtmlControls.HtmlTableRow trReturn_ProvinceCityArea;

    protected global::System.Web.UI.HtmlControls.HtmlTableRow trReturn_Address;

    protected global::System.Web.UI.WebControls.DropDownList ddlReturn_DeliverSentType;

    protected global::System.Web.UI.WebControls.TextBox txtReturn_Receiver;

    protected global::System.Web.UI.WebControls.TextBox txtReturn_Address;

    protected global::System.Web.UI.WebControls.TextBox Remark;

    protected global::System.Web.UI.WebControls.CheckBox CheckSendMesMesToCus;

    protected global::System.Web.UI.WebControls.CheckBox CheckSendEmailMesToCus;

    protected global::System.Web.UI.WebControls.CheckBox CheckSendMobileMesToCus;

    protected global::Shop_UserControls_MelnenexProvinceCity ddlReturn_ProvinceCityArea;
}
