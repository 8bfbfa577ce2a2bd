<%@ Page Language="C#" AutoEventWireup="true" Inherits="Message" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>留言</title></head>
<body>
    <form id="form1" runat="server">
    <h3>给我们留言</h3>
    <table class="form">
        <tr><td>标题：</td><td><asp:TextBox ID="titleBox" runat="server" /></td></tr>
        <tr><td>联系人：</td><td><asp:TextBox ID="ContactMenBox" runat="server" />
            <asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                <asp:ListItem Value="0" Text="先生" Selected="True" />
                <asp:ListItem Value="1" Text="女士" />
            </asp:RadioButtonList></td></tr>
        <tr><td>公司名称：</td><td><asp:TextBox ID="CompanyNameBox" runat="server" /></td></tr>
        <tr><td>地址：</td><td><asp:TextBox ID="AddressBox" runat="server" /></td></tr>
        <tr><td>电话：</td><td><asp:TextBox ID="TelPhoneBox" runat="server" /></td></tr>
        <tr><td>住宅电话：</td><td><asp:TextBox ID="HomeTelBox" runat="server" /></td></tr>
        <tr><td>传真：</td><td><asp:TextBox ID="FacsimileBox" runat="server" /></td></tr>
        <tr><td>网址：</td><td><asp:TextBox ID="WebsiteBox" runat="server" /></td></tr>
        <tr><td>电子邮件：</td><td><asp:TextBox ID="EmailBox" runat="server" /></td></tr>
        <tr><td>内容：</td><td><asp:TextBox ID="ContentBox" runat="server" TextMode="MultiLine" Rows="6" Columns="50" /></td></tr>
        <tr><td></td><td><asp:Button ID="Button1" runat="server" Text="提交" OnClick="Button1_Click" /></td></tr>
    </table>
    </form>
</body>
</html>
