<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web_ShopBuy" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>确认购买</title>
    <script type="text/javascript" src="/js/shop.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <h2>确认购买</h2>
    <div class="product">
        <asp:Image ID="ProductImage" runat="server" AlternateText="" />
        <asp:HyperLink ID="ProductName" runat="server" />
        <p>单价：<asp:Label ID="ProductPrice" runat="server" /> 可购：<asp:Label ID="CanBuy" runat="server" />
            数量：<asp:TextBox ID="Amount" runat="server" Columns="4" /></p>
        <asp:Panel ID="ShowPrice" runat="server">一口价：<asp:TextBox ID="TxtStardPrice" runat="server" ReadOnly="true" Columns="8" /></asp:Panel>
        <asp:Panel ID="ShowAuction" runat="server" Visible="false">
            当前出价：<asp:Label ID="AuctionCurrentPrice" runat="server" /> 最低出价：<asp:Label ID="AuctionCurrentPrice2" runat="server" />
            我的最高出价：<asp:TextBox ID="AuctionEndPrice" runat="server" Columns="8" />
        </asp:Panel>
        <asp:Panel ID="TeamBuyPanel" runat="server" Visible="false">
            <asp:RadioButtonList ID="otherChoice" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="0" Selected="True">按最低团购价参团</asp:ListItem>
                <asp:ListItem Value="1">选择团购价</asp:ListItem>
            </asp:RadioButtonList>
            <asp:Repeater ID="repotherBus" runat="server">
                <ItemTemplate><label><input type="radio" name="TeamBuyLeavel" value="<%# Eval("ID") %>" /> <%# Server.HtmlEncode(Eval("TeamName").ToString()) %>
                    ￥<%# Eval("Price") %> 满<%# Eval("MemberNum") %>人 还差<%# Eval("DiffNum") %>人</label><br /></ItemTemplate>
            </asp:Repeater>
        </asp:Panel>
        <asp:Panel ID="ShowPromote" runat="server" Visible="false">促销价：<asp:TextBox ID="TextBox_Promote" runat="server" ReadOnly="true" Columns="8" /></asp:Panel>
        <asp:Panel ID="ShowNeedPresentExp" runat="server" Visible="false">所需积分：<asp:Label ID="lblNeedPresentExp" runat="server" /></asp:Panel>
    </div>
    <h3>收货地址</h3>
    <asp:RadioButtonList ID="my_receive_address" runat="server" AutoPostBack="true" OnSelectedIndexChanged="my_receive_address_SelectedIndexChanged" />
    <div id="manage_address_tr" runat="server"><a href="Member/Index.aspx?mainurl=ReceiveAddress.aspx">管理收货地址</a>
        <asp:ImageButton ID="imgbtnNewAddAddress" runat="server" AlternateText="使用新地址" ImageUrl="~/Images/newaddress.gif" OnClick="imgbtnNewAddAddress_Click" /></div>
    <div id="show_new_address" runat="server">
        收货人：<asp:TextBox ID="ContacterName" runat="server" />
        地区：<asp:DropDownList ID="ddlProvince" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlProvince_SelectedIndexChanged" />
        <asp:DropDownList ID="ddlCity" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCity_SelectedIndexChanged" />
        <asp:DropDownList ID="ddlArea" runat="server" /><br />
        地址：<asp:TextBox ID="Address" runat="server" Columns="40" /> 邮编：<asp:TextBox ID="zipCode" runat="server" Columns="6" /><br />
        手机：<asp:TextBox ID="mobilePhone" runat="server" /> 电话：<asp:TextBox ID="homePhone" runat="server" /> 电子邮件：<asp:TextBox ID="Email" runat="server" />
        <asp:Button ID="CmdNewAddress" runat="server" Text="添加" OnClick="CmdNewAddress_Click" />
    </div>
    <h3>配送方式</h3>
    <p>运费：<asp:Label ID="DroDeliverPayType" runat="server" /></p>
    <asp:Panel ID="confirDeliver" runat="server">
        <asp:RadioButtonList ID="rblDeliverFashion" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="rblDeliverFashion_SelectedIndexChanged" />
        <asp:RadioButtonList ID="deliverType" runat="server" />
    </asp:Panel>
    <asp:HiddenField ID="hfdeliverPayType" runat="server" />
    <asp:Panel ID="Product_Need_Invoice" runat="server">
        <asp:CheckBox ID="Invoice_Need" runat="server" Text="需要发票（税率{0}%）" />
        <asp:RadioButtonList ID="RadioButtonList_InvoiceType" runat="server" RepeatDirection="Horizontal">
            <asp:ListItem Value="普通发票" Selected="True">普通发票</asp:ListItem><asp:ListItem Value="增值税发票">增值税发票</asp:ListItem>
        </asp:RadioButtonList>
        抬头：<asp:TextBox ID="txtInvoiceHead" runat="server" /> 内容：<asp:TextBox ID="txtInvoiceName" runat="server" /> 税金：<asp:TextBox ID="txtInvoiceMonery" runat="server" ReadOnly="true" Columns="8" />
    </asp:Panel>
    <div id="Product_Need_Coupon" runat="server">优惠券：<asp:DropDownList ID="ddlCoupon" runat="server" /></div>
    <h3>支付方式</h3>
    <asp:Repeater ID="PayType" runat="server">
        <HeaderTemplate><asp:Panel ID="TRMallPay" runat="server"><label><input type="radio" name="paytype" value="0" checked="checked" onclick="document.getElementById('hfSelectPayType').value=this.value" /> 商城余额支付</label></asp:Panel></HeaderTemplate>
        <ItemTemplate><label><input type="radio" name="paytype" value="<%# Eval("TypeID") %>" onclick="document.getElementById('hfSelectPayType').value=this.value" />
            <%# Server.HtmlEncode(Eval("TypeName").ToString()) %></label> <%# Server.HtmlEncode(Eval("Intro").ToString()) %><br /></ItemTemplate>
    </asp:Repeater>
    <asp:HiddenField ID="hfSelectPayType" runat="server" Value="0" />
    <asp:HiddenField ID="hfTotalMoney" runat="server" /><asp:HiddenField ID="HiddenField1" runat="server" /><asp:HiddenField ID="HiddenField2" runat="server" />
    <p>给卖家留言：<asp:TextBox ID="Remark" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></p>
    <asp:Button ID="ImageButton1" runat="server" Text="确认购买" OnCommand="ImageButton1_Click" />
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
