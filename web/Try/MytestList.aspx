<%@ Page Language="C#" AutoEventWireup="true" Inherits="Try_MytestList" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>试用中心</title></head>
<body>
    <form id="search" method="get" action="MytestList.aspx">
        <p>搜索试用商品：<input type="text" name="title" value="<%= Server.HtmlEncode(Request.QueryString["title"] ?? "") %>" /> <input type="submit" value="搜索" />
            <a href="MytestList.aspx">最新试用</a> <a href="MytestList.aspx?tag=Hits">最热试用</a></p>
    </form>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <h3>试用中心</h3>
    <asp:DataList ID="DataList1" runat="server" RepeatColumns="4" RepeatDirection="Horizontal">
        <ItemTemplate>
            <div class="try">
                <a href="ShowMytestProduct.aspx?ProductID=<%# Eval("TryID") %>"><img src="<%# Eval("ProductImagePath") %>" alt="" width="120" height="120" /></a>
                <p class="name"><a href="ShowMytestProduct.aspx?ProductID=<%# Eval("TryID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a></p>
                <p>市场价：￥<%# Eval("marketPrice", "{0:0.00}") %> 数量：<%# Eval("ProductNum") %></p>
                <p>已发布 <span class="days"><%# CountDays(Eval("CreateTime").ToString(), DateTime.Now.ToString()) %></span> 天
                    申请人数：<span class="people"><%# CountPeopleNum(Eval("TryID").ToString()) %></span></p>
            </div>
        </ItemTemplate>
    </asp:DataList>
    <asp:Label ID="LbPage" runat="server" />
    </form>
</body>
</html>
