<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_ProductManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>商品管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>我的商品 <asp:Literal ID="ltrProductType" runat="server" /></h3>
    <p>类型：<asp:DropDownList ID="ddlProdcutType" runat="server">
            <asp:ListItem Value="0">全部</asp:ListItem><asp:ListItem Value="1">一口价</asp:ListItem><asp:ListItem Value="2">拍卖</asp:ListItem>
            <asp:ListItem Value="3">团购</asp:ListItem><asp:ListItem Value="4">促销(秒杀)</asp:ListItem><asp:ListItem Value="5">积分商品</asp:ListItem>
        </asp:DropDownList>
        名称：<asp:TextBox ID="txtProductName" runat="server" />
        <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" /></p>
    <p>已选商品：<asp:Literal ID="ProductList" runat="server" /><asp:HiddenField ID="hfProductList" runat="server" /></p>
    <asp:GridView ID="gvManage" runat="server" AutoGenerateColumns="false" PageSize="10" DataKeyNames="ProductID"
        OnRowDataBound="gvManage_RowDataBound" OnPageIndexChanging="gvManage_PageIndexChanging" EmptyDataText="没有商品">
        <Columns>
            <asp:TemplateField>
                <HeaderTemplate><input type="checkbox" id="chkAll" runat="server" /></HeaderTemplate>
                <ItemTemplate><input type="checkbox" name="SelectId" value='<%# Eval("ProductID") %>' title='<%# Eval("ProductName") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="ProductID" HeaderText="编号" />
            <asp:BoundField DataField="ProductName" HeaderText="商品名称" />
            <asp:BoundField DataField="ProductType" HeaderText="类型" />
            <asp:BoundField DataField="StandPrice" HeaderText="价格" />
            <asp:BoundField DataField="Stocks" HeaderText="库存" />
            <asp:BoundField DataField="ShopName" HeaderText="店铺" />
            <asp:BoundField DataField="SalerName" HeaderText="卖家" />
        </Columns>
    </asp:GridView>
    <asp:Literal ID="ltrPagePanel" runat="server" />
    </form>
</body>
</html>
