<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Auction_ShopClassChoose" %>
<%@ Register TagPrefix="uc" TagName="ClassPicker" Src="~/UserControls/ClassPicker.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>选择类目</title></head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <h3><asp:Image ID="SellProductPic" runat="server" /> 选择类目</h3>
    <uc:ClassPicker ID="ClassPicker1" runat="server" />
    <input type="hidden" id="h_c_p_classID" /><input type="hidden" id="h_c_p_className" />
    <asp:HiddenField ID="h_Request" runat="server" /><asp:HiddenField ID="h_productID" runat="server" />
    <asp:HiddenField ID="h_c_p_type" runat="server" /><asp:HiddenField ID="h_c_p_changeclass" runat="server" />
    <asp:HiddenField ID="h_c_p_name" runat="server" /><asp:HiddenField ID="h_c_p_standprice" runat="server" />
    <asp:HiddenField ID="h_c_p_auction_price" runat="server" /><asp:HiddenField ID="h_c_p_stocks" runat="server" />
    <asp:HiddenField ID="h_c_p_teamprice1" runat="server" /><asp:HiddenField ID="h_c_p_teamprice2" runat="server" />
    <asp:HiddenField ID="h_c_p_teamprice3" runat="server" /><asp:HiddenField ID="h_c_p_teamprice4" runat="server" />
    <asp:HiddenField ID="h_c_p_teamprice5" runat="server" /><asp:HiddenField ID="h_c_p_province" runat="server" />
    <asp:HiddenField ID="h_c_p_city" runat="server" /><asp:HiddenField ID="h_c_p_desc" runat="server" />
    <p><input type="button" value="下一步" onclick="GoOn()" /></p>
    <script type="text/javascript">
        function ClassPicked(id, rootID, name) {
            document.getElementById('h_c_p_classID').value = id;
            document.getElementById('h_c_p_className').value = name.replace(/^[\s├]+/, '');
        }
        // A buy request goes on to its form, a product being changed to its edit page, a new one to the publishing page.
        function GoOn() {
            var v = function (id) { return encodeURIComponent(document.getElementById(id).value); };
            if (!document.getElementById('h_c_p_classID').value) { alert('请选择类目'); return; }
            var kind = document.getElementById('<%= h_Request.ClientID %>').value;
            if (kind == '1') location.href = 'shop_request_product.aspx?h_c_p_classID=' + v('h_c_p_classID') + '&h_c_p_className=' + v('h_c_p_className');
            else if (kind == '2') location.href = '../EditProduct.aspx?ProductID=' + v('<%= h_productID.ClientID %>');
            else location.href = '../SaleProduct.aspx';
        }
    </script>
    </form>
</body>
</html>
