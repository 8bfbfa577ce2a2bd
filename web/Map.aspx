<%@ Page Language="C#" AutoEventWireup="true" Inherits="Map" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>商城地图</title></head>
<body>
    <form id="form1" runat="server">
    <div class="areasearch">按城市找商品：<asp:TextBox ID="txtSearchCity" runat="server" />
        <asp:Button ID="btnSeach_City" runat="server" Text="搜索" OnClick="btnSeach_City_Click" /></div>
    <div class="elite"><h3>精品推荐</h3><dl><asp:Literal ID="ltrIsCommandProduct" runat="server" /></dl></div>
    </form>
</body>
</html>
