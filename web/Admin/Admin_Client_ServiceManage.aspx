<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Client_ServiceManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>服务记录管理</title></head>
<body>
    <form id="form1" runat="server">
    <asp:Panel ID="pnlManage" runat="server">
        <h3>服务记录管理</h3>
        <p>服务时间 <asp:DropDownList ID="ddlDate" runat="server">
                <asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="10">最近10天</asp:ListItem>
                <asp:ListItem Value="30">前后一个月</asp:ListItem><asp:ListItem Value="month">本月</asp:ListItem>
            </asp:DropDownList>
            类型 <asp:DropDownList ID="ddlSearchServiceType" runat="server" />
            方式 <asp:DropDownList ID="ddlSearchServiceMode" runat="server" />
            结果 <asp:DropDownList ID="ddlSearchServiceResult" runat="server" />
            从 <asp:TextBox ID="txtBeginTime" runat="server" Columns="10" /> 到 <asp:TextBox ID="txtEndTime" runat="server" Columns="10" />
            客户名称 <asp:TextBox ID="txtSearchClientName" runat="server" />
            标题 <asp:TextBox ID="txtSearchServiceTitle" runat="server" />
            <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" /></p>
        <asp:GridView ID="gvManage" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnRowDataBound="gvManage_RowDataBound" OnPageIndexChanging="gvManage_PageIndexChanging" EmptyDataText="没有服务记录">
            <Columns>
                <asp:BoundField HeaderText="标题" DataField="ServiceTitle" />
                <asp:BoundField HeaderText="客户名称" DataField="ClientName" />
                <asp:TemplateField HeaderText="类型"><ItemTemplate><%# GetDictionaryTitle(Eval("ServiceType").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="方式"><ItemTemplate><%# GetDictionaryTitle(Eval("ServiceMode").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="服务时间" DataField="ServiceTime" />
                <asp:TemplateField HeaderText="结果"><ItemTemplate><%# GetDictionaryTitle(Eval("ServiceResult").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <a href="Admin_Client_ServiceManage.aspx?action=checkinfo&amp;serviceItemID=<%# Eval("ItemID") %>">查看</a>
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Literal ID="ltrPagePanel" runat="server" />
    </asp:Panel>
    <asp:Panel ID="pnlCheckInfo" runat="server">
        <h3>服务记录</h3>
        <table>
            <tr><td>标题</td><td><asp:Label ID="lblServiceTitle" runat="server" /></td></tr>
            <tr><td>客户</td><td><asp:Label ID="lblClientName" runat="server" /></td></tr>
            <tr><td>联系人</td><td><asp:Label ID="lblContacter" runat="server" /></td></tr>
            <tr><td>服务类型</td><td><asp:Label ID="lblServiceType" runat="server" /></td></tr>
            <tr><td>服务方式</td><td><asp:Label ID="lblServiceMode" runat="server" /></td></tr>
            <tr><td>服务时间</td><td><asp:Label ID="lblServiceTime" runat="server" /></td></tr>
            <tr><td>花费时间</td><td><asp:Label ID="lblTakeTime" runat="server" /></td></tr>
            <tr><td>服务内容</td><td><asp:Label ID="lblServiceContent" runat="server" /></td></tr>
            <tr><td>服务结果</td><td><asp:Label ID="lblServiceResult" runat="server" /></td></tr>
            <tr><td>备注</td><td><asp:Label ID="lblRemark" runat="server" /></td></tr>
            <tr><td>记录人</td><td><asp:Label ID="lblInputer" runat="server" /></td></tr>
        </table>
        <p><a href="Admin_Client_ServiceManage.aspx">返回</a></p>
    </asp:Panel>
    </form>
</body>
</html>
