<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web_ProductCompare" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="~/UserControls/cmpy_Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html id="html1" runat="server">
<head runat="server">
    <meta charset="utf-8" />
    <title>商品比较</title>
    <script type="text/javascript" src="/js/shop.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:Top ID="top1" runat="server" />
    <h2>商品比较</h2>
    <asp:Literal ID="ShowCompareProductLiteral" runat="server" />
    <asp:HiddenField ID="P_ID" runat="server" />
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
