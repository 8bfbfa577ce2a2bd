<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Member_Shop_ManageFShopClass" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>管理店铺收藏分类</title>
</head>
<body>
    <form id="form1" runat="server">
    <h3>店铺收藏分类</h3>
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="MelneNex.Web.Shop_FShopClass"
        SelectMethod="GetFShopClassByUserID" UpdateMethod="UpdateFShopClass">
        <SelectParameters><asp:CookieParameter Name="UserID" CookieName="Melnenex_UserID" Type="Int32" /></SelectParameters>
        <UpdateParameters>
            <asp:ControlParameter Name="F_ShopClassName" ControlID="TxtF_ShopClassName" PropertyName="Text" Type="String" />
            <asp:ControlParameter Name="F_ShopClassRemark" ControlID="TxtF_ShopClassRemark" PropertyName="Text" Type="String" />
            <asp:ControlParameter Name="F_ShopClassID" ControlID="TXTPROCLASSID" PropertyName="Text" Type="Int32" />
        </UpdateParameters>
    </asp:ObjectDataSource>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataSourceID="ObjectDataSource1" DataKeyNames="F_ShopClassID"
        OnDataBound="GridView1_DataBound" OnSelectedIndexChanged="GridView1_SelectedIndexChanged" EmptyDataText="还没有分类">
        <Columns>
            <asp:BoundField DataField="F_ShopClassID" HeaderText="编号" />
            <asp:BoundField DataField="F_ShopClassName" HeaderText="分类名称" />
            <asp:TemplateField HeaderText="店铺数" />
            <asp:BoundField DataField="F_ShopClassRemark" HeaderText="备注" />
            <asp:HyperLinkField Text="修改" DataNavigateUrlFields="F_ShopClassID" DataNavigateUrlFormatString="Shop_ManageFShopClass.aspx?F_ShopClassID={0}" />
            <asp:CommandField ShowSelectButton="true" SelectText="删除" />
        </Columns>
    </asp:GridView>
    <table>
        <tr><td>分类名称：</td><td><asp:TextBox ID="TxtF_ShopClassName" runat="server" /> <asp:Label ID="LabErro" runat="server" CssClass="error" /></td></tr>
        <tr><td>备注：</td><td><asp:TextBox ID="TxtF_ShopClassRemark" runat="server" Columns="50" /> <asp:Label ID="UpdateText" runat="server" CssClass="error" /></td></tr>
    </table>
    <asp:TextBox ID="TXTPROCLASSID" runat="server" Text="0" style="display:none" />
    <asp:Button ID="ButADD" runat="server" Text="添加分类" OnClick="ButADD_Click" />
    <asp:Button ID="ButUpdate" runat="server" Text="修改分类" OnClick="ButUpdate_Click" />
    <p><a href="Shop_MyFavourite.aspx?tag=1">返回我的收藏</a></p>
    </form>
</body>
</html>
