<%@ Page Language="C#" AutoEventWireup="true" Inherits="ShowProduct" %>
<%@ Register TagPrefix="uc" TagName="DetailTop" Src="~/UserControls/2012/ProductDetailTopUC.ascx" %>
<%@ Register TagPrefix="uc" TagName="ShowEvaluation" Src="~/UserControls/ShowEvaluation.ascx" %>
<%@ Register TagPrefix="uc" TagName="SalerRecommend" Src="~/Shop/UserControls/SalerRecommendProduct.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <%= description %><%= keyword %>
    <script type="text/javascript" src="/js/shop.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:DetailTop ID="DetailTop1" runat="server" />
    <asp:Panel ID="pnlTopOld" runat="server" CssClass="shop-top"><%= HttpUtility.HtmlEncode(ShopName) %></asp:Panel>
    <asp:Panel ID="pnlTopNew" runat="server" CssClass="shop-top" Visible="false">
        <img src="<%= GetShopImg(ShopImageUrl) %>" alt="" /> <%= HttpUtility.HtmlEncode(ShopName) %> <%= ProvinceAndCity %>
    </asp:Panel>
    <asp:HiddenField ID="Hiddendianbiao" runat="server" /><asp:HiddenField ID="HiddenBackGroundImage" runat="server" />
    <asp:HiddenField ID="HiddenShopTitle" runat="server" /><asp:HiddenField ID="HiddenShowType" runat="server" />
    <div class="product">
        <div class="pics">
            <asp:Image ID="BigImg" runat="server" AlternateText="" />
            <ul><asp:Literal ID="ltrSmallPicCollection" runat="server" /></ul>
            <img id="wish_pro_img" runat="server" src="" alt="" style="display:none" />
        </div>
        <h1 id="product-name"><asp:Literal ID="ltrProductName" runat="server" /></h1>
        <span id="wish_product_name" runat="server" style="display:none"></span>
        <div class="price">
            <asp:Literal ID="ltrMarket" runat="server" Visible="false" />
            <asp:Literal ID="ltrAuctionMall" runat="server" Visible="false" />
            <asp:Literal ID="ltrTuan" runat="server" Visible="false" />
            <asp:Literal ID="ltrTuanExplain" runat="server" />
            <asp:Literal ID="ltrPromote" runat="server" Visible="false" />
            <asp:Literal ID="ltrNeedPresentExp" runat="server" Visible="false" />
            <div id="CustomPriceDIV" runat="server">价格说明：<%= HttpUtility.HtmlEncode(CustomPrice) %></div>
        </div>
        <dl><dt>运费：</dt><dd><asp:Literal ID="ltrDeliverPay" runat="server" /> <span id="deliver_price"></span><%= showDeliverPayTypeDetail %></dd></dl>
        <dl><dt>新旧：</dt><dd><asp:Literal ID="ltrProType" runat="server" /></dd></dl>
        <dl><dt>库存：</dt><dd id="stocks"><%= Stocks %></dd><dt>已售：</dt><dd id="buytimes"><%= BuyTimes %></dd><dt>浏览：</dt><dd id="hits"><%= Hits %></dd></dl>
        <dl><dt>收藏人气：</dt><dd><asp:Literal ID="ltrProductFav" runat="server" /></dd></dl>
        <div class="guige"><asp:Literal ID="ltrGuige" runat="server" /></div>
        <asp:HiddenField ID="GuiGeValue" runat="server" /><asp:HiddenField ID="HiddenField4" runat="server" />
        <asp:HiddenField ID="hfStocks" runat="server" /><asp:HiddenField ID="hfNeedPresentExp" runat="server" />
        <asp:HiddenField ID="HiddenField1" runat="server" /><asp:HiddenField ID="HiddenField2" runat="server" /><asp:HiddenField ID="HiddenField3" runat="server" />
        <p>购买数量：<input type="text" id="quantity" name="quantity" runat="server" value="1" size="4" /> <%= HttpUtility.HtmlEncode(PUnit) %></p>
        <p>
            <asp:Image ID="WaitingImage" runat="server" Visible="false" AlternateText="即将开始" ImageUrl="~/Images/waiting.gif" />
            <asp:ImageButton ID="BuyImage" runat="server" AlternateText="立即购买" ImageUrl="~/Images/buy.gif" OnClick="BuyImage_Click" />
            <asp:ImageButton ID="ShoppingCartImage" runat="server" AlternateText="加入购物车" ImageUrl="~/Images/cart.gif" OnClick="ShoppingCartImage_Click" />
            <asp:ImageButton ID="btnNeedPresentExp" runat="server" Visible="false" AlternateText="积分换购" ImageUrl="~/Images/exchange.gif" OnClick="btnNeedPresentExp_Click" />
            <asp:ImageButton ID="OutStockImage" runat="server" Visible="false" AlternateText="缺货登记" ImageUrl="~/Images/outstock.gif" OnClick="OutStockImage_Click" />
        </p>
    </div>
    <div class="saler">
        <p>卖家：<%= HttpUtility.HtmlEncode(SalerName) %> 信用：<asp:Literal ID="ltrSaleCrediet" runat="server" /> 好评率：<asp:Literal ID="ltrGoodPercent" runat="server" /></p>
        <p>店铺：<%= HttpUtility.HtmlEncode(ShopName) %> 开店时间：<asp:Literal ID="ltrShopRegDate" runat="server" />
            收藏：<asp:Literal ID="ltrFavouriteCou" runat="server" /> 在售商品：<asp:Literal ID="ltrProCount" runat="server" /></p>
        <ul class="shop-class"><asp:Repeater ID="DataClassList" runat="server"><ItemTemplate><li><%# Server.HtmlEncode(Eval("ShopProductClassName").ToString()) %></li></ItemTemplate></asp:Repeater></ul>
        <h3>销售排行</h3>
        <ul class="top-sale"><asp:Repeater ID="Repeater1" runat="server"><ItemTemplate><li><a href="ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a> 售出<%# Eval("BuyTimes") %></li></ItemTemplate></asp:Repeater></ul>
        <h3>店长推荐</h3>
        <% SalerRecommend1.SalerID = SalerID; %><uc:SalerRecommend ID="SalerRecommend1" runat="server" />
        <h3>卖家推荐</h3>
        <ul class="recommend"><asp:Repeater ID="Repeater2" runat="server"><ItemTemplate><li><a href="ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a> ￥<%# Eval("StandPrice") %></li></ItemTemplate></asp:Repeater></ul>
    </div>
    <div id="pnlContentLeft" runat="server">
        <div id="pnlDetailContent" runat="server">
            <ul class="attributes"><asp:Literal ID="ltrProductAttribute" runat="server" /></ul>
            <div class="intro"><asp:Literal ID="ltrProductIntro" runat="server" /></div>
        </div>
        <h3>商品评价</h3>
        <p>
            <asp:RadioButton ID="AllComment" runat="server" GroupName="comment" Text="全部" AutoPostBack="true" OnCheckedChanged="AllComment_CheckedChanged" />
            <asp:RadioButton ID="GoodComment" runat="server" GroupName="comment" Text="好评" AutoPostBack="true" OnCheckedChanged="GoodComment_CheckedChanged" />
            <asp:RadioButton ID="MiddleComment" runat="server" GroupName="comment" Text="中评" AutoPostBack="true" OnCheckedChanged="MiddleComment_CheckedChanged" />
            <asp:RadioButton ID="BadComment" runat="server" GroupName="comment" Text="差评" AutoPostBack="true" OnCheckedChanged="BadComment_CheckedChanged" />
            <asp:CheckBox ID="cbHasContent" runat="server" Text="有内容的评价" AutoPostBack="true" OnCheckedChanged="cbHasContent_CheckedChanged" />
        </p>
        <asp:Repeater ID="tptProductComment" runat="server">
            <ItemTemplate><div class="comment"><span class="score"><%# Eval("CreditScore") %></span> <%# Eval("Comment") %>
                <span class="who"><%# Server.HtmlEncode(Eval("ValuerName").ToString()) %></span> <%# Eval("CreateTime") %></div></ItemTemplate>
        </asp:Repeater>
        <p class="pages"><a id="FirstLink" runat="server">首页</a> <a id="LastLink" runat="server">上一页</a>
            <span id="currentPage" runat="server">1</span> <a id="NextLink" runat="server">下一页</a> <a id="EndLink" runat="server">尾页</a></p>
        <h3>商品点评</h3>
        <uc:ShowEvaluation ID="ShowEvaluation1" runat="server" />
        <h3>成交记录</h3>
        <asp:Repeater ID="rptBuyRecord" runat="server">
            <ItemTemplate><div class="buyrecord"><%# Server.HtmlEncode(Eval("BuyerName").ToString()) %> <%# Eval("Quantity") %> <%# Eval("InputTime") %></div></ItemTemplate>
        </asp:Repeater>
        <h3>咨询卖家</h3>
        <asp:Repeater ID="Repeater3" runat="server">
            <ItemTemplate><dl class="ask"><dt><%# Server.HtmlEncode(Eval("M_SenderName").ToString()) %>：</dt><dd><%# Server.HtmlEncode(Eval("M_Content").ToString()) %> [<%# Eval("M_DateTime") %>]</dd></dl>
                <%# ShowReplyMessage(Eval("M_ID").ToString()) %></ItemTemplate>
        </asp:Repeater>
        <asp:Panel ID="Message_Panel1" runat="server">请先<a href="Passport/Login.aspx">登录</a>再留言。</asp:Panel>
        <asp:Panel ID="Message_Panel2" runat="server">
            <textarea id="Message_Content" runat="server" rows="4" cols="60"></textarea><br />
            验证码：<input type="text" id="CheckCode" runat="server" size="6" /> <img src="SeltaRa/ValidateCode.aspx" alt="验证码" />
            <asp:Button ID="btnSubmitMsg" runat="server" Text="发表留言" OnClick="SubmitMsg" />
            <asp:Label ID="err_tips" runat="server" CssClass="err" />
        </asp:Panel>
    </div>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
