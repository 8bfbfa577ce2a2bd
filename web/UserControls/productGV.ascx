<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_productGV" %>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" CssClass="order-products">
    <Columns>
        <asp:TemplateField HeaderText="商品">
            <ItemTemplate><asp:HiddenField ID="HiddenID" runat="server" Value='<%# Eval("productID") %>' />
                <a href="ShowProduct.aspx?ProductID=<%# Eval("productID") %>"><%# Server.HtmlEncode(Eval("productName").ToString()) %></a></ItemTemplate>
        </asp:TemplateField>
        <asp:TemplateField HeaderText="规格"><ItemTemplate><%# Server.HtmlEncode(StrSizeColor(Eval("ShoppingCarGuige").ToString())) %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="尺寸"><ItemTemplate><%# Server.HtmlEncode(StrAttributes(Eval("SizeAttribute"))) %></ItemTemplate></asp:TemplateField>
        <asp:BoundField DataField="shopName" HeaderText="店铺" />
        <asp:BoundField DataField="standPrice" HeaderText="单价" />
        <asp:BoundField DataField="productNum" HeaderText="数量" />
        <asp:BoundField DataField="total" HeaderText="小计" />
    </Columns>
</asp:GridView>
<asp:HiddenField ID="hd_productIDS" runat="server" /><asp:HiddenField ID="hd_productNum" runat="server" /><asp:HiddenField ID="hd_productPrice" runat="server" />
