<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_JXC_OrderSale" %>
<%@ Register TagPrefix="uc" TagName="ProvinceCity" Src="~/Shop/UserControls/MelnenexProvinceCity.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>录入销售订单</title>
    <script type="text/javascript">
        function field(id) { return document.getElementById(id); }
        // one product line "ProductID,Quantity,Price" more in hfProductStr
        function addProduct() {
            var list = field('<%= hfProductStr.ClientID %>');
            var line = field('productID').value + ',' + field('quantity').value + ',' + field('price').value;
            list.value = list.value == '' ? line : list.value + '|' + line;
            field('products').innerHTML = list.value;
            return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>录入销售订单</h3>
    <table border="1">
        <tr><td>买家：</td><td><asp:TextBox ID="txtBuyer" runat="server" /></td></tr>
        <tr><td>联系人：</td><td><asp:TextBox ID="Contacter_Name" runat="server" />
            <asp:RadioButtonList ID="rblSex" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>地区：</td><td><uc:ProvinceCity ID="MelneNexProvinceCity1" runat="server" /></td></tr>
        <tr><td>地址：</td><td><asp:TextBox ID="Contacter_Address" runat="server" /> 邮编：<asp:TextBox ID="Contacter_ZipCode" runat="server" /></td></tr>
        <tr><td>Email：</td><td><asp:TextBox ID="Contacter_Email" runat="server" /></td></tr>
        <tr><td>手机：</td><td><asp:TextBox ID="Contacter_Mobile" runat="server" /> 电话：<asp:TextBox ID="Contacter_Phone" runat="server" /></td></tr>
        <tr><td>商品：</td><td>编号 <input type="text" id="productID" size="6" /> 数量 <input type="text" id="quantity" size="4" value="1" />
            单价 <input type="text" id="price" size="6" /> <a href="#" onclick="return addProduct();">添加</a> <span id="products"></span>
            <asp:HiddenField ID="hfProductStr" runat="server" /></td></tr>
        <tr><td>运费：</td><td><asp:HiddenField ID="hfDeliverCharge" runat="server" Value="0" />
            <input type="text" size="6" value="0" onchange="field('<%= hfDeliverCharge.ClientID %>').value = this.value;" /></td></tr>
        <tr><td>发票：</td><td><asp:HiddenField ID="hfNeedInvioce" runat="server" Value="0" />
            <input type="checkbox" onclick="field('<%= hfNeedInvioce.ClientID %>').value = this.checked ? '1' : '0';" />需要发票</td></tr>
        <tr><td>状态：</td><td>订单 <asp:DropDownList ID="DroOrderStatic" runat="server">
                <asp:ListItem Value="0" Text="待确认" />
                <asp:ListItem Value="1" Text="已确认" />
                <asp:ListItem Value="2" Text="交易完成" />
            </asp:DropDownList>
            付款 <asp:DropDownList ID="DroPayStatic" runat="server">
                <asp:ListItem Value="0" Text="未付款" />
                <asp:ListItem Value="1" Text="已付款" />
            </asp:DropDownList>
            发货 <asp:DropDownList ID="DropDeliverStatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDeliverStatus_SelectedIndexChanged">
                <asp:ListItem Value="0" Text="未发货" />
                <asp:ListItem Value="1" Text="已发货" />
            </asp:DropDownList></td></tr>
    </table>
    <p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></p>
    </form>
</body>
</html>
