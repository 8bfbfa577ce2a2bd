<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_MenuLeft" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理菜单</title></head>
<body>
    <ul>
        <li><a href="../SeltaRa/Admin_Main.aspx" target="main">管理首页</a></li>
        <li><a href="../SeltaRa/Admin_Logout.aspx" target="_top">退出</a></li>
    </ul>
    <table id="company_right_tb" runat="server">
        <tr><td>美乐商城系统</td></tr>
        <tr><td>版权所有 &copy; MelneNex</td></tr>
    </table>
</body>
</html>
