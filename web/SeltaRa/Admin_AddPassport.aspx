<%@ Page Language="C#" AutoEventWireup="true" Inherits="JALMENO.Admin.SeltaRa_Admin_AddPassport" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>会员资料</title></head>
<body>
    <form id="form1" runat="server">
    <asp:Panel ID="AddPanel" runat="server">
        <h3>添加会员</h3>
        <p>用户名：<asp:TextBox ID="Add_UserName" runat="server" /></p>
        <p>会员组：<asp:DropDownList ID="Add_UserGroupName" runat="server" /></p>
        <p>密码：<asp:TextBox ID="Add_UserPassword" runat="server" TextMode="Password" /></p>
        <p>性别：<asp:RadioButtonList ID="Add_Sex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Value="0" Selected="True">男</asp:ListItem><asp:ListItem Value="1">女</asp:ListItem><asp:ListItem Value="2">保密</asp:ListItem>
        </asp:RadioButtonList></p>
        <p>电子邮件：<asp:TextBox ID="Add_Email" runat="server" /></p>
        <p>状态：<asp:RadioButtonList ID="Add_IsLocked" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Value="0" Selected="True">正常</asp:ListItem><asp:ListItem Value="1">锁定</asp:ListItem>
        </asp:RadioButtonList></p>
        <p>密码提示问题：<asp:DropDownList ID="Add_UserQuestion" runat="server" /></p>
        <p>提示答案：<asp:TextBox ID="Add_Answer" runat="server" /></p>
        <p>积分：<asp:TextBox ID="Add_UserEP" runat="server" Text="0" /></p>
        <p>余额：<asp:TextBox ID="Add_Balance" runat="server" Text="0" /></p>
        <asp:Button ID="Add_UserDetailButton" runat="server" Text="添加" OnClick="Add_OnClick" />
    </asp:Panel>
    <asp:Panel ID="EditPanel" runat="server">
        <h3>修改会员</h3>
        <p>用户名：<asp:Label ID="LabUserName" runat="server" /></p>
        <p>会员组：<asp:DropDownList ID="Edit_UserGroupName" runat="server" /></p>
        <p>密码：<asp:TextBox ID="Edit_UserPassword" runat="server" TextMode="Password" />（不修改请留空）</p>
        <p>性别：<asp:RadioButtonList ID="Edit_Sex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Value="0">男</asp:ListItem><asp:ListItem Value="1">女</asp:ListItem><asp:ListItem Value="2">保密</asp:ListItem>
        </asp:RadioButtonList></p>
        <p>电子邮件：<asp:TextBox ID="Edit_Email" runat="server" /></p>
        <p>密码提示问题：<asp:DropDownList ID="Edit_UserQuestion" runat="server" /></p>
        <p>提示答案：<asp:TextBox ID="Edit_Answer" runat="server" TextMode="Password" />（不修改请留空）</p>
        <p>状态：<asp:RadioButtonList ID="Edit_IsLocked" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Value="0">正常</asp:ListItem><asp:ListItem Value="1">锁定</asp:ListItem>
        </asp:RadioButtonList></p>
        <p>积分：<asp:TextBox ID="Edit_UserEP" runat="server" /></p>
        <p>余额：<asp:TextBox ID="Edit_Balance" runat="server" /></p>
        <asp:Button ID="UserDetailButton" runat="server" Text="保存" OnClick="Edit_OnClick" />
    </asp:Panel>
    <asp:Panel ID="ShowPanel" runat="server">
        <h3>会员资料</h3>
        <p>用户名：<asp:Literal ID="UserName" runat="server" /></p>
        <p>会员组：<asp:Label ID="UserGroupName" runat="server" /></p>
        <p>密码：<asp:Literal ID="UserPassword" runat="server" /></p>
        <p>性别：<asp:Literal ID="Sex" runat="server" /></p>
        <p>电子邮件：<asp:Literal ID="Email" runat="server" /></p>
        <p>密码提示问题：<asp:Literal ID="UserQuestion" runat="server" /></p>
        <p>提示答案：<asp:Literal ID="Answer" runat="server" /></p>
        <p>积分：<asp:Literal ID="UserEP" runat="server" /></p>
        <p>余额：<asp:Literal ID="Balance" runat="server" /></p>
    </asp:Panel>
    </form>
</body>
</html>
