<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="SeltaRa_Admin_Template" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>模板编辑</title>
<style type="text/css">.label_square { display: inline-block; margin: 2px; padding: 2px 6px; border: 1px solid #9ab; cursor: pointer; }</style>
<script type="text/javascript" src="Js/LabelPalette.js"></script>
<script type="text/javascript">var labelTags = { 0: "{HL.Config.@@}", 1: "{HL.Label ID=\"@@\" }", 2: "{HL.PageLabel ID=\"@@\" }", 3: "{HL.Config.IndexCss}" }, labelEditor = "<%= TemplateContent.ClientID %>";</script>
</head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="TemplateTitle" runat="server" Text="新建模板" /><asp:Literal ID="EditTemplateTitle" runat="server" Text="修改模板" /></h3>
    <p><a href="Admin_ManageTemplate.aspx">模板管理</a></p>
    <p>位置：<asp:Literal ID="TemPath" runat="server" /> <asp:Literal ID="TemplateFileName" runat="server" /></p>
    <p>文件名：<asp:TextBox ID="TemplateName" runat="server" />.html
        <asp:RequiredFieldValidator ID="rfv1" runat="server" ControlToValidate="TemplateName" ErrorMessage="请输入文件名" />
        <asp:Literal ID="TemNameMsg" runat="server" Text="（不含后缀）" /></p>
    <asp:TextBox ID="TemplateContent" runat="server" TextMode="MultiLine" Rows="25" Columns="120" />
    <p>标签：<asp:DropDownList ID="LabelClassSelect" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="select_LabelClassSelect">
        <asp:ListItem>全部标签</asp:ListItem></asp:DropDownList></p>
    <div><asp:Literal ID="LabelList" runat="server" /></div>
    <p>页面标签：<asp:DropDownList ID="PageLabelClassSelect" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="BindPageLabel_Change">
        <asp:ListItem>全部分页标签</asp:ListItem></asp:DropDownList></p>
    <div><asp:Literal ID="PageLabelList" runat="server" /></div>
    <p>系统标签：</p>
    <div><asp:Literal ID="SysLabell" runat="server" /></div>
    <asp:Button ID="ButViewModify" runat="server" Text="预 览" CausesValidation="false" OnClientClick="window.open('Admin_TemplateView.aspx?Dir={0}');return false;" />
    <asp:Button ID="SaveTemplateButton" runat="server" Text="保 存" OnClick="SaveTemplateButton_Click" />
    </form>
</body>
</html>
