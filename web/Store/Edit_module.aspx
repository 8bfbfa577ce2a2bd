<%@ Page Language="C#" AutoEventWireup="true" Inherits="Store_Edit_module" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>店铺装修</title>
<script type="text/javascript">
    // The module settings go to the shop web service, which keeps them in cookies until the shop is published.
    function save(method, data) {
        var x = new XMLHttpRequest();
        x.open('POST', '/ShopWebService.asmx/' + method, false);
        x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
        x.send(JSON.stringify(data));
        window.close();
        return false;
    }
    function v(id) { return document.getElementById(id).value; }
</script>
</head>
<body>
    <form id="form1" runat="server">
    <asp:HiddenField ID="HiddenShopID" runat="server" />
    <% if (Request.QueryString["SuccessColse"] == "Yes") { %><p class="success">保存成功！</p><script type="text/javascript">window.close();</script><% } %>

    <asp:Panel ID="Shoplogo" runat="server" Visible="false">
        <h3>店标</h3>
        <p>当前店标：<img src="<%= ShopLogoPath %>" alt="" /></p>
        <asp:Panel ID="PanelAgree" runat="server">
            <p>店标图片不能大于 230 × 70 像素，格式为 jpg、gif、png 或 bmp。</p>
            <asp:Button ID="ButOK" runat="server" Text="我已阅读，上传店标" OnClick="ButOK_Click" />
        </asp:Panel>
        <asp:Panel ID="PanelUploadLogo" runat="server" Visible="false">
            <asp:FileUpload ID="FileUpload1" runat="server" />
            <asp:Button ID="UploadSave" runat="server" Text="上传" OnClick="UploadSave_Click" />
        </asp:Panel>
    </asp:Panel>

    <asp:Panel ID="SetBackgroundImage" runat="server" Visible="false">
        <h3>店铺背景</h3>
        <asp:HiddenField ID="HiBackground" runat="server" />
        <p>背景图片（不大于 950 × 150 像素）：<asp:FileUpload ID="FileBackground" runat="server" /></p>
        <p><input type="checkbox" id="J_iShowDlogo" runat="server" />显示店标 <input type="checkbox" id="J_iShowDtitle" runat="server" />显示店名</p>
        <asp:Button ID="ButBackground" runat="server" Text="保存" OnClick="ButBackground_Click" />
    </asp:Panel>

    <asp:Panel ID="EliteShopProduct" runat="server" Visible="false">
        <h3>推荐商品</h3>
        图片大小：<select id="SelectElitePic" runat="server"><option value="120">120</option><option value="160">160</option><option value="220">220</option></select>
        显示数量：<select id="SelectEliteNum" runat="server"><option value="3">3</option><option value="4">4</option><option value="6">6</option><option value="8">8</option><option value="10">10</option><option value="12">12</option><option value="16">16</option></select>
        排序：<select id="SelectEliteOrderBy" runat="server"><option value="NewOn">新品</option><option value="Lowprice">价格从低到高</option><option value="Hightprice">价格从高到低</option></select>
        <input type="button" value="确定" onclick="save('setEliteProduct', { PicSize: +v('SelectElitePic'), ProductNum: +v('SelectEliteNum'), StrOrderBy: v('SelectEliteOrderBy') })" />
    </asp:Panel>

    <asp:Panel ID="ShopProductList" runat="server" Visible="false">
        <h3>商品列表</h3>
        模块名称：<input type="text" id="PLModuleName" runat="server" />
        关键字：<input type="text" id="ProductKeyword" runat="server" />
        分类：<select id="PLSelectClass" runat="server"><option value="-1">全部分类</option></select>
        价格：<input type="text" id="PListprice1" runat="server" size="5" /> - <input type="text" id="PListprice2" runat="server" size="5" />
        <input type="radio" id="rdUnlimited" name="PLType" runat="server" value="-1" />不限 <input type="radio" id="rdoNew" name="PLType" runat="server" value="2" />全新
        <input type="radio" id="rdoOld" name="PLType" runat="server" value="1" />二手
        图片大小：<select id="picSize" runat="server"><option value="120">120</option><option value="160">160</option><option value="220">220</option></select>
        显示数量：<select id="itemNum" runat="server"><option value="3">3</option><option value="4">4</option><option value="6">6</option><option value="8">8</option><option value="10">10</option><option value="12">12</option><option value="16">16</option></select>
        排序：<select id="orderType" runat="server"><option value="Humanspirit">人气</option><option value="Hotkeep">收藏</option><option value="NewOn">新品</option><option value="Lowprice">价格从低到高</option><option value="Hightprice">价格从高到低</option></select>
        <input type="button" value="确定" onclick="save('setShopProductList', { ModuleName: v('PLModuleName'), PLKeyword: v('ProductKeyword'), SelectClassID: +v('PLSelectClass'),
            ProductType: +(document.querySelector('input[name=PLType]:checked') || { value: -1 }).value, RangePrice1: +v('PListprice1') || 0, RangePrice2: +v('PListprice2') || 0,
            picSize: +v('picSize'), itemNum: +v('itemNum'), orderType: v('orderType') })" />
    </asp:Panel>

    <asp:Panel ID="ShopSlider" runat="server" Visible="false"><h3>图片轮播</h3><p>请在店铺首页的轮播模块中设置图片。</p></asp:Panel>

    <asp:Panel ID="EditExchangeArea" runat="server" Visible="false">
        <h3>交流区</h3>
        显示方式：<select id="selectOrderBy" runat="server"><option value="1">最新发表</option><option value="2">最新回复</option><option value="3">精华帖</option><option value="4">置顶帖</option></select>
        显示条数：<select id="selectThreadNum" runat="server"><option value="0">不显示</option><option value="3">3</option><option value="4">4</option><option value="5">5</option><option value="6">6</option><option value="7">7</option><option value="8">8</option><option value="9">9</option><option value="10">10</option></select>
        <input type="button" value="确定" onclick="save('setThreadType', { OrderByID: +v('selectOrderBy'), ShowPostsNum: +v('selectThreadNum') })" />
    </asp:Panel>

    <asp:Panel ID="PHShopSearch" runat="server" Visible="false">
        <h3>店内搜索</h3>
        <asp:Literal ID="PopularSearch" runat="server" />
        热门关键字（用逗号分开）：<input type="text" id="HotKeys" />
        <input type="button" value="确定" onclick="save('setShopKey', { StrKeys: v('HotKeys') })" />
    </asp:Panel>

    <asp:Panel ID="ShopRank" runat="server" Visible="false">
        <h3>商品排行</h3>
        模块名称：<input type="text" id="RankModuleName" runat="server" />
        分类：<select id="RankSelectClass" runat="server"><option value="-1">全部分类</option></select>
        显示数量：<select id="displayCount" runat="server"><option value="3">3</option><option value="4">4</option><option value="5">5</option><option value="6">6</option><option value="8">8</option><option value="10" selected="selected">10</option></select>
        价格：<input type="text" id="RankPriceRange1" runat="server" size="5" /> - <input type="text" id="RankPriceRange2" runat="server" size="5" />
        显示内容：<select id="displayContent" runat="server"><option value="topSelling">本月热销排行</option><option value="topCollect">人气收藏排行</option></select>
        <input type="button" value="确定" onclick="save('setProductRanking', { ModuleName: v('RankModuleName'), SelectClassID: +v('RankSelectClass'), ShowProductNum: +v('displayCount'),
            Pricerange1: +v('RankPriceRange1') || 0, Pricerange2: +v('RankPriceRange2') || 0, ShowType: v('displayContent') })" />
    </asp:Panel>

    <asp:Panel ID="Friendlinks" runat="server" Visible="false">
        <h3>友情链接</h3>
        会员名：<asp:TextBox ID="UserNameBox" runat="server" /> <asp:Button ID="AddLinks" runat="server" Text="添加" OnClick="AddLinks_Click" />
        <asp:Label ID="lbError" runat="server" CssClass="error" />
        <ul>
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate><li><%# Server.HtmlEncode(Eval("ShopName").ToString()) %><asp:HiddenField ID="HiddenUserID" runat="server" Value='<%# Eval("FriendUserId") %>' />
                <asp:LinkButton ID="Dellbt" runat="server" Text="删除" OnClick="Dellbt_Click" /></li></ItemTemplate>
        </asp:Repeater>
        </ul>
    </asp:Panel>

    <asp:Panel ID="SuccessIssue" runat="server" Visible="false">
        <h3>发布店铺</h3>
        <input type="button" value="发布" onclick="save('ConfirmIssue', { ShopID: <%= ShopID %>, cssID: <%= MelneNex.Common.StaticFun.ToInt32(Request.QueryString["cssID"]) %> })" />
    </asp:Panel>

    <asp:Panel ID="setCustomizeComment" runat="server" Visible="false">
        <h3>自定义内容</h3>
        <asp:HiddenField ID="hiddenJust" runat="server" />
        标题：<input type="text" id="CusTitle" runat="server" />
        <asp:TextBox ID="ProductDescripe" runat="server" TextMode="MultiLine" Rows="8" Columns="60" />
        <asp:Button ID="ButCus" runat="server" Text="保存" OnClick="ButCus_Click" />
    </asp:Panel>
    </form>
</body>
</html>
