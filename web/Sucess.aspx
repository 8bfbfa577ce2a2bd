<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sucess" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>操作成功</title></head>
<body>
    <h3>操作成功！</h3>
    <p><a href="/index.aspx">返回首页</a></p>
</body>
</html>
