<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="SeltaRa_Admin_LabelTemplate" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>标签向导：标签模板</title>
<style type="text/css">.label_square { display: inline-block; margin: 2px; padding: 2px 6px; border: 1px solid #9ab; cursor: pointer; }</style>
<script type="text/javascript" src="Js/LabelPalette.js"></script>
<script type="text/javascript">var labelTags = { 4: "@@", 6: "{HL.Config.@@}", 7: "{HL.Label ID=\"@@\" }" }, labelEditor = "<%= TemplateContent.ClientID %>", labelTagBox = "<%= LabelName.ClientID %>";</script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>标签向导 第三步：标签模板（XSLT）</h3>
    <asp:Panel ID="Panel1" runat="server">
        <div id="bar" runat="server">预览参数：<asp:Literal ID="ParmList" runat="server" /></div>
        <p>标签：<asp:TextBox ID="LabelName" runat="server" Columns="60" />
            <asp:Button ID="ShowButton2" runat="server" Text="预 览" OnClick="ShowButton_Click" />
            <asp:Button ID="ShowButton3" runat="server" Text="源 码" OnClick="ShowButton_Click2" /></p>
        <div id="closeBar" runat="server"><asp:Button ID="closeB" runat="server" Text="关闭预览" OnClientClick="document.getElementById('preview').innerHTML='';return false;" /></div>
        <div id="preview"><asp:Literal ID="ShowPlace" runat="server" /></div>
    </asp:Panel>
    <asp:Panel ID="Panel2" runat="server">
        <asp:TextBox ID="TemplateContent" runat="server" TextMode="MultiLine" Rows="20" Columns="100" />
        <p>标签：<asp:DropDownList ID="LabelClassSelect" runat="server" AppendDataBoundItems="true" AutoPostBack="true" OnSelectedIndexChanged="select_LabelClassSelect">
            <asp:ListItem>系统标签</asp:ListItem></asp:DropDownList></p>
        <div><asp:Literal ID="SysLabel" runat="server" /></div>
        <p>参数：</p>
        <div><asp:Literal ID="ParmLabel" runat="server" /></div>
        <asp:Button ID="PreStepButton" runat="server" Text="上一步" OnClick="PreStepButton_Click" />
        <asp:Button ID="FinishButton" runat="server" Text="完 成" OnClick="FinishButton_Click" />
        <asp:Button ID="CreateLabelButton" runat="server" Text="生成静态标签页" OnClick="CreateLabel_Click" />
    </asp:Panel>
    </form>
</body>
</html>
