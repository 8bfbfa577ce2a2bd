<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_AdminSynchron" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>登录整合网站后台</title></head>
<body>
    <form id="form1" runat="server">
    <p>正在登录整合网站的后台……</p>
    </form>
</body>
</html>
