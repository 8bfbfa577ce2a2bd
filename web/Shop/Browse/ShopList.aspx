<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Browse_ShopList" %>
<%@ Register TagPrefix="uc" TagName="ShopSearch" Src="~/Shop/UserControls/ShopDetailSearch.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>店铺列表</title></head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <div class="shoptype">
        <asp:HyperLink ID="alllink" runat="server" Text="所有店铺" />
        <asp:HyperLink ID="bandshoplink" runat="server" Text="认证店铺" />
        <asp:HyperLink ID="highshoplink" runat="server" Text="高级店铺" />
        <span class="current">[<asp:Literal ID="ButtonIndex" runat="server" />]</span>
    </div>
    <uc:ShopSearch ID="ShopSearch1" runat="server" />
    <div class="filter">
        排序：<asp:DropDownList ID="Sort_Type" runat="server" AutoPostBack="true" OnSelectedIndexChanged="SortAndPlaceSelectIndexChange">
            <asp:ListItem Value="-1" Text="默认排序" />
            <asp:ListItem Value="10" Text="信用最高" />
            <asp:ListItem Value="12" Text="商品最多" />
        </asp:DropDownList>
        所在地：<asp:DropDownList ID="F_ProductPlace" runat="server" AutoPostBack="true" OnSelectedIndexChanged="SortAndPlaceSelectIndexChange">
            <asp:ListItem Value="-1" Text="所有地区" />
            <asp:ListItem Value="北京" Text="北京" />
            <asp:ListItem Value="上海" Text="上海" />
            <asp:ListItem Value="广州" Text="广州" />
            <asp:ListItem Value="杭州" Text="杭州" />
            <asp:ListItem Value="南京" Text="南京" />
        </asp:DropDownList>
        每页：<asp:ImageButton ID="Page_20" runat="server" AlternateText="20" CommandName="Page_20" OnCommand="ChangePageSize" />
        <asp:ImageButton ID="Page_40" runat="server" AlternateText="40" CommandName="Page_40" OnCommand="ChangePageSize" />
        <asp:ImageButton ID="Page_80" runat="server" AlternateText="80" CommandName="Page_80" OnCommand="ChangePageSize" />
    </div>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" ShowHeader="false" CssClass="shoplist"
        OnRowDataBound="GridView1_RowDataBound" OnPageIndexChanging="GridView1_OnPageIndexChanging">
        <PagerSettings Visible="false" />
        <Columns>
            <asp:TemplateField>
                <ItemTemplate>
                    <a href="/Store/ShopIndex.aspx?ShopID=<%# Eval("ShopID") %>" target="_blank"><asp:Image ID="ShopImage" runat="server" ImageUrl='<%# Eval("ShopImageUrl") %>' Width="80" Height="80" /></a>
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <a class="shopname" href="/Store/ShopIndex.aspx?ShopID=<%# Eval("ShopID") %>" target="_blank"><%# Server.HtmlEncode(Eval("ShopName").ToString()) %></a>
                    <asp:Literal ID="BandShop" runat="server" Text='<%# Eval("BandShop") %>' />
                    <p>店主：<%# Server.HtmlEncode(Eval("ShopOwnerName").ToString()) %> 所在地：<%# Server.HtmlEncode(Eval("ShopAddress").ToString()) %></p>
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>信用：<span class="credit"><%# Eval("ShopCredit") %></span> 商品：<span class="count"><%# Eval("ShopProductNum") %></span></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:Image ID="QQImage" runat="server" ImageUrl='<%# Eval("OICQ") %>' AlternateText="QQ" />
                    <asp:Image ID="TaobaoImage" runat="server" ImageUrl='<%# Eval("Taobaowangwang") %>' AlternateText="旺旺" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
        <EmptyDataTemplate>暂无店铺</EmptyDataTemplate>
    </asp:GridView>
    <div class="pages">
        <asp:Label ID="CurrentPage" runat="server" />
        <asp:LinkButton ID="FirstPage" runat="server" Text="1" CommandName="First" OnCommand="PagerButton_Click" />
        <asp:LinkButton ID="Pre_Page" runat="server" CommandName="Pre" OnCommand="PagerButton_Click" />
        <asp:PlaceHolder ID="NumberPageHolder" runat="server" />
        <asp:LinkButton ID="Next_Page" runat="server" CommandName="Next" OnCommand="PagerButton_Click"><img src="../Images/next_page_1.gif" style="border:0;vertical-align:middle;height:18px" alt="下一页" /></asp:LinkButton>
        <asp:LinkButton ID="LastPage" runat="server" CommandName="Last" OnCommand="PagerButton_Click" />
        到第 <asp:TextBox ID="GoPageNum" runat="server" Columns="3" /> 页 <asp:Button ID="GoPage" runat="server" Text="GO" CommandName="GoPage" OnCommand="PagerButton_Click" />
    </div>
    <div class="classes"><asp:Literal ID="ShopClassListLiteral" runat="server" /></div>
    <asp:HiddenField ID="H_pageSize" runat="server" Value="20" />
    <asp:HiddenField ID="H_pageIndex" runat="server" Value="1" />
    <asp:HiddenField ID="H_PageCount" runat="server" Value="0" />
    <asp:HiddenField ID="H_OtherType" runat="server" />
    <asp:HiddenField ID="H_productPlace" runat="server" />
    <asp:HiddenField ID="H_sortType" runat="server" />
    <asp:HiddenField ID="H_parentid" runat="server" />
    </form>
</body>
</html>
