<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_2012_ProductDetailTopUC" %>
<div class="detail-top">
    <div class="head"><a href="/index.aspx"><%= MelneNex.Common.StaticFun.IsNull(StaticFunApp.SiteConfig["SiteName"]) %></a>
        <span class="city">当前城市：<asp:Literal ID="ltrCurrentCity" runat="server" /><asp:HiddenField ID="HFSelectCity" runat="server" /></span></div>
    <div class="hot-city"><asp:Literal ID="ltraLLHotCity" runat="server" /></div>
    <div class="search">
        <asp:TextBox ID="txtProductName1" runat="server" Text="输入商品名称" /> <asp:Button ID="btnSearchService" runat="server" Text="搜商品" OnClick="btnSearchService_Click" />
        <asp:TextBox ID="txtShopName1" runat="server" Text="输入店铺名称" /> <asp:Button ID="btnSearchShop" runat="server" Text="搜店铺" OnClick="btnSearchShop_Click" />
    </div>
</div>
