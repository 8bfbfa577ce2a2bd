<%@ Page Language="C#" AutoEventWireup="true" Inherits="Tuan_questions" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>团购常见问题</title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <div class="questions">
        <h2>常见问题</h2>
        <dl>
            <dt>什么是团购？</dt><dd>多人一起买同一件商品，人数越多价格越低。</dd>
            <dt>没有成团怎么办？</dt><dd>到期未达到团购人数，团购不成功，在“历史团购”里显示为“未达到团购人数”。</dd>
            <dt>团购价怎么算？</dt><dd>按结束时购买人数所达到的档次计算团购价。</dd>
        </dl>
    </div>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
