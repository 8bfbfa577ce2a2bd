<%@ Control Language="C#" AutoEventWireup="true" Inherits="Shop_UserControls_ShopDetailSearch" %>
<div class="shopsearch">店铺名称：<asp:TextBox ID="SearchShopName" runat="server" />
    <asp:Button ID="SearchShopButton" runat="server" Text="搜索店铺" OnClick="SearchShopButton_Click" /></div>
