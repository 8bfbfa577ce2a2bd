<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="SeltaRa_Admin_AddLabel" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>标签向导：基本设置</title>
<script type="text/javascript">
function display_labelTemplate(value, connId) { document.getElementById("connRow").style.display = value == "static" ? "none" : ""; }
function ShowLabelType(value) { document.getElementById("staticRow").style.display = value == "static" ? "" : "none"; }
</script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>标签向导 第一步：基本设置</h3>
    <p><a href="Admin_Lable.aspx">标签管理</a> <asp:DropDownList ID="GoToStep" runat="server" Visible="false" /></p>
    <table>
        <tr><td>标签名称</td><td><asp:TextBox ID="LabelName" runat="server" /> <asp:Label ID="LabelNameErr" runat="server" /></td></tr>
        <tr><td>标签分类</td><td><asp:TextBox ID="LabelClass" runat="server" />
            <asp:DropDownList ID="LabelClassSelect" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="">选择已有分类</asp:ListItem></asp:DropDownList>
            <asp:Label ID="LabelClassErr" runat="server" /></td></tr>
        <tr><td>模板类型</td><td><asp:DropDownList ID="LabelTemplateType" runat="server">
            <asp:ListItem Value="simple">普通模板</asp:ListItem><asp:ListItem Value="programe">XSLT 程序模板</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>标签说明</td><td><asp:TextBox ID="LabelIntro" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></td></tr>
        <tr><td>数据来源</td><td><asp:DropDownList ID="LabelDataSourceSet" runat="server">
            <asp:ListItem Value="static">静态内容</asp:ListItem><asp:ListItem Value="sql">数据库查询</asp:ListItem></asp:DropDownList></td></tr>
        <tr id="connRow"><td>连接字符串</td><td><asp:TextBox ID="LabelDataSourceConn" runat="server" Columns="60" />（空：本站数据库）</td></tr>
        <tr><td>缓存时间</td><td><asp:TextBox ID="LabelCacheTime" runat="server" Text="0" /> 秒</td></tr>
        <tr><td>输出方式</td><td><asp:DropDownList ID="LabelOutPutType" runat="server">
            <asp:ListItem Value="activity">动态输出</asp:ListItem><asp:ListItem Value="static">静态输出</asp:ListItem></asp:DropDownList></td></tr>
        <tr id="staticRow"><td>静态文件</td><td>/Label/LabelOutPut/<asp:TextBox ID="StaticLabelOutPutName" runat="server" />.<asp:DropDownList ID="StaticLabelOutPutType" runat="server">
            <asp:ListItem>js</asp:ListItem><asp:ListItem>html</asp:ListItem><asp:ListItem>htm</asp:ListItem></asp:DropDownList></td></tr>
    </table>
    <asp:Button ID="NextSetp" runat="server" Text="下一步" OnClick="NextSetp_Click" />
    <asp:Button ID="SaveButton" runat="server" Text="保 存" Visible="false" OnClick="SaveButton_Click" />
    <asp:Literal ID="show_label_type_js" runat="server" />
    <script type="text/javascript">display_labelTemplate(document.getElementById("<%= LabelDataSourceSet.ClientID %>").value);</script>
    </form>
</body>
</html>
