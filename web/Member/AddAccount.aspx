<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_AddAccount" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>在线充值</title>
</head>
<body>
    <form id="form1" runat="server">
    <h3>在线充值</h3>
    <p>充值金额：￥<asp:TextBox ID="TxtMoney" runat="server" Columns="10" /></p>
    <p>支付通道：<asp:RadioButtonList ID="PayType" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
        <asp:ListItem Value="1">支付宝</asp:ListItem>
    </asp:RadioButtonList></p>
    <asp:Button ID="Button1" runat="server" Text="去付款" OnClick="Button1_Click" />
    </form>
</body>
</html>
