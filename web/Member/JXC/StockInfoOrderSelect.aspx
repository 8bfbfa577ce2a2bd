<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_JXC_StockInfoOrderSelect" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>选择单据</title>
    <script type="text/javascript">
        // hands the stock document chosen back to the page that opened the picker
        function choose(id, number) {
            if (window.opener && window.opener.pickStockOrder) window.opener.pickStockOrder(id, number);
            window.close();
            return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="ltrProType" runat="server" />选择单据</h3>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="10" OnPageIndexChanging="GridView1_PageIndexChanging" EmptyDataText="没有可选的单据">
        <Columns>
            <asp:BoundField DataField="InfoNumber" HeaderText="单据编号" />
            <asp:BoundField DataField="CreateDate" HeaderText="日期" DataFormatString="{0:yyyy-MM-dd}" />
            <asp:BoundField DataField="MoneyGoods" HeaderText="商品金额" />
            <asp:BoundField DataField="Deliver_TotalPrice" HeaderText="运费" />
            <asp:BoundField DataField="Invoice_TotalPrice" HeaderText="发票费" />
            <asp:BoundField DataField="Fee" HeaderText="手续费" />
            <asp:BoundField DataField="ReceiptMoney" HeaderText="应收" />
            <asp:BoundField DataField="AlreadyReceiptMoney" HeaderText="已收" />
            <asp:TemplateField HeaderText="操作"><ItemTemplate><a href="#" onclick="return choose(<%# Eval("InfoOrderID") %>, '<%# Eval("InfoNumber") %>');">选择</a></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:Literal ID="ltrPagePanel" runat="server" /></p>
    </form>
</body>
</html>
