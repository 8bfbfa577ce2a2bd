<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_StandInformation" %>
<a href="/Member/Index.aspx">站内短信(<asp:Label ID="InformationCount" runat="server" />)</a>
