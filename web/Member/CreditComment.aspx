<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Credit" EnableEventValidation="false" %>
<%-- Event validation off: Mono refuses a post whose level radios (group "score") have no choice, which the page itself answers. --%>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>信用评价</title>
</head>
<body>
    <form id="form1" runat="server">
    <h2>信用评价</h2>
    <p><img id="headImg" runat="server" src="../Images/nopicture.gif" alt="" />
        <asp:Literal ID="ltrBuy" runat="server" /><asp:Label ID="lbWho" runat="server" /> 店铺：<asp:Literal ID="ltrshop" runat="server" /></p>
    <ul class="products"><asp:Repeater ID="Repeater1" runat="server"><ItemTemplate><li><a href="../ShowProduct.aspx?ProductID=<%# Eval("PID") %>" target="_blank"><%# Server.HtmlEncode(Eval("ProName").ToString()) %></a></li></ItemTemplate></asp:Repeater></ul>
    <asp:HiddenField ID="HiProductName" runat="server" />
    <p>
        <asp:RadioButton ID="RadioOk" runat="server" GroupName="score" Text="好评" />
        <asp:RadioButton ID="Radionormal" runat="server" GroupName="score" Text="中评" />
        <asp:RadioButton ID="Radiobad" runat="server" GroupName="score" Text="差评" />
        <asp:CheckBox ID="CheckNotName" runat="server" Text="匿名评价" />
    </p>
    <asp:RadioButtonList ID="RBLCommentType" runat="server" RepeatDirection="Horizontal">
        <asp:ListItem Value="txt" Selected="True">文字</asp:ListItem><asp:ListItem Value="picture">图片</asp:ListItem><asp:ListItem Value="video">视频</asp:ListItem>
    </asp:RadioButtonList>
    <p>评价内容：<asp:TextBox ID="txtCommentBox" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></p>
    <p>图片：<asp:FileUpload ID="FileUpload1" runat="server" /><asp:HiddenField ID="hfCommentPicture" runat="server" />
        图片说明：<asp:TextBox ID="txtCommentPicture" runat="server" Columns="40" /></p>
    <p>视频地址：<asp:TextBox ID="txtCommentVideo" runat="server" Columns="60" /></p>
    <asp:Button ID="butOK" runat="server" Text="提交评价" OnClick="butOK_Click" />
    </form>
</body>
</html>
