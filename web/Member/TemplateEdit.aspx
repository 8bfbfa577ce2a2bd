<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_TemplateEdit" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>店铺模板</title></head>
<body>
    <h3>店铺模板</h3>
    <p>选择一种风格装修您的店铺：</p>
    <ul>
        <li><a href="../Store/ShopEdit.aspx?tag=isSelect&amp;cssID=0">默认风格</a></li>
        <li><a href="../Store/ShopEdit.aspx?tag=isSelect&amp;cssID=1">蓝色风格</a></li>
        <li><a href="../Store/ShopEdit.aspx?tag=isSelect&amp;cssID=2">绿色风格</a></li>
    </ul>
</body>
</html>
