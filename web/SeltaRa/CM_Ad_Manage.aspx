<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_CM_Ad_Manage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>地区广告管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>地区广告管理</h3>
    <p>
        广告名称：<asp:TextBox ID="txtAdName" runat="server" />
        省份：<asp:DropDownList ID="ddlProvince" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlProvince_OnSelectedIndexChanged" />
        城市：<asp:DropDownList ID="ddlSearchCity" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSearchCity_OnSelectedIndexChanged" />
        地区：<asp:DropDownList ID="ddlSearchArea" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
        <asp:Button ID="Button_Add" runat="server" Text="添加广告" OnClick="Button_Add_Click" />
    </p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EmptyDataText="没有广告"
        OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /><asp:HiddenField ID="hfId" runat="server" Value='<%# Eval("AdID") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="AdID" HeaderText="ID" />
            <asp:BoundField DataField="AdName" HeaderText="广告名称" />
            <asp:BoundField DataField="AdLocation" HeaderText="版位" />
            <asp:BoundField DataField="Province" HeaderText="省份" />
            <asp:BoundField DataField="City" HeaderText="城市" />
            <asp:BoundField DataField="Area" HeaderText="地区" />
            <asp:BoundField DataField="BeginTime" HeaderText="开始" DataFormatString="{0:yyyy-MM-dd}" />
            <asp:BoundField DataField="EndTime" HeaderText="结束" DataFormatString="{0:yyyy-MM-dd}" />
            <asp:TemplateField HeaderText="状态">
                <ItemTemplate><%# Eval("Enabled").ToString() == "1" ? "启用" : "屏蔽" %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <a href='CM_Ad_Update.aspx?adid=<%# Eval("AdID") %>'>修改</a>
                    <asp:LinkButton ID="DelButton" runat="server" Text="删除" CommandName="del" CommandArgument='<%# Eval("AdID") %>' OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <div id="ThreeDiv" runat="server">
        <ul class="pages"><asp:Literal ID="ltrPage" runat="server" /></ul>
        选中的广告：
        <asp:Button ID="Button1" runat="server" Text="启用" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="屏蔽" OnClick="Button2_Click" />
        <asp:Button ID="Button3" runat="server" Text="删除" OnClick="Button3_Click" OnClientClick="return confirm('确定删除吗？');" />
    </div>
    </form>
</body>
</html>
