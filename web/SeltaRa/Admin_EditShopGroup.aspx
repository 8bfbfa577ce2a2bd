<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_EditShopGroup" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>编辑店铺分组</title></head>
<body>
    <form id="form1" runat="server">
    <h3>编辑店铺分组</h3>
    </form>
</body>
</html>
