<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa__Admin_AdminPassword" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>修改密码</title></head>
<body>
    <form id="form1" runat="server">
    <h3>修改管理员密码</h3>
    <table>
        <tr><td>管理员</td><td><asp:Label ID="AdminName" runat="server" /></td></tr>
        <tr><td>旧密码</td><td><asp:TextBox ID="OldPassword" runat="server" TextMode="Password" /></td></tr>
        <tr><td>新密码</td><td><asp:TextBox ID="PassWord1" runat="server" TextMode="Password" /></td></tr>
        <tr><td>确认新密码</td><td><asp:TextBox ID="PassWord2" runat="server" TextMode="Password" /></td></tr>
    </table>
    <p><asp:Button ID="UpdateButton" runat="server" Text="修改" OnClick="UpdateButton_Click" /></p>
    </form>
</body>
</html>
