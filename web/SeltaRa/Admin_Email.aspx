<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="SeltaRa_Admin_Email" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>邮件列表</title></head>
<body>
    <form id="form1" runat="server">
    <script type="text/javascript">
    function SelectSendType(id) {
        var type = '', boxes = document.getElementById(id).getElementsByTagName('input');
        for (var i = 0; i < boxes.length; i++) if (boxes[i].checked) type = boxes[i].value;
        var rows = { username: 'rowUser', group: 'rowGroup', email: 'rowEmail' };
        for (var t in rows) document.getElementById(rows[t]).style.display = t == type ? '' : 'none';
    }
    function SelectUser(id) {
        window.open('Admin_SourceList.aspx?DefaultValue=' + encodeURIComponent(document.getElementById(id).value), id, 'width=600,height=450,scrollbars=yes');
    }
    </script>
    <h3>邮件列表</h3>
    <p><a href="Admin_Email.aspx">发送邮件</a> | <a href="Admin_Email.aspx?Action=Export">导出会员邮件</a> | <a href="Admin_Email.aspx?Action=SearchEmail">查找会员邮件</a></p>
    <asp:Panel ID="Sendlist" runat="server">
        <table>
            <tr><td>收件人</td><td><asp:RadioButtonList ID="SendtoSelect" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="all">全部会员</asp:ListItem>
                <asp:ListItem Value="username">指定会员</asp:ListItem>
                <asp:ListItem Value="group">指定会员组</asp:ListItem>
                <asp:ListItem Value="email">指定邮件地址</asp:ListItem>
            </asp:RadioButtonList></td></tr>
            <tr id="rowUser"><td>会员（用逗号分隔）</td><td><asp:TextBox ID="SendUserList" runat="server" Width="400" /> <input type="button" id="ShowUserList" runat="server" value="选择会员" /></td></tr>
            <tr id="rowGroup"><td>会员组</td><td><asp:ListBox ID="SendGroup" runat="server" SelectionMode="Multiple" DataTextField="GroupName" DataValueField="GroupID" Rows="5" /></td></tr>
            <tr id="rowEmail"><td>邮件地址（用逗号分隔）</td><td><asp:TextBox ID="SendEmailList" runat="server" Width="400" /></td></tr>
            <tr><td>邮件标题</td><td><asp:TextBox ID="EmailTitle" runat="server" Width="400" /></td></tr>
            <tr><td>邮件内容</td><td><asp:TextBox ID="EmailContent" runat="server" TextMode="MultiLine" Rows="10" Columns="60" /></td></tr>
            <tr><td>发件人</td><td><asp:TextBox ID="EmailSender" runat="server" /></td></tr>
            <tr><td>发件人邮箱</td><td><asp:TextBox ID="SenderEmailAddress" runat="server" /></td></tr>
        </table>
        <p><asp:Button ID="SendEmailButton" runat="server" Text="发送" OnClick="SendEmailButton_Click" /></p>
    </asp:Panel>
    <asp:Panel ID="SendResult" runat="server" Visible="false">
        <asp:Label ID="EmailSuccess" runat="server" Visible="false" Text="邮件发送成功！" />
        <asp:Label ID="EmailFail" runat="server" Visible="false" Text="邮件发送失败！" />
    </asp:Panel>
    <asp:Panel ID="MailList" runat="server">
        <p>选择要导出邮件地址的会员组：</p>
        <asp:CheckBoxList ID="Group" runat="server" AppendDataBoundItems="true" DataTextField="GroupName" DataValueField="GroupID" RepeatDirection="Horizontal">
            <asp:ListItem Value="all">全部会员</asp:ListItem>
        </asp:CheckBoxList>
        <p><asp:Button ID="Button1" runat="server" Text="导出" OnClick="Button1_Click" /></p>
    </asp:Panel>
    <asp:Panel ID="SearchEmail" runat="server" Visible="false">
        <p>
            <asp:DropDownList ID="SearchType" runat="server">
                <asp:ListItem Value="UserName">用户名</asp:ListItem>
                <asp:ListItem Value="Email">电子邮件</asp:ListItem>
            </asp:DropDownList>
            <asp:TextBox ID="SearchKey" runat="server" />
            <asp:Button ID="SearchEmailButton" runat="server" Text="查找" OnClick="SearchEmailButton_Click" />
        </p>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EmptyDataText="没有找到会员">
            <Columns>
                <asp:BoundField DataField="UserID" HeaderText="ID" />
                <asp:BoundField DataField="UserName" HeaderText="用户名" />
                <asp:BoundField DataField="Email" HeaderText="电子邮件" />
            </Columns>
        </asp:GridView>
    </asp:Panel>
    </form>
</body>
</html>
