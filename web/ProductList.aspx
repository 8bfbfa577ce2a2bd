<%@ Page Language="C#" AutoEventWireup="true" Inherits="ProductList" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<%@ Register TagPrefix="uc" TagName="DetailSearch" Src="~/Shop/UserControls/ProductDetailSearch.ascx" %>
<%@ Register TagPrefix="uc" TagName="TextFormat" Src="~/UserControls/ProductTextFormat.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title><%= TagName %></title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <div class="mappath"><a href="ProductList.aspx"><%= TagName %></a>
        <asp:Repeater ID="ClassMapPath" runat="server"><ItemTemplate> &gt; <a href="ProductList.aspx?classid=<%# Eval("ClassID") %>"><%# Server.HtmlEncode(Eval("ClassName").ToString()) %></a></ItemTemplate></asp:Repeater>
        <b class="current"><asp:Literal ID="Literal1" runat="server" /></b> <asp:Literal ID="ltrCity" runat="server" /></div>
    <ul class="child-class"><asp:Repeater ID="rpChildCategory" runat="server"><ItemTemplate><li><a href="ProductList.aspx?classid=<%# Eval("ClassID") %>"><%# Server.HtmlEncode(Eval("ClassName").ToString()) %></a></li></ItemTemplate></asp:Repeater></ul>
    <uc:DetailSearch ID="DetailSearch1" runat="server" />
    <div class="labels"><asp:Literal ID="ltrLables" runat="server" /></div>
    <div class="filter">
        <asp:LinkButton ID="MostPrice" runat="server" Text="0-8元" OnClick="MostPrice_Click" />
        <asp:LinkButton ID="MiddlePrice" runat="server" Text="8-30元" OnClick="MiddlePrice_Click" />
        <asp:TextBox ID="BeginPrice" runat="server" Columns="5" />-<asp:TextBox ID="EndPrice" runat="server" Columns="5" />
        <asp:Button ID="SubmitPrice" runat="server" Text="确定" OnClick="SubmitPrice_Click" />
        <asp:CheckBox ID="NoFare" runat="server" Text="免运费" />
        <asp:Button ID="btnSearch" runat="server" Text="筛选" OnClick="btnSearch_Click" />
        <asp:LinkButton ID="DefaultSort" runat="server" Text="最新" OnClick="DefaultSort_Click" />
        <asp:LinkButton ID="HitsSort" runat="server" Text="人气" OnClick="HitsSort_Click" />
        <asp:LinkButton ID="PriceSort" runat="server" Text="价格" OnClick="PriceSort_Click" />
        <asp:LinkButton ID="CreditSort" runat="server" Text="信用" OnClick="CreditSort_Click" />
        <asp:LinkButton ID="SmallList" runat="server" Text="列表" OnClick="SmallList_Click" />
        <asp:LinkButton ID="BigList" runat="server" Text="大图" OnClick="BigList_Click" />
        <span class="sort sort<%= OrderByFilter %>"></span>
        <span class="toppage"><asp:Literal ID="ltrTopPage" runat="server" /></span> <asp:Literal ID="ltrLastPage" runat="server" /> <asp:Literal ID="ltrNextPage" runat="server" />
    </div>
    <div id="SmallDataListDIV" runat="server" class="list-small">
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate><div class="item"><a href="ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a>
                <span class="price">￥<%# Eval("StandPrice") %></span> <span class="shop"><%# Server.HtmlEncode(Eval("ShopName").ToString()) %></span>
                <%# GetDeliverAndProvinceCity(Eval("SalerID").ToString(), MelneNex.Common.StaticFun.ToInt32(Eval("DeliverType")).ToString(), Eval("Province").ToString(), Eval("City").ToString()) %>
                <asp:HiddenField ID="hfSmallNeedPresentExp" runat="server" Value='<%# Eval("NeedPresentExp") %>' /><asp:Literal ID="ltrSmallNeedPresentExp" runat="server" /></div></ItemTemplate>
        </asp:Repeater>
    </div>
    <div id="BigDataListDIV" runat="server" class="list-big">
        <asp:DataList ID="DataList1" runat="server" RepeatColumns="4" RepeatDirection="Horizontal">
            <ItemTemplate><div class="item"><a href="ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><img src="<%# Eval("ImgPath1") %>" alt="" /></a>
                <p><a href="ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a></p>
                <p class="price">￥<%# Eval("StandPrice") %></p><uc:TextFormat ID="QQ" runat="server" Text="OICQ" Value='<%# Eval("OICQ") %>' /><uc:TextFormat ID="WW" runat="server" Text="Taobaowangwang" Value='<%# Eval("Taobaowangwang") %>' /><p>销量<%# Eval("SaleCount") %> 评价<%# Eval("AllCommentCount") %></p>
                <asp:HiddenField ID="hfNeedPresentExp" runat="server" Value='<%# Eval("NeedPresentExp") %>' /><asp:Literal ID="ltrNeedPresentExp" runat="server" /></div></ItemTemplate>
        </asp:DataList>
    </div>
    <ul class="pages"><asp:Literal ID="ltrPage" runat="server" /></ul>
    <div class="elite">
        <h3>推荐商品</h3>
        <asp:Repeater ID="rptIsTopProduct" runat="server">
            <ItemTemplate><div class="item"><a href="ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a> ￥<%# Eval("StandPrice") %>
                <asp:HiddenField ID="hfIstopNeedPresentExp" runat="server" Value='<%# Eval("NeedPresentExp") %>' /><asp:Literal ID="ltrIstopNeedPresentExp" runat="server" /></div></ItemTemplate>
        </asp:Repeater>
    </div>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
