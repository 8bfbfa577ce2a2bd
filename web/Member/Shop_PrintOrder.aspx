<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Member_Shop_PrintOrder" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>打印订单</title></head>
<body onload="window.print();">
    <asp:Label ID="PrintContenLab" runat="server" />
</body>
</html>
