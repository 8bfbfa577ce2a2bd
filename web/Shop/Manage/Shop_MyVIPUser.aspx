<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Manage_Shop_MyVIPUser" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>我的VIP会员</title></head>
<body>
    <form id="form1" runat="server">
    <h3>我的VIP会员</h3>
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="MelneNex.Web.Shop_VIP" SelectMethod="GetVIPCardsByOwner" UpdateMethod="GetVIPCardsByOwner">
        <SelectParameters><asp:SessionParameter Name="UserID" SessionField="Melnenex_UserID" Type="Int32" /></SelectParameters>
        <UpdateParameters><asp:SessionParameter Name="UserID" SessionField="Melnenex_UserID" Type="Int32" /></UpdateParameters>
    </asp:ObjectDataSource>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataSourceID="ObjectDataSource1" EmptyDataText="还没有VIP会员">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="id" HeaderText="卡号" />
            <asp:BoundField DataField="UserName" HeaderText="会员" />
            <asp:BoundField DataField="Level" HeaderText="等级" />
            <asp:BoundField DataField="AddTime" HeaderText="加入时间" DataFormatString="{0:yyyy-MM-dd}" />
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="Button1" runat="server" Text="全选" OnClick="Button1_Click" />
        <asp:Button ID="Button3" runat="server" Text="全不选" OnClick="Button3_Click" />
        <asp:Button ID="Button2" runat="server" Text="删除所选" OnClick="Button2_Click" /></p>
    <p>等级：<asp:DropDownList ID="DropDownList1" runat="server">
            <asp:ListItem Value="1" Text="一级" />
            <asp:ListItem Value="2" Text="二级" />
            <asp:ListItem Value="3" Text="三级" />
        </asp:DropDownList>
        <asp:Button ID="Button4" runat="server" Text="设为此等级" OnClick="Button4_Click" /></p>
    <p>现金券金额：<asp:TextBox ID="TxtMoney" runat="server" Text="0" />
        <asp:Button ID="Button5" runat="server" Text="赠送现金券" OnClick="Button5_Click" /></p>
    </form>
</body>
</html>
