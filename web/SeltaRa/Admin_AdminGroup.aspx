<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_AdminGroup" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>管理组管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>管理组管理</h3>
    <p><a href="Admin_AddAdminGroup.aspx">添加管理组</a> | <a href="Admin_Administrator.aspx">管理员</a></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound" EmptyDataText="没有管理组">
        <Columns>
            <asp:BoundField DataField="AdminGourpID" HeaderText="ID" />
            <asp:BoundField DataField="AdminGroupName" HeaderText="组名" />
            <asp:BoundField DataField="Remark" HeaderText="备注" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <a href='Admin_AddAdminGroup.aspx?AdminGroupID=<%# Eval("AdminGourpID") %>'>修改</a>
                    <asp:LinkButton ID="DeleteButton" runat="server" Text="删除" CommandName='<%# Eval("AdminGourpID") %>' OnCommand="DeleteAdminGroup" OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
