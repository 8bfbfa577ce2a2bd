<%@ Page Language="C#" AutoEventWireup="true" Inherits="Vertical_Specail" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    </form>
</body>
</html>
