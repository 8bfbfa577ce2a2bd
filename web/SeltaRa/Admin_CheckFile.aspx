<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_CheckFile" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>文件校验</title></head>
<body>
    <h3>文件校验</h3>
    <p><a href="Admin_CheckFile.aspx?cmd=create" onclick="return confirm('用当前的文件重新生成校验标准吗？');">重新生成校验标准</a></p>
    <p><asp:Label ID="execute_time" runat="server" /></p>
    <asp:Literal ID="checkResult" runat="server" />
</body>
</html>
