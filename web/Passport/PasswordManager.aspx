<%@ Page Language="C#" AutoEventWireup="true" Inherits="Passport_PasswordManager" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>密码管理</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:Panel ID="ChangePasswordZone" runat="server">
        <h3>修改密码</h3>
        <p>原密码：<input type="password" name="H_OldPassword" /></p>
        <p>新密码：<input type="password" name="H_NewPassword" /></p>
        <p>确认新密码：<input type="password" name="H_RePassword" /></p>
        <p><input type="submit" name="PasswordButton" value="修改密码" /> <asp:Button ID="returnBt" runat="server" Text="返回" OnClick="returnBt_Click" /></p>
    </asp:Panel>
    <asp:Panel ID="ModifyQuestionZone" runat="server" Visible="false">
        <h3>密码提示问题</h3>
        <asp:Panel ID="EditQuestionZone" runat="server">
            <p>原问题：<asp:Label ID="H_UserQuestion" runat="server" /></p>
            <p>原答案：<input type="text" name="H_UserAnswer" /></p>
            <p><input type="submit" name="AnswerButton" value="下一步" /></p>
        </asp:Panel>
        <asp:Panel ID="SaveQuestionZone" runat="server" Visible="false">
            <asp:PlaceHolder ID="fieldzq" runat="server"><p>您还没有设置密码提示问题，请设置。</p></asp:PlaceHolder>
            <p>新问题：<asp:DropDownList ID="H_SaveQuestion" runat="server" /></p>
            <p>新答案：<input type="text" name="H_SaveAnswer" /></p>
            <asp:PlaceHolder ID="fieldId" runat="server"><p>电子邮件：<asp:TextBox ID="H_UserEmail" runat="server" /></p></asp:PlaceHolder>
            <p><input type="submit" name="SaveButton" value="保存" /> <asp:Button ID="returnBt2" runat="server" Text="返回" OnClick="returnBt2_Click" /></p>
        </asp:Panel>
    </asp:Panel>
    </form>
</body>
</html>
