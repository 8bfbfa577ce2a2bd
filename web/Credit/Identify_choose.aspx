<%@ Page Language="C#" AutoEventWireup="true" Inherits="Credit_Identify_choose" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>选择认证类型</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    </form>
</body>
</html>
