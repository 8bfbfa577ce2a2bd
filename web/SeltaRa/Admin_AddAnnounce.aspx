<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="SeltaRa_Admin_AddAnnounce" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>添加/修改公告</title></head>
<body>
    <form id="form1" runat="server">
    <h3>添加/修改公告</h3>
    <table>
        <tr><td>标题</td><td><asp:TextBox ID="txtTitle" runat="server" Width="400" /></td></tr>
        <tr><td>类型</td><td><asp:DropDownList ID="droptype" runat="server">
            <asp:ListItem Value="0">首页公告</asp:ListItem>
            <asp:ListItem Value="1">频道公告</asp:ListItem>
            <asp:ListItem Value="2">会员公告</asp:ListItem>
        </asp:DropDownList></td></tr>
        <tr><td>重要</td><td><asp:DropDownList ID="dropImportant" runat="server">
            <asp:ListItem Value="0">普通</asp:ListItem>
            <asp:ListItem Value="1">重要</asp:ListItem>
        </asp:DropDownList></td></tr>
        <tr><td>内容</td><td><asp:TextBox ID="txtcontent" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></td></tr>
        <tr><td>发布人</td><td><asp:TextBox ID="txtzuozhe" runat="server" /></td></tr>
        <tr><td>开始日期</td><td><asp:TextBox ID="txtBeginDate" runat="server" /></td></tr>
        <tr><td>结束日期</td><td><asp:TextBox ID="txtEndDate" runat="server" /></td></tr>
        <tr><td></td><td>
            <asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
            <asp:Button ID="Button2" runat="server" Text="修改" OnClick="Button2_Click" />
            <a href="Admin_Announce.aspx">返回</a>
        </td></tr>
    </table>
    <script type="text/javascript">
    // the date picker: asks for the date in the box
    function show_cele_date(box) { var v = prompt('日期 (yyyy-MM-dd)', box.value); if (v != null) box.value = v; }
    </script>
    </form>
</body>
</html>
