<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelneNex.Web.Shop.Shop_Auction_request_item_detail" %>
<%@ Register TagPrefix="uc" TagName="QQTaobaoContactMe" Src="~/Shop/UserControls/QQTaobaoContactMe.ascx" %>
<%@ Register TagPrefix="uc" TagName="ShowMemberIdentify" Src="~/Shop/UserControls/ShowMemberIdentify.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><base href="/" /><title>求购详情</title></head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <script type="text/javascript">
        function ResizeImage(img, w, h) { }
        function displayStar(n) { }
        function displayMessageBtn() { }
    </script>
    <% BandRequest_Class(ClassID); %>
    <asp:HiddenField ID="h_product_id" runat="server" /><asp:HiddenField ID="h_ClassID" runat="server" />
    <asp:HiddenField ID="h_product_price" runat="server" /><asp:HiddenField ID="h_productname" runat="server" />
    <asp:HiddenField ID="h_saler_id" runat="server" /><asp:HiddenField ID="h_shop_id" runat="server" />
    <asp:HiddenField ID="h_saler_nickname" runat="server" />
    <h3><asp:Label ID="product_name" runat="server" /></h3>
    <p><a id="Showproduct_image" runat="server" target="_blank"><asp:Image ID="product_image" runat="server" /></a></p>
    <table>
        <tr><td>所在地：</td><td><asp:Label ID="product_place" runat="server" /></td></tr>
        <tr><td>求购数量：</td><td><asp:Label ID="product_num" runat="server" /> <%= PUnit %></td></tr>
        <tr><td>期望价格：</td><td><asp:Label ID="product_price" runat="server" /></td></tr>
        <tr><td>浏览次数：</td><td><asp:Label ID="product_hits" runat="server" /></td></tr>
        <tr><td>剩余时间：</td><td><%= m_lefttime %> 秒</td></tr>
        <tr><td colspan="2"><asp:Label ID="Product_CreateDate" runat="server" /> <asp:Label ID="Product_EndDate" runat="server" /></td></tr>
        <tr><td>描述：</td><td><asp:Label ID="product_intro" runat="server" /></td></tr>
        <tr><td>备注：</td><td><asp:Label ID="Product_Remark" runat="server" /></td></tr>
    </table>
    <p><% ShowEidtProudctLink(); %></p>
    <h4>求购者</h4>
    <p><asp:HyperLink ID="shop_ownername" runat="server" /> <asp:HyperLink ID="GoToShop" runat="server" Text="进入店铺" />
        <uc:QQTaobaoContactMe ID="ConectMe1" runat="server" /></p>
    <p>卖家信用：<asp:HyperLink ID="shop_saler_credit" runat="server" /> 买家信用：<asp:HyperLink ID="shop_buyer_credit" runat="server" /></p>
    <p>认证：<uc:ShowMemberIdentify ID="ShowMemberIdentify1" runat="server" /> 注册时间：<asp:Label ID="saler_reg_date" runat="server" /></p>
    <h4><asp:Label ID="GuestBook" runat="server" Text="留言" /></h4>
    <asp:Panel ID="Message_Panel1" runat="server">请先 <asp:HyperLink ID="userlogin" runat="server" Text="登录" /> 再留言</asp:Panel>
    <asp:Panel ID="Message_Panel2" runat="server" Visible="false">
        <p><asp:TextBox ID="Message_Content" runat="server" TextMode="MultiLine" Rows="4" Columns="50" /></p>
        <p>验证码：<asp:TextBox ID="CheckCode" runat="server" /> <img src="/SeltaRa/ValidateCode.aspx" alt="验证码" />
            <asp:Button ID="SendMessage" runat="server" Text="留言" OnClick="LeaveMessage" /></p>
    </asp:Panel>
    </form>
</body>
</html>
