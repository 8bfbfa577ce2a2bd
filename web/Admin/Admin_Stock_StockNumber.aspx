<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Stock_StockNumber" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>库存状况表</title></head>
<body>
    <form id="form1" runat="server">
    <h3>库存状况表</h3>
    <p>类型：<asp:DropDownList ID="ddlProdcutType" runat="server"><asp:ListItem Value="0">全部</asp:ListItem><asp:ListItem Value="1">一口价</asp:ListItem><asp:ListItem Value="2">拍卖</asp:ListItem><asp:ListItem Value="3">团购</asp:ListItem><asp:ListItem Value="4">秒杀</asp:ListItem><asp:ListItem Value="5">积分</asp:ListItem></asp:DropDownList>
        <asp:DropDownList ID="ddlDetailSearchType" runat="server">
            <asp:ListItem Value="product_name">商品名称</asp:ListItem>
            <asp:ListItem Value="saler_name">卖家</asp:ListItem>
            <asp:ListItem Value="product_class">商品分类</asp:ListItem>
        </asp:DropDownList>
        <asp:TextBox ID="DetailSearchName" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
    <table border="1">
    <asp:Repeater ID="rptList" runat="server">
        <HeaderTemplate><tr><th>序号</th><th>商品</th><th>分类</th><th>卖家</th><th>单价</th><th>库存</th><th>金额</th></tr></HeaderTemplate>
        <ItemTemplate><tr>
            <td><asp:Label ID="lblRow" runat="server" /></td>
            <td><a href="Admin_Stock_StockNumberDetail.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a></td>
            <td><%# Eval("ClassName") %></td>
            <td><%# Eval("SalerName") %></td>
            <td><%# Eval("StandPrice") %><asp:HiddenField ID="hfStandPrice" runat="server" Value='<%# Eval("StandPrice") %>' /></td>
            <td><%# Eval("Stocks") %><asp:HiddenField ID="hfCount" runat="server" Value='<%# Eval("Stocks") %>' /></td>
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
