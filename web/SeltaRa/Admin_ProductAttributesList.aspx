<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ProductAttributesList" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>商品属性</title></head>
<body>
    <form id="form1" runat="server">
    <h3>商品属性</h3>
    <p>类型：<asp:DropDownList ID="DropDownList_Attributes" runat="server" AutoPostBack="true" DataTextField="Attributes_Type" DataValueField="Attributes_Type" OnSelectedIndexChanged="DropDownList_Attributes_SelectedIndexChanged" />
        <asp:LinkButton ID="LinkButton_Add" runat="server" Text="添加属性" OnClick="LinkButton_Add_Click" />
        <a href="Admin_ProductAttributes.aspx">类型列表</a></p>
    <asp:GridView ID="GridView_Attributes" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView_Attributes_RowCommand" EmptyDataText="没有属性">
        <Columns>
            <asp:BoundField DataField="Attributes_Name" HeaderText="属性名称" />
            <asp:BoundField DataField="Attributes_Type" HeaderText="类型" />
            <asp:BoundField DataField="Attributes_Methods" HeaderText="录入方式" />
            <asp:BoundField DataField="Attributes_Select" HeaderText="选择方式" />
            <asp:BoundField DataField="Attributes_Value" HeaderText="可选值" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <a href='Admin_ProductAttributesEdit.aspx?Model=_Edit&amp;Id=<%# Eval("Attributes_ID") %>'>修改</a>
                    <asp:LinkButton ID="lbDelete" runat="server" Text="删除" CommandName="_Delete" CommandArgument='<%# Eval("Attributes_ID") %>' OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
