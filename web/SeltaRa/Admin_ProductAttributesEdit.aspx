<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ProductAttributesEdit" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>商品属性</title></head>
<body>
    <form id="form1" runat="server">
    <h3>商品属性</h3>
    <table>
        <tr><td>商品类型：</td><td>
            <asp:TextBox ID="TextBox_Type" runat="server" ReadOnly="true" BackColor="LightGray" />
            <asp:DropDownList ID="DropDownList_Type" runat="server" DataTextField="Attributes_Type" DataValueField="Attributes_Type" />
        </td></tr>
        <tr id="tr1" runat="server"><td>属性名称：</td><td><asp:TextBox ID="TextBox_Name" runat="server" /></td></tr>
        <tr id="tr3" runat="server"><td>录入方式：</td><td>
            <asp:RadioButtonList ID="RadioButtonList_Methods" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="RadioButtonList_Methods_SelectedIndexChanged">
                <asp:ListItem Value="0">手工录入</asp:ListItem>
                <asp:ListItem Value="1">从列表中选择</asp:ListItem>
                <asp:ListItem Value="2">多行文本框</asp:ListItem>
            </asp:RadioButtonList>
        </td></tr>
        <tr id="tr2" runat="server"><td>可选值列表：</td><td><asp:TextBox ID="TextBox_Value" runat="server" TextMode="MultiLine" ReadOnly="true" BackColor="LightGray" /> 一行一个</td></tr>
        <tr id="tr4" runat="server"><td>选择方式：</td><td>
            <asp:RadioButtonList ID="RadioButtonList_Select" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="0">唯一属性</asp:ListItem>
                <asp:ListItem Value="1">单选属性</asp:ListItem>
                <asp:ListItem Value="2">复选属性</asp:ListItem>
            </asp:RadioButtonList>
        </td></tr>
        <tr id="tr5" runat="server"><td>商品规格：</td><td>
            <asp:Repeater ID="Repeater1" runat="server">
                <ItemTemplate><label><input type="checkbox" id="boxs" runat="server" value='<%# Eval("sp_id") %>' checked='<%# Checkboxz(Eval("sp_id")) %>' /><%# Eval("sp_name") %></label> </ItemTemplate>
            </asp:Repeater>
        </td></tr>
    </table>
    <p><asp:Button ID="Button_OK" runat="server" Text="确定" OnClick="Button_OK_Click" /></p>
    </form>
</body>
</html>
