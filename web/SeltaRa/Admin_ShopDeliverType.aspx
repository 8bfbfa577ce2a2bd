<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ShopDeliverType" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>配送方式管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>配送方式管理</h3>
    <p>会员账号：<asp:TextBox ID="TextBox1" runat="server" />
        配送方式名称：<asp:TextBox ID="txtDeliverTypeName" runat="server" />
        <asp:Button ID="btn_cearchType" runat="server" Text="查找" OnClick="btn_cearchType_Click" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="15" OnRowDataBound="GridView1_RowDataBound" EmptyDataText="没有配送方式">
        <Columns>
            <asp:BoundField DataField="TypeID" HeaderText="编号" />
            <asp:BoundField DataField="TypeName" HeaderText="名称" />
            <asp:BoundField DataField="UserName" HeaderText="会员" />
            <asp:BoundField DataField="DefaultPrice" HeaderText="默认运费" />
            <asp:BoundField DataField="Increment" HeaderText="每多一件" />
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# (bool)Eval("IsDisabled") ? "已禁用" : "启用中" %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="删除">
                <ItemTemplate><asp:LinkButton ID="cl" runat="server" Text="删除" CommandArgument='<%# Eval("TypeID") %>' OnCommand="Delete_ButtonClick" OnClientClick="return confirm('确定删除吗？');" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="启用">
                <ItemTemplate><asp:LinkButton ID="lb_enable" runat="server" Text='<%# (bool)Eval("IsDisabled") ? "启用" : "禁用" %>' CommandArgument='<%# Eval("TypeID") %>' OnCommand="lb_enable_Command" /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Label ID="PagePanel" runat="server" />
    </form>
</body>
</html>
