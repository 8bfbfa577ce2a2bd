<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_TryManagement" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>我的试用商品</title></head>
<body>
    <form id="form1" runat="server">
    <h3>我的试用商品</h3>
    <p><a href="Shop_TryApplication.aspx">试用申请</a> <a href="Shop_TryCommentManage.aspx">试用评论</a></p>
    <table border="1">
        <tr><th>选择</th><th>商品</th><th>数量</th><th>试用期</th><th>申请人数</th><th>推荐</th><th>操作</th></tr>
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate>
                <tr class="try">
                    <td><asp:CheckBox ID="CheckBox1" runat="server" /><asp:HiddenField ID="HiddenID" runat="server" Value='<%# Eval("TryID") %>' /></td>
                    <td><a href="/Try/ShowMytestProduct.aspx?ProductID=<%# Eval("TryID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a></td>
                    <td><%# Eval("ProductNum") %></td>
                    <td><%# Eval("BeginDate", "{0:yyyy-MM-dd}") %> 至 <%# Eval("EndDate", "{0:yyyy-MM-dd}") %></td>
                    <td><a class="people" href="Shop_TryApplication.aspx?ProductID=<%# Eval("TryID") %>"><%# CountPeopleNum(Eval("TryID").ToString()) %></a></td>
                    <td><asp:LinkButton ID="lbtElite" runat="server" Text='<%# IsElite(Convert.ToInt32(Eval("TryID"))) %>' OnClick="lbtElite_Click" /></td>
                    <td><a href="Shop_TryProductEdit.aspx?ProductID=<%# Eval("TryID") %>">修改</a>
                        <asp:LinkButton ID="lbtDel" runat="server" Text="删除" OnClick="lbtDel_Click" OnClientClick="return confirm('确定删除该试用商品及其申请？');" /></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <p><asp:Button ID="AllSelect" runat="server" Text="全选" OnClick="AllSelect_Click" />
        <asp:Button ID="NotSelect" runat="server" Text="取消选择" OnClick="NotSelect_Click" />
        <asp:Button ID="ButRecommend" runat="server" Text="推荐所选" OnClick="ButRecommend_Click" />
        <asp:Button ID="CanelRecommend" runat="server" Text="取消推荐所选" OnClick="CanelRecommend_Click" />
        <asp:Button ID="ButDel" runat="server" Text="删除所选" OnClick="ButDel_Click" OnClientClick="return confirm('确定删除所选的试用商品？');" /></p>
    <asp:Label ID="lbPage" runat="server" />
    </form>
</body>
</html>
