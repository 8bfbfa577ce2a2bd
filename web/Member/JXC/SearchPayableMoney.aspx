<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_JXC_SearchPayableMoney" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>应付账款</title></head>
<body>
    <h3>应付账款</h3>
</body>
</html>
