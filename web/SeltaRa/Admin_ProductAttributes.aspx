<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ProductAttributes" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>商品类型</title></head>
<body>
    <form id="form1" runat="server">
    <h3>商品类型</h3>
    <p>类型名称：<asp:TextBox ID="TextBox_Type" runat="server" />
        <asp:Button ID="Button_Search" runat="server" Text="查找" OnClick="Button_Search_Click" />
        <a href="Admin_ProductAttributesEdit.aspx?Model=_AddType">添加类型</a>
        <a href="Admin_ProductAttributesList.aspx">属性列表</a></p>
    <asp:GridView ID="GridView_Type" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView_Type_RowCommand" EmptyDataText="没有商品类型">
        <Columns>
            <asp:TemplateField HeaderText="类型">
                <ItemTemplate><a href='Admin_ProductAttributesList.aspx?Type=<%# Server.UrlEncode(Eval("Attributes_Type").ToString()) %>'><%# Eval("Attributes_Type") %></a></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="AttributesCount" HeaderText="属性数" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <asp:LinkButton ID="lbEdit" runat="server" Text="修改" CommandName="_EditType" CommandArgument='<%# Eval("Attributes_Type") %>' />
                    <asp:LinkButton ID="lbDelete" runat="server" Text="删除" CommandName="_Delete" CommandArgument='<%# Eval("Attributes_Type") %>' OnClientClick="return confirm('确定删除该类型及其属性吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
