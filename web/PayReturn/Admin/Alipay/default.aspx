<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelneNex.Web.Admin.Admin_Alipay_default" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= mainname %> 支付宝在线充值</title></head>
<body>
<h3><a href="<%= show_url %>"><%= mainname %></a> 支付宝在线充值</h3>
<form method="get" action="alipayto.aspx">
  充值单号：<input type="text" name="OrderFormNum" />
  <input type="submit" value="去支付宝付款" />
</form>
</body>
</html>
