<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Member_Shop_PaymentType" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>支付方式</title>
    <script type="text/javascript">
        function ChangePayMode() {
            var online = document.getElementById('<%= DropPayAttribute.ClientID %>').value == '0';
            document.getElementById('<%= online_payTypeSelect.ClientID %>').style.display = online ? 'block' : 'none';
            document.getElementById('<%= outLinePayTypeDiv.ClientID %>').style.display = online ? 'none' : 'block';
            return true;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>支付方式</h3>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDeleting="GridView1_RowDeleting" OnDataBound="GridView1_DataBound">
        <Columns>
            <asp:BoundField DataField="TypeID" HeaderText="编号" />
            <asp:BoundField DataField="TypeName" HeaderText="名称" />
            <asp:BoundField DataField="OnlinePay" HeaderText="在线支付" />
            <asp:BoundField DataField="OutlinePay" HeaderText="线下支付" />
            <asp:BoundField DataField="Discount" HeaderText="折扣" />
            <asp:CheckBoxField DataField="IsDefault" HeaderText="默认" />
            <asp:CheckBoxField DataField="IsDisabled" HeaderText="禁用" />
            <asp:TemplateField HeaderText="操作"><ItemTemplate>
                <asp:LinkButton ID="lbtDefault" runat="server" Text="设为默认" CommandArgument='<%# Eval("TypeID") %>' OnCommand="SetDefault_OnCommand" />
                <a href="Shop_PaymentType.aspx?action=edit&amp;Typeid=<%# Eval("TypeID") %>">修改</a>
                <asp:LinkButton ID="lbtDelete" runat="server" Text="删除" CommandName="Delete" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <h4>添加支付方式</h4>
    <p>类别：<asp:DropDownList ID="DropPayAttribute" runat="server" OnSelectedIndexChanged="DropPayAttribute_SelectedIndexChanged">
            <asp:ListItem Value="0" Text="在线支付" />
            <asp:ListItem Value="1" Text="商城帐户支付" Enabled="false" />
            <asp:ListItem Value="2" Text="线下支付" Enabled="false" />
        </asp:DropDownList></p>
    <div id="online_payTypeSelect" runat="server">
        <p>在线支付接口：<asp:DropDownList ID="ShopOnlinePaytype" runat="server">
                <asp:ListItem Value="Alipay" Text="支付宝" />
                <asp:ListItem Value="Tenpay" Text="财付通" />
            </asp:DropDownList></p>
        <p>收款帐号：<asp:TextBox ID="OnlinePayEmail" runat="server" /> 合作者身份(PID)：<asp:TextBox ID="Account" runat="server" /></p>
        <p>安全校验码(Key)：<asp:TextBox ID="Md5Code" runat="server" /> 标识：<asp:TextBox ID="OnlinePayFlag" runat="server" /></p>
    </div>
    <div id="outLinePayTypeDiv" runat="server" style="display:none">
        <p>线下方式：<asp:DropDownList ID="outLinePayType" runat="server">
                <asp:ListItem Value="银行汇款" Text="银行汇款" />
                <asp:ListItem Value="邮局汇款" Text="邮局汇款" />
                <asp:ListItem Value="货到付款" Text="货到付款" />
            </asp:DropDownList></p>
    </div>
    <p>名称：<asp:TextBox ID="TxtPayName" runat="server" /> 折扣：<asp:TextBox ID="TxtDisCount" runat="server" Text="0" />
        <asp:CheckBox ID="ChDisable" runat="server" Text="禁用" /></p>
    <p>说明：<asp:TextBox ID="TxtIntro" runat="server" TextMode="MultiLine" /></p>
    <p>帐户密码：<asp:TextBox ID="UserSavePass" runat="server" TextMode="Password" /></p>
    <asp:HiddenField ID="payTypeID" runat="server" />
    <p><asp:Button ID="OnLinePaySubmit" runat="server" Text="添加" OnClick="OnLinePaySubmit_Click" />
        <asp:Button ID="btnEdit" runat="server" Text="修改" Visible="false" OnClick="btnEdit_Click" /></p>
    </form>
</body>
</html>
