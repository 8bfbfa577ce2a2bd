<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_myshop" MasterPageFile="~/Shop/ShopMasterPage/MyShop.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">
        function displayStar(n) { document.write('<span class="stars">' + n + '</span>'); }
    </script>
    <h3>我的控制面板</h3>
    <p>用户名：<span id="username"><asp:Literal ID="LoginUserName" runat="server" /></span> 会员类型：<span id="group"><asp:Literal ID="LitMemerType" runat="server" /></span></p>
    <p>上次登录IP：<asp:Literal ID="lastloginip" runat="server" /> 上次登录时间：<asp:Literal ID="lastlogintime" runat="server" /></p>
    <p>账户余额：￥<span id="balance"><asp:Literal ID="Balance" runat="server" /></span> 积分：<span id="ep"><asp:Literal ID="UserEp" runat="server" /></span>
        <span id="freeze"><asp:Literal ID="FreezeMoney" runat="server" /></span></p>
    <asp:Panel ID="Panelsaler_credit" runat="server"><p>卖家信用：<%= saler_credit %> <asp:Literal ID="ShowSalerCredit" runat="server" /></p></asp:Panel>
    <asp:Panel ID="Panelbuyer_credit" runat="server"><p>买家信用：<%= buyer_credit %> <asp:Literal ID="ShowBuyerCredit" runat="server" /></p></asp:Panel>
    <asp:Panel ID="Lbuyer" runat="server" CssClass="remind-buyer">
        <h4>我是买家</h4>
        <p id="buyer_order"><asp:Literal ID="Buyer_Order" runat="server" Text="本月订单 {0} 笔：等待付款 {1} 笔，未完成 {2} 笔，运送中 {3} 笔" /></p>
        <p id="buyer_review"><asp:Literal ID="Buer_Review" runat="server" Text="等待我评价 {0} 笔" /></p>
    </asp:Panel>
    <asp:Panel ID="Lsaler" runat="server" CssClass="remind-saler">
        <h4>我是卖家</h4>
        <p id="saler_onsale"><asp:Literal ID="Saler_OnSale" runat="server" Text="出售中的商品 {0} 件" /></p>
        <p id="saler_order"><asp:Literal ID="Saler_Order" runat="server" Text="未完成的交易 {0} 笔" /></p>
        <p id="saler_deliver"><asp:Literal ID="Saler_Deliver" runat="server" Text="等待发货 {0} 笔" /></p>
        <p id="saler_sold"><asp:Literal ID="Saler_SoldOut" runat="server" Text="已卖出 {0} 件" /></p>
        <p id="saler_dule"><asp:Literal ID="Saler_Dule" runat="server" Text="等待评价买家 {0} 笔" /></p>
        <p id="saler_cash"><asp:Literal ID="Saler_Cash" runat="server" Text="未处理完的提现 {0} 笔" /></p>
    </asp:Panel>
</asp:Content>
