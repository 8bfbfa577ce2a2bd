<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_PaymentType" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>支付方式</title></head>
<body>
    <form id="form1" runat="server">
    <h3>支付方式</h3>
    <p>名称：<asp:TextBox ID="TxtPayName" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TxtPayName" ErrorMessage="请填写支付方式名称" /></p>
    <p>属性：<asp:DropDownList ID="DropPayAttribute" runat="server">
        <asp:ListItem Value="0">在线支付</asp:ListItem>
        <asp:ListItem Value="1">站内余额</asp:ListItem>
        <asp:ListItem Value="2">线下支付</asp:ListItem>
    </asp:DropDownList></p>
    <div id="AliPay1" runat="server">在线支付接口：<asp:DropDownList ID="ShopOnlinePaytype" runat="server">
        <asp:ListItem Value="">无</asp:ListItem>
        <asp:ListItem Value="Alipay">支付宝</asp:ListItem>
        <asp:ListItem Value="Tenpay">财付通</asp:ListItem>
    </asp:DropDownList></div>
    <div id="AliPay" runat="server">账户（邮箱）：<asp:TextBox ID="OnlinePayEmail" runat="server" /></div>
    <div id="other_onlinepya_account" runat="server">商户号：<asp:TextBox ID="Account" runat="server" /></div>
    <div id="other_onlinepya_key" runat="server">密钥：<asp:TextBox ID="OnlinePayFlag" runat="server" /></div>
    <div id="downline" runat="server">线下支付方式：<asp:DropDownList ID="outLinePayType" runat="server">
        <asp:ListItem Value="bank">银行汇款</asp:ListItem>
        <asp:ListItem Value="post">邮局汇款</asp:ListItem>
    </asp:DropDownList></div>
    <p>折扣率：<asp:TextBox ID="TxtDisCount" runat="server" />
        <asp:RequiredFieldValidator ID="Rq2" runat="server" ControlToValidate="TxtDisCount" ErrorMessage="请填写折扣率" />
        <asp:RangeValidator ID="Ra1" runat="server" ControlToValidate="TxtDisCount" Type="Double" MinimumValue="0" MaximumValue="100" ErrorMessage="折扣率在0到100之间" /></p>
    <p><asp:CheckBox ID="ChDisable" runat="server" Text="禁用" /></p>
    <p>说明：<asp:TextBox ID="TxtIntro" runat="server" TextMode="MultiLine" /></p>
    <p><asp:Button ID="OnLinePaySubmit" runat="server" Text="保存" OnClick="OnLinePaySubmit_Click" /></p>
    </form>
</body>
</html>
