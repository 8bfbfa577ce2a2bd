<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_PageLabel" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>页面标签管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>页面标签管理</h3>
    <p><a href="Admin_AddPageLabel.aspx">添加页面标签</a> | 分类：<a href="Admin_PageLable.aspx">全部</a> | <asp:Literal ID="LableManage" runat="server" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EmptyDataText="没有页面标签" OnDataBound="GridView1_DataBound">
        <Columns>
            <asp:BoundField DataField="ID" HeaderText="ID" />
            <asp:BoundField DataField="Name" HeaderText="标签名称" />
            <asp:BoundField DataField="Type" HeaderText="分类" />
            <asp:BoundField DataField="CreateTime" HeaderText="添加时间" DataFormatString="{0:yyyy-MM-dd}" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate><asp:LinkButton ID="CopyButton" runat="server" Text="复制" CommandArgument='<%# Eval("ID") %>' CommandName='<%# Eval("Type") %>' OnCommand="CopyButton_OnCommodn" /><asp:LinkButton ID="DeleteButton" runat="server" Text="删除" CommandArgument='<%# Eval("ID") %>' CommandName='<%# Eval("Type") %>' OnCommand="Delete_Click" OnClientClick="return confirm('确定删除吗？');" /> <asp:HyperLink ID="ModifyLink" runat="server" Text="修改" NavigateUrl='<%# "Admin_AddPageLabel.aspx?action=modify&id=" + Eval("ID") %>' /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
