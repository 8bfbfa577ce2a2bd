<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Member_Shop_TeamSum" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>团购统计</title></head>
<body>
    <form id="form1" runat="server">
    <h3>团购统计：<asp:Literal ID="LabProductName" runat="server" /></h3>
    <p><asp:Label ID="Lbtishi" runat="server" Visible="false" /></p>
    <table border="1">
        <tr><th>团</th><th>当前人数 / 目标人数</th><th>参团订单</th></tr>
        <tr id="TeamName1Tr" runat="server" visible="false"><td><asp:Literal ID="TeamName1" runat="server" /></td>
            <td><asp:Literal ID="CurrentTeamNum1" runat="server" /> / <asp:Literal ID="TotalTeamNum1" runat="server" /></td>
            <td><asp:Repeater ID="Repeater1" runat="server">
                <HeaderTemplate><table class="orders"><tr><th>买家</th><th>联系电话</th><th>数量</th><th>应付定金</th><th>定金</th></tr></HeaderTemplate>
                <ItemTemplate><tr><td><%# Server.HtmlEncode(Eval("BuyerName").ToString()) %></td><td><%# Server.HtmlEncode(GetUserInfo("MobilePhone", Eval("UserID").ToString())) %></td><td><%# Eval("Quantity") %></td><td><%# DepositMoney(ProductID.ToString(), Eval("MoneyGoods").ToString()) %></td><td><%# DepositStatus(ProductID.ToString(), Eval("MoneyGoods").ToString(), Eval("OrderFormID").ToString()) %></td></tr></ItemTemplate>
                <FooterTemplate></table></FooterTemplate>
            </asp:Repeater></td></tr>
        <tr id="TeamName2Tr" runat="server" visible="false"><td><asp:Literal ID="TeamName2" runat="server" /></td>
            <td><asp:Literal ID="CurrentTeamNum2" runat="server" /> / <asp:Literal ID="TotalTeamNum2" runat="server" /></td>
            <td><asp:Repeater ID="Repeater2" runat="server">
                <HeaderTemplate><table class="orders"><tr><th>买家</th><th>联系电话</th><th>数量</th><th>应付定金</th><th>定金</th></tr></HeaderTemplate>
                <ItemTemplate><tr><td><%# Server.HtmlEncode(Eval("BuyerName").ToString()) %></td><td><%# Server.HtmlEncode(GetUserInfo("MobilePhone", Eval("UserID").ToString())) %></td><td><%# Eval("Quantity") %></td><td><%# DepositMoney(ProductID.ToString(), Eval("MoneyGoods").ToString()) %></td><td><%# DepositStatus(ProductID.ToString(), Eval("MoneyGoods").ToString(), Eval("OrderFormID").ToString()) %></td></tr></ItemTemplate>
                <FooterTemplate></table></FooterTemplate>
            </asp:Repeater></td></tr>
        <tr id="TeamName3Tr" runat="server" visible="false"><td><asp:Literal ID="TeamName3" runat="server" /></td>
            <td><asp:Literal ID="CurrentTeamNum3" runat="server" /> / <asp:Literal ID="TotalTeamNum3" runat="server" /></td>
            <td><asp:Repeater ID="Repeater3" runat="server">
                <HeaderTemplate><table class="orders"><tr><th>买家</th><th>联系电话</th><th>数量</th><th>应付定金</th><th>定金</th></tr></HeaderTemplate>
                <ItemTemplate><tr><td><%# Server.HtmlEncode(Eval("BuyerName").ToString()) %></td><td><%# Server.HtmlEncode(GetUserInfo("MobilePhone", Eval("UserID").ToString())) %></td><td><%# Eval("Quantity") %></td><td><%# DepositMoney(ProductID.ToString(), Eval("MoneyGoods").ToString()) %></td><td><%# DepositStatus(ProductID.ToString(), Eval("MoneyGoods").ToString(), Eval("OrderFormID").ToString()) %></td></tr></ItemTemplate>
                <FooterTemplate></table></FooterTemplate>
            </asp:Repeater></td></tr>
        <tr id="TeamName4Tr" runat="server" visible="false"><td><asp:Literal ID="TeamName4" runat="server" /></td>
            <td><asp:Literal ID="CurrentTeamNum4" runat="server" /> / <asp:Literal ID="TotalTeamNum4" runat="server" /></td>
            <td><asp:Repeater ID="Repeater4" runat="server">
                <HeaderTemplate><table class="orders"><tr><th>买家</th><th>联系电话</th><th>数量</th><th>应付定金</th><th>定金</th></tr></HeaderTemplate>
                <ItemTemplate><tr><td><%# Server.HtmlEncode(Eval("BuyerName").ToString()) %></td><td><%# Server.HtmlEncode(GetUserInfo("MobilePhone", Eval("UserID").ToString())) %></td><td><%# Eval("Quantity") %></td><td><%# DepositMoney(ProductID.ToString(), Eval("MoneyGoods").ToString()) %></td><td><%# DepositStatus(ProductID.ToString(), Eval("MoneyGoods").ToString(), Eval("OrderFormID").ToString()) %></td></tr></ItemTemplate>
                <FooterTemplate></table></FooterTemplate>
            </asp:Repeater></td></tr>
        <tr id="TeamName5Tr" runat="server" visible="false"><td><asp:Literal ID="TeamName5" runat="server" /></td>
            <td><asp:Literal ID="CurrentTeamNum5" runat="server" /> / <asp:Literal ID="TotalTeamNum5" runat="server" /></td>
            <td><asp:Repeater ID="Repeater5" runat="server">
                <HeaderTemplate><table class="orders"><tr><th>买家</th><th>联系电话</th><th>数量</th><th>应付定金</th><th>定金</th></tr></HeaderTemplate>
                <ItemTemplate><tr><td><%# Server.HtmlEncode(Eval("BuyerName").ToString()) %></td><td><%# Server.HtmlEncode(GetUserInfo("MobilePhone", Eval("UserID").ToString())) %></td><td><%# Eval("Quantity") %></td><td><%# DepositMoney(ProductID.ToString(), Eval("MoneyGoods").ToString()) %></td><td><%# DepositStatus(ProductID.ToString(), Eval("MoneyGoods").ToString(), Eval("OrderFormID").ToString()) %></td></tr></ItemTemplate>
                <FooterTemplate></table></FooterTemplate>
            </asp:Repeater></td></tr>
    </table>
    </form>
</body>
</html>
