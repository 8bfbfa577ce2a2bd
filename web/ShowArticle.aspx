<%@ Page Language="C#" AutoEventWireup="true" Inherits="ShowArticle" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><asp:Literal ID="pTitle" runat="server" /></title></head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <% if (CityAreaName != "") { %><p class="city">当前地区：<%= CityAreaName %> <a href="/AllCity.aspx">切换</a></p><% } %>
    <p class="nav"><a href="/index.aspx">首页</a> &gt; <asp:Literal ID="ArticleNav" runat="server" /></p>
    <div class="article">
        <h2><asp:Literal ID="ArticleTitle" runat="server" /></h2>
        <p class="info">作者：<asp:Literal ID="Authour" runat="server" /> 日期：<asp:Literal ID="WriteDate" runat="server" /> 阅读：<asp:Literal ID="Hits" runat="server" /></p>
        <div class="content"><asp:Literal ID="ArticleContent" runat="server" /></div>
    </div>
    <p><asp:HyperLink ID="ArticlePrev" runat="server" Text="上一篇：没有了" /></p>
    <p><asp:HyperLink ID="ArticleNext" runat="server" Text="下一篇：没有了" /></p>
    </form>
</body>
</html>
