<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_buyTeam" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>我的团购</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Label ID="Label3" runat="server" /></h3>
    <p>卖家：<asp:TextBox ID="TxtSalerName" runat="server" />
        商品名称：<asp:TextBox ID="TxtProductName" runat="server" />
        <asp:DropDownList ID="DropDownList1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropMoment_OnSelectedIndexChanged">
            <asp:ListItem Value="0" Text="正在团购" />
            <asp:ListItem Value="1" Text="团购结束" />
        </asp:DropDownList>
        <asp:Button ID="QuickSearch" runat="server" Text="查询" OnClick="QuickSearch_OnClick" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" EmptyDataText="没有团购记录">
        <Columns>
            <asp:TemplateField HeaderText="订单号"><ItemTemplate><a href="Shop_BuyOrder.aspx?OrderFormNum=<%# Eval("OrderFormNum") %>"><%# Eval("OrderFormNum") %></a></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="商品"><ItemTemplate><%# Server.HtmlEncode(ShowProductName(Eval("ProductID").ToString())) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Quantity" HeaderText="数量" />
            <asp:BoundField DataField="MoneyTotal" HeaderText="金额" />
            <asp:BoundField DataField="MoneyReceipt" HeaderText="已付" />
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# TeamRecord(Eval("Teameffect").ToString()) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="操作"><ItemTemplate>
                <a href="Shop_TeamSum.aspx?ProductID=<%# Eval("ProductID") %>&amp;OrderFormID=<%# Eval("OrderFormID") %>">团购统计</a>
                <a href="Shop_buyTeam.aspx?action=record&amp;productid=<%# Eval("ProductID") %>">团购记录</a></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
