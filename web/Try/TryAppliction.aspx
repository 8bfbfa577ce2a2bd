<%@ Page Language="C#" AutoEventWireup="true" Inherits="Try_TryAppliction" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>申请试用</title></head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <h3>申请试用</h3>
    <p><a href="ShowMytestProduct.aspx?ProductID=<%= ProductID %>">返回试用商品</a></p>
    <p>申请人：<%= Server.HtmlEncode(UserName) %>
        <asp:RadioButtonList ID="RadioSex" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" Enabled="false">
            <asp:ListItem Value="0" Text="男" />
            <asp:ListItem Value="1" Text="女" />
        </asp:RadioButtonList></p>
    <p>申请理由（500字以内）：<br />
        <asp:TextBox ID="ApplicationBox" runat="server" TextMode="MultiLine" Rows="6" Columns="60" />
        <asp:Label ID="lbAppliError" runat="server" CssClass="error" /></p>
    <asp:PlaceHolder ID="SelectAddress" runat="server" Visible="false">
        <p>收货地址：<asp:RadioButtonList ID="AddressList" runat="server" RepeatLayout="Flow" />
            <asp:Button ID="NewAddress" runat="server" Text="使用新地址" OnClick="NewAddress_Click" /></p>
    </asp:PlaceHolder>
    <table id="tabAddress" runat="server" visible="false">
        <tr><td>所在地区：</td><td><asp:DropDownList ID="DropProvince" runat="server" AutoPostBack="true" />
            <asp:DropDownList ID="DropCity" runat="server" />
            <asp:Button ID="SelOldAddress" runat="server" Text="使用已有地址" OnClick="SelOldAddress_Click" Visible="false" /></td></tr>
        <tr><td>邮政编码：</td><td><asp:TextBox ID="ZipCodeBox" runat="server" MaxLength="6" /> <asp:Label ID="lbCodeError" runat="server" CssClass="error" /></td></tr>
        <tr><td>收货地址：</td><td><asp:TextBox ID="AddressBox" runat="server" Columns="50" /> <asp:Label ID="lbAddressError" runat="server" CssClass="error" /></td></tr>
        <tr><td>收货人：</td><td><asp:TextBox ID="UserNameBox" runat="server" /> <asp:Label ID="lbNameError" runat="server" CssClass="error" /></td></tr>
        <tr><td>手机：</td><td><asp:TextBox ID="TelBox" runat="server" /> <asp:Label ID="lbTelError" runat="server" CssClass="error" /></td></tr>
        <tr><td>电话：</td><td><asp:TextBox ID="HomeTelBox" runat="server" /> <asp:Label ID="lbHomeTelError" runat="server" CssClass="error" /></td></tr>
    </table>
    <p><asp:TextBox ID="TextBox1" runat="server" TextMode="MultiLine" Rows="4" Columns="60" ReadOnly="true"
        Text="试用协议：获得试用资格后，请在收到试用品后认真试用，并在“我的试用”中发表真实的试用评论。试用品不得转卖。" /></p>
    <p><asp:CheckBox ID="AgreeMent" runat="server" Text="我已阅读并同意试用协议" /></p>
    <p><asp:Label ID="lbTotalError" runat="server" CssClass="error" />
        <asp:ImageButton ID="Submit" runat="server" AlternateText="提交申请" OnClick="Submit_Click" /></p>
    </form>
</body>
</html>
