<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_shopOrder" %>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
    <Columns>
        <asp:TemplateField HeaderText="商品"><ItemTemplate><%# Server.HtmlEncode(Eval("productName").ToString()) %>
            <asp:HiddenField ID="HiddenID" runat="server" Value='<%# Eval("productID") %>' /></ItemTemplate></asp:TemplateField>
        <asp:BoundField DataField="shopName" HeaderText="店铺" />
        <asp:BoundField DataField="StandPrice" HeaderText="单价" />
        <asp:BoundField DataField="productNum" HeaderText="数量" />
        <asp:BoundField DataField="total" HeaderText="小计" />
        <asp:TemplateField HeaderText="发票"><ItemTemplate>
            <asp:CheckBox ID="isNeedInvoice" runat="server" Enabled="false" Checked='<%# Eval("NeedInvoice") %>' />
            <asp:HiddenField ID="hd_NeedInvoice" runat="server" Value='<%# Eval("TaxRate") %>' />
            <asp:CheckBox ID="cb_select" runat="server" Text="开发票" AutoPostBack="true" OnCheckedChanged="CheckBox1_CheckedChanged" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
<table border="1" class="shopOrder">
    <tr><td>配送方式：</td><td><asp:Label ID="Label1" runat="server" /> 运费：<asp:Label ID="Label2" runat="server" /></td></tr>
    <tr><td>商品金额：</td><td><asp:Label ID="Label3" runat="server" /></td></tr>
    <tr><td>订单总额：</td><td><asp:Label ID="Label4" runat="server" /></td></tr>
    <tr><td>买家资料：</td><td><asp:Label ID="Label5" runat="server" /> <asp:Label ID="Label6" runat="server" /> <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="Label8" runat="server" /> <asp:Label ID="Label9" runat="server" /></td></tr>
    <tr><td>收货人：</td><td><asp:Label ID="Label10" runat="server" /> <asp:Label ID="Label11" runat="server" /> <asp:Label ID="Label12" runat="server" />
        <asp:Label ID="Label13" runat="server" /> <asp:Label ID="Label14" runat="server" /></td></tr>
    <tr id="inverText" runat="server"><td>发票抬头：</td><td><asp:TextBox ID="TextBox1" runat="server" /></td></tr>
    <tr><td>留言：</td><td><asp:TextBox ID="Remark" runat="server" TextMode="MultiLine" /></td></tr>
</table>
<asp:HiddenField ID="hd_NeedInvoice" runat="server" />
<asp:HiddenField ID="hd_deliverType" runat="server" />
<asp:HiddenField ID="hd_NeedInvoiceOrder" runat="server" />
<asp:HiddenField ID="hd_InvoiceTotalPrice" runat="server" />
