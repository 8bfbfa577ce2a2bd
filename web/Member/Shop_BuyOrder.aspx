<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_BuyOrder" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>订单详情</title>
    <script type="text/javascript">
        function editPrice(itemID, price) {
            document.getElementById('<%= hfEditItemID.ClientID %>').value = itemID;
            document.getElementById('<%= txtEditPrice.ClientID %>').value = price;
            document.getElementById('<%= divEditPrice.ClientID %>').style.display = '';
            return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3><%= OrderTitleName %>订单：<asp:Label ID="TxtOrderFormNum" runat="server" /></h3>
    <table border="1">
        <tr><td>买家：</td><td><asp:LinkButton ID="LbtBuyer" runat="server" OnClick="LbtBuyer_Click" /></td>
            <td>卖家：</td><td><asp:LinkButton ID="LbtSaler" runat="server" OnClick="LbtSaler_Click" /></td></tr>
        <tr><td>下单时间：</td><td><asp:Label ID="Order_InputTime" runat="server" /></td>
            <td>订单状态：</td><td><asp:Label ID="OrderStatus" runat="server" /></td></tr>
        <tr><td>付款状态：</td><td><asp:Label ID="PayStatus" runat="server" /></td>
            <td>发货状态：</td><td><asp:Label ID="DeliverStatus" runat="server" /></td></tr>
        <tr><td>付款方式：</td><td><asp:Label ID="lbPayName" runat="server" /></td>
            <td>运费：</td><td><asp:Label ID="Deliver_ChargePaymentType" runat="server" /></td></tr>
        <tr><td>发票：</td><td><asp:CheckBox ID="CheckNeedInvoice" runat="server" Enabled="false" Text="需要" />
            <asp:CheckBox ID="CheckInvoied" runat="server" Enabled="false" Text="已开" />
            <asp:Label ID="InvoiceType" runat="server" /> <asp:Label ID="Need_Invoiced" runat="server" /></td>
            <td>卖家：</td><td><asp:Label ID="LilSaler" runat="server" /> <asp:Label ID="LilSalers" runat="server" Visible="false" /></td></tr>
        <tr><td>收货人：</td><td><asp:Label ID="Contacter_Name" runat="server" /></td>
            <td>电话：</td><td><asp:Label ID="Contacter_Phone" runat="server" /> <asp:Label ID="Contacter_Mobile" runat="server" /></td></tr>
        <tr><td>地址：</td><td><asp:Label ID="Contacter_Address" runat="server" /> <asp:Label ID="Contacter_ZipCode" runat="server" /></td>
            <td>Email：</td><td><asp:Label ID="Contacter_Email" runat="server" /></td></tr>
        <tr><td>备注：</td><td colspan="3"><asp:Label ID="Order_Remark" runat="server" /></td></tr>
    </table>
    <table border="1" class="items">
        <tr><th>商品</th><th><asp:Literal ID="ltrListTitle2" runat="server" Text="单价" /></th><th>数量</th><th>小计</th>
            <th><asp:Panel ID="pnlRptHead" runat="server">调价</asp:Panel></th></tr>
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate>
                <tr class="item"><td><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></td>
                    <td><asp:Literal ID="Pd_ListContent2" runat="server" Text='<%# Eval("TruePrice") %>' /></td>
                    <td><%# Eval("Quantity") %></td>
                    <td><asp:Literal ID="Pd_Total" runat="server" Text='<%# "￥" + Eval("SubTotal") %>' /></td>
                    <td><asp:Panel ID="pnlRptItem" runat="server"><a href="#" onclick="return editPrice(<%# Eval("ItemID") %>, '<%# Eval("TruePrice") %>');">调价</a></asp:Panel></td></tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <div id="divEditPrice" runat="server" style="display:none">
        新单价：<asp:TextBox ID="txtEditPrice" runat="server" /> 说明：<asp:TextBox ID="txtExplain" runat="server" />
        <asp:HiddenField ID="hfEditItemID" runat="server" />
        <asp:Button ID="btnEditPrice" runat="server" Text="确定调价" OnClick="btnEditPrice_Click" />
    </div>
    <p>商品合计：<asp:Label ID="LabTotalPrice" runat="server" /> 商品金额：<asp:Label ID="LabMoneyGoods" runat="server" />
        运费：<asp:Label ID="LabDeliver_TotalPrice" runat="server" /> 发票费用：<asp:Label ID="LabInvoice_TotalPrice" runat="server" />
        <asp:Literal ID="ltrCoupon" runat="server" /></p>
    <p>订单总额：<asp:Label ID="LabMoneyTotal" runat="server" /> (<asp:Label ID="CountMoneyTotal" runat="server" />)
        已付款：<asp:Label ID="Pd_ReceiveMoney" runat="server" /> 待付款：<asp:Label ID="Pd_OwnMoney" runat="server" /></p>
    <h4>付款记录</h4>
    <table border="1" class="payinfo">
        <asp:Repeater ID="PayInfo" runat="server">
            <ItemTemplate><tr><td><%# Eval("PayTime", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("eBankID") %></td><td><%# Eval("MoneyTrue") %></td>
                <td><%# PayOutStatus(Eval("Status").ToString()) %></td><td><%# Server.HtmlEncode(Eval("Remark").ToString()) %></td></tr></ItemTemplate>
        </asp:Repeater>
    </table>
    <h4>发票</h4>
    <table border="1" class="invoices">
        <asp:Repeater ID="InvoiceItem" runat="server">
            <ItemTemplate><tr><td><%# Server.HtmlEncode(Eval("Invoicetitle").ToString()) %></td><td><%# Eval("InvoiceNum") %></td><td><%# Eval("InvoiceMoney") %></td></tr></ItemTemplate>
        </asp:Repeater>
    </table>
    <h4>发货记录</h4>
    <table border="1" class="delivers">
        <asp:Repeater ID="DeliverItem" runat="server">
            <ItemTemplate><tr><td><%# Eval("DeliverDate", "{0:yyyy-MM-dd}") %></td><td><%# ShowFatreturnStatus(Eval("DeliverType").ToString()) %></td>
                <td><%# Server.HtmlEncode(Eval("ExpressCompany").ToString()) %></td><td><%# Server.HtmlEncode(Eval("ExpressNumber").ToString()) %></td>
                <td><%# Server.HtmlEncode(Eval("Remark").ToString()) %></td></tr></ItemTemplate>
        </asp:Repeater>
    </table>
    <asp:HiddenField ID="Hidden1" runat="server" />
    <asp:HiddenField ID="lblTime" runat="server" />
    <p><asp:Button ID="Pay_Money" runat="server" Text="付款" OnClick="PayMoney" /></p>
    <asp:Panel ID="BuyerControl" runat="server">
        <asp:Button ID="ButCusReceive" runat="server" Text="确认收货" OnClick="ButCusReceive_Click" />
        <asp:Button ID="ButReturn" runat="server" Text="退货" OnClick="ButReturn_Click" />
        <asp:Button ID="ButUpdate" runat="server" Text="修改订单" OnClick="ButUpdate_Click" />
    </asp:Panel>
    <asp:Panel ID="SalerControl" runat="server">
        <p>通知买家：<asp:CheckBox ID="CheckSendMesMesToCus" runat="server" Text="站内短信" />
            <asp:CheckBox ID="CheckSendEmailMesToCus" runat="server" Text="电子邮件" />
            <asp:CheckBox ID="CheckSendMobileMesToCus" runat="server" Text="手机短信" /></p>
        <asp:Button ID="ButConfirm" runat="server" Text="确认订单" OnClick="ConfirmButton_Click" />
        <asp:Button ID="ButSend" runat="server" Text="发货" OnClick="ButSend_Click" />
        <asp:Button ID="ButAgreedReturn" runat="server" Text="同意退货" OnClick="ButAgreedReturn_Click" />
        <asp:Button ID="Re_Money" runat="server" Text="退款" OnClick="ButReturnMoney_Click" />
        <asp:Button ID="ButOpenInvoice" runat="server" Text="开发票" OnClick="ButOpenInvoice_Click" />
        <asp:Button ID="Butdel" runat="server" Text="删除订单" OnClick="Butdel_Click" />
    </asp:Panel>
    </form>
</body>
</html>
