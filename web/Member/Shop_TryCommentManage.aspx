<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_TryCommentManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>试用评论管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>试用评论管理</h3>
    <asp:Panel ID="Panel1" runat="server">
        <table border="1">
            <tr><th>试用商品</th><th>分类</th><th>评论数</th><th>操作</th></tr>
            <asp:Repeater ID="Repeater1" runat="server">
                <ItemTemplate>
                    <tr class="try">
                        <td><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></td>
                        <td><%# Server.HtmlEncode(ShowClass(Eval("ClassID").ToString())) %></td>
                        <td class="comments"><%# GetCommentQuantity(Eval("TryID").ToString()) %></td>
                        <td><a href="Shop_TryCommentManage.aspx?tag=Show&amp;ProductID=<%# Eval("TryID") %>">查看评论</a></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <asp:Label ID="lbPage" runat="server" />
    </asp:Panel>
    <asp:Panel ID="Panel2" runat="server">
        <p><a href="Shop_TryCommentManage.aspx">返回试用商品</a></p>
        <table border="1">
            <tr><th>选择</th><th>评论人</th><th>试用商品</th><th>评分</th><th>内容</th><th>时间</th><th>状态</th><th>操作</th></tr>
            <asp:Repeater ID="Repeater2" runat="server">
                <ItemTemplate>
                    <tr class="comment">
                        <td><asp:CheckBox ID="CheckBox1" runat="server" /><asp:HiddenField ID="HidCommentID" runat="server" Value='<%# Eval("CommentID") %>' /></td>
                        <td><%# Server.HtmlEncode(ShowUserName(Eval("UserID").ToString())) %></td>
                        <td><%# Server.HtmlEncode(ShowProductName(Eval("ProductID").ToString())) %></td>
                        <td><%# Eval("Leavel") %>分</td>
                        <td><%# Server.HtmlEncode(Eval("Content").ToString()) %></td>
                        <td><%# Eval("CreateTime", "{0:yyyy-MM-dd HH:mm}") %></td>
                        <td class="status"><%# ShowStatus(Eval("CommentID").ToString()) %></td>
                        <td><asp:LinkButton ID="LbtAudit" runat="server" Text="审核" OnClick="LbtAudit_Click" />
                            <asp:LinkButton ID="LbtDel" runat="server" Text="删除" OnClick="LbtDel_Click" OnClientClick="return confirm('确定删除该评论？');" /></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <p><asp:Button ID="BatchAudit" runat="server" Text="审核所选" OnClick="BatchAudit_Click" />
            <asp:Button ID="BatchDel" runat="server" Text="删除所选" OnClick="BatchDel_Click" OnClientClick="return confirm('确定删除所选评论？');" /></p>
        <asp:Label ID="lbPage2" runat="server" />
    </asp:Panel>
    </form>
</body>
</html>
