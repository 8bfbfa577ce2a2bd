<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_JXC_StockOrderSaleSearch" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>销售出库单</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="ltrTitle" runat="server" Text="销售出库单查询" /></h3>
    <asp:Panel ID="pnlManage" runat="server">
        <p>收款日期：<asp:TextBox ID="txtSearchBeginDate" runat="server" /> 至 <asp:TextBox ID="txtSearchEndDate" runat="server" />
            单号：<asp:TextBox ID="txtSearchInfoNumber" runat="server" />
            <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
        <table border="1">
        <asp:Repeater ID="rptList" runat="server">
            <HeaderTemplate><tr><th>单号</th><th>买家</th><th>收款日期</th><th>商品金额</th><th>运费</th><th>发票费</th><th>手续费</th><th>应收</th><th>已收</th><th>操作</th></tr></HeaderTemplate>
            <ItemTemplate><tr>
                <td><a href="StockOrderSaleSearch.aspx?action=checkinfo&amp;infoOrderID=<%# Eval("InfoOrderID") %>"><%# Eval("InfoNumber") %></a></td>
                <td><%# Server.HtmlEncode(Eval("BuyerName").ToString()) %></td>
                <td><%# Eval("ReceiptDate", "{0:yyyy-MM-dd}") %></td>
                <td><%# Eval("MoneyGoods") %></td>
                <td><%# Eval("Deliver_TotalPrice") %></td>
                <td><%# Eval("Invoice_TotalPrice") %></td>
                <td><asp:Label ID="lblTotalFee" runat="server" Text='<%# Eval("Fee") %>' /></td>
                <td><asp:Label ID="lblTotalReceiptMoney" runat="server" Text='<%# Eval("ReceiptMoney") %>' /></td>
                <td><asp:Label ID="lblTotalAlreadyReceiptMoney" runat="server" Text='<%# Eval("AlreadyReceiptMoney") %>' /></td>
                <td><a href="StockOrderSaleSearch.aspx?action=editinfo&amp;infoOrderID=<%# Eval("InfoOrderID") %>">修改</a>
                    <asp:Button ID="btnDel" runat="server" Text="删除" CommandName="DelInfo" CommandArgument='<%# Eval("InfoOrderID") %>'
                        OnCommand="Button_Command" OnClientClick="return confirm('确定删除吗？');" /></td>
            </tr></ItemTemplate>
            <FooterTemplate><tr class="total"><td colspan="6">本页合计</td>
                <td><asp:Label ID="lblFootTotalFee" runat="server" /></td>
                <td><asp:Label ID="lblFootTotalReceiptMoney" runat="server" /></td>
                <td><asp:Label ID="lblFootTotalAlreadyReceiptMoney" runat="server" /></td><td></td>
            </tr></FooterTemplate>
        </asp:Repeater>
        </table>
        <asp:Literal ID="ltrPagePanel" runat="server" />
    </asp:Panel>
    <asp:Panel ID="pnlDetail" runat="server" Visible="false">
        <table>
            <tr><td>出库单号：</td><td><asp:Label ID="lblStockNumber" runat="server" /></td><td>记录时间：</td><td><asp:Label ID="lblInputTime" runat="server" /></td></tr>
            <tr><td>买家：</td><td><asp:Label ID="lblBuyerName" runat="server" /></td><td>录入人：</td>
                <td><asp:Label ID="lblInputer" runat="server" /><asp:TextBox ID="txtInputer" runat="server" /></td></tr>
            <tr><td>收款期限：</td><td colspan="3"><asp:Label ID="lblReceiptEndDate" runat="server" /><asp:TextBox ID="txtReceiptEndDate" runat="server" /></td></tr>
            <tr><td>商品金额：</td><td><asp:Label ID="lblMoneyGoods" runat="server" /></td><td>运费：</td><td><asp:Label ID="lblDeliver_TotalPrice" runat="server" /></td></tr>
            <tr><td>发票费：</td><td><asp:Label ID="lblInvoice_TotalPrice" runat="server" /></td><td>手续费：</td><td><asp:Label ID="lblFee" runat="server" /></td></tr>
            <tr><td>应收金额：</td><td><asp:Label ID="lblReceiptMoney" runat="server" /></td><td>已收金额：</td><td><asp:Label ID="lblAreadyReceiptMoney" runat="server" /></td></tr>
            <tr><td>收款日期：</td><td colspan="3"><asp:Label ID="lblPayTime" runat="server" /></td></tr>
            <tr><td>备注：</td><td colspan="3"><asp:Label ID="lblRemarks" runat="server" /><asp:TextBox ID="txtRemarks" runat="server" TextMode="MultiLine" /></td></tr>
        </table>
        <table border="1">
        <asp:Repeater ID="rptItemInfo" runat="server">
            <HeaderTemplate><tr><th>商品</th><th>货号</th><th>单位</th><th>单价</th><th>数量</th><th>金额</th><th>出库日期</th></tr></HeaderTemplate>
            <ItemTemplate><tr>
                <td><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></td>
                <td><%# Eval("Goods_serial") %></td>
                <td><%# Eval("Unit") %></td>
                <td><%# Eval("Price") %><asp:HiddenField ID="hfItemPrice" runat="server" Value='<%# Eval("Price") %>' /></td>
                <td><%# Eval("StockCount") %><asp:HiddenField ID="hfItemStockCount" runat="server" Value='<%# Eval("StockCount") %>' /></td>
                <td><asp:Label ID="lblItemMoney" runat="server" /></td>
                <td><%# Eval("StockDate", "{0:yyyy-MM-dd}") %></td>
            </tr></ItemTemplate>
            <FooterTemplate><asp:Label ID="lblFootExplain" runat="server" /></FooterTemplate>
        </asp:Repeater>
        </table>
        <p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /> <a href="StockOrderSaleSearch.aspx">返回列表</a></p>
    </asp:Panel>
    </form>
</body>
</html>
