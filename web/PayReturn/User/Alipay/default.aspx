<%@ Page Language="C#" AutoEventWireup="true" Inherits="User_Alipay_default" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= mainname %> 支付结果</title></head>
<body>
<p><a href="<%= show_url %>"><%= mainname %></a></p>
</body>
</html>
