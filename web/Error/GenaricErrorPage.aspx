<%@ Page Language="C#" AutoEventWireup="true" Inherits="Error_GenaricErrorPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>出错了</title></head>
<body>
    <h3>对不起，页面出错了</h3>
    <div id="errorinfo" runat="server"></div>
    <p><a href="/index.aspx">返回首页</a></p>
</body>
</html>
