<%@ Page Language="C#" AutoEventWireup="true" Inherits="IMS_ad_ADPrevrew" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>广告预览</title></head>
<body>
    <form id="form1" runat="server">
    <asp:Literal ID="ADContent" runat="server" />
    </form>
</body>
</html>
