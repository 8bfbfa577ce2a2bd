<%@ Page Language="C#" AutoEventWireup="true" Inherits="tenpay.index" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>财付通付款</title></head>
<body>
<table>
  <tr><td>订单号</td><td><asp:Label ID="TxtOrderno" runat="server" /></td></tr>
  <tr><td>订单总额</td><td><asp:Label ID="TxtPrice" runat="server" /></td></tr>
  <tr><td>数量</td><td><asp:Label ID="TxtQua" runat="server" /></td></tr>
  <tr><td>商品名称</td><td><asp:Label ID="TxtSubject" runat="server" /></td></tr>
  <tr><td>商品描述</td><td><asp:Label ID="TxtBody" runat="server" /></td></tr>
  <tr><td>配送方式</td><td><asp:Label ID="Label1" runat="server" /></td></tr>
  <tr><td>运费</td><td><asp:Label ID="TxtPost" runat="server" /></td></tr>
  <tr><td>商户号</td><td><asp:Label ID="lblPartentID" runat="server" /></td></tr>
  <tr><td>商户密钥</td><td><asp:Label ID="lblKey" runat="server" /></td></tr>
</table>
<p><asp:Label ID="lblURL" runat="server" /></p>
</body>
</html>
