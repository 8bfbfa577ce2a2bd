<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_MytryItem" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>我的试用</title>
    <script type="text/javascript">
        function onFocus() { }
        function comment(id, name) {
            document.getElementById('GetTryID').value = id;
            document.getElementById('comment-product').innerHTML = name;
            document.getElementById('comment').style.display = '';
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>我的试用</h3>
    <p><a href="Shop_MytryItem.aspx?tag=all">全部申请</a> <a href="Shop_MytryItem.aspx?tag=Success">已通过</a>
        <a href="Shop_MytryItem.aspx?tag=fail">未通过</a> <a href="/Try/MytestList.aspx">试用中心</a></p>
    <table border="1">
        <tr><th>试用商品</th><th>试用特价</th><th>申请时间</th><th>状态</th><th>评论</th></tr>
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate>
                <tr class="try">
                    <td><a href="/Try/ShowMytestProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a></td>
                    <td><%# JustDiscountPrice(Eval("ProductID").ToString()) ? "￥" + Eval("DiscountPrice", "{0:0.00}") : "免费" %></td>
                    <td><%# Eval("InputTime", "{0:yyyy-MM-dd HH:mm}") %></td>
                    <td class="status"><%# GetStatus(Eval("Through").ToString()) %></td>
                    <td class="comment"><%# ShowCommentWriting(Eval("ProductID").ToString()) == "评论"
                        ? "<a href=\"#comment\" onclick=\"comment(" + Eval("ProductID") + ", this.parentNode.parentNode.cells[0].innerText)\">评论</a>"
                        : ShowCommentWriting(Eval("ProductID").ToString()) %></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <asp:Label ID="lbPage" runat="server" />
    <div id="comment" style="display:none">
        <h4>评论 <span id="comment-product"></span></h4>
        <asp:HiddenField ID="GetTryID" runat="server" />
        <p>评分：<asp:RadioButtonList ID="CommentLevel" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                <asp:ListItem Value="5" Text="5分" />
                <asp:ListItem Value="4" Text="4分" />
                <asp:ListItem Value="3" Text="3分" />
                <asp:ListItem Value="2" Text="2分" />
                <asp:ListItem Value="1" Text="1分" />
            </asp:RadioButtonList></p>
        <p><asp:TextBox ID="ContentBox" runat="server" TextMode="MultiLine" Rows="5" Columns="60" /></p>
        <p><asp:Button ID="ButComment" runat="server" Text="发表评论" OnClick="ButComment_Click" /></p>
    </div>
    </form>
</body>
</html>
