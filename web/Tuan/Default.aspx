<%@ Page Language="C#" AutoEventWireup="true" Inherits="Tuan_Default" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>特价商品、秒杀与团购</title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <div class="city"><asp:Literal ID="ltrCityArea" runat="server" /></div>
    <div class="filter">
        <p>类型：<a href="Default.aspx">全部</a> <a href="Default.aspx?Type=market">一口价</a>
            <a href="Default.aspx?Type=teamBuy">团购</a> <a href="Default.aspx?Type=auctionMall">秒杀</a></p>
        <p>分类：<a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Classification=<%= ParentID1 %>"><%= ClassName1 %></a>
            <a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Classification=<%= ParentID2 %>"><%= ClassName2 %></a>
            <a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Classification=<%= ParentID3 %>"><%= ClassName3 %></a>
            <a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Classification=<%= ParentID4 %>"><%= ClassName4 %></a>
            <a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Classification=<%= ParentID5 %>"><%= ClassName5 %></a>
            <a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Classification=-1">其他</a></p>
        <p>价格：<a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Price=1">50元以下</a>
            <a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Price=2">50-100元</a>
            <a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Price=3">100-200元</a>
            <a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Price=4">200-300元</a>
            <a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Price=5">300元以上</a></p>
        <p>排序：<a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Sorting=1">默认</a>
            <a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Sorting=2">最新</a>
            <a href="Default.aspx?Type=<%= Server.UrlEncode(Request.QueryString["Type"]) %>&Sorting=4">人气</a></p>
        <p><asp:TextBox ID="KeyBox" runat="server" /> <asp:Button ID="SearchButton" runat="server" Text="搜索" OnClick="SearchButton_Click" /></p>
    </div>
    <asp:DataList ID="DataList1" runat="server" RepeatColumns="4" RepeatDirection="Horizontal">
        <ItemTemplate>
            <div class="product">
                <a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><img src="<%# Eval("ProductSmallImageUrl") %>" alt="" /></a>
                <p class="name"><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a></p>
                <p><span class="rebate"><%# ShowRebate(Eval("ProductID").ToString()) %>折</span>
                    原价：<del class="old">￥<%# ShowYuanPrice(Eval("ProductID").ToString()) %></del>
                    <%# ShowProductType(Eval("ProductID").ToString()) %>：<b class="now">￥<%# ShowNowPrice(Eval("ProductID").ToString()) %></b></p>
            </div>
        </ItemTemplate>
    </asp:DataList>
    <% if (PageSizeNum == 0) { %><p class="empty">暂无商品</p><% } %>
    <asp:Label ID="LbPage" runat="server" />
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
