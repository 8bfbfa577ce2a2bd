<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Manage_Shop_ViewProductByShopProductClassID" MasterPageFile="~/Manage/MyShopMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h3>分类中的商品</h3>
    <p>商品名称：<asp:TextBox ID="TxtSreachClassName" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" />
        <asp:Button ID="btnBackList" runat="server" Text="返回分类列表" OnClick="btnBackList_Click" /></p>
    <asp:GridView ID="GVProduct" runat="server" AutoGenerateColumns="false" DataKeyNames="ProductID" EmptyDataText="该分类下没有商品">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><asp:CheckBox ID="CheckElite" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="ProductID" HeaderText="编号" />
            <asp:BoundField DataField="ProductName" HeaderText="商品名称" />
            <asp:BoundField DataField="StandPrice" HeaderText="价格" DataFormatString="{0:0.00}" />
        </Columns>
    </asp:GridView>
    <p>把选中的商品移到：<asp:DropDownList ID="DropNewClass" runat="server" />
        <asp:Button ID="ButElite" runat="server" Text="移动" OnClick="ButElite_Click" />
        <asp:Button ID="ButBack" runat="server" Text="返回" OnClick="ButBack_Click" /></p>
</asp:Content>
