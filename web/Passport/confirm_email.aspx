<%@ Page Language="C#" AutoEventWireup="true" Inherits="Passport_confirm_email" %>
<%@ Register TagPrefix="uc" TagName="Top" Src="~/UserControls/cmpy_Top.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>修改电子邮件</title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:Top ID="Top1" runat="server" />
    <div class="email">
        <h3>修改电子邮件</h3>
        <p>用户名：<asp:Literal ID="UserName" runat="server" /></p>
        <p>原电子邮件：<asp:Literal ID="OldEmail" runat="server" /></p>
        <p>新电子邮件：<asp:TextBox ID="NewEmail" runat="server" /></p>
        <asp:HiddenField ID="H_Email" runat="server" />
        <p><asp:Button ID="ConfirmBtn" runat="server" Text="修改" OnClick="ConfirmBtn_Click" /></p>
    </div>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
