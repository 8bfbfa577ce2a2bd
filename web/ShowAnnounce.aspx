<%@ Page Language="C#" AutoEventWireup="true" Inherits="ShowAnnounce" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>网站公告</title></head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <div class="announce">
        <h2><asp:Literal ID="AnnounceTitle" runat="server" /></h2>
        <p class="info">发布人：<asp:Literal ID="Authour" runat="server" /> 发布日期：<asp:Literal ID="WriteDate" runat="server" /> 阅读：<asp:Literal ID="Hits" runat="server" /></p>
        <div class="content"><asp:Literal ID="AnnounceContent" runat="server" /></div>
    </div>
    </form>
</body>
</html>
