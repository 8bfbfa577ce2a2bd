<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_CityAreaEdit" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>城市</title></head>
<body>
    <form id="form1" runat="server">
    <table>
        <tr><td>省份：</td><td><asp:DropDownList ID="DropDownList_Province" runat="server" DataTextField="Province" DataValueField="Province" /></td></tr>
        <tr id="tr1" runat="server"><td>城市：</td><td><asp:TextBox ID="TextBox_City" runat="server" /></td></tr>
        <tr id="tr3" runat="server"><td>状态：</td><td><asp:DropDownList ID="DropDownList_Flag" runat="server">
            <asp:ListItem Value="1">开通</asp:ListItem><asp:ListItem Value="0">关闭</asp:ListItem>
        </asp:DropDownList></td></tr>
        <tr id="tr4" runat="server"><td></td><td><asp:Button ID="Button_OK" runat="server" Text="确定" OnClick="Button_OK_Click" /></td></tr>
    </table>
    </form>
</body>
</html>
