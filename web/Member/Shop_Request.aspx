<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_Request" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>我的求购</title></head>
<body>
    <form id="form1" runat="server">
    <h3>我的求购 <a href="../Auction/ShopClassChoose.aspx?RequestProduct=true">发布求购</a></h3>
    <p><asp:LinkButton ID="lbAll" runat="server" Text="全部" CommandName="all" OnCommand="ShowRequestType" /> |
        <asp:LinkButton ID="lbValid" runat="server" Text="有效的" CommandName="valid" OnCommand="ShowRequestType" /> |
        <asp:LinkButton ID="lbExpired" runat="server" Text="已过期" CommandName="expired" OnCommand="ShowRequestType" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataSourceID="ObjectDataSource1" OnDataBound="GridView1_DataBound" EmptyDataText="还没有求购信息">
        <Columns>
            <asp:BoundField DataField="RequestID" HeaderText="编号" />
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="SelectProduct" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:HyperLinkField DataTextField="RequestTitle" DataNavigateUrlFields="RequestID" DataNavigateUrlFormatString="../Auction/request_item_detail.aspx?RequestID={0}" HeaderText="求购商品" />
            <asp:BoundField DataField="RequestNumber" HeaderText="数量" />
            <asp:BoundField DataField="Price" HeaderText="价格" />
            <asp:BoundField DataField="EndDate" HeaderText="截止时间" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="ProductEdit" runat="server" Text="编辑" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="MelneNex.Web.Shop_Request" SelectMethod="GetRequestByUserID" UpdateMethod="DeleteRequest">
        <SelectParameters>
            <asp:Parameter Name="UserID" Type="Int32" />
            <asp:Parameter Name="Type" Type="String" DefaultValue="all" />
        </SelectParameters>
        <UpdateParameters><asp:Parameter Name="RequestIDs" Type="String" DefaultValue="" /></UpdateParameters>
    </asp:ObjectDataSource>
    <p><asp:Button ID="Del_Button1" runat="server" Text="删除所选" OnClick="Del_Button1_Click" /></p>
    </form>
</body>
</html>
