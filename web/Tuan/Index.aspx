<%@ Page Language="C#" AutoEventWireup="true" Inherits="Tuan_Index" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>今日团购</title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <div class="city"><asp:Literal ID="ltrCityArea" runat="server" /> <a href="Tuanlist.aspx?tag=Now">进行中的团购</a> <a href="Tuanlist.aspx?tag=History">历史团购</a></div>
    <div class="tuan">
        <h2 id="tuan-name"><a href="/ShowProduct.aspx?ProductID=<%= PID %>"><%= Server.HtmlEncode(ProductName) %></a></h2>
        <img src="<%= ImagePath %>" alt="" />
        <p>团购价：<b id="tuan-price">￥<%= TuanPrice %></b> 原价：<del id="stand-price">￥<%= StartPrice %></del>
            折扣：<span id="rebate"><%= ProductRebate %></span>折 节省：<span id="economical">￥<%= EconomicalPrice %></span></p>
        <p>已有 <span id="buytimes"><%= Buytimes %></span> 人购买 库存：<span id="stocks"><%= Stocks %></span> 结束时间：<span id="enddate"><%= GetEndDate %></span></p>
        <p><a href="/ShowProduct.aspx?ProductID=<%= PID %>">我要团购</a></p>
        <div class="intro"><%= ProductIntro %></div>
    </div>
    <div class="saler">
        <h3>商家信息</h3>
        <p>店铺：<a href="/Store/ShopIndex.aspx?ShopID=<%= ShopID %>"><asp:Label ID="ShopName" runat="server" /></a></p>
        <p>地址：<asp:Label ID="ShopAddress" runat="server" /></p>
        <p>联系：<asp:Label ID="LbContactPhone" runat="server" /></p>
    </div>
    <div class="popular">
        <h3>热门团购</h3>
        <ul>
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate><li><a href="Index.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a> (<%# Eval("Hits") %>)</li></ItemTemplate>
        </asp:Repeater>
        </ul>
    </div>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
