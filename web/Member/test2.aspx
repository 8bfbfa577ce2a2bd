<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_test2" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>测试</title>
</head>
<body>
    <form id="form1" runat="server">
    <p>商品编号：<asp:TextBox ID="txtId" runat="server" /><asp:HiddenField ID="hfProductID" runat="server" /></p>
    </form>
</body>
</html>
