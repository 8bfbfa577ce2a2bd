<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_JXC_ProfitManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>利润管理</title></head>
<body>
    <h3>利润管理</h3>
</body>
</html>
