<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="SeltaRa_CM_Ad_Update" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>添加/修改地区广告</title></head>
<body>
    <form id="form1" runat="server">
    <h3>添加/修改地区广告</h3>
    <asp:Panel ID="AddTabel" runat="server">
    <table>
        <tr><td>广告名称</td><td><asp:TextBox ID="txtAdName" runat="server" />
            <asp:RequiredFieldValidator ID="rfvAdName" runat="server" ControlToValidate="txtAdName" ErrorMessage="请填写广告名称！" EnableClientScript="false" Display="Dynamic" /></td></tr>
        <tr><td>版位</td><td><asp:DropDownList ID="ddlLocation" runat="server"><asp:ListItem>首页横幅</asp:ListItem><asp:ListItem>首页右侧</asp:ListItem><asp:ListItem>列表页顶部</asp:ListItem><asp:ListItem>列表页右侧</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>地区级别</td><td><asp:RadioButtonList ID="rblAddArea" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" RepeatLayout="Flow" OnSelectedIndexChanged="rblAddArea_SelectedIndexChanged"><asp:ListItem Value="1" Selected="True">省级</asp:ListItem><asp:ListItem Value="2">市级</asp:ListItem><asp:ListItem Value="3">区县级</asp:ListItem></asp:RadioButtonList></td></tr>
        <tr><td>地区</td><td>
            <asp:DropDownList ID="ddlAddProvince" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAddProvince_OnSelectedIndexChanged" />
            <asp:DropDownList ID="ddlAddCity" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlAddCity_OnSelectedIndexChanged" />
            <asp:DropDownList ID="ddlAddArea" runat="server" /></td></tr>
        <tr><td>开始时间</td><td><input type="text" id="txtBeginTime" runat="server" /></td></tr>
        <tr><td>结束时间</td><td><asp:TextBox ID="TxtEndTime" runat="server" />
            <asp:RequiredFieldValidator ID="rfvEndTime" runat="server" ControlToValidate="TxtEndTime" ErrorMessage="请填写结束时间！" EnableClientScript="false" Display="Dynamic" /></td></tr>
        <tr><td>链接地址</td><td><asp:TextBox ID="txtLinkUrl" runat="server" Width="400" /></td></tr>
        <tr><td>链接提示</td><td><asp:TextBox ID="txtLinkTip" runat="server" /></td></tr>
        <tr><td>图片地址</td><td><input type="text" onchange="document.getElementById('ImgUrlAdd').value=this.value;" /><asp:HiddenField ID="ImgUrlAdd" runat="server" /></td></tr>
        <tr><td>广告介绍</td><td><asp:TextBox ID="txtIntroduce" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></td></tr>
        <tr><td>启用</td><td><asp:CheckBox ID="cbEnable" runat="server" /></td></tr>
        <tr><td></td><td><asp:Button ID="ButAdd" runat="server" Text="添加" OnClick="ButAdd_Click" /> <a href="CM_Ad_Manage.aspx">返回</a></td></tr>
    </table>
    </asp:Panel>
    <asp:Panel ID="UpdateTable" runat="server">
    <table>
        <tr><td>广告名称</td><td><asp:TextBox ID="UtxtAdName" runat="server" />
            <asp:RequiredFieldValidator ID="rfvUAdName" runat="server" ControlToValidate="UtxtAdName" ErrorMessage="请填写广告名称！" EnableClientScript="false" Display="Dynamic" /></td></tr>
        <tr><td>版位</td><td><asp:DropDownList ID="UddlLocation" runat="server"><asp:ListItem>首页横幅</asp:ListItem><asp:ListItem>首页右侧</asp:ListItem><asp:ListItem>列表页顶部</asp:ListItem><asp:ListItem>列表页右侧</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>地区级别</td><td><asp:RadioButtonList ID="rblUpdateArea" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" RepeatLayout="Flow" OnSelectedIndexChanged="rblUpdateArea_SelectedIndexChanged"><asp:ListItem Value="1">省级</asp:ListItem><asp:ListItem Value="2">市级</asp:ListItem><asp:ListItem Value="3">区县级</asp:ListItem></asp:RadioButtonList></td></tr>
        <tr><td>地区</td><td>
            <asp:DropDownList ID="ddlUpdateProvince" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUpdateProvince_OnSelectedIndexChanged" />
            <asp:DropDownList ID="ddlUpdateCity" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUpdateCity_OnSelectedIndexChanged" />
            <asp:DropDownList ID="ddlUpdateArea" runat="server" /></td></tr>
        <tr><td>开始时间</td><td><asp:TextBox ID="UtxtBeginDate" runat="server" /></td></tr>
        <tr><td>结束时间</td><td><asp:TextBox ID="UtxtEndDate" runat="server" />
            <asp:RequiredFieldValidator ID="rfvUEndDate" runat="server" ControlToValidate="UtxtEndDate" ErrorMessage="请填写结束时间！" EnableClientScript="false" Display="Dynamic" /></td></tr>
        <tr><td>链接地址</td><td><asp:TextBox ID="UtxtLinkUrl" runat="server" Width="400" /></td></tr>
        <tr><td>链接提示</td><td><asp:TextBox ID="UtxtLinkTip" runat="server" /></td></tr>
        <tr><td>图片</td><td><asp:Image ID="PrevImg" runat="server" /><input type="text" onchange="document.getElementById('ImgUrlUpdate').value=this.value;" /><asp:HiddenField ID="ImgUrlUpdate" runat="server" /></td></tr>
        <tr><td>广告介绍</td><td><asp:TextBox ID="UtxtIntro" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></td></tr>
        <tr><td>启用</td><td><asp:CheckBox ID="UcbEnable" runat="server" /></td></tr>
        <tr><td></td><td><asp:Button ID="BtnUpdate" runat="server" Text="修改" OnClick="BtnUpdate_Click" /> <a href="CM_Ad_Manage.aspx">返回</a></td></tr>
    </table>
    </asp:Panel>
    <script type="text/javascript">
    function SelectDate(box, format) { var v = prompt('日期 (' + format + ')', box.value); if (v != null) box.value = v; }
    </script>
    </form>
</body>
</html>
