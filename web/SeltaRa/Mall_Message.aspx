<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Mall_Message" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>留言管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>留言管理</h3>
    <table class="list">
        <tr><th></th><th>标题</th><th>联系人</th><th>电话</th><th>电子邮件</th><th>时间</th><th>操作</th></tr>
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate>
                <tr><td><asp:CheckBox ID="CheckBox1" runat="server" /><asp:HiddenField ID="HiddenID" runat="server" Value='<%# Eval("MessageID") %>' /></td>
                    <td><%# Server.HtmlEncode(Eval("Title").ToString()) %></td>
                    <td><%# Server.HtmlEncode(Eval("ContactMen").ToString()) %></td>
                    <td><%# Server.HtmlEncode(Eval("TelPhone").ToString()) %></td>
                    <td><%# Server.HtmlEncode(Eval("Email").ToString()) %></td>
                    <td><%# Eval("CreateTime", "{0:yyyy-MM-dd HH:mm}") %></td>
                    <td><asp:LinkButton ID="SeeContent" runat="server" Text="查看" OnClick="SeeContent_Click" />
                        <asp:LinkButton ID="lbtDel" runat="server" Text="删除" OnClick="lbtDel_Click" OnClientClick="return confirm('确定删除吗？');" /></td></tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <asp:Button ID="Allselect" runat="server" Text="全选" OnClick="Allselect_Click" />
    <asp:Button ID="NotSelect" runat="server" Text="取消全选" OnClick="NotSelect_Click" />
    <asp:Button ID="Butdel" runat="server" Text="删除选中" OnClick="Butdel_Click" />
    <asp:PlaceHolder ID="PlaceHolder1" runat="server" Visible="false">
        <h4>留言内容</h4>
        <asp:TextBox ID="ContentBox" runat="server" TextMode="MultiLine" Rows="6" Columns="60" ReadOnly="true" />
    </asp:PlaceHolder>
    </form>
</body>
</html>
