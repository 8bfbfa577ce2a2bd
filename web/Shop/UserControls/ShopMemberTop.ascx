<%@ Control Language="C#" AutoEventWireup="true" Inherits="Shop_UserControls_ShopMemberTop" %>
<div class="shop-member-top">
    <a href="<%= ShopPath %>index.aspx">首页</a> |
    <a href="<%= ShopPath %>Member/Index.aspx">会员中心</a> |
    <a href="<%= ShopPath %>Member/Index.aspx?mainurl=MyShop.aspx">我的控制面板</a> |
    <a href="<%= ShopPath %>Shop/Manage/shop_setup.aspx">店铺设置</a>
</div>
