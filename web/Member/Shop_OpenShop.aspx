<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_OpenShop" %>
<%@ Register TagPrefix="uc" TagName="ProvinceCity" Src="~/Shop/UserControls/MelnenexProvinceCity.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>我要开店</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:Panel ID="open_shop" runat="server" Visible="false">
        <h3>我要开店</h3>
        <table>
            <tr><td>店铺名称：</td><td><asp:TextBox ID="TxtShopName" runat="server" Columns="40" /></td></tr>
            <tr><td>店铺类别：</td><td><asp:DropDownList ID="DropShopClass" runat="server" DataTextField="ClassName" DataValueField="ClassID" /></td></tr>
            <tr><td>主营项目：</td><td><asp:TextBox ID="TxtOperatorItem" runat="server" Columns="40" /></td></tr>
            <tr><td>所在地区：</td><td><uc:ProvinceCity ID="ProvinceCity" runat="server" /></td></tr>
            <tr><td>详细地址：</td><td><asp:TextBox ID="txtAddress" runat="server" Columns="40" /></td></tr>
        </table>
        <asp:Button ID="ButSaveNewShop" runat="server" Text="我要开店" OnClick="ButSaveNewShop_Click" />
    </asp:Panel>
    </form>
</body>
</html>
