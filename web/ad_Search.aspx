<%@ Page Language="C#" AutoEventWireup="true" Inherits="ad_Search" %>
<%@ Register TagPrefix="uc" TagName="ProvinceCity" Src="~/Shop/ProvinceCity.ascx" %>
<%@ Register TagPrefix="uc" TagName="ShopSearch" Src="~/Shop/UserControls/ShopDetailSearch.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>搜索</title></head>
<body>
    <form id="form1" runat="server">
    <% if (ShowShop) { %>
    <div class="adsearch shop">
        <h3>搜店铺</h3>
        <uc:ShopSearch ID="ShopSearch1" runat="server" />
        <uc:ProvinceCity ID="ProvinceCity1" runat="server" />
        <a href="/Search_Shop.aspx">高级搜索</a>
    </div>
    <% } %>
    </form>
    <div class="adsearch">
        <h3>搜商品</h3>
        <form method="get" action="/ProductList.aspx">商品名称：<input type="text" name="ProductName" /> <input type="submit" value="搜索" /></form>
    </div>
</body>
</html>
