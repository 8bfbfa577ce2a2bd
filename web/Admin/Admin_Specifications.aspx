<%@ Page Language="C#" AutoEventWireup="true" Inherits="JALMENO.Admin.Admin_Admin_Specifications" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>商品规格管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>商品规格管理</h3>
    <table>
        <tr><th>选择</th><th>编号</th><th>规格名称</th><th>排序</th><th>操作</th></tr>
        <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand">
            <ItemTemplate>
                <tr>
                    <td><input type="checkbox" id="itemsbox" runat="server" value='<%# Eval("sp_id") %>' /></td>
                    <td><%# Eval("sp_id") %></td>
                    <td><%# Eval("sp_name") %></td>
                    <td><%# Eval("sp_sort") %></td>
                    <td><asp:LinkButton ID="lbDelete" runat="server" Text="删除" CommandName="del" CommandArgument='<%# Eval("sp_id") %>' OnClientClick="return confirm('确定删除吗？');" /></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <p><asp:LinkButton ID="linkDelete" runat="server" Text="删除选中的规格" OnClick="linkDelete_Click" OnClientClick="return confirm('确定删除吗？');" /></p>
    <ul class="pager"><asp:Literal ID="ltrPage" runat="server" /></ul>
    </form>
</body>
</html>
