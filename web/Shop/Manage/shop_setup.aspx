<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Manage_shop_setup" ValidateRequest="false" MasterPageFile="~/Manage/MyShopMasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">
        function viewimg(f) { document.getElementById('logoName').innerHTML = f.value; return true; }
        function viewimg2(f) { document.getElementById('bannerName').innerHTML = f.value; return true; }
    </script>
    <h3>店铺基本设置</h3>
    <table>
        <tr><td>店铺名称：</td><td><asp:TextBox ID="TxtShopName" runat="server" Columns="40" /></td></tr>
        <tr><td>店铺类别：</td><td><asp:DropDownList ID="DropShopClass" runat="server" /></td></tr>
        <tr><td>主营项目：</td><td><asp:TextBox ID="TxtOperatorItem" runat="server" Columns="40" /></td></tr>
        <tr><td>店铺状态：</td><td><asp:RadioButtonList ID="ShopStatus" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Value="1">营业</asp:ListItem><asp:ListItem Value="0">暂停营业</asp:ListItem>
        </asp:RadioButtonList></td></tr>
        <tr id="tr_SecUrl" runat="server"><td>二级域名：</td><td><asp:TextBox ID="txt_SecUrl" runat="server" /><asp:HiddenField ID="hfSecUrl" runat="server" />
            <asp:Label ID="secUrlFail" runat="server" Visible="false" CssClass="error" Text="该二级域名已被其他店铺使用！" /></td></tr>
        <tr><td>店铺标志：</td><td><asp:Image ID="ImageURL" runat="server" AlternateText="" /> <asp:FileUpload ID="FileUpload1" runat="server" /> <span id="logoName"></span></td></tr>
        <tr><td>店铺横幅：</td><td><asp:Image ID="ImageBanner" runat="server" AlternateText="" /> <asp:FileUpload ID="FileUpload2" runat="server" /> <span id="bannerName"></span></td></tr>
        <tr><td>店铺简介：</td><td><asp:TextBox ID="TxtShopIntro" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></td></tr>
        <tr><td>店铺公告：</td><td><asp:TextBox ID="TxtShopAnnouncement" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></td></tr>
    </table>
    <asp:Button ID="ButSaveBaseShop" runat="server" Text="保存" OnClick="ButSaveBaseShop_Click" />
</asp:Content>
