<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Stock_DepotListTotal" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>报损报溢单</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="ltrTitle" runat="server" /></h3>
    <p><a href="Admin_Stock_DepotListTotal.aspx?stockType=bad">报损单汇总</a> <a href="Admin_Stock_DepotListTotal.aspx?stockType=baoyi">报溢单汇总</a></p>
    <p>日期：<asp:TextBox ID="txtSearchBeginDate" runat="server" /> 至 <asp:TextBox ID="txtSearchEndDate" runat="server" />
        货号：<asp:TextBox ID="txtSearchInfoNumber" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
    <asp:Panel ID="pnlManage" runat="server">
        <table border="1">
        <asp:Repeater ID="rptList" runat="server">
            <HeaderTemplate><tr><th>商品</th><th>货号</th><th>单位</th><th>单价</th><th>数量</th><th>金额</th></tr></HeaderTemplate>
            <ItemTemplate><tr>
                <td><a href="Admin_Stock_DepotListTotal.aspx?action=checkinfo&amp;stockType=<%# Eval("StockOrderType") %>&amp;ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a></td>
                <td><%# Eval("Goods_serial") %></td>
                <td><%# Eval("Unit") %></td>
                <td><%# Eval("Price") %><asp:HiddenField ID="hfPrice" runat="server" Value='<%# Eval("Price") %>' /></td>
                <td><%# Eval("StockCount") %><asp:HiddenField ID="hfStockCount" runat="server" Value='<%# Eval("StockCount") %>' /></td>
                <td><asp:Label ID="lblMoney" runat="server" /></td>
            </tr></ItemTemplate>
            <FooterTemplate><tr class="total"><td colspan="4">合计</td>
                <td><asp:Label ID="lblFootCount" runat="server" /></td>
                <td><asp:Label ID="lblFootMoney" runat="server" /></td>
            </tr></FooterTemplate>
        </asp:Repeater>
        </table>
    </asp:Panel>
    <asp:Panel ID="pnlDetail" runat="server" Visible="false">
        <table border="1">
        <asp:Repeater ID="rptItemInfo" runat="server">
            <HeaderTemplate><tr><th>单号</th><th>商品</th><th>日期</th><th>状态</th><th>单价</th><th>数量</th><th>金额</th></tr></HeaderTemplate>
            <ItemTemplate><tr>
                <td><%# Eval("InfoNumber") %></td>
                <td><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></td>
                <td><%# Eval("StockDate", "{0:yyyy-MM-dd}") %></td>
                <td><%# GetStatusStr(Eval("StockStatus")) %></td>
                <td><%# Eval("Price") %><asp:HiddenField ID="hfItemPrice" runat="server" Value='<%# Eval("Price") %>' /></td>
                <td><%# Eval("StockCount") %><asp:HiddenField ID="hfItemStockCount" runat="server" Value='<%# Eval("StockCount") %>' /></td>
                <td><asp:Label ID="lblItemMoney" runat="server" /></td>
            </tr></ItemTemplate>
            <FooterTemplate><tr class="total"><td colspan="5">本页合计</td>
                <td><asp:Label ID="lblItemFootStockCount" runat="server" /></td>
                <td><asp:Label ID="lblItemFootMoney" runat="server" /></td>
            </tr></FooterTemplate>
        </asp:Repeater>
        </table>
        <asp:Literal ID="ltrPagePanel" runat="server" />
    </asp:Panel>
    </form>
</body>
</html>
