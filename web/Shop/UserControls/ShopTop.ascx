<%@ Control Language="C#" AutoEventWireup="true" Inherits="Shop_UserControls_ShopTop" %>
<div class="shoptop <%= Type %>">
    <a href="/index.aspx">商城首页</a> <a href="/Shop/browse/index.aspx">店铺街</a> <a href="/Search_Shop.aspx">搜索店铺</a>
    <% if (ShopPath != "") { %> &gt; <a href="<%= ShopPath %>">进入店铺</a><% } %>
</div>
