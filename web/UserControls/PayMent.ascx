<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_PayMent" %>
<div class="payment">
    <h4>支付方式</h4>
    <asp:RadioButtonList ID="paytype" runat="server" RepeatDirection="Horizontal" />
    <h4>配送方式</h4>
    <div id="deliverInfo" runat="server"></div>
    <div id="confirDeliver" runat="server">
        <asp:RadioButtonList ID="rblDeliverFashion" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="rblDeliverFashion_SelectedIndexChanged" />
        <asp:RadioButtonList ID="deliverType" runat="server" />
    </div>
    <asp:HiddenField ID="hfdeliverPayType" runat="server" />
    <h4>收货地址 <asp:Label ID="Label1" runat="server" /></h4>
    <asp:RadioButtonList ID="address_list" runat="server" AutoPostBack="true" OnSelectedIndexChanged="address_list_SelectedIndexChanged" />
    <asp:LinkButton ID="LinkAddress" runat="server" Text="使用新地址" OnClick="LinkAddress_Click" />
    <asp:Panel ID="show_new_address" runat="server" Visible="false">
        收货人：<asp:TextBox ID="ContacterName" runat="server" />
        地区：<asp:DropDownList ID="Province" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Province_SelectedIndexChanged" />
        <asp:DropDownList ID="City" runat="server" AutoPostBack="true" OnSelectedIndexChanged="City_SelectedIndexChanged" />
        <asp:DropDownList ID="ddlArea" runat="server" /><br />
        地址：<asp:TextBox ID="Address" runat="server" Columns="40" /> 邮编：<asp:TextBox ID="zipCode" runat="server" Columns="6" /><br />
        手机：<asp:TextBox ID="TelBox" runat="server" /> 电话：<asp:TextBox ID="HomePhoneBox" runat="server" /> 电子邮件：<asp:TextBox ID="EmailBox" runat="server" />
        <asp:Button ID="CmdNewAddress" runat="server" Text="添加" OnClick="CmdNewAddress_Click" />
    </asp:Panel>
</div>
