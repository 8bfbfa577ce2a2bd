<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_TemplateView" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>模板预览</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="TemplateTitle" runat="server" Text="模板预览" /><asp:Literal ID="EditTemplateTitle" runat="server" Text="模板预览：" /><asp:Literal ID="TemplateFileName" runat="server" /></h3>
    <p><asp:TextBox ID="TemplateName" runat="server" /><asp:Literal ID="TemNameMsg" runat="server" /><asp:Literal ID="TemPath" runat="server" /></p>
    <asp:TextBox ID="TemplateContent" runat="server" TextMode="MultiLine" Rows="30" Columns="120" />
    </form>
</body>
</html>
