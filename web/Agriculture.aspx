<%@ Page Language="C#" AutoEventWireup="true" Inherits="Agriculture" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>农业频道</title></head>
<body>
    <form id="form1" runat="server">
    <div class="promote">
    <asp:Repeater ID="repPic" runat="server">
        <ItemTemplate><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>" title="<%# Server.HtmlEncode(Eval("ProductName").ToString()) %>"><img src="<%# GetPruductImg(Eval("ProductImageUrl")) %>" alt="" width="300" height="150" /></a></ItemTemplate>
    </asp:Repeater>
    </div>
    <h3>1F</h3>
    <asp:DataList ID="dlProduct1F" runat="server" RepeatColumns="4" RepeatDirection="Horizontal" CssClass="floor1">
        <ItemTemplate><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><img src="<%# GetPruductImg(Eval("ProductImageUrl")) %>" alt="" width="120" height="120" /></a>
            <p><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(GetStr(12, Eval("ProductName").ToString())) %></a></p><p>￥<%# Eval("StandPrice", "{0:0.00}") %></p></ItemTemplate>
    </asp:DataList>
    <h3>2F</h3>
    <asp:DataList ID="dlProduct2F" runat="server" RepeatColumns="4" RepeatDirection="Horizontal" CssClass="floor2">
        <ItemTemplate><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><img src="<%# GetPruductImg(Eval("ProductImageUrl")) %>" alt="" width="120" height="120" /></a>
            <p><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(GetStr(12, Eval("ProductName").ToString())) %></a></p><p>￥<%# Eval("StandPrice", "{0:0.00}") %></p></ItemTemplate>
    </asp:DataList>
    <div class="hits">
        <h4>金牛在线</h4>
        <asp:DataList ID="dlProductHits1" runat="server" CssClass="hits1"><ItemTemplate><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(GetStr(10, Eval("ProductName").ToString())) %></a> <span class="shop"><%# Server.HtmlEncode(Eval("ShopName").ToString()) %></span> <%# Eval("Hits") %></ItemTemplate></asp:DataList>
        <h4>数据专区</h4>
        <asp:DataList ID="dlProductHits2" runat="server" CssClass="hits2"><ItemTemplate><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(GetStr(10, Eval("ProductName").ToString())) %></a> <span class="shop"><%# Server.HtmlEncode(Eval("ShopName").ToString()) %></span> <%# Eval("Hits") %></ItemTemplate></asp:DataList>
        <h4>需求图鉴</h4>
        <asp:DataList ID="dlProductHits3" runat="server" CssClass="hits3"><ItemTemplate><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(GetStr(10, Eval("ProductName").ToString())) %></a> <span class="shop"><%# Server.HtmlEncode(Eval("ShopName").ToString()) %></span> <%# Eval("Hits") %></ItemTemplate></asp:DataList>
        <h4>会展活动</h4>
        <asp:DataList ID="dlProductHits4" runat="server" CssClass="hits4"><ItemTemplate><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(GetStr(10, Eval("ProductName").ToString())) %></a> <span class="shop"><%# Server.HtmlEncode(Eval("ShopName").ToString()) %></span> <%# Eval("Hits") %></ItemTemplate></asp:DataList>
    </div>
    </form>
</body>
</html>
