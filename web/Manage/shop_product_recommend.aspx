<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Manage_shop_product_recommend" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>推荐商品</title></head>
<body>
    <form id="form1" runat="server">
    <h3><a href="shop_product_recommend.aspx?TabMenu=tabOther">推荐商品</a>
        <% if (promotionmanage == "1") { %> | <a href="shop_product_recommend.aspx?TabMenu=tabScore">推荐积分商品</a><% } %></h3>
    <h4>已推荐的商品</h4>
    <asp:DataList ID="DataListEliteProduct" runat="server" DataSourceID="EliteProductSource" RepeatColumns="5"
        OnItemDataBound="DataListEliteProduct_ItemDataBound" OnItemCommand="DataListEliteProduct_ItemCommand">
        <ItemTemplate>
            <img id="Editeproductimage" runat="server" src='<%# Eval("ProductSmallImageUrl") %>' width="80" height="80" alt="" /><br />
            <%# Eval("ProductName") %><br />
            价格：<asp:Literal ID="Label3" runat="server" Text='<%# Eval("StandPrice") %>' />
            <asp:HiddenField ID="hfProductTypeElite" runat="server" Value='<%# Eval("ProductType") %>' />
            <asp:HiddenField ID="hfNeedPresentExpElite" runat="server" Value='<%# Eval("NeedPresentExp") %>' />
            <asp:LinkButton ID="cancelEli" runat="server" Text="取消推荐" CommandName="cancelEli" CommandArgument='<%# Eval("ProductID") %>' />
        </ItemTemplate>
    </asp:DataList>
    <asp:ObjectDataSource ID="EliteProductSource" runat="server" TypeName="MelneNex.Web.Shop_Product" SelectMethod="GetEliteProductBySalerID">
        <SelectParameters>
            <asp:Parameter Name="SalerID" Type="Int32" />
            <asp:Parameter Name="proWhere" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <h4>出售中的商品</h4>
    <p>名称：<asp:TextBox ID="KeyWords" runat="server" /> <asp:Button ID="Button3" runat="server" Text="搜索" OnClick="Button3_Click" /></p>
    <asp:GridView ID="GVProduct" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20" EmptyDataText="没有可推荐的商品"
        OnDataBound="GVProduct_DataBound" OnRowDataBound="GVProduct_RowDataBound" OnPageIndexChanging="GVProduct_PageIndexChanging">
        <Columns>
            <asp:TemplateField><ItemTemplate><input type="checkbox" name="chk_select" value='<%# Eval("ProductID") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="图片"><ItemTemplate><img id="productimage" runat="server" src='<%# Eval("ProductSmallImageUrl") %>' width="50" height="50" alt="" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="ProductName" HeaderText="商品名称" />
            <asp:TemplateField HeaderText="价格">
                <ItemTemplate><asp:Literal ID="CurrentPrice" runat="server" Text='<%# Eval("CurrentPrice") %>' />
                    <asp:HiddenField ID="hfProductType" runat="server" Value='<%# Eval("ProductType") %>' />
                    <asp:HiddenField ID="hfNeedPresentExp" runat="server" Value='<%# Eval("NeedPresentExp") %>' /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="ButElite" runat="server" Text="推荐所选" OnClick="ButElite_Click" /></p>
    </form>
</body>
</html>
