<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Auction_shop_request_product" %>
<%@ Register TagPrefix="uc" TagName="ProvinceCity" Src="~/Shop/UserControls/MelnenexProvinceCity.ascx" %>
<%@ Register TagPrefix="uc" TagName="ClassPicker" Src="~/UserControls/ClassPicker.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>发布求购</title></head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <h3>发布求购信息</h3>
    <table>
        <tr><td>类目：</td><td><asp:Label ID="Reuqest_Class" runat="server" /> <uc:ClassPicker ID="ClassPicker1" runat="server" />
            <asp:HiddenField ID="ClassID" runat="server" /><asp:HiddenField ID="H_p_CLASSID" runat="server" /></td></tr>
        <tr><td>商品名称：</td><td><asp:TextBox ID="p_name" runat="server" /></td></tr>
        <tr><td>求购数量：</td><td><asp:TextBox ID="p_num" runat="server" Text="1" /> 单位：<asp:TextBox ID="P_uint" runat="server" /></td></tr>
        <tr><td>期望价格：</td><td><asp:TextBox ID="p_price" runat="server" Text="0" /></td></tr>
        <tr><td>有效天数：</td><td><asp:TextBox ID="p_validay" runat="server" Text="30" /></td></tr>
        <tr><td>所在地：</td><td><uc:ProvinceCity ID="MelnenexProvinceCity1" runat="server" /></td></tr>
        <tr><td>图片：</td><td><asp:FileUpload ID="FileUpload1" runat="server" /><span id="previewImage"></span></td></tr>
        <tr><td>描述：</td><td><asp:TextBox ID="ProductDescripe" runat="server" TextMode="MultiLine" /></td></tr>
        <tr><td>备注：</td><td><asp:TextBox ID="p_remark" runat="server" /></td></tr>
    </table>
    <script type="text/javascript">
        function ClassPicked(id) { document.getElementById('<%= ClassID.ClientID %>').value = id; }
        function ResizeImage(img, w, h) { }
    </script>
    <p><asp:Button ID="submit_btn" runat="server" Text="提交" OnClick="submit_btn_click" /></p>
    </form>
</body>
</html>
