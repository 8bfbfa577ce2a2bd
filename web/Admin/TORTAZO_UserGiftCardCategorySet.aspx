<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_TORTAZO_UserGiftCardCategorySet" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>礼品卡类别管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>礼品卡类别管理</h3>
    <p>节日名称：<asp:TextBox ID="txtKeywords" runat="server" />
        <asp:Button ID="Button_Search" runat="server" Text="搜索" OnClick="Button_Search_Click" /></p>
    <table border="1">
        <tr><th>编号</th><th>节日</th><th>卡片名称</th><th>节日日期</th><th>操作</th></tr>
        <asp:Repeater ID="Repeater_Festival" runat="server">
            <ItemTemplate>
                <tr><td><%# Eval("id") %></td><td><%# Eval("FestivalName") %></td><td><%# Eval("Title") %></td>
                    <td><%# GetDate(Eval("FestivalBegin", "{0:%M}"), Eval("FestivalBegin", "{0:%d}"), Eval("FestivalType")) %></td>
                    <td><a href="<%# GetDelLink(Eval("id")) %>">删除</a></td></tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <webdiyer:AspNetPager ID="AspNetPager1" runat="server" />
    </form>
</body>
</html>
