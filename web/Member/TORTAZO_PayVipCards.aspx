<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_TORTAZO_PayVipCards" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>购买VIP卡</title>
</head>
<body>
    <form id="form1" runat="server">
    <h3>购买VIP卡</h3>
    <p>您要购买：<asp:Literal ID="ltr_notice" runat="server" /></p>
    <asp:HiddenField ID="h_extra_common_param" runat="server" />
    <p>应付金额：￥<asp:TextBox ID="TxtMoney" runat="server" Columns="10" /></p>
    <p>支付方式：<asp:RadioButtonList ID="PayType" runat="server" DataTextField="PayTitle" DataValueField="ID" AppendDataBoundItems="true"
        RepeatDirection="Horizontal" RepeatLayout="Flow">
        <asp:ListItem Value="0">账户余额</asp:ListItem>
    </asp:RadioButtonList></p>
    <asp:Button ID="Button1" runat="server" Text="去付款" OnClick="Button1_Click" />
    </form>
</body>
</html>
