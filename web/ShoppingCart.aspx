<%@ Page Language="C#" AutoEventWireup="true" Inherits="_ShoppingCart" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>我的购物车</title>
    <script type="text/javascript" src="/js/shop.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <h2>我的购物车</h2>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataKeyNames="CartID" EmptyDataText="购物车中还没有商品。"
        OnRowDataBound="GridView1_RowDataBound" OnRowEditing="GridView1_RowEditing" OnRowCancelingEdit="GridView1_RowCancelingEdit" OnRowUpdating="GridView1_RowUpdating">
        <Columns>
            <asp:TemplateField>
                <HeaderTemplate><asp:CheckBox ID="cb_selectAll" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="cb_selectAll_CheckedChanged" /></HeaderTemplate>
                <ItemTemplate><asp:CheckBox ID="cb_select" runat="server" />
                    <asp:HiddenField ID="hfCartID" runat="server" Value='<%# Eval("CartID") %>' /><asp:HiddenField ID="productID" runat="server" Value='<%# Eval("productID") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="商品">
                <ItemTemplate><a href="ShowProduct.aspx?ProductID=<%# Eval("productID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="规格">
                <ItemTemplate><%# Server.HtmlEncode(GetColor(Eval("ShoppingCarGuige").ToString())) %> <%# Server.HtmlEncode(GetSize(Eval("SizeAttribute").ToString())) %></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="shopName" HeaderText="店铺" HtmlEncode="true" />
            <asp:TemplateField HeaderText="库存">
                <ItemTemplate><%# Eval("productStocks") %><asp:HiddenField ID="hfStocks" runat="server" Value='<%# Eval("productStocks") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="productPrice" HeaderText="单价" />
            <asp:TemplateField HeaderText="数量">
                <ItemTemplate><img id="decrease" runat="server" src="~/Images/decrease.gif" alt="-" />
                    <asp:TextBox ID="txt_productNum" runat="server" Text='<%# Eval("buyproductNum") %>' Columns="3" />
                    <img id="increase" runat="server" src="~/Images/increase.gif" alt="+" />
                    <asp:Label ID="Label3" runat="server" Text='<%# Eval("productPrice") %>' Visible="false" /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="total" HeaderText="小计" />
            <asp:TemplateField HeaderText="合计">
                <ItemTemplate><asp:Label ID="Label2" runat="server" Text='<%# Eval("total") %>' /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p>
        <asp:Button ID="btn_delete" runat="server" Text="删除" OnClick="btn_delete_Click" />
        <asp:Button ID="btn_changeNum" runat="server" Text="修改数量" OnClick="btn_changeNum_Click" />
        <asp:Button ID="btn_buyagain" runat="server" Text="继续购物" OnClick="btn_buyagain_Click1" />
        <asp:Button ID="btn_next" runat="server" Text="下一步" OnClick="btn_next_Click1" />
    </p>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
