<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_FeeCount" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>费用统计</title></head>
<body>
    <form id="form1" runat="server">
    <h3>费用统计</h3>
    <p>用户名：<asp:TextBox ID="txtUserName" runat="server" /> <asp:Button ID="SearchButton" runat="server" Text="查询" OnClick="SearchButton_Click" /></p>
    <asp:DataList ID="gvView" runat="server">
        <HeaderTemplate><b>选择 | ID | 用户名 | 金额 | 说明 | 时间</b></HeaderTemplate>
        <ItemTemplate>
            <asp:CheckBox ID="CheckBox1" runat="server" /><asp:HiddenField ID="HiddenID" runat="server" Value='<%# Eval("ID") %>' />
            <%# Eval("ID") %> | <%# Eval("UserName") %> | <%# Eval("Monery") %> | <%# Eval("Content") %> | <%# Eval("AddTime") %>
        </ItemTemplate>
    </asp:DataList>
    <p>合计金额：<asp:Label ID="lbCount" runat="server" /></p>
    <p><asp:Literal ID="PagePanel" runat="server" /></p>
    <p>
        <asp:Button ID="Allselect" runat="server" Text="全选" OnClick="Allselect_Click" />
        <asp:Button ID="Notselect" runat="server" Text="全不选" OnClick="Notselect_Click" />
        <asp:Button ID="ButDel" runat="server" Text="删除选中的记录" OnClick="ButDel_Click" OnClientClick="return confirm('确定删除吗？');" />
    </p>
    </form>
</body>
</html>
