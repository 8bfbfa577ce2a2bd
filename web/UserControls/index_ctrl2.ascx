<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_index_ctrl2" %>
<ol class="hot">
<asp:Repeater ID="Repeater_hot" runat="server">
    <ItemTemplate>
        <li><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a> ￥<%# Eval("CurrentPrice", "{0:0.00}") %></li>
    </ItemTemplate>
</asp:Repeater>
</ol>
