<%@ Page Language="C#" AutoEventWireup="true" Inherits="Store_Superpageset" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>高级页面设置</title></head>
<body>
    <h3>高级页面设置</h3>
    <ul>
        <li><a href="ShopTemplate.aspx?ShopID=<%= Server.UrlEncode(Request.QueryString["ShopID"] ?? "") %>&amp;cssID=0">默认风格</a></li>
        <li><a href="ShopTemplate.aspx?ShopID=<%= Server.UrlEncode(Request.QueryString["ShopID"] ?? "") %>&amp;cssID=1">蓝色风格</a></li>
        <li><a href="ShopTemplate.aspx?ShopID=<%= Server.UrlEncode(Request.QueryString["ShopID"] ?? "") %>&amp;cssID=2">绿色风格</a></li>
        <li><a href="ShopEdit.aspx">店铺装修</a></li>
    </ul>
</body>
</html>
