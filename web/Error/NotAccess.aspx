<%@ Page Language="C#" AutoEventWireup="true" Inherits="Error_NotAccess" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>禁止访问</title></head>
<body>
    <h3>您没有访问此页面的权限</h3>
    <p><a href="/index.aspx">返回首页</a></p>
</body>
</html>
