<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Manage_shop_style" MasterPageFile="~/Manage/MyShopMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">
        function changePreview() {
            var list = document.getElementById('<%= DropShopSkin.ClientID %>');
            var srcs = document.getElementById('<%= hfSrcName.ClientID %>').value.split(';');
            document.getElementById('preview').src = srcs[list.selectedIndex] || '';
        }
    </script>
    <h3>店铺风格</h3>
    <p>选择风格：<asp:DropDownList ID="DropShopSkin" runat="server" /><asp:HiddenField ID="hfSrcName" runat="server" /></p>
    <p><img id="preview" src="" alt="" /></p>
    <asp:Button ID="BouSaveShopStyle" runat="server" Text="保存" OnClick="BouSaveShopStyle_Click" />
</asp:Content>
