<%@ Page Language="C#" AutoEventWireup="true" Inherits="List" %>
<%@ Register TagPrefix="uc" TagName="ListPager" Src="~/ListPager.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><asp:Literal ID="txtTitle" runat="server" /></title></head>
<body>
    <form id="form1" runat="server">
    <div class="city"><asp:Literal ID="ltrCityArea" runat="server" /></div>
    <h3><asp:Literal ID="Literal1" runat="server" /></h3>
    <ul class="articles">
    <asp:Repeater ID="artistList" runat="server">
        <ItemTemplate><li><a href="/ShowArticle.aspx?id=<%# Eval("ArticleID") %>"><%# Server.HtmlEncode(Eval("ShortTitle").ToString()) %></a> <span class="date"><%# Eval("UpdateTime", "{0:yyyy-MM-dd}") %></span></li></ItemTemplate>
    </asp:Repeater>
    </ul>
    <uc:ListPager ID="ListPager1" runat="server" OnPagingItemClick="ChangePage" />
    </form>
</body>
</html>
