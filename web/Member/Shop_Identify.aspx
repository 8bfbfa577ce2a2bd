<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_Identify" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>认证管理</title>
</head>
<body>
    <form id="form1" runat="server">
    <h3>认证管理</h3>
    <table>
        <tr><td>身份认证：</td><td id="person"><asp:HyperLink ID="hlPersonIdentifyStatus" runat="server" /></td></tr>
        <tr><td>企业认证：</td><td id="company"><asp:HyperLink ID="hlCompanyIdentify" runat="server" /></td></tr>
        <tr><td>品牌商城认证：</td><td id="bandshop"><asp:Label ID="BandShopIdentify" runat="server" /></td></tr>
    </table>
    <% if (ShowShop) { %><p id="myshop"><a href="../Shop/Manage/shop_setup.aspx">管理我的店铺</a></p><% } %>
    <h4>我的认证申请</h4>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EmptyDataText="您还没有提交过认证申请">
        <Columns>
            <asp:TemplateField HeaderText="认证类型"><ItemTemplate><%# GetType(Eval("IdentifyType").ToString()) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Status" HeaderText="状态" />
            <asp:BoundField DataField="Remark" HeaderText="审核意见" />
            <asp:BoundField DataField="CreateTime" HeaderText="提交时间" />
            <asp:BoundField DataField="UpdateTime" HeaderText="更新时间" />
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
