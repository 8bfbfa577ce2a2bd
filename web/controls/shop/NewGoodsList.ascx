<%@ Control Language="C#" AutoEventWireup="true" Inherits="controls_shop_NewGoodsList" %>
<div class="new-goods">
    <h3>新品推荐</h3>
    <asp:Repeater ID="RepeaterBestGoods" runat="server" OnItemDataBound="RepeaterBestNewGoods_ItemDataBound">
        <ItemTemplate><div class="item"><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProID") %>"><asp:Image ID="ImageBestNewGoods" runat="server" ImageUrl='<%# Eval("SmallImgUrl") %>' AlternateText='<%# Eval("ProName") %>' /></a>
            <a href="/ShowProduct.aspx?ProductID=<%# Eval("ProID") %>"><%# Server.HtmlEncode(Eval("ProName").ToString()) %></a> ￥<%# Eval("NorleFenPrice") %> <del>￥<%# Eval("ShichangPrice") %></del></div></ItemTemplate>
    </asp:Repeater>
</div>
