<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_cmpy_Top" %>
<script type="text/javascript">
    // Enter in a search box presses its own button.
    function KeyPress(box) {
        var e = window.event;
        if (e && e.keyCode == 13) { e.returnValue = false; document.getElementById('<%= btnSearchService.ClientID %>'.replace('btnSearchService', box == 'txtShopName' ? 'btnSearchShop' : 'btnSearchService')).click(); }
    }
</script>
<div class="top <%= topwidth %>">
    <div class="city">当前城市：<asp:Literal ID="ltrCurrentCity" runat="server" Text="全国" />
        热门城市：<asp:Literal ID="ltraLLHotCity" runat="server" /><asp:HiddenField ID="HFSelectCity" runat="server" /></div>
    <div class="nav">
        <asp:Repeater ID="Repeater_Navegate" runat="server">
            <ItemTemplate><asp:HyperLink ID="hlNavegateTitle" runat="server" NavigateUrl='<%# Eval("link") %>' Text='<%# Eval("title") %>' /> </ItemTemplate>
        </asp:Repeater>
    </div>
    <div class="cart">购物车 <asp:Label ID="LabelShopCarNum" runat="server" /> 件 <a id="toPay" runat="server" href="/ShoppingCart.aspx">去结算</a></div>
    <div class="search">
        <asp:TextBox ID="txtProductName" runat="server" /> <asp:Button ID="btnSearchService" runat="server" Text="搜商品" OnClick="btnSearchService_Click" />
        <asp:TextBox ID="txtShopName" runat="server" /> <asp:Button ID="btnSearchShop" runat="server" Text="搜店铺" OnClick="btnSearchShop_Click" />
    </div>
    <ul class="category">
        <asp:Repeater ID="Repeater_product_class" runat="server" OnItemDataBound="Repeater_product_class_ItemDataBound">
            <ItemTemplate>
                <li class="<%# ml_li_bg_class %>"><a href="/ProductList.aspx?classid=<%# Eval("ClassID") %>"><%# GetShortString(Eval("ClassName"), 16) %></a>
                <asp:Repeater ID="Repeater_product_smallclass" runat="server">
                    <ItemTemplate> <a href="/ProductList.aspx?classid=<%# Eval("ClassID") %>"><%# Eval("ClassName") %></a>
                        <asp:Repeater ID="Repeater_product" runat="server">
                            <ItemTemplate> <a href="/ProductList.aspx?classid=<%# Eval("ClassID") %>"><%# Eval("ClassName") %></a></ItemTemplate>
                        </asp:Repeater>
                    </ItemTemplate>
                </asp:Repeater></li>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Repeater ID="Repeater_product_ElseClass" runat="server" OnItemDataBound="Repeater_ElseClass_ItemDataBound">
            <ItemTemplate>
                <li class="<%# ml_li_bg_class %>"><a href="/ProductList.aspx?classid=<%# Eval("ClassID") %>"><%# GetShortString(Eval("ClassName"), 16) %></a>
                <asp:Repeater ID="Repeater_product" runat="server">
                    <ItemTemplate> <a href="/ProductList.aspx?classid=<%# Eval("ClassID") %>"><%# Eval("ClassName") %></a></ItemTemplate>
                </asp:Repeater></li>
            </ItemTemplate>
        </asp:Repeater>
    </ul>
</div>
