<%@ Page Language="C#" AutoEventWireup="true" Inherits="_ShopClass" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<%@ Register TagPrefix="uc" TagName="TopCategory" Src="~/CategoryList.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>店铺分类</title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <h2>店铺分类</h2>
    <div class="shop-class"><asp:Literal ID="ShopClassList" runat="server" /></div>
    <uc:TopCategory ID="TopCategory1" runat="server" ShopPath="/" ListStyleClassName="CategoryListContainer" />
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
