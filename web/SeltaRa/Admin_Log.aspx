<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_Log" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>日志管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>日志管理</h3>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="20" OnRowDataBound="GridView1_RowDataBound" EmptyDataText="没有日志">
        <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><input type="checkbox" name="IDs" value='<%# Eval("LogID") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="LogID" HeaderText="ID" />
            <asp:BoundField DataField="AdminName" HeaderText="管理员" />
            <asp:BoundField DataField="Action" HeaderText="操作" />
            <asp:BoundField DataField="Content" HeaderText="内容" />
            <asp:BoundField DataField="Module" HeaderText="模块" />
            <asp:BoundField DataField="IP" HeaderText="IP" />
            <asp:BoundField DataField="CreateTime" HeaderText="时间" />
            <asp:TemplateField HeaderText="删除">
                <ItemTemplate>
                    <asp:LinkButton ID="DeleteButton" runat="server" Text="删除" CommandArgument='<%# Eval("LogID") %>' OnCommand="DeleteLog" OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:Label ID="PagePanel" runat="server" /></p>
    <p>
        <asp:Button ID="Button1" runat="server" Text="删除选中的日志" OnClick="DeleteAllLog" OnClientClick="return confirm('确定删除选中的日志吗？');" />
        删除 <asp:TextBox ID="Days" runat="server" Width="40" /> 天以前的日志
        <asp:Button ID="Button2" runat="server" Text="删除" OnCommand="DeleteLogByDate" />
    </p>
    </form>
</body>
</html>
