<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_MenuRight" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>授权信息</title></head>
<body>
    <% if (isright == "1") { %>
    <p id="regState" class="registered">本系统已授权。</p>
    <% } else { %>
    <p id="regState" class="unregistered">本系统未注册授权，请联系软件提供商获取授权。</p>
    <% } %>
</body>
</html>
