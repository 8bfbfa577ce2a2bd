<%@ Control Language="C#" AutoEventWireup="true" Inherits="Shop_UserControls_QQTaobaoContactMe" %>
<span class="contact">
    <asp:HyperLink ID="QQLink" runat="server" Target="_blank"><asp:Image ID="QQImage" runat="server" AlternateText="QQ" BorderWidth="0" /></asp:HyperLink>
    <asp:HyperLink ID="TaobaoLink" runat="server" Target="_blank"><asp:Image ID="TaobaoImage" runat="server" AlternateText="旺旺" BorderWidth="0" /></asp:HyperLink>
    <asp:Label ID="ShowNoContactInfo" runat="server" Visible="false" Text="暂无联系方式" />
</span>
