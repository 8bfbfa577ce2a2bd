<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelneNex.Web.Admin_Admin_Stock_AlarmManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>库存报警</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="ltrTitle" runat="server" Text="库存报警" /></h3>
    <p>状态：<asp:DropDownList ID="ddlEnableSale" runat="server">
            <asp:ListItem Value="">全部</asp:ListItem>
            <asp:ListItem Value="1">在售</asp:ListItem>
            <asp:ListItem Value="0">下架</asp:ListItem>
        </asp:DropDownList>
        类型：<asp:DropDownList ID="ddlProdcutType" runat="server"><asp:ListItem Value="0">全部</asp:ListItem><asp:ListItem Value="1">一口价</asp:ListItem><asp:ListItem Value="2">拍卖</asp:ListItem><asp:ListItem Value="3">团购</asp:ListItem><asp:ListItem Value="4">秒杀</asp:ListItem><asp:ListItem Value="5">积分</asp:ListItem></asp:DropDownList>
        <asp:DropDownList ID="ddlDetailSearchType" runat="server">
            <asp:ListItem Value="product_name">商品名称</asp:ListItem>
            <asp:ListItem Value="saler_name">卖家</asp:ListItem>
            <asp:ListItem Value="product_class">商品分类</asp:ListItem>
        </asp:DropDownList>
        <asp:TextBox ID="DetailSearchName" runat="server" />
        <asp:Button ID="SeachBut" runat="server" Text="搜索" OnClick="SeachBut_Click" /></p>
    <asp:GridView ID="gvManage" runat="server" AutoGenerateColumns="false" PageSize="10" OnRowDataBound="gvManage_RowDataBound">
        <Columns>
            <asp:BoundField HeaderText="编号" DataField="ProductID" />
            <asp:BoundField HeaderText="商品" DataField="ProductName" />
            <asp:BoundField HeaderText="分类" DataField="ClassName" />
            <asp:BoundField HeaderText="卖家" DataField="UserName" />
            <asp:BoundField HeaderText="库存" DataField="Stocks" />
            <asp:BoundField HeaderText="报警数" DataField="AlarmNum" />
        </Columns>
    </asp:GridView>
    <asp:Literal ID="ltrPagePanel" runat="server" />
    </form>
</body>
</html>
