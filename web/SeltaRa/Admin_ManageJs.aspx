<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="SeltaRa_Admin_ManageJs" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>广告模板</title></head>
<body>
    <form id="form1" runat="server">
    <h3>广告版位模板</h3>
    <asp:Panel ID="Panel1" runat="server">
        <table>
            <tr><th>模板</th><th>大小(K)</th><th>操作</th></tr>
            <tr><td>横幅</td><td><%= FileSize1 %></td><td><a href="Admin_ManageJs.aspx?ZoneType=ADTemplate/Template_Banner.js">修改</a></td></tr>
            <tr><td>弹出</td><td><%= FileSize2 %></td><td><a href="Admin_ManageJs.aspx?ZoneType=ADTemplate/Template_Pop.js">修改</a></td></tr>
            <tr><td>随屏移动</td><td><%= FileSize3 %></td><td><a href="Admin_ManageJs.aspx?ZoneType=ADTemplate/Template_Move.js">修改</a></td></tr>
            <tr><td>固定位置</td><td><%= FileSize4 %></td><td><a href="Admin_ManageJs.aspx?ZoneType=ADTemplate/Template_Fixed.js">修改</a></td></tr>
            <tr><td>漂浮</td><td><%= FileSize5 %></td><td><a href="Admin_ManageJs.aspx?ZoneType=ADTemplate/Template_Float.js">修改</a></td></tr>
            <tr><td>代码</td><td><%= FileSize6 %></td><td><a href="Admin_ManageJs.aspx?ZoneType=ADTemplate/Template_Code.js">修改</a></td></tr>
        </table>
    </asp:Panel>
    <asp:Panel ID="Panel2" runat="server" Visible="false">
        <asp:TextBox ID="TxtCode" runat="server" TextMode="MultiLine" Rows="30" Columns="120" />
        <p>
            <asp:Button ID="Button2" runat="server" Text="保存" OnClick="Button2_Click" />
            <asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
        </p>
    </asp:Panel>
    </form>
</body>
</html>
