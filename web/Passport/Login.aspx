<%@ Page Language="C#" AutoEventWireup="true" Inherits="Passport_Login" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="~/UserControls/cmpy_Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>会员登录</title>
    <script type="text/javascript">function keydown() { if (window.event && window.event.keyCode == 13) document.forms[0].submit(); }</script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:Top ID="Top1" runat="server" />
    <div id="login_form" runat="server" class="login">
        <h3>会员登录</h3>
        <p>用户名：<asp:TextBox ID="H_UserName" runat="server" /></p>
        <p>密　码：<asp:TextBox ID="H_UserPassword" runat="server" TextMode="Password" /></p>
        <asp:PlaceHolder ID="show_checkcode" runat="server">
            <p>验证码：<asp:TextBox ID="CheckCode" runat="server" /> <img src="/SeltaRa/ValidateCode.aspx" alt="验证码" /></p>
        </asp:PlaceHolder>
        <asp:HiddenField ID="H_ComeUrl" runat="server" />
        <p><asp:Button ID="LoginButton" runat="server" Text="登录" />
            <asp:HyperLink ID="hlforgetpwd" runat="server" NavigateUrl="~/Passport/forget_password.aspx" Text="忘记密码？" />
            <a href="/Passport/UserReg.aspx">注册新会员</a></p>
    </div>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
