<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Client_AnnalManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>联系记录管理</title></head>
<body>
    <form id="form1" runat="server">
    <asp:Panel ID="pnlManage" runat="server">
        <h3>联系记录管理</h3>
        <p>时间 <asp:DropDownList ID="ddlDate" runat="server">
                <asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="today">今天</asp:ListItem>
                <asp:ListItem Value="week">本周</asp:ListItem><asp:ListItem Value="weeklast">上周</asp:ListItem>
                <asp:ListItem Value="month">本月</asp:ListItem><asp:ListItem Value="monthlast">上月</asp:ListItem>
            </asp:DropDownList>
            从 <asp:TextBox ID="txtBeginTime" runat="server" Columns="10" /> 到 <asp:TextBox ID="txtEndTime" runat="server" Columns="10" />
            客户名称 <asp:TextBox ID="txtSearchClientName" runat="server" />
            联系方式 <asp:DropDownList ID="ddlSearchRelationType" runat="server" />
            <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" /></p>
        <asp:GridView ID="gvManage" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnRowDataBound="gvManage_RowDataBound" OnPageIndexChanging="gvManage_PageIndexChanging" EmptyDataText="没有联系记录">
            <Columns>
                <asp:BoundField HeaderText="客户名称" DataField="ClientName" />
                <asp:BoundField HeaderText="所属会员" DataField="ownerName" />
                <asp:BoundField HeaderText="联系人" DataField="Contacter" />
                <asp:TemplateField HeaderText="联系方式"><ItemTemplate><%# GetDictionaryTitle(Eval("RelationType").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="联系时间" DataField="RelationTime" />
                <asp:BoundField HeaderText="记录人" DataField="Inputer" />
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <a href="Admin_Client_AnnalManage.aspx?action=checkinfo&amp;annalID=<%# Eval("ClientAnnalID") %>">查看</a>
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Literal ID="ltrPagePanel" runat="server" />
    </asp:Panel>
    <asp:Panel ID="pnlCheckInfo" runat="server">
        <h3>联系记录</h3>
        <table>
            <tr><td>客户</td><td><asp:Label ID="lblClientName" runat="server" /></td></tr>
            <tr><td>联系人</td><td><asp:Label ID="lblContacter" runat="server" /></td></tr>
            <tr><td>联系方式</td><td><asp:Label ID="lblRelationType" runat="server" /></td></tr>
            <tr><td>联系时间</td><td><asp:Label ID="lblRelationTime" runat="server" /></td></tr>
            <tr><td>联系内容</td><td><asp:Label ID="lblAnnalContent" runat="server" /></td></tr>
            <tr><td>记录人</td><td><asp:Label ID="lblInputer" runat="server" /></td></tr>
        </table>
        <p><a href="Admin_Client_AnnalManage.aspx">返回</a></p>
    </asp:Panel>
    </form>
</body>
</html>
