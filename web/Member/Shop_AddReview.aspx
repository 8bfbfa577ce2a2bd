<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Member_Shop_AddReview" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>评价</title></head>
<body>
    <form id="form1" runat="server">
    <h3>评价</h3>
    <p>商品：<asp:HyperLink ID="GiveReview" runat="server" /> 评价对象：<asp:Label ID="ReviewTo" runat="server" /> <asp:Label ID="LabTransSize" runat="server" /></p>
    <div class="tips"><asp:Label ID="Show_Tips" runat="server" /></div>
    <asp:Panel ID="ShowReview" runat="server">
        <p>评价：<asp:RadioButtonList ID="RadioStart" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="1" Text="好评" Selected="True" />
                <asp:ListItem Value="0" Text="中评" />
                <asp:ListItem Value="-1" Text="差评" />
            </asp:RadioButtonList></p>
        <p>标题：<asp:TextBox ID="TxtTitle" runat="server" /></p>
        <p>内容：<asp:TextBox ID="TxtContent" runat="server" TextMode="MultiLine" /></p>
        <p><asp:Button ID="ButSave" runat="server" Text="提交评价" OnClick="ButSave_Click" /></p>
    </asp:Panel>
    <asp:HiddenField ID="H_ReviewsID" runat="server" />
    <asp:HiddenField ID="H_Action" runat="server" />
    <asp:HiddenField ID="hfShopID" runat="server" Value="0" />
    </form>
</body>
</html>
