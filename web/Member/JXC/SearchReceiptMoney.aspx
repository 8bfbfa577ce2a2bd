<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_JXC_SearchReceiptMoney" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>应收账款</title></head>
<body>
    <form id="form1" runat="server">
    <h3>应收账款</h3>
    <p>买家：<asp:TextBox ID="txtSearchBuyerName" runat="server" />
        收款日期：<asp:TextBox ID="txtSearchBeginDate" runat="server" /> 至 <asp:TextBox ID="txtSearchEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
    <table border="1">
    <asp:Repeater ID="rptList" runat="server">
        <HeaderTemplate><tr><th>序号</th><th>单号</th><th>买家</th><th>收款日期</th><th>收款期限</th><th>应收金额</th><th>已收金额</th><th>未收金额</th></tr></HeaderTemplate>
        <ItemTemplate><tr>
            <td><asp:Label ID="lblRow" runat="server" /></td>
            <td><%# Eval("InfoNumber") %></td>
            <td><%# Server.HtmlEncode(Eval("BuyerName").ToString()) %></td>
            <td><%# Eval("ReceiptDate", "{0:yyyy-MM-dd}") %></td>
            <td><%# Eval("ReceiptEndDate", "{0:yyyy-MM-dd}") %></td>
            <td><asp:Label ID="lblReceiptMoney" runat="server" Text='<%# Eval("ReceiptMoney") %>' /></td>
            <td><asp:Label ID="lblAlreadyReceiptMoney" runat="server" Text='<%# Eval("AlreadyReceiptMoney") %>' /></td>
            <td><asp:Label ID="lblNoReceiptMoney" runat="server" /></td>
        </tr></ItemTemplate>
        <FooterTemplate><tr class="total"><td colspan="5">本页合计</td>
            <td><asp:Label ID="lblTotalReceiptMoney" runat="server" /></td>
            <td><asp:Label ID="lblTotalAlreadyReceiptMoney" runat="server" /></td>
            <td><asp:Label ID="lblTotalNoReceiptMoney" runat="server" /></td>
        </tr></FooterTemplate>
    </asp:Repeater>
    </table>
    <asp:Literal ID="ltrPagePanel" runat="server" />
    </form>
</body>
</html>
