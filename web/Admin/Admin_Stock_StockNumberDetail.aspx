<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Stock_StockNumberDetail" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>库存明细</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="ltrTitle" runat="server" Text="库存明细" /></h3>
    <p>日期：<asp:TextBox ID="txtSearchBeginDate" runat="server" /> 至 <asp:TextBox ID="txtSearchEndDate" runat="server" />
        单号：<asp:TextBox ID="txtSearchInfoNumber" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
    <table border="1">
    <asp:Repeater ID="rptList" runat="server">
        <HeaderTemplate><tr><th>序号</th><th>单号</th><th>商品</th><th>出入库日期</th><th>单价</th><th>数量</th><th>金额</th></tr></HeaderTemplate>
        <ItemTemplate><tr>
            <td><asp:Label ID="lblRow" runat="server" /></td>
            <td><%# Eval("InfoNumber") %></td>
            <td><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></td>
            <td><%# Eval("StockDate", "{0:yyyy-MM-dd}") %></td>
            <td><%# Eval("Price") %><asp:HiddenField ID="hfStandPrice" runat="server" Value='<%# Eval("Price") %>' /></td>
            <td><asp:Label ID="lblStockCount" runat="server" /><asp:HiddenField ID="hfCount" runat="server" Value='<%# Eval("StockCount") %>' />
                <asp:HiddenField ID="hfStockStatus" runat="server" Value='<%# Eval("StockStatus") %>' /></td>
            <td><asp:Label ID="lblMoney" runat="server" /></td>
        </tr></ItemTemplate>
        <FooterTemplate><tr class="total"><td colspan="5">本页合计</td>
            <td><asp:Label ID="lblTotalCount" runat="server" /></td>
            <td><asp:Label ID="lblTotalMoney" runat="server" /></td>
        </tr></FooterTemplate>
    </asp:Repeater>
    </table>
    <asp:Literal ID="ltrPagePanel" runat="server" />
    </form>
</body>
</html>
