<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelneNex.Web.Shop.Member.Member_JXC_StockOrderSale" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>销售出库单</title>
    <script type="text/javascript">
        function field(id) { return document.getElementById(id); }
        // the order chosen in StockOrderSaleSelect.aspx: its money and its product, counted out once
        function pickOrder(id, num, money, receipt, productID) {
            field('<%= hfOrderID.ClientID %>').value = id;
            field('<%= hfMoney.ClientID %>').value = money;
            field('<%= hfAlreadyMoney.ClientID %>').value = receipt;
            field('<%= hfProductStr.ClientID %>').value = productID + ',' + (field('count').value || '1');
            field('orderNum').innerHTML = num;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="ltrTitle" runat="server" /></h3>
    <table border="1">
        <tr><td>出库单编号：</td><td><asp:TextBox ID="txtStockNumber" runat="server" /></td></tr>
        <tr><td>订单：</td><td><span id="orderNum"></span> 数量：<input type="text" id="count" value="1" size="4" />
            <a href="#" onclick="window.open('StockOrderSaleSelect.aspx', 'pick'); return false;">选择订单</a></td></tr>
        <tr><td>记录时间：</td><td><asp:TextBox ID="txtInputTime" runat="server" /></td></tr>
        <tr><td>收款期限：</td><td><asp:TextBox ID="txtReceiptEndDate" runat="server" /></td></tr>
        <tr><td>录入人：</td><td><asp:TextBox ID="txtInputer" runat="server" /></td></tr>
        <tr><td>备注：</td><td><asp:TextBox ID="txtRemarks" runat="server" TextMode="MultiLine" /></td></tr>
    </table>
    <asp:HiddenField ID="hfOrderID" runat="server" />
    <asp:HiddenField ID="hfMoney" runat="server" />
    <asp:HiddenField ID="hfFee" runat="server" />
    <asp:HiddenField ID="hfAlreadyMoney" runat="server" />
    <asp:HiddenField ID="hfTime" runat="server" />
    <asp:HiddenField ID="hfDeliverStatus" runat="server" />
    <asp:HiddenField ID="hfMoneyGoods" runat="server" />
    <asp:HiddenField ID="hfDeliver_TotalPrice" runat="server" />
    <asp:HiddenField ID="hfInvoice_TotalPrice" runat="server" />
    <asp:HiddenField ID="hfProductStr" runat="server" />
    <p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancle" runat="server" Text="取消" OnClick="btnCancle_Click" /></p>
    </form>
</body>
</html>
