<%@ Page Language="C#" AutoEventWireup="true" Inherits="Error_FileNotFound" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>页面不存在</title></head>
<body>
    <h3>404 - 您访问的页面不存在</h3>
    <p><a href="/index.aspx">返回首页</a></p>
</body>
</html>
