<%@ Page Language="C#" AutoEventWireup="true" Inherits="Credit_Identify_user" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>个人身份认证</title>
    <script type="text/javascript">
        function ShowUpdatePic(f) { document.getElementById('frontName').innerHTML = f.value; return true; }
        function ShowUpdatePicBack(f) { document.getElementById('backName').innerHTML = f.value; return true; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>个人身份认证</h3>
    <p><asp:Label ID="err_tips" runat="server" /></p>
    <table>
        <tr><td>用户名：</td><td><asp:Label ID="UserName" runat="server" /></td></tr>
        <tr><td>真实姓名：</td><td><asp:TextBox ID="TxtU_TrueName" runat="server" /></td></tr>
        <tr><td>身份证号码：</td><td><asp:TextBox ID="TxtU_IDCard" runat="server" /></td></tr>
        <tr><td>性别：</td><td><asp:RadioButtonList ID="RadioU_UserSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Value="0">男</asp:ListItem><asp:ListItem Value="1">女</asp:ListItem>
        </asp:RadioButtonList></td></tr>
        <tr><td>手机：</td><td><asp:TextBox ID="TxtU_MobilePhone" runat="server" /></td></tr>
        <tr><td>固定电话：</td><td><asp:TextBox ID="Txt_HomePhone" runat="server" /></td></tr>
        <tr><td>电子邮件：</td><td><asp:TextBox ID="Email" runat="server" /></td></tr>
        <tr><td>身份证正面：</td><td><img id="IDCardImg" runat="server" src="/images/show_nopic.gif" alt="" width="120" />
            <asp:FileUpload ID="fuIDCardImg" runat="server" /> <span id="frontName"></span><asp:HiddenField ID="hfIDCardImg" runat="server" /></td></tr>
        <tr><td>身份证背面：</td><td><img id="IDCardImgBack" runat="server" src="/images/show_nopic.gif" alt="" width="120" />
            <asp:FileUpload ID="fuIDCardImgBack" runat="server" /> <span id="backName"></span><asp:HiddenField ID="hfIDCardImgBack" runat="server" /></td></tr>
    </table>
    <p>（图片格式为JPG、GIF、PNG，不超过120K）</p>
    <asp:Button ID="SaveInfo" runat="server" Text="提交认证资料" OnClick="SaveInfo_Click" />
    </form>
</body>
</html>
