<%@ Page Language="C#" AutoEventWireup="true" Inherits="Tuan_Tuanlist" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>团购列表</title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <div class="city"><asp:Literal ID="ltrCityArea" runat="server" /> <a href="Index.aspx">今日团购</a>
        <a href="Tuanlist.aspx?tag=Now">进行中的团购</a> <a href="Tuanlist.aspx?tag=History">历史团购</a></div>
    <h2><asp:Literal ID="Literal1" runat="server" /></h2>
    <asp:Repeater ID="RepeatList" runat="server">
        <ItemTemplate>
            <div class="tuan">
                <a href="Index.aspx?ProductID=<%# Eval("ProductID") %>"><img src="<%# Eval("ProductSmallImageUrl") %>" alt="" /></a>
                <p class="name"><a href="Index.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a></p>
                <p>团购价：<b class="price">￥<%# TuanPrice(Eval("ProductID").ToString()) %></b> 原价：<del>￥<%# Eval("StandPrice") %></del>
                    折扣：<span class="rebate"><%# CountRebate(Eval("ProductID").ToString()) %></span>折
                    节省：<span class="economical">￥<%# CountEconomical(Eval("ProductID").ToString()) %></span>
                    已购：<span class="buynums"><%# Eval("BuyNums") %></span>人
                    <span class="result"><%# JustTuanSuccess(Eval("ProductID").ToString()) == "1" ? "团购成功" : "未达到团购人数" %></span></p>
            </div>
        </ItemTemplate>
    </asp:Repeater>
    <% if (tag != null && PageSizeNum == 0) { %><p class="empty">暂无团购</p><% } %>
    <asp:Label ID="LbPage" runat="server" />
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
