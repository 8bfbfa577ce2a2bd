<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Client_RemindManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>预约提醒管理</title></head>
<body>
    <form id="form1" runat="server">
    <asp:Panel ID="pnlManage" runat="server">
        <h3>预约提醒管理</h3>
        <p>提醒时间 <asp:DropDownList ID="ddlDate" runat="server">
                <asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="10">最近10天</asp:ListItem><asp:ListItem Value="30">前后一个月</asp:ListItem>
            </asp:DropDownList>
            状态 <asp:DropDownList ID="ddlStatus" runat="server">
                <asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="0">未处理</asp:ListItem><asp:ListItem Value="1">已处理</asp:ListItem>
            </asp:DropDownList>
            从 <asp:TextBox ID="txtBeginTime" runat="server" Columns="10" /> 到 <asp:TextBox ID="txtEndTime" runat="server" Columns="10" />
            客户名称 <asp:TextBox ID="txtSearchClientName" runat="server" />
            <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" /></p>
        <asp:GridView ID="gvManage" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnRowDataBound="gvManage_RowDataBound" OnPageIndexChanging="gvManage_PageIndexChanging" EmptyDataText="没有预约提醒">
            <Columns>
                <asp:BoundField HeaderText="客户名称" DataField="ClientName" />
                <asp:BoundField HeaderText="联系人" DataField="CorrelativeContacter" />
                <asp:TemplateField HeaderText="联系方式"><ItemTemplate><%# GetDictionaryTitle(Eval("RelationType").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="提醒时间" DataField="RemindTime" />
                <asp:TemplateField HeaderText="提醒方式"><ItemTemplate>
                    <asp:HiddenField ID="hfEmail" runat="server" Value='<%# Convert.ToBoolean(Eval("RemindByEmail")) %>' />
                    <asp:HiddenField ID="hfMobile" runat="server" Value='<%# Convert.ToBoolean(Eval("RemindBySms")) %>' />
                    <asp:Image ID="imgEmail" runat="server" AlternateText="" /><asp:Image ID="imgMobile" runat="server" AlternateText="" />
                </ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="状态"><ItemTemplate><%# GetResult(Convert.ToBoolean(Eval("Status")).ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <a href="Admin_Client_RemindManage.aspx?action=checkinfo&amp;RemindId=<%# Eval("RemindId") %>">查看</a>
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Literal ID="ltrPagePanel" runat="server" />
    </asp:Panel>
    <asp:Panel ID="pnlCheckInfo" runat="server">
        <h3>预约提醒</h3>
        <table>
            <tr><td>客户</td><td><asp:Label ID="lblClientName" runat="server" /></td></tr>
            <tr><td>联系人</td><td><asp:Label ID="lblCorrelativeContacter" runat="server" /></td></tr>
            <tr><td>联系方式</td><td><asp:Label ID="lblRelationType" runat="server" /></td></tr>
            <tr><td>提醒内容</td><td><asp:Label ID="lblRemindContent" runat="server" /></td></tr>
            <tr><td>创建时间</td><td><asp:Label ID="lblCreateTime" runat="server" /></td></tr>
            <tr><td>提醒时间</td><td><asp:Label ID="lblRemindTime" runat="server" /></td></tr>
            <tr><td>创建人</td><td><asp:Label ID="lblCreater" runat="server" /></td></tr>
            <tr><td>处理结果</td><td><asp:Label ID="lblResult" runat="server" /></td></tr>
            <tr><td>提醒方式</td><td><asp:Label ID="lblRemindFashion" runat="server" /></td></tr>
        </table>
        <p><a href="Admin_Client_RemindManage.aspx">返回</a></p>
    </asp:Panel>
    </form>
</body>
</html>
