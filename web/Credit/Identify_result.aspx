<%@ Page Language="C#" AutoEventWireup="true" Inherits="Credit_Identify_result" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>认证资料已提交</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    </form>
</body>
</html>
