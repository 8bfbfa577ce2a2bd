<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_PageFileList" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>选择模板文件</title></head>
<body>
    <form id="form1" runat="server">
    <script type="text/javascript">
    var obj = '<%= HttpUtility.JavaScriptStringEncode(bojText ?? "") %>', style = '<%= HttpUtility.JavaScriptStringEncode(style ?? "") %>', path = '<%= DefaultPath %>';
    function infiler(p) { location.href = 'Admin_PageFileList.aspx?style=' + style + '&obj=' + obj + '&path=' + p; return false; }
    function Clickfiler(name) { return false; }
    function Clickfile(name) { document.getElementById('FileName').value = path + '\\' + name; return false; }
    function dbClickfile(name) {
        var box = window.opener && window.opener.document.getElementById(obj);
        if (box) box.value = (path + '\\' + name).replace(/^\\/, '').replace(/\\/g, '/');
        window.close();
        return false;
    }
    </script>
    <p><asp:DropDownList ID="FileList" runat="server" /> <asp:Literal ID="conlist" runat="server" /></p>
    <div><asp:Literal ID="RootList" runat="server" /></div>
    <div><asp:Literal ID="FileNamelist" runat="server" /></div>
    <p>文件：<input type="text" id="FileName" /></p>
    </form>
</body>
</html>
