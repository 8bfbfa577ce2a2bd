<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_Main" %>
<%@ Register TagPrefix="uc" TagName="menu" Src="~/SeltaRa/menu.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理首页</title></head>
<body>
    <uc:menu ID="menu1" runat="server" />
    <h3>管理员信息</h3>
    <table>
        <tr><td>管理员：</td><td><asp:Label ID="LoginName" runat="server" /></td></tr>
        <tr><td>权　限：</td><td><asp:Label ID="LoginAccess" runat="server" /></td></tr>
        <tr><td>所属管理组：</td><td><asp:Label ID="AdminGroupNames" runat="server" /></td></tr>
        <tr><td>最后登录IP：</td><td><asp:Label ID="LastLoginIP" runat="server" /></td></tr>
        <tr><td>最后登录时间：</td><td><asp:Label ID="LastLoginTime" runat="server" /></td></tr>
        <tr><td>登录次数：</td><td><asp:Label ID="LoginTimes" runat="server" /></td></tr>
    </table>
</body>
</html>
