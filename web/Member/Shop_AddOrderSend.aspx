<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_AddOrderSend" %>
<%@ Register TagPrefix="uc" TagName="ProvinceCity" Src="~/Shop/UserControls/MelnenexProvinceCity.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>发货</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Label ID="SendGoodTitle" runat="server" /></h3>
    <table border="1">
        <tr><td>订单号：</td><td><asp:Label ID="LabOrderFormNum" runat="server" /></td></tr>
        <tr><td>应付总额：</td><td><asp:Label ID="LabTotalMoney" runat="server" /> 已付：<asp:Label ID="LabPayedMoney" runat="server" /></td></tr>
        <tr id="tr_CusName" runat="server"><td>客户：</td><td><asp:Label ID="LabCusName" runat="server" /></td></tr>
        <tr id="tr_Receiver" runat="server"><td>收货人：</td><td><asp:Label ID="LabConnetionName" runat="server" /></td></tr>
        <tr id="trReturn_UserName" runat="server"><td>退货人：</td><td><asp:Literal ID="ltrReturn_UserName" runat="server" /></td></tr>
        <tr id="trReturn_Receiver" runat="server"><td>收件人：</td><td><asp:TextBox ID="txtReturn_Receiver" runat="server" /></td></tr>
        <tr id="trReturn_ProvinceCityArea" runat="server"><td>地址：</td><td><uc:ProvinceCity ID="ddlReturn_ProvinceCityArea" runat="server" /></td></tr>
        <tr id="trReturn_Address" runat="server"><td>详细地址：</td><td><asp:TextBox ID="txtReturn_Address" runat="server" /></td></tr>
        <tr><td>送货方式：</td><td><asp:Label ID="LabDeliverType" runat="server" />
            <asp:DropDownList ID="ddlReturn_DeliverSentType" runat="server">
                <asp:ListItem Value="平邮" Text="平邮" />
                <asp:ListItem Value="快递" Text="快递" />
                <asp:ListItem Value="EMS" Text="EMS" />
            </asp:DropDownList>
            <asp:Label ID="DeliverSent_TiShi" runat="server" /></td></tr>
        <tr><td><asp:Literal ID="ltrDeliverDate" runat="server" /></td><td><input type="text" id="DeliverDate" runat="server" /></td></tr>
        <tr><td>快递公司：</td><td><input type="text" id="ExpressCompany" runat="server" /></td></tr>
        <tr><td>快递单号：</td><td><input type="text" id="ExpressNum" runat="server" /></td></tr>
        <tr><td>经手人：</td><td><input type="text" id="HandlerName" runat="server" /></td></tr>
        <tr><td>备注：</td><td><asp:TextBox ID="Remark" runat="server" TextMode="MultiLine" /></td></tr>
        <tr><td>通知：</td><td><asp:CheckBox ID="CheckSendMesMesToCus" runat="server" Text="站内短信" />
            <asp:CheckBox ID="CheckSendEmailMesToCus" runat="server" Text="电子邮件" />
            <asp:CheckBox ID="CheckSendMobileMesToCus" runat="server" Text="手机短信" /></td></tr>
    </table>
    <asp:HiddenField ID="HFSalerName" runat="server" />
    <asp:HiddenField ID="H_OrderFormID" runat="server" />
    <asp:HiddenField ID="HiddenUserID" runat="server" />
    <asp:HiddenField ID="HiddenSalerID" runat="server" />
    <asp:HiddenField ID="HFCouponitemID" runat="server" />
    <asp:HiddenField ID="HFTradeType" runat="server" />
    <asp:HiddenField ID="HFPresentExpTotal" runat="server" />
    <asp:HiddenField ID="HFUserEmail" runat="server" />
    <asp:HiddenField ID="HFMobilePhone" runat="server" />
    <asp:HiddenField ID="HFUserGroupId" runat="server" />
    <p><asp:Button ID="Button1" runat="server" Text="提交" OnClick="Button1_Click" /></p>
    </form>
</body>
</html>
