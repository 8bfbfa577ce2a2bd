<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_navegate_link" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>导航链接</title></head>
<body>
    <form id="form1" runat="server">
    <h3>导航链接</h3>
    <asp:GridView ID="gv_navegate" runat="server" AutoGenerateColumns="false" OnRowEditing="gv_navegate_RowEditing"
        OnRowUpdating="gv_navegate_RowUpdating" OnRowCancelingEdit="gv_navegate_RowCancelingEdit" OnRowDeleting="gv_navegate_RowDeleting">
        <Columns>
            <asp:TemplateField HeaderText="标题">
                <ItemTemplate><%# Eval("title") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtTitle" runat="server" Text='<%# Eval("title") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="链接">
                <ItemTemplate><%# Eval("link") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtLink" runat="server" Text='<%# Eval("link") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="位置">
                <ItemTemplate><%# Eval("position") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtPosition" runat="server" Text='<%# Eval("position") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="排序">
                <ItemTemplate><%# Eval("order_number") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtOrderNumber" runat="server" Text='<%# Eval("order_number") %>' /></EditItemTemplate>
            </asp:TemplateField>
            <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" EditText="编辑" UpdateText="更新" CancelText="取消" DeleteText="删除" />
        </Columns>
    </asp:GridView>
    <h4>添加链接</h4>
    <p>标题：<asp:TextBox ID="TextBoxTitle" runat="server" /> 链接：<asp:TextBox ID="TextBoxLink" runat="server" /></p>
    <p>位置：<asp:TextBox ID="TextBoxPosition" runat="server" Text="top" /> 排序：<asp:TextBox ID="TextBoxOrderNumber" runat="server" /></p>
    <asp:Button ID="btn_addLink" runat="server" Text="添加" OnClick="btn_addLink_Click" />
    </form>
</body>
</html>
