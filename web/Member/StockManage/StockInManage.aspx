<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_StockManage_StockInManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>缺货补库</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="ltrTitle" runat="server" Text="缺货补库" /></h3>
    <p>类型：<asp:DropDownList ID="ddlProdcutType" runat="server">
            <asp:ListItem Value="0">全部</asp:ListItem>
            <asp:ListItem Value="1">一口价</asp:ListItem>
            <asp:ListItem Value="2">拍卖</asp:ListItem>
            <asp:ListItem Value="3">团购</asp:ListItem>
            <asp:ListItem Value="4">秒杀</asp:ListItem>
            <asp:ListItem Value="5">积分</asp:ListItem>
        </asp:DropDownList>
        名称：<asp:TextBox ID="txtProductName" runat="server" />
        <asp:Button ID="SeachBut" runat="server" Text="搜索" OnClick="SeachBut_Click" /></p>
    <asp:PlaceHolder ID="phManage" runat="server">
    <asp:GridView ID="gvManage" runat="server" AutoGenerateColumns="false" PageSize="10" OnRowDataBound="gvManage_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" name="SelectId" value="<%# Eval("ProductID") %>" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="编号" DataField="ProductID" />
            <asp:BoundField HeaderText="商品" DataField="ProductName" />
            <asp:BoundField HeaderText="单价" DataField="StandPrice" />
            <asp:BoundField HeaderText="预订数" DataField="BookNum" />
            <asp:BoundField HeaderText="库存" DataField="Stocks" />
            <asp:TemplateField HeaderText="需补货"><ItemTemplate><asp:Literal ID="ltrAddStock" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="操作"><ItemTemplate><asp:Button ID="btnInStock" runat="server" Text="补货" CommandName="inStock"
                CommandArgument='<%# Eval("ProductID") %>' OnCommand="Button_Command" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Literal ID="ltrPagePanel" runat="server" />
    <p><asp:Button ID="btnMoreInStock" runat="server" Text="选中商品补货" CommandName="MoreInStock" OnCommand="Button_Command" /></p>
    </asp:PlaceHolder>
    </form>
</body>
</html>
