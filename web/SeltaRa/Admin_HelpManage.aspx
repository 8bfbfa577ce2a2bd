<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="SeltaRa_Admin_HelpManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>帮助管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>帮助管理</h3>
    <p><a href="Admin_HelpManage.aspx">帮助列表</a> | <a href="Admin_HelpManage.aspx?action=add">添加帮助</a></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EmptyDataText="没有帮助">
        <Columns>
            <asp:BoundField DataField="sys" HeaderText="系统标记" />
            <asp:BoundField DataField="title" HeaderText="标题" />
            <asp:BoundField DataField="info" HeaderText="内容" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <a href='Admin_HelpManage.aspx?sys=<%# Eval("sys") %>'>修改</a>
                    <asp:LinkButton ID="DelButton" runat="server" Text="删除" CommandName='<%# Eval("sys") %>' OnCommand="DelHelp" OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:FormView ID="FormView1" runat="server" Visible="false">
        <ItemTemplate>
            <table>
                <tr><td>系统标记</td><td><asp:TextBox ID="TxtSys" runat="server" Text='<%# Eval("sys") %>' /><asp:TextBox ID="O_TxtSys" runat="server" Text='<%# Eval("sys") %>' style="display:none" /></td></tr>
                <tr><td>标题</td><td><asp:TextBox ID="TxtTitle" runat="server" Text='<%# Eval("title") %>' Width="400" /></td></tr>
                <tr><td>内容</td><td><asp:TextBox ID="TxtInfo" runat="server" Text='<%# Eval("info") %>' TextMode="MultiLine" Rows="8" Columns="60" /></td></tr>
                <tr><td></td><td><asp:Button ID="BtnSave" runat="server" Text="保存" OnClick="OnSubmit" /></td></tr>
            </table>
        </ItemTemplate>
        <InsertItemTemplate>
            <table>
                <tr><td>系统标记</td><td><asp:TextBox ID="TxtSys" runat="server" /></td></tr>
                <tr><td>标题</td><td><asp:TextBox ID="TxtTitle" runat="server" Width="400" /></td></tr>
                <tr><td>内容</td><td><asp:TextBox ID="TxtInfo" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></td></tr>
                <tr><td></td><td><asp:Button ID="BtnAdd" runat="server" Text="添加" OnClick="OnSubmitOnInsert" /></td></tr>
            </table>
        </InsertItemTemplate>
    </asp:FormView>
    </form>
</body>
</html>
