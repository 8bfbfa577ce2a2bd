<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_JXC_StockOrderSaleSelect" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>选择订单</title>
    <script type="text/javascript">
        // hands the order chosen back to the page that opened the picker
        function choose(id, num, money, receipt, productID) {
            if (window.opener && window.opener.pickOrder) window.opener.pickOrder(id, num, money, receipt, productID);
            window.close();
            return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="ltrProType" runat="server" />选择订单</h3>
    <p>已选：<asp:Label ID="ProductList" runat="server" /><asp:HiddenField ID="hfProductList" runat="server" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="10" OnPageIndexChanging="GridView1_PageIndexChanging" EmptyDataText="没有可选的订单">
        <Columns>
            <asp:BoundField DataField="OrderFormNum" HeaderText="订单号" />
            <asp:BoundField DataField="InputTime" HeaderText="下单时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
            <asp:BoundField DataField="BuyerName" HeaderText="买家" />
            <asp:BoundField DataField="ProductName" HeaderText="商品" />
            <asp:BoundField DataField="MoneyTotal" HeaderText="金额" />
            <asp:BoundField DataField="MoneyReceipt" HeaderText="已收" />
            <asp:TemplateField HeaderText="操作"><ItemTemplate><a href="#" onclick="return choose(<%# Eval("OrderFormID") %>, '<%# Eval("OrderFormNum") %>', '<%# Eval("MoneyTotal") %>', '<%# Eval("MoneyReceipt") %>', <%# Eval("ProductID") %>);">选择</a></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:Literal ID="ltrPagePanel" runat="server" /></p>
    </form>
</body>
</html>
