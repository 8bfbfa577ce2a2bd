<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_TORTAZO_UserGiftCardFaceValueSet" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>礼品卡面值管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>礼品卡面值管理</h3>
    <p>节日名称：<asp:TextBox ID="txtKeywords" runat="server" />
        <asp:Button ID="Button_Search" runat="server" Text="搜索" OnClick="Button_Search_Click" />
        <a href="TORTAZO_UserGiftCardFaceValueEdit.aspx">添加面值</a></p>
    <table border="1">
        <tr><th>编号</th><th>节日</th><th>面值</th><th>奖励比率</th><th>操作</th></tr>
        <asp:Repeater ID="Repeater_Festival" runat="server">
            <ItemTemplate>
                <tr><td><a name="pos_<%# Eval("id") %>"></a><%# Eval("id") %></td><td><%# Eval("FestivalName") %></td>
                    <td><%# Eval("FaceValue") %></td><td><%# Eval("DiscountRate") %>%</td>
                    <td><a href="TORTAZO_UserGiftCardFaceValueEdit.aspx?id=<%# Eval("id") %>">修改</a>
                        <a href="<%# GetDelLink(Eval("id")) %>">删除</a></td></tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <webdiyer:AspNetPager ID="AspNetPager1" runat="server" />
    </form>
</body>
</html>
