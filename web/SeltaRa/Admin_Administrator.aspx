<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_Administrator" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>管理员管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>管理员管理</h3>
    <p><a href="Admin_AddAdmin.aspx">添加管理员</a> | <a href="Admin_AdminGroup.aspx">管理组</a></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound" EmptyDataText="没有管理员">
        <Columns>
            <asp:BoundField DataField="Admin_ID" HeaderText="ID" />
            <asp:BoundField DataField="UserName" HeaderText="用户名" />
            <asp:BoundField DataField="LastLogin" HeaderText="上次登录时间" />
            <asp:BoundField DataField="LastLoginIP" HeaderText="上次登录IP" />
            <asp:BoundField DataField="LoginTimes" HeaderText="登录次数" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <a href='Admin_AddAdmin.aspx?AdminID=<%# Eval("Admin_ID") %>'>修改</a>
                    <a href='Admin_AdminPassword.aspx?Admin_ID=<%# Eval("Admin_ID") %>'>修改密码</a>
                    <asp:LinkButton ID="DeleteButton" runat="server" Text="删除" CommandName='<%# Eval("Admin_ID") %>' OnCommand="DeleteAdmin" OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
