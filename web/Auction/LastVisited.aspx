<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Auction_LastVisited" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>最近浏览</title></head>
<body>
    <form id="form1" runat="server">
    <h3>最近浏览</h3>
    <p>还没有浏览记录。 <a href="../ProductList.aspx">去逛逛</a></p>
    </form>
</body>
</html>
