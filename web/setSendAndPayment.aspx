<%@ Page Language="C#" AutoEventWireup="true" Inherits="_setSendAndPayment" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<%@ Register TagPrefix="uc" TagName="PayMent" Src="~/UserControls/PayMent.ascx" %>
<%@ Register TagPrefix="uc" TagName="productGV" Src="~/UserControls/productGV.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>选择配送和支付方式</title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <h2>选择配送和支付方式</h2>
    <p>共 <asp:Label ID="Label2" runat="server" /> 家店铺</p>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate>
            <div class="shop-order">
                <h3><%# Server.HtmlEncode(Eval("shopName").ToString()) %></h3>
                <asp:HiddenField ID="HiddenField1" runat="server" Value='<%# Eval("shopID") %>' />
                <uc:productGV ID="ProductGV1" runat="server" productIDS='<%# Eval("productIDS") %>' productNums='<%# Eval("productNums") %>' productPrices='<%# Eval("productPrices") %>' />
                <uc:PayMent ID="shopcart" runat="server" shopID='<%# Eval("shopID") %>' ProductIDS='<%# Eval("productIDS") %>' DeliverType='<%# Eval("DeliverType") %>' />
            </div>
        </ItemTemplate>
    </asp:Repeater>
    <asp:Button ID="btn_back" runat="server" Text="返回购物车" OnClick="btn_back_Click" />
    <asp:Button ID="btn_next" runat="server" Text="下一步" OnClick="btn_next_Click" />
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
