<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_browse_index" %>
<%@ Register TagPrefix="uc" TagName="Search" Src="~/Shop/UserControls/MelnenexSearch.ascx" %>
<%@ Register TagPrefix="uc" TagName="ShowShop" Src="~/Shop/UserControls/ShowShop.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>店铺街</title></head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <uc:Search ID="SiteSearch" runat="server" />
    <div class="shopclass"><asp:Literal ID="ShopClassList" runat="server" /></div>
    <div class="recommend"><h3>推荐店铺</h3><uc:ShowShop ID="RecommendShops" runat="server" ShowNum="10" OtherType="recommend" ShowUIType="imgtext" /></div>
    <div class="newshops"><h3>新开店铺</h3><uc:ShowShop ID="NewShops" runat="server" ShowNum="10" SortType="1" /></div>
    </form>
</body>
</html>
