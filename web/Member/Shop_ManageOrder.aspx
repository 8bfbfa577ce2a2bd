<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Member_Shop_ManageOrder" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>已卖出的商品</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="ltrProType" runat="server" />已卖出的商品</h3>
    <p>订单号：<asp:TextBox ID="TxtOrderNum" runat="server" />
        买家：<asp:TextBox ID="TxtCusName" runat="server" />
        商品名称：<asp:TextBox ID="TxtProductName" runat="server" /></p>
    <p>成交时间：<asp:TextBox ID="TxtBeginDate" runat="server" /> 至 <asp:TextBox ID="TxtEndDate" runat="server" />
        金额：<asp:TextBox ID="TxtBeginMoney" runat="server" /> 至 <asp:TextBox ID="TxtEndMoney" runat="server" /></p>
    <p>订单状态：<asp:DropDownList ID="DroOrderStatic" runat="server">
            <asp:ListItem Value="" Text="全部" />
            <asp:ListItem Value="0" Text="待确认" />
            <asp:ListItem Value="1" Text="已确认" />
            <asp:ListItem Value="2" Text="交易完成" />
            <asp:ListItem Value="4" Text="退货" />
            <asp:ListItem Value="5" Text="未评价" />
            <asp:ListItem Value="6" Text="已评价" />
        </asp:DropDownList>
        付款状态：<asp:DropDownList ID="DroPayStatic" runat="server">
            <asp:ListItem Value="" Text="全部" />
            <asp:ListItem Value="0" Text="未付款" />
            <asp:ListItem Value="1" Text="已付款" />
            <asp:ListItem Value="2" Text="已付定金" />
        </asp:DropDownList>
        发货状态：<asp:DropDownList ID="DropDeliverStatus" runat="server">
            <asp:ListItem Value="" Text="全部" />
            <asp:ListItem Value="0" Text="未发货" />
            <asp:ListItem Value="1" Text="已发货" />
            <asp:ListItem Value="2" Text="已收货" />
            <asp:ListItem Value="-1" Text="退货中" />
            <asp:ListItem Value="-2" Text="已退货" />
        </asp:DropDownList>
        下单时间：<asp:DropDownList ID="DropMoment" runat="server">
            <asp:ListItem Value="" Text="全部" />
            <asp:ListItem Value="1" Text="今天" />
            <asp:ListItem Value="3" Text="三天内" />
            <asp:ListItem Value="10" Text="十天内" />
            <asp:ListItem Value="30" Text="本月" />
        </asp:DropDownList>
        <asp:Button ID="QuickSearchButton" runat="server" Text="查询" OnClick="search" /></p>
    <asp:Repeater ID="rptOrderInfo" runat="server">
        <ItemTemplate>
            <table border="1" class="order">
                <tr><th colspan="3">订单号：<a href="Shop_BuyOrder.aspx?OrderFormNum=<%# Eval("OrderFormNum") %>"><%# Eval("OrderFormNum") %></a>
                    买家：<%# Server.HtmlEncode(Eval("BuyerName").ToString()) %> 下单时间：<%# Eval("InputTime", "{0:yyyy-MM-dd HH:mm}") %>
                    <asp:HiddenField ID="hfOrderFormID" runat="server" Value='<%# Eval("OrderFormID") %>' />
                    <asp:HiddenField ID="hfOrderFormNum" runat="server" Value='<%# Eval("OrderFormNum") %>' />
                    <asp:HiddenField ID="hfTradeTypeID" runat="server" Value='<%# Eval("TradeType") %>' /></th></tr>
                <asp:Repeater ID="rptOrderItem" runat="server">
                    <ItemTemplate>
                        <tr class="item">
                            <td><%# Server.HtmlEncode(Eval("ProductName").ToString()) %><asp:HiddenField ID="hfPoductID" runat="server" Value='<%# Eval("ProductID") %>' /></td>
                            <td><asp:Literal ID="ltr_PriceOrScore" runat="server" Text='<%# Eval("TruePrice") %>' /> × <%# Eval("Quantity") %></td>
                            <td><asp:HiddenField ID="hfOrderStatus" runat="server" Value='<%# Eval("Status") %>' />
                                <asp:HiddenField ID="hfPayStatus" runat="server" Value='<%# Eval("PayStatus") %>' />
                                <asp:HiddenField ID="hfDeliverStatus" runat="server" Value='<%# Eval("DeliverStatus") %>' />
                                <asp:Panel ID="pnlRowspan" runat="server" Visible="false">
                                合计：<%# Eval("SubTotal") %><asp:HiddenField ID="hfitemCount" runat="server" Value='<%# Eval("ItemCount") %>' />
                                <asp:HyperLink ID="hlStatus" runat="server" CssClass="status" NavigateUrl='<%# "Shop_BuyOrder.aspx?OrderFormNum=" + Eval("OrderFormNum") %>'
                                    Text='<%# MelneNex.Web.Shop.TextFormat.GetOrderStatus(Eval("Status").ToString(), false) + " " + MelneNex.Web.Shop.TextFormat.GetPayStatus(Eval("PayStatus").ToString()) %>' />
                                <asp:HyperLink ID="hlDeliverStatus" runat="server" CssClass="deliver" NavigateUrl='<%# "Shop_AddOrderSend.aspx?DeliverType=0&OrderFormNum=" + Eval("OrderFormNum") %>'
                                    Text='<%# MelneNex.Web.Shop.TextFormat.GetDeliverStatus(Eval("DeliverStatus").ToString()) %>' />
                                <asp:Button ID="btnOrderStatus" runat="server" Text="确认订单" Visible="false"
                                    OnClientClick='<%# "location.href=\"Shop_BuyOrder.aspx?OrderFormNum=" + Eval("OrderFormNum") + "\";return false;" %>' />
                                <asp:Button ID="btnDeliverStatus" runat="server" Text="发货" Visible="false"
                                    OnClientClick='<%# "location.href=\"Shop_AddOrderSend.aspx?DeliverType=0&OrderFormNum=" + Eval("OrderFormNum") + "\";return false;" %>' />
                                <asp:Button ID="BtnAgreedReturn" runat="server" Text="同意退货" Visible="false" CommandName="AgreedReturn" CommandArgument='<%# Eval("OrderFormID") %>' OnCommand="Button_Command" />
                                <asp:Button ID="btnDelOrder" runat="server" Text="删除" Visible="false" CommandName="DelOrder" CommandArgument='<%# Eval("OrderFormID") %>' OnCommand="Button_Command" />
                                <asp:Label ID="lblComment" runat="server" Visible="false" Text='<%# StrCommentStatus(Eval("OrderFormNum").ToString()) %>' />
                            </asp:Panel></td>
                        </tr>
                    </ItemTemplate>
                </asp:Repeater>
            </table>
        </ItemTemplate>
    </asp:Repeater>
    <p><asp:Literal ID="ltrPagePanel" runat="server" /></p>
    </form>
</body>
</html>
