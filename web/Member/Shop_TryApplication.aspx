<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_TryApplication" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>试用申请管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>试用申请管理</h3>
    <p>试用商品：<asp:DropDownList ID="DropProduct" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropProduct_SelectedIndexChanged" />
        <a href="Shop_TryManagement.aspx">我的试用商品</a></p>
    <p id="counts">申请总数：<b id="app-total"><%= AppTotalCount %></b>
        已处理：<b id="app-through"><%= IsThroughNum %></b> 待审核：<b id="app-surplus"><%= SurplusNum %></b>
        试用数量：<b id="product-total"><%= TotalProductNum %></b> 已发货：<b id="product-sent"><%= IsConsignmentNum %></b>
        剩余：<b id="product-left"><%= SurplusProductNum %></b></p>
    <p>状态：<asp:DropDownList ID="DropStatus" runat="server">
            <asp:ListItem Value="0" Text="全部" />
            <asp:ListItem Value="1" Text="未审核" />
            <asp:ListItem Value="2" Text="已审核" />
            <asp:ListItem Value="3" Text="已拒绝" />
        </asp:DropDownList>
        申请人：<asp:TextBox ID="NicknameBox" runat="server" />
        申请日期：<input type="text" name="BeginDate" value="" /> 至 <input type="text" name="EndDate" value="" />
        <asp:Button ID="butSearch" runat="server" Text="查询" OnClick="butSearch_Click" /></p>
    <table border="1">
        <tr><th>选择</th><th>申请人</th><th>申请时间</th><th>申请理由</th><th>收货人</th><th>收货地址</th><th>电话</th><th>审核</th><th>发货</th></tr>
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate>
                <tr class="application">
                    <td><asp:CheckBox ID="CheckBox1" runat="server" /><asp:HiddenField ID="HiddenID" runat="server" Value='<%# Eval("ApplicationID") %>' /></td>
                    <td><%# Server.HtmlEncode(Eval("UserName").ToString()) %></td>
                    <td><%# Eval("CreateTime", "{0:yyyy-MM-dd HH:mm}") %></td>
                    <td title="<%# Server.HtmlEncode(Eval("ApplicationReason").ToString()) %>"><%# Server.HtmlEncode(SubString(Eval("ApplicationReason").ToString())) %></td>
                    <td><%# Server.HtmlEncode(GetTruename(Eval("AddressID").ToString())) %></td>
                    <td><%# Server.HtmlEncode(GetAddress(Convert.ToInt32(Eval("AddressID")))) %></td>
                    <td><%# Server.HtmlEncode(GetPhone(Eval("AddressID").ToString())) %></td>
                    <td><asp:LinkButton ID="lbtThrough" runat="server" Text='<%# GetThroughStatus(Eval("Through").ToString()) %>' OnClick="lbtThrough_Click" /></td>
                    <td><asp:LinkButton ID="lbtDeliver" runat="server" Text='<%# GetDeliverStatus(Eval("DeliverStatus").ToString()) %>' OnClick="lbtDeliver_Click" /></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <p><asp:Button ID="ButThrough" runat="server" Text="通过所选" OnClick="ButThrough_Click" />
        <asp:Button ID="ButNotThrough" runat="server" Text="拒绝所选" OnClick="ButNotThrough_Click" /></p>
    <asp:Label ID="lbPage" runat="server" />
    </form>
</body>
</html>
