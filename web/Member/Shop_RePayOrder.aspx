<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Member_Shop_RePayOrder" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>订单退款</title></head>
<body>
    <form id="form1" runat="server">
    <h3>订单退款</h3>
    <table border="1">
        <tr><td>订单号：</td><td><asp:Label ID="LabOrderNum" runat="server" /></td></tr>
        <tr><td>客户：</td><td><asp:Label ID="LabCusName" runat="server" /></td></tr>
        <tr><td>应付总额：</td><td><asp:Label ID="LabTotalMoney" runat="server" /></td></tr>
        <tr><td>已付金额：</td><td><asp:Label ID="LabPayedMoney" runat="server" /></td></tr>
        <tr><td>退款金额：</td><td><asp:TextBox ID="Money" runat="server" />
            <asp:RequiredFieldValidator ID="ValMoney" runat="server" ControlToValidate="Money" Display="Dynamic" EnableClientScript="false" ErrorMessage="请填写退款金额" />
            <asp:CompareValidator ID="ValMoneyNumber" runat="server" ControlToValidate="Money" Operator="DataTypeCheck" Type="Double" Display="Dynamic" EnableClientScript="false" ErrorMessage="退款金额须是数字" /></td></tr>
        <tr><td>手续费：</td><td><asp:TextBox ID="TxtPoundage" runat="server" Text="0" OnTextChanged="TxtPoundage_TextChanged" />
            <asp:RequiredFieldValidator ID="ValPoundage" runat="server" ControlToValidate="TxtPoundage" Display="Dynamic" EnableClientScript="false" ErrorMessage="请填写手续费" />
            <asp:CompareValidator ID="ValPoundageNumber" runat="server" ControlToValidate="TxtPoundage" Operator="DataTypeCheck" Type="Double" Display="Dynamic" EnableClientScript="false" ErrorMessage="手续费须是数字" /></td></tr>
        <tr><td>退款方式：</td><td><asp:RadioButtonList ID="RadioButtonList1" runat="server">
                <asp:ListItem Value="3" Text="退到买家商城帐户" Selected="True" />
                <asp:ListItem Value="4" Text="其他方式退款" />
            </asp:RadioButtonList></td></tr>
        <tr><td>退款日期：</td><td><asp:TextBox ID="ReceiptDate" runat="server" /></td></tr>
        <tr><td>备注：</td><td><textarea id="Remark" runat="server" cols="40" rows="3"></textarea></td></tr>
        <tr><td>通知：</td><td><asp:CheckBox ID="CheckSendMesMesToCus" runat="server" Text="站内短信通知买家" />
            <asp:CheckBox ID="CheckSendEmailMesToCus" runat="server" Text="邮件通知买家" />
            <asp:CheckBox ID="CheckSendEmailMesToRe" runat="server" Text="邮件通知收货人" /></td></tr>
    </table>
    <p><asp:Button ID="Button1" runat="server" Text="退款" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="返回" OnClick="Button2_Click" CausesValidation="false" /></p>
    </form>
</body>
</html>
