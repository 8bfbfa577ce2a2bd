<%@ Page Language="C#" AutoEventWireup="true" Inherits="Categorylist" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<%@ Register TagPrefix="uc" TagName="CategoryList" Src="~/UserControls/CategoryList.ascx" %>
<%@ Register TagPrefix="uc" TagName="ClassList" Src="~/UserControls/ClassList.ascx" %>
<%@ Register TagPrefix="uc" TagName="ClassMapPath" Src="~/Shop/UserControls/ClassMapPath.ascx" %>
<%@ Register TagPrefix="uc" TagName="ShowProduct" Src="~/Shop/UserControls/ShowProduct.ascx" %>
<%@ Register TagPrefix="uc" TagName="NewGoodsList" Src="~/controls/shop/NewGoodsList.ascx" %>
<%@ Register TagPrefix="uc" TagName="ShopHot" Src="~/controls/shop/ShopHot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>所有分类</title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <h2>所有分类</h2>
    <p class="roots"><uc:ClassMapPath ID="RootClasses" runat="server" Href="/ProductList.aspx?classid={ClassID}" /></p>
    <uc:CategoryList ID="AllCategory" runat="server" ShopPath="/" ListStyleClassName="CategoryListContainer" RowLimit="2" ColLimit="5" />
    <uc:ClassList ID="ClassList1" runat="server" />
    <div class="hot"><h3>热门商品</h3><uc:ShowProduct ID="HotProducts" runat="server" ShowNum="10" ShowUIType="imgtext" ShowField="ProductPrice" OtherType="hot" SortType="1" StyleName="hot" /></div>
    <uc:NewGoodsList ID="NewGoodsList1" runat="server" />
    <uc:ShopHot ID="ShopHot1" runat="server" />
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
