<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_Lable" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>标签管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>标签管理</h3>
    <p><a href="Admin_AddLabel.aspx?action=add">添加标签</a> | 分类：<a href="Admin_Lable.aspx">全部</a> | <asp:Literal ID="LableManage" runat="server" /></p>
    <p>标签名称：<asp:TextBox ID="Txtkeyword" runat="server" /> <asp:Button ID="Sreach" runat="server" Text="查 找" OnClick="Sreach_OnClick" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20" EmptyDataText="没有标签"
        OnPageIndexChanging="GridView1_PageIndexChanging" OnDataBound="GridView1_DataBound">
        <Columns>
            <asp:TemplateField><ItemTemplate><input type="checkbox" name="IDs" value='<%# Eval("ID") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="标签名称"><ItemTemplate><a href='Admin_AddLabel.aspx?id=<%# Eval("ID") %>'><%# Server.HtmlEncode(Eval("Name").ToString()) %></a></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Type" HeaderText="分类" />
            <asp:BoundField DataField="LabelDataType" HeaderText="数据来源" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate><asp:LinkButton ID="CopyButton" runat="server" Text="复制" CommandName='<%# Eval("ID") %>' OnCommand="CopyButton_OnCommodn" /><asp:LinkButton ID="DeleteButton" runat="server" Text="删除" CommandArgument='<%# Eval("ID") %>' OnCommand="Delete_Click" OnClientClick="return confirm('确定删除吗？');" /> <asp:LinkButton ID="ContentButton" runat="server" Text="内容" CommandArgument='<%# Eval("ID") %>' CommandName='<%# Eval("Name") %>' OnCommand="GoConetent" /> <a href='Admin_Lable.aspx?action=updateLabel&amp;id=<%# Eval("ID") %>'>生成静态</a></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Button ID="DeleteALL" runat="server" Text="删除选中" OnClick="DeleteALL_OnClick" OnClientClick="return confirm('确定删除选中的标签吗？');" />
    </form>
</body>
</html>
