<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_JXC_AccountAoucherInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>记账凭证</title>
    <script type="text/javascript">
        function pickStockOrder(id, number) {
            document.getElementById('<%= hfStockOrderID.ClientID %>').value = id;
            document.getElementById('stockNumber').innerHTML = number;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="ltrTitle" runat="server" /></h3>
    <table border="1">
        <tr><td>凭证编号：</td><td><asp:TextBox ID="txtAccountANumber" runat="server" /></td></tr>
        <tr><td>单据：</td><td><span id="stockNumber"></span> <a href="#" onclick="window.open('StockInfoOrderSelect.aspx', 'pick'); return false;">选择单据</a>
            <asp:HiddenField ID="hfStockOrderID" runat="server" /><asp:HiddenField ID="hfInfoID" runat="server" /></td></tr>
        <tr><td>附件张数：</td><td><asp:TextBox ID="txtAccountACountAdd" runat="server" /></td></tr>
        <tr><td>摘要：</td><td><asp:TextBox ID="txtAccountAExplainAdd" runat="server" TextMode="MultiLine" /></td></tr>
        <tr><td>录入人：</td><td><asp:TextBox ID="txtInputer" runat="server" /></td></tr>
        <tr><td>录入时间：</td><td><asp:TextBox ID="txtCreateTime" runat="server" /></td></tr>
        <tr id="tr_IsCaudit" runat="server" visible="false"><td>审核：</td><td><asp:Label ID="lblCauditName" runat="server" /> <asp:Label ID="lblCauditDate" runat="server" /></td></tr>
        <tr id="tr_IsAccount" runat="server" visible="false"><td>记账：</td><td><asp:Label ID="lblAccountName" runat="server" /> <asp:Label ID="lblAccountDate" runat="server" /></td></tr>
    </table>
    <p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
        <asp:Button ID="btnCashierOK" runat="server" Text="审核" OnClick="btnCashierOK_Click" />
        <asp:Button ID="btnCashierCancle" runat="server" Text="取消审核" OnClick="btnCashierCancle_Click" />
        <asp:Button ID="btnDelInfo" runat="server" Text="删除" OnClick="btnDelInfo_Click" />
        <asp:Button ID="btnCancle" runat="server" Text="取消" OnClick="btnCancle_Click" /></p>
    </form>
</body>
</html>
