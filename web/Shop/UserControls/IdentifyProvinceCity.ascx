<%@ Control Language="C#" AutoEventWireup="true" Inherits="Shop_UserControls_IdentifyProvinceCity" %>
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<asp:UpdatePanel ID="UpdatePanel1sa" runat="server">
    <ContentTemplate>
        <asp:DropDownList ID="Province" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="Province_Changed" />
        <asp:DropDownList ID="City" runat="server" AppendDataBoundItems="true" />
    </ContentTemplate>
</asp:UpdatePanel>
