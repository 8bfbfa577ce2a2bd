<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_ProductEdits" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>编辑商品</title></head>
<body>
    <form id="form1" runat="server">
    <h3>编辑商品</h3>
    <p>商品编号：<%= ProductID %></p>
    </form>
</body>
</html>
