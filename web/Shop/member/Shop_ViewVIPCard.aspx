<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_member_Shop_ViewVIPCard" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>VIP卡</title></head>
<body>
    <form id="form1" runat="server">
    <h3>VIP卡</h3>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataSourceID="ObjectDataSource1">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="编号" DataField="id" />
            <asp:BoundField HeaderText="会员" DataField="UserName" />
            <asp:BoundField HeaderText="店铺" DataField="ShopID" />
            <asp:BoundField HeaderText="等级" DataField="Level" />
            <asp:BoundField HeaderText="发卡时间" DataField="AddTime" />
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="Button2" runat="server" Text="删除选中" OnClick="Button2_Click" /></p>
    <%-- The code calls Update() after its own delete only to read the list again: the update
         method then runs with no ids and removes nothing. --%>
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="MelneNex.Web.Shop_VIPCard"
        SelectMethod="GetVIPCards" UpdateMethod="DeleteVIPCard">
        <UpdateParameters><asp:Parameter Name="ids" Type="String" DefaultValue="" /></UpdateParameters>
    </asp:ObjectDataSource>
    </form>
</body>
</html>
