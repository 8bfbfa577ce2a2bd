<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_shopEdit" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>店铺装修</title><asp:PlaceHolder ID="linkcss" runat="server" /></head>
<body>
    <form id="form1" runat="server">
    <asp:HiddenField ID="HiddenShopID" runat="server" />
    <asp:HiddenField ID="HiddenMouldID" runat="server" />
    <asp:HiddenField ID="HiddenCssID" runat="server" />
    <asp:HiddenField ID="HiddenLogo" runat="server" />
    <asp:HiddenField ID="Hiddendianbiao" runat="server" />
    <asp:HiddenField ID="HiddenShopTitle" runat="server" />
    <asp:HiddenField ID="HiddenShowType" runat="server" />
    <asp:HiddenField ID="HiddenBackGroundImage" runat="server" />
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <div class="keywords"><asp:Literal ID="PopularSearch" runat="server" /></div>
    <div class="rank">
        <h3><asp:Label ID="ProductRankName" runat="server" /></h3>
        <ol>
        <asp:Repeater ID="ReShopRankList" runat="server">
            <ItemTemplate><li><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>" target="_blank"><%# Server.HtmlEncode(SubProductName(Eval("ProductName").ToString(), "list")) %></a>
                <asp:Panel ID="pnltopSelling" runat="server" CssClass="selling">已售出 <%# Eval("BuyTimes") %> 件</asp:Panel>
                <asp:Panel ID="pnltopCollect" runat="server" CssClass="collect">收藏 <%# Eval("BuyTimes") %> 次</asp:Panel></li></ItemTemplate>
        </asp:Repeater>
        </ol>
    </div>
    <div class="recommend">
        <h3>推荐商品</h3>
        <asp:Repeater ID="RecommendationList" runat="server">
            <ItemTemplate><div class="item"><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>" target="_blank"><img src="<%# Eval("ProductImageUrl") %>" alt="" width="<%# TJImgWidth %>" height="<%# TJImgHeight %>" /></a>
                <p><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>" target="_blank"><%# Server.HtmlEncode(SubProductName(Eval("ProductName").ToString(), "TJ")) %></a> ￥<%# Eval("StandPrice", "{0:0.00}") %></p></div></ItemTemplate>
        </asp:Repeater>
    </div>
    <div class="links">
        <h3>友情链接</h3>
        <asp:Repeater ID="ReFriendLink" runat="server">
            <ItemTemplate><a href="ShopIndex.aspx?ShopID=<%# Eval("ByShopID") %>" target="_blank"><%# Server.HtmlEncode(Eval("ShopName").ToString()) %></a> </ItemTemplate>
        </asp:Repeater>
    </div>
    </form>
</body>
</html>
