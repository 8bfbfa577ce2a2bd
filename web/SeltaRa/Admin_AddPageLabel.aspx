<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="MelneNex.Web.SeltaRa_Admin_AddPageLabel" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>页面标签</title>
<script type="text/javascript" src="Js/LabelPalette.js"></script>
<script type="text/javascript">var labelTags = { 0: "{HL.Config.@@}" }, labelEditor = "<%= TemplateContent.ClientID %>";</script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>页面标签</h3>
    <p><a href="Admin_PageLable.aspx">页面标签管理</a></p>
    <table>
        <tr><td>标签名称</td><td><asp:TextBox ID="LabelName" runat="server" /> <asp:Label ID="LabelNameErr" runat="server" /></td></tr>
        <tr><td>标签分类</td><td><asp:TextBox ID="LabelClass" runat="server" />
            <asp:DropDownList ID="LabelClassSelect" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">选择已有分类</asp:ListItem></asp:DropDownList>
            <asp:Label ID="LabelClassErr" runat="server" /></td></tr>
        <tr><td>标签内容</td><td><asp:Label ID="temErr" runat="server" /><asp:TextBox ID="TemplateContent" runat="server" TextMode="MultiLine" Rows="15" Columns="100" /></td></tr>
    </table>
    <asp:Button ID="submit" runat="server" Text="添 加" OnClick="onClick_submit" />
    </form>
</body>
</html>
