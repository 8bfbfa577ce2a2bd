<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelneNex.Web.SeltaRa_Admin_Group" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>会员组管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>会员组管理</h3>
    <p><a href="Admin_GroupEdit.aspx?Action=AddGroup">添加会员组</a></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView1_RowCommand" EmptyDataText="没有会员组">
        <Columns>
            <asp:BoundField DataField="GroupID" HeaderText="ID" />
            <asp:BoundField DataField="GroupName" HeaderText="会员组" />
            <asp:BoundField DataField="GroupIntro" HeaderText="说明" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <a href='Admin_GroupEdit.aspx?GroupID=<%# Eval("GroupID") %>'>修改</a>
                    <asp:LinkButton ID="DeleteGroup" runat="server" Text="删除" CommandName="com_del" CommandArgument='<%# Eval("GroupID") %>' OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
