<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ListComment" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>商品评论管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>商品评论管理</h3>
    <p>
        内容：<asp:TextBox ID="TextBox_Content" runat="server" />
        <asp:Button ID="Button_Search" runat="server" Text="查找" OnClick="Button_Search_Click" />
        状态：<asp:DropDownList ID="DropDownList_State" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownList_State_SelectedIndexChanged">
            <asp:ListItem Value="2">全部</asp:ListItem>
            <asp:ListItem Value="1">已审核</asp:ListItem>
            <asp:ListItem Value="0">未通过</asp:ListItem>
        </asp:DropDownList>
    </p>
    <asp:GridView ID="GridView_Comment" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView_Comment_RowCommand" EmptyDataText="没有评论">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" name="id" value='<%# Eval("Id") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="UserName" HeaderText="评论人" />
            <asp:BoundField DataField="ProductName" HeaderText="商品" />
            <asp:BoundField DataField="Content" HeaderText="内容" />
            <asp:BoundField DataField="Level" HeaderText="评分" />
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# Convert.ToInt32(Eval("State")) == 1 ? "已审核" : "未通过" %></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="DateTime" HeaderText="时间" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <a href='Admin_EditComment.aspx?Id=<%# Eval("Id") %>'>查看</a>
                    <asp:LinkButton ID="lbDelete" runat="server" Text="删除" CommandName="_Delete" CommandArgument='<%# Eval("Id") %>' OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <webdiyer:AspNetPager ID="AspNetPager1" runat="server" OnPageChanged="AspNetPager1_PageChanged" />
    <p>选中的评论：
        <asp:Button ID="Button_Delete" runat="server" Text="删除" CommandName="_Delete" OnCommand="UserButtonOnCommon" OnClientClick="return confirm('确定删除吗？');" />
        <asp:Button ID="Button_Success" runat="server" Text="审核通过" CommandName="_Success" OnCommand="UserButtonOnCommon" />
        <asp:Button ID="Button_Error" runat="server" Text="审核不通过" CommandName="_Error" OnCommand="UserButtonOnCommon" />
    </p>
    </form>
</body>
</html>
