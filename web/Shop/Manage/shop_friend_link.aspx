<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Manage_shop_friend_link" MasterPageFile="~/Manage/MyShopMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>友情链接</h3>
    <p>添加友情链接（对方的用户名）：<asp:TextBox ID="TxtU_NickName" runat="server" />
        <asp:Button ID="ButAddFrientLike" runat="server" Text="添加" OnClick="ButAddFrientLike_Click" /></p>
    <p>共有 <asp:Label ID="LabFriendLinkCount" runat="server" Text="0" /> 条友情链接（最多 35 条）</p>
    <asp:GridView ID="GVFriendnLink" runat="server" AutoGenerateColumns="false" OnDataBound="GVFriendnLink_DataBound">
        <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><asp:CheckBox ID="CheckFriendLink" runat="server" Text='<%# Eval("ID") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="店铺">
                <ItemTemplate><a href='../../Shop1/myShop.aspx?ID=<%# Eval("ByShopID") %>' target="_blank"><%# Server.HtmlEncode(Eval("ShopName").ToString()) %></a></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="ShopOwnerName" HeaderText="店主" />
            <asp:BoundField DataField="AddTime" HeaderText="添加时间" />
        </Columns>
    </asp:GridView>
    <p><asp:CheckBox ID="CheckAllFriendLink" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="CheckAllFriendLink_CheckedChanged1" />
        <asp:Button ID="ButDeleteFrientLink" runat="server" Text="删除选中的链接" OnClick="ButDeleteFrientLink_Click1" /></p>
</asp:Content>
