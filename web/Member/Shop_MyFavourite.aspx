<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_MyFavourite" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>我的收藏</title>
</head>
<body>
    <form id="form1" runat="server">
    <h3>我的收藏</h3>
    <input type="hidden" id="flag" value="<%= m_flag %>" />
    <p><asp:LinkButton ID="LinkButton1" runat="server" Text="收藏的商品" CommandName="flag1" OnCommand="IComplain_SelectType" />
        <asp:LinkButton ID="LinkButton2" runat="server" Text="收藏的店铺" CommandName="flag2" OnCommand="IComplain_SelectType" />
        <asp:LinkButton ID="LinkButton3" runat="server" Text="其他收藏" CommandName="flag3" OnCommand="IComplain_SelectType" /></p>
    <asp:PlaceHolder ID="PlaceHolder1" runat="server">
        <p>共收藏商品 <asp:Label ID="LabProductCount" runat="server" /> 件；分类：<asp:DropDownList ID="DropF_ProductClassID" runat="server"
            AutoPostBack="true" OnSelectedIndexChanged="DropF_ProductClassID_SelectedIndexChanged" /></p>
        <asp:ObjectDataSource ID="productFavouriteDatasource" runat="server" TypeName="MelneNex.Web.Shop_MyFavourite" SelectMethod="GetFavouriteProducts">
            <SelectParameters>
                <asp:Parameter Name="F_UserID" Type="Int32" />
                <asp:ControlParameter Name="F_ProductClassID" ControlID="DropF_ProductClassID" PropertyName="SelectedValue" Type="Int32" />
            </SelectParameters>
        </asp:ObjectDataSource>
        <asp:GridView ID="GridViewProduct" runat="server" AutoGenerateColumns="false" DataSourceID="productFavouriteDatasource" EmptyDataText="没有收藏的商品">
            <Columns>
                <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" name="cb_id" value="<%# Eval("F_ID") %>" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="商品"><ItemTemplate><a href="../ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="StandPrice" HeaderText="价格" DataFormatString="{0:0.00}" />
                <asp:BoundField DataField="F_AddTime" HeaderText="收藏时间" />
            </Columns>
        </asp:GridView>
        <p><asp:Button ID="BtnDelProduct" runat="server" Text="删除" CommandName="del_product" OnCommand="FavButtonClick" />
            移到分类：<asp:DropDownList ID="DropF_ProductClassID1" runat="server" />
            <asp:Button ID="BtnMoveProduct" runat="server" Text="移动" CommandName="move_product" OnCommand="FavButtonClick" />
            <asp:Button ID="Button3" runat="server" Text="管理商品分类" OnClick="Button3_Click" /></p>
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="PlaceHolder2" runat="server" Visible="false">
        <p>共收藏店铺 <asp:Label ID="LabShopCount" runat="server" /> 家，本分类 <asp:Label ID="LabSCShopCount" runat="server" /> 家；
            分类：<asp:DropDownList ID="DropF_ShopClassID" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropF_ShopClassID_SelectedIndexChanged" />
            类目：<asp:DropDownList ID="DropShopChildID" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropShopChildID_SelectedIndexChanged" /></p>
        <asp:ObjectDataSource ID="ShopmyFavouriteDataSource" runat="server" TypeName="MelneNex.Web.Shop_MyFavourite" SelectMethod="GetFavouriteShops">
            <SelectParameters>
                <asp:Parameter Name="F_UserID" Type="Int32" />
                <asp:ControlParameter Name="F_ShopClassID" ControlID="DropF_ShopClassID" PropertyName="SelectedValue" Type="Int32" />
                <asp:Parameter Name="ShopChildID" Type="Int32" DefaultValue="-1" />
            </SelectParameters>
        </asp:ObjectDataSource>
        <asp:GridView ID="GridViewShop" runat="server" AutoGenerateColumns="false" DataSourceID="ShopmyFavouriteDataSource" EmptyDataText="没有收藏的店铺">
            <Columns>
                <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" name="cb_id" value="<%# Eval("F_ID") %>" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="店铺"><ItemTemplate><%# Server.HtmlEncode(Eval("ShopName").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="ShopOwnerName" HeaderText="店主" />
                <asp:BoundField DataField="F_AddTime" HeaderText="收藏时间" />
            </Columns>
        </asp:GridView>
        <p><asp:Button ID="BtnDelShop" runat="server" Text="删除" CommandName="del_shop" OnCommand="FavButtonClick" />
            移到分类：<asp:DropDownList ID="DropF_ShopClassID1" runat="server" />
            <asp:Button ID="BtnMoveShop" runat="server" Text="移动" CommandName="move_shop" OnCommand="FavButtonClick" />
            <asp:Button ID="Button7" runat="server" Text="管理店铺分类" OnClick="Button7_Click" /></p>
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="PlaceHolder3" runat="server" Visible="false">
        <p>其他收藏：暂无。</p>
    </asp:PlaceHolder>
    </form>
</body>
</html>
