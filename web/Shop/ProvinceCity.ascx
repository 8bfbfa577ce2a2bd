<%@ Control Language="C#" AutoEventWireup="true" Inherits="Shop_ProvinceCity" %>
<asp:DropDownList ID="Province" runat="server" AutoPostBack="true" OnSelectedIndexChanged="OnProvinceSelectedIndexChanged">
    <asp:ListItem Value="" Text="请选择省份" />
</asp:DropDownList>
<asp:DropDownList ID="City" runat="server" AutoPostBack="true" OnSelectedIndexChanged="OnCitySelectedIndexChanged">
    <asp:ListItem Value="" Text="请选择城市" />
</asp:DropDownList>
