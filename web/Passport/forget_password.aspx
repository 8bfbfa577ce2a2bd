<%@ Page Language="C#" AutoEventWireup="true" Inherits="Passport_forget_password" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="~/UserControls/cmpy_Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>找回密码</title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:Top ID="top1" runat="server" />
    <div class="forget">
        <h3>找回密码</h3>
        <asp:Panel ID="Step1" runat="server">
            <p>用户名：<asp:TextBox ID="UserName" runat="server" /></p>
            <p><asp:LinkButton ID="forgetPasswordSubmit" runat="server" Text="下一步" /></p>
        </asp:Panel>
        <asp:Panel ID="Step2" runat="server" Visible="false">
            <p>密码提示问题：<asp:Literal ID="Question" runat="server" /></p>
            <p>提示答案：<asp:TextBox ID="Answer" runat="server" /></p>
            <p>注册时的电子邮件：<asp:TextBox ID="UserEmail" runat="server" /></p>
            <p><asp:LinkButton ID="ConfirmAnswerBtn" runat="server" Text="下一步" /></p>
        </asp:Panel>
        <asp:Panel ID="Step3" runat="server" Visible="false">
            <p>新密码：<asp:TextBox ID="userSetNewPassword" runat="server" TextMode="Password" /></p>
            <p>确认新密码：<asp:TextBox ID="userSetNewPassword1" runat="server" TextMode="Password" /></p>
            <p><asp:LinkButton ID="ConfirmNewPasswrodBtn" runat="server" Text="确定" /></p>
        </asp:Panel>
    </div>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
