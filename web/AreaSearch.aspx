<%@ Page Language="C#" AutoEventWireup="true" Inherits="AreaSearch" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="~/UserControls/cmpy_Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>地区搜索</title></head>
<body>
    <form id="form1" runat="server">
    <uc:Top ID="Top1" runat="server" />
    <div class="areasearch">按城市找商品：<asp:TextBox ID="txtSearchCity" runat="server" />
        <asp:Button ID="btnSeach_City" runat="server" Text="搜索" OnClick="btnSeach_City_Click" /></div>
    <div class="elite"><h3>精品推荐</h3><dl><asp:Literal ID="ltrIsCommandProduct" runat="server" /></dl></div>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
