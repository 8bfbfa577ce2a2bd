<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_TemProjectInstall" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>安装模板方案</title>
<style type="text/css">.floer, .floer2, .filel { padding: 2px; } .floer2 { font-weight: bold; }</style>
<script type="text/javascript">
function infiler(path) { location.href = "Admin_TemProjectInstall.aspx?obj=<%= Server.UrlEncode(bojText) %>&style=<%= Server.UrlEncode(style) %>&path=" + path; return false; }
function Clickfiler(name) { return false; }
function Clickfile(name) { document.getElementById("<%= filename.ClientID %>").value = "<%= DefaultPath %>\\" + name; return false; }
</script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>安装模板方案</h3>
    <p>目录：<asp:DropDownList ID="FileList" runat="server" /> <asp:Label ID="conlist" runat="server" /></p>
    <table><tr>
        <td valign="top"><asp:Literal ID="RootList" runat="server" /></td>
        <td valign="top"><asp:Literal ID="FileNamelist" runat="server" /></td>
    </tr></table>
    <p>方案文件：<asp:TextBox ID="filename" runat="server" Columns="60" /> <asp:Button ID="OK" runat="server" Text="安 装" OnClick="InstallButton_OnClick" /></p>
    </form>
</body>
</html>
