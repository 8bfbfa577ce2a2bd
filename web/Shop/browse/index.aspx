<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_browse_index" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>店铺街</title></head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <div class="shopclass"><asp:Literal ID="ShopClassList" runat="server" /></div>
    </form>
</body>
</html>
