<%@ Page Language="C#" AutoEventWireup="true" Inherits="PayReturn_TenpayApp_Error" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>财付通付款出错</title></head>
<body>
<h3>付款出错</h3>
<p>没有找到要付款的订单，或付款请求有误。</p>
<p><a href="/Member/Index.aspx">返回会员中心</a></p>
</body>
</html>
