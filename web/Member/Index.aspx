<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Index" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="~/UserControls/cmpy_Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>会员中心</title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:Top ID="Top1" runat="server" />
    <div class="member">
        <h3>会员中心：<%= Server.HtmlEncode(user.UserName) %></h3>
        <asp:HiddenField ID="ExistShop" runat="server" Value="0" />
        <p><asp:HyperLink ID="goMyShop" runat="server" Visible="false" Text="进入我的店铺" />
            <asp:HyperLink ID="RepairMyShop" runat="server" Visible="false" Text="修改店铺资料" /></p>
        <asp:PlaceHolder ID="TemplateHolder" runat="server" />
        <% if (m_mainUrl != "") { %><iframe name="main" src="<%= Server.HtmlEncode(m_mainUrl) %>" style="width:100%;height:600px;border:0"></iframe><% } %>
    </div>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
