<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelneNex.Web.Shop.Try_ShowMytestProduct" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>试用商品</title>
    <script type="text/javascript">
        function displayStar(n) { document.write('<span class="stars">' + n + '</span>'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <div class="product">
        <h3 id="name"><%= Server.HtmlEncode(ProTry.ProductName) %></h3>
        <% if (ProTry.ProductImagePath != "") { %><img src="<%= ProTry.ProductImagePath %>" alt="" width="240" /><% } %>
        <p>试用期：<span id="dates"><%= StrBeginDate %> 至 <%= StrEndDate %></span>，共 <b id="days"><%= Days %></b> 天</p>
        <p>试用数量：<b id="num"><%= ProTry.ProductNum %></b> 件 市场价：￥<b id="price"><%= ProTry.marketPrice.ToString("0.00") %></b>
            试用特价：￥<b id="discount"><%= ProTry.DiscountPrice.ToString("0.00") %></b> 申请人数：<b id="apps"><%= AppTotalCount %></b></p>
        <p><a id="BuyOnline" runat="server" target="_blank">网上购买</a><input type="hidden" id="BuyOnlineValue" runat="server" />
            <a href="TryAppliction.aspx?ProductID=<%= ProductID %>">申请试用</a></p>
        <div id="intro"><%= ProTry.ProductIntroduction %></div>
    </div>
    <div class="saler">
        <p>卖家：<span id="saler"><%= Server.HtmlEncode(UserName) %></span> 信用：<%= BindSalerCrediet(UserID) %></p>
        <p>联系卖家：<span id="contact"><%= StrContance(UserName) %></span></p>
        <% if (ShopID > 0) { %><p><a href="/Store/ShopIndex.aspx?ShopID=<%= ShopID %>">进入店铺</a></p><% } %>
    </div>
    <h4>试用申请</h4>
    <table border="1">
        <tr><th>申请人</th><th>申请时间</th><th>申请理由</th></tr>
        <asp:Repeater ID="Reappreason" runat="server">
            <ItemTemplate>
                <tr class="application"><td><%# Server.HtmlEncode(ShowApplicationUserName(Eval("UserID").ToString())) %></td>
                    <td><%# Eval("CreateTime", "{0:yyyy-MM-dd}") %></td>
                    <td><%# Server.HtmlEncode(Eval("ApplicationReason").ToString()) %></td></tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <asp:Label ID="LbPage" runat="server" />
    <h4>卖家的推荐试用</h4>
    <ul>
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate><li class="recommend"><a href="ShowMytestProduct.aspx?ProductID=<%# Eval("TryID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a></li></ItemTemplate>
        </asp:Repeater>
    </ul>
    <h4>试用分类</h4>
    <asp:DataList ID="DataListClass" runat="server" RepeatLayout="Flow">
        <ItemTemplate><a class="class" href="MytestList.aspx?ClassID=<%# Eval("CID") %>"><%# Server.HtmlEncode(Eval("ClassName").ToString()) %></a> (<%# GetNumber(Eval("CID").ToString()) %>)</ItemTemplate>
    </asp:DataList>
    </form>
</body>
</html>
