<%@ Page Language="C#" AutoEventWireup="true" Inherits="Search_Shop" MasterPageFile="~/Shop/ShopMasterPage/ShopMasterPage.master" Title="搜索店铺" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <div class="top_menu"><asp:Literal ID="Literaltop_menu" runat="server" /></div>
    <div class="sidebar"><asp:Literal ID="ShowShopClassList_Literal" runat="server" /></div>
    <div class="shopsearch">
        店铺名称：<input type="text" id="SearchShopName" runat="server" />
        店主：<input type="text" id="SearchSalerName" runat="server" />
        所在省份：<asp:DropDownList ID="ProvinceCity" runat="server" />
        <asp:Button ID="SearchShopButton" runat="server" Text="搜索店铺" OnClick="SearchShopButton_Click" />
    </div>
    <table class="shoplist">
        <asp:Repeater ID="Repeater1" runat="server">
            <ItemTemplate>
                <tr class="shop">
                    <td><a href="/Store/ShopIndex.aspx?ShopID=<%# Eval("ShopID") %>" target="_blank" class="m_shopname"><%# Server.HtmlEncode(Eval("ShopName").ToString()) %></a></td>
                    <td>店主：<%# Server.HtmlEncode(Eval("ShopOwnerName").ToString()) %> 信用：<span class="credit"><%# getSalerCredit(Convert.ToInt32(Eval("ShopOwnerID"))) %></span></td>
                    <td>商品：<span class="count"><%# getProductCount(Eval("ShopID")) %></span> 件</td>
                    <td><%# Server.HtmlEncode(Eval("Province").ToString()) %> <%# Server.HtmlEncode(Eval("ShopAddress").ToString()) %></td>
                    <td><%# getLinkUser(Eval("ShopOwnerID")) %></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <asp:Panel ID="tError" runat="server" Visible="false" CssClass="error">没有找到符合条件的店铺！</asp:Panel>
    <webdiyer:AspNetPager ID="AspNetPager1" runat="server" OnPageChanged="AspNetPager1_PageChanged" />
</asp:Content>
