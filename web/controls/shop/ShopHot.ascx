<%@ Control Language="C#" AutoEventWireup="true" Inherits="controls_shop_ShopHot" %>
<div class="hot-goods">
    <h3>热卖商品</h3>
    <asp:SqlDataSource ID="HotGoods" runat="server" ConnectionString="<%$ ConnectionStrings:MelnenexConnectionString %>" ProviderName="<%$ ConnectionStrings:MelnenexConnectionString.ProviderName %>"
        SelectCommand="select top 8 ProID,ProName,SmallImgUrl,NorleFenPrice from HLShop_Product where HotShow=1 and Audited=1 and EnableSale=1 and EndDate>getdate() order by BuyCount desc,ProID desc" />
    <asp:Repeater ID="RepeaterHotPic" runat="server" DataSourceID="HotGoods" OnItemDataBound="RepeaterBestPic_ItemDataBound">
        <ItemTemplate><div class="item"><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProID") %>"><asp:Image ID="ImageBestPic" runat="server" ImageUrl='<%# Eval("SmallImgUrl") %>' AlternateText='<%# Eval("ProName") %>' /></a>
            <a href="/ShowProduct.aspx?ProductID=<%# Eval("ProID") %>"><%# Server.HtmlEncode(Eval("ProName").ToString()) %></a> ￥<%# Eval("NorleFenPrice") %></div></ItemTemplate>
    </asp:Repeater>
</div>
