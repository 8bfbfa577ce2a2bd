<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_index_ctrl1" %>
<ul class="floor">
<asp:Repeater ID="Repeater_Data" runat="server">
    <ItemTemplate>
        <li><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><img src="<%# Eval("ProductImageUrl") %>" alt="" width="120" height="120" /></a>
            <p><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a></p>
            <p>￥<%# Eval("CurrentPrice", "{0:0.00}") %> <del>￥<%# Eval("StandPrice", "{0:0.00}") %></del></p></li>
    </ItemTemplate>
</asp:Repeater>
</ul>
