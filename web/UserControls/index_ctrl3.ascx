<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_index_ctrl3" %>
<div class="floor<%= floor %>">
<asp:Repeater ID="Repeater_F_b" runat="server">
    <ItemTemplate>
        <div class="<%# GetClassName(Eval("rowid")) %>"><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a>
            <div class="big"<%# GetDisplay(Eval("rowid")) %>><img src="<%# Eval("ProductImageUrl") %>" alt="" width="200" height="200" /> ￥<%# Eval("CurrentPrice", "{0:0.00}") %></div></div>
    </ItemTemplate>
</asp:Repeater>
<asp:Repeater ID="Repeater_F_cb" runat="server">
    <ItemTemplate>
        <div class="<%# GetClassName(Eval("rowid")) %>"><a href="/ShowProduct.aspx?ProductID=<%# Eval("ProductID") %>"><%# Server.HtmlEncode(Eval("ProductName").ToString()) %></a>
            <div class="small"<%# GetDisplay(Eval("rowid")) %>><img src="<%# Eval("ProductSmallImageUrl") %>" alt="" width="100" height="100" /> ￥<%# Eval("CurrentPrice", "{0:0.00}") %></div></div>
    </ItemTemplate>
</asp:Repeater>
</div>
