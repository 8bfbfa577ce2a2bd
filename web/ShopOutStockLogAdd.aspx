<%@ Page Language="C#" AutoEventWireup="true" Inherits="ShopOutStockLogAdd" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="~/UserControls/cmpy_Top.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>缺货登记</title></head>
<body>
    <form id="form1" runat="server">
    <uc:Top ID="top1" runat="server" />
    <h3>缺货登记</h3>
    <p>您要登记的商品：<asp:Literal ID="ltrProductname" runat="server" />到货后我们将通知您。</p>
    <table>
        <tr><td>订购数量</td><td><asp:TextBox ID="txtBookCount" runat="server" /></td></tr>
        <tr><td>Email</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
        <tr><td>手机</td><td><asp:TextBox ID="txtMobilePhone" runat="server" /></td></tr>
    </table>
    <p><asp:Button ID="btnSave" runat="server" Text="登记" OnClick="btnSave_Click" /></p>
    </form>
</body>
</html>
