<%@ Control Language="C#" AutoEventWireup="true" Inherits="controls_news_ShopTop" %>
<div class="bestgoods">
    <h3>热卖商品</h3>
    <ul>
    <asp:Repeater ID="RepeaterBestGoods" runat="server" OnItemDataBound="RepeaterBestGoods_ItemDataBound">
        <ItemTemplate>
            <li><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProID") %>"><asp:Image ID="ImageBestGoods" runat="server" ImageUrl='<%# Eval("SmallImgUrl") %>' Width="100" Height="100" /></a>
                <p><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProID") %>"><%# Server.HtmlEncode(Eval("ProName").ToString()) %></a></p>
                <p>市场价：￥<%# Eval("ShichangPrice", "{0:0.00}") %> 本站价：￥<%# Eval("NorleFenPrice", "{0:0.00}") %> 已售 <%# Eval("BuyCount") %></p></li>
        </ItemTemplate>
    </asp:Repeater>
    </ul>
</div>
