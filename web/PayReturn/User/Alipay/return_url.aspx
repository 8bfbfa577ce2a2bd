<%@ Page Language="C#" AutoEventWireup="true" Inherits="User_Alipay_return_url" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>支付宝付款结果</title></head>
<body>
<table>
  <tr><td>验证结果</td><td><asp:Label ID="lbVerify" runat="server" /></td></tr>
  <tr><td>支付宝交易号</td><td><asp:Label ID="lbTrade_no" runat="server" /></td></tr>
  <tr><td>订单号</td><td><asp:Label ID="lbOut_trade_no" runat="server" /></td></tr>
  <tr><td>付款总金额</td><td><asp:Label ID="lbTotal_fee" runat="server" /></td></tr>
  <tr><td>商品名称</td><td><asp:Label ID="lbSubject" runat="server" /></td></tr>
  <tr><td>商品描述</td><td><asp:Label ID="lbBody" runat="server" /></td></tr>
  <tr><td>买家账号</td><td><asp:Label ID="lbBuyer_email" runat="server" /></td></tr>
  <tr><td>交易状态</td><td><asp:Label ID="lbTrade_status" runat="server" /></td></tr>
</table>
</body>
</html>
