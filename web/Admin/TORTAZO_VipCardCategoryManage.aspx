<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_TORTAZO_VipCardCategoryManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>VIP卡类别管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>VIP卡类别管理</h3>
    <p>类别名称：<asp:TextBox ID="txtKeywords" runat="server" />
        <asp:Button ID="Button_Search" runat="server" Text="搜索" OnClick="Button_Search_Click" /></p>
    <table border="1">
        <tr><th>序号</th><th>类别代码</th><th>类别名称</th><th>操作</th></tr>
        <asp:Repeater ID="Repeater_CompareSet" runat="server">
            <ItemTemplate>
                <tr><td><%# Eval("rowid") %></td><td><%# Eval("CardCategory") %></td><td><%# Eval("CardCategoryName") %></td>
                    <td><a href='javascript:Deleteid(<%# GetDel(Eval("CardCategory")) %>)'>删除</a></td></tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    </form>
</body>
</html>
