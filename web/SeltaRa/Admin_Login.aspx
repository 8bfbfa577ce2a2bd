<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_Login" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理员登录</title></head>
<body>
    <form id="form1" runat="server">
    <h3>管理员登录</h3>
    <table>
        <tr><td>管理员：</td><td><asp:TextBox ID="TxtAdminName" runat="server" /></td></tr>
        <tr><td>密　码：</td><td><asp:TextBox ID="TxtPassword" runat="server" TextMode="Password" /></td></tr>
        <tr id="CheckCodeRow" runat="server">
            <td>验证码：</td><td><asp:TextBox ID="TxtCheckCode" runat="server" /> <img src="ValidateCode.aspx" alt="验证码" /></td>
        </tr>
        <tr><td></td><td><asp:Button ID="BtnLogin" runat="server" Text="登录" OnClick="BtnLogin_Click" /></td></tr>
    </table>
    </form>
</body>
</html>
