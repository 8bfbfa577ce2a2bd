<%@ Page Language="C#" AutoEventWireup="true" Inherits="Tuan_StepPage" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>团购步骤</title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <div class="step">
        <h2>团购步骤</h2>
        <ol>
            <li>选择团购：在“今日团购”或“进行中的团购”里挑选商品。</li>
            <li>参加团购：点“我要团购”，登录后下单付款。</li>
            <li>等待成团：到期前购买人数达到团购人数即为成团，按所达档次的团购价成交。</li>
            <li>收货评价：卖家发货后确认收货，再给出评价。</li>
        </ol>
    </div>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
