<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_PayOrder" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>订单付款</title></head>
<body>
    <form id="form1" runat="server">
    <h3>订单付款</h3>
    <table border="1">
        <tr><td>订单号：</td><td><asp:Label ID="LabOrderNum" runat="server" /></td></tr>
        <tr><td>应付总额：</td><td><asp:Label ID="LabTotalMoney" runat="server" /></td></tr>
        <tr><td>已付金额：</td><td><asp:Label ID="LabPayedMoney" runat="server" /></td></tr>
        <tr id="Eanest" runat="server" visible="false"><td>诚意金：</td><td><asp:Label ID="LbEanest" runat="server" /></td></tr>
        <tr><td>付款金额：</td><td><asp:TextBox ID="Money" runat="server" /></td></tr>
        <tr><td>手续费率(%)：</td><td><asp:TextBox ID="TxtPoundage" runat="server" ReadOnly="true" /><asp:HiddenField ID="hfPoundage" runat="server" /></td></tr>
        <tr><td>付款方式：</td><td><asp:RadioButtonList ID="PayTypeList" runat="server" AppendDataBoundItems="true" DataTextField="TypeName" DataValueField="TypeID">
                <asp:ListItem Value="0" Text="商城帐户余额支付" />
            </asp:RadioButtonList></td></tr>
        <tr><td>收款日期：</td><td><asp:TextBox ID="ReceiptDate" runat="server" Enabled="false" /></td></tr>
        <tr><td>备注：</td><td><asp:TextBox ID="Remark" runat="server" TextMode="MultiLine" /></td></tr>
        <tr><td>通知对方：</td><td><asp:CheckBox ID="CheckSendMesMesToCus" runat="server" Text="站内短信" />
            <asp:CheckBox ID="CheckSendEmailMesToCus" runat="server" Text="电子邮件" />
            <asp:CheckBox ID="CheckSendMobileMesToCus" runat="server" Text="手机短信" /></td></tr>
    </table>
    <p><asp:Button ID="butSubmit" runat="server" Text="提交" OnClick="Button1_Click" /></p>
    </form>
</body>
</html>
