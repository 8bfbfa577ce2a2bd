<%@ Page Language="C#" AutoEventWireup="true" Inherits="index" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <meta name="keywords" content="<%= keywords %>" />
    <meta name="description" content="<%= description %>" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <div class="announce">
        <h3>网站公告</h3>
        <ul>
        <asp:Repeater ID="Repeater_new_10" runat="server">
            <ItemTemplate><li><a href="/ShowAnnounce.aspx?id=<%# Eval("AnnounceID") %>"><%# GetShortString(Eval("AnnounceTitle"), 20) %></a></li></ItemTemplate>
        </asp:Repeater>
        </ul>
    </div>
    <div class="news">
        <h3>商城资讯</h3>
        <ul>
        <asp:Repeater ID="Repeater_new_11" runat="server">
            <ItemTemplate><li><a href="/ShowArticle.aspx?id=<%# Eval("ArticleID") %>"><%# GetShortString(Eval("ShortTitle"), 20) %></a></li></ItemTemplate>
        </asp:Repeater>
        </ul>
    </div>
    <div class="news">
        <h3>行业资讯</h3>
        <ul>
        <asp:Repeater ID="Repeater_new_12" runat="server">
            <ItemTemplate><li><a href="/ShowArticle.aspx?id=<%# Eval("ArticleID") %>"><%# GetShortString(Eval("ShortTitle"), 20) %></a></li></ItemTemplate>
        </asp:Repeater>
        </ul>
    </div>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
