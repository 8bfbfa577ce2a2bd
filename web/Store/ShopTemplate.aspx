<%@ Page Language="C#" AutoEventWireup="true" Inherits="Store_ShopTemplate" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>店铺风格预览</title>
<link href="EditCSS/css<%= cssID %>/style.css" rel="stylesheet" type="text/css" /></head>
<body>
    <form id="form1" runat="server">
    <asp:HiddenField ID="HiddenCSSID" runat="server" />
    <div class="shop-sign">店主：<span class="owner"><%= Server.HtmlEncode(UserName) %></span> 的店铺（风格 <%= cssID %>）</div>
    <p><a href="ShopEdit.aspx?ShopID=<%= ShopID %>&amp;tag=isSelect&amp;cssID=<%= cssID %>">使用此风格装修店铺</a></p>
    </form>
</body>
</html>
