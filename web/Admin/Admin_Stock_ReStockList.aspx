<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Stock_ReStockList" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>补货清单</title></head>
<body>
    <form id="form1" runat="server">
    <h3>补货清单</h3>
    <p>类型：<asp:DropDownList ID="ddlProdcutType" runat="server"><asp:ListItem Value="0">全部</asp:ListItem><asp:ListItem Value="1">一口价</asp:ListItem><asp:ListItem Value="2">拍卖</asp:ListItem><asp:ListItem Value="3">团购</asp:ListItem><asp:ListItem Value="4">秒杀</asp:ListItem><asp:ListItem Value="5">积分</asp:ListItem></asp:DropDownList>
        <asp:DropDownList ID="ddlDetailSearchType" runat="server">
            <asp:ListItem Value="product_name">商品名称</asp:ListItem>
            <asp:ListItem Value="saler_name">卖家</asp:ListItem>
        </asp:DropDownList>
        <asp:TextBox ID="DetailSearchName" runat="server" />
        <asp:Button ID="SeachBut" runat="server" Text="搜索" OnClick="SeachBut_Click" /></p>
    <asp:GridView ID="gvManage" runat="server" AutoGenerateColumns="false" PageSize="10" OnRowDataBound="gvManage_RowDataBound">
        <Columns>
            <asp:BoundField HeaderText="编号" DataField="ProductID" />
            <asp:BoundField HeaderText="商品" DataField="ProductName" />
            <asp:BoundField HeaderText="卖家" DataField="SalerName" />
            <asp:BoundField HeaderText="单价" DataField="StandPrice" />
            <asp:BoundField HeaderText="预订数" DataField="BookNum" />
            <asp:BoundField HeaderText="库存" DataField="Stocks" />
            <asp:TemplateField HeaderText="需补货"><ItemTemplate><asp:Literal ID="ltrAddStock" runat="server" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Literal ID="ltrPagePanel" runat="server" />
    </form>
</body>
</html>
