<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_JXC_OverduePayableMoney" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>过期应付账款</title></head>
<body>
    <h3>过期应付账款</h3>
</body>
</html>
