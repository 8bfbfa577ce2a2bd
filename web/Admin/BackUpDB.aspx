<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_BackUpDB" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>数据库备份与还原</title></head>
<body>
    <form id="form1" runat="server">
    <h3>备份数据库</h3>
    <p>备份目录（网站下）：<asp:TextBox ID="BackUpDir" runat="server" Text="Backup" /></p>
    <p>备份文件名：<asp:TextBox ID="BackUpName" runat="server" />.bak</p>
    <p><asp:Button ID="Btn_BackUp" runat="server" Text="备份" OnClick="Btn_BackUp_Click" /> <asp:Label ID="lblbackup" runat="server" /></p>
    <h3>还原数据库</h3>
    <p>备份文件（网站路径）：<asp:TextBox ID="RestoreDBName" runat="server" /></p>
    <p>数据库服务器：<asp:TextBox ID="R_DBSource" runat="server" /></p>
    <p>数据库用户：<asp:TextBox ID="R_DBUser" runat="server" /></p>
    <p>数据库密码：<asp:TextBox ID="R_DBPassword" runat="server" TextMode="Password" /></p>
    <p><asp:Button ID="Btn_RestoreDB" runat="server" Text="还原" OnClick="Btn_RestoreDB_Click" /> <asp:Label ID="lblRestore" runat="server" /></p>
    </form>
</body>
</html>
