<%@ Page Language="C#" AutoEventWireup="true" Inherits="Credit_Identify_agree" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>认证服务协议</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <p><asp:Button ID="gonext" runat="server" Text="同意协议，下一步" OnClick="gonext_Click" /></p>
    </form>
</body>
</html>
