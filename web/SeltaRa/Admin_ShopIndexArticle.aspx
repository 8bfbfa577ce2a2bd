<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ShopIndexArticle" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>首页文章管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>首页文章管理</h3>
    <p>
        <asp:HyperLink ID="AddNew" runat="server" NavigateUrl="Admin_ShopIndexArticleAdd.aspx" Text="添加文章" />
        快速查找：<asp:DropDownList ID="QuickSearch" runat="server" AutoPostBack="true" AppendDataBoundItems="true" OnSelectedIndexChanged="QuickSearch_SelectedIndexChanged">
            <asp:ListItem Value="0">所有文章</asp:ListItem>
            <asp:ListItem Value="-1">待审核的文章</asp:ListItem>
            <asp:ListItem Value="-2">未通过的文章</asp:ListItem>
            <asp:ListItem Value="-3">已通过的文章</asp:ListItem>
        </asp:DropDownList>
        <asp:CheckBoxList ID="CheckBoxList1" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" RepeatLayout="Flow" OnSelectedIndexChanged="CheckBoxList1_SelectedIndexChanged">
            <asp:ListItem Value="ontop">固顶</asp:ListItem>
            <asp:ListItem Value="iselite">推荐</asp:ListItem>
            <asp:ListItem Value="ishots">热门</asp:ListItem>
        </asp:CheckBoxList>
    </p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="15" OnDataBound="GridView1_DataBound" EmptyDataText="没有文章">
        <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><input type="checkbox" name="chk_select" value='<%# Eval("ArticleID") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="ArticleID" HeaderText="ID" />
            <asp:BoundField DataField="ShortTitle" HeaderText="标题" />
            <asp:BoundField DataField="ModuleTitle" HeaderText="栏目" />
            <asp:TemplateField HeaderText="类型">
                <ItemTemplate><asp:Literal ID="ArticleType" runat="server" Text='<%# Eval("ArticleType") %>' /><asp:HiddenField ID="PicUrl" runat="server" Value='<%# Eval("UploadPicUrl") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="链接">
                <ItemTemplate><asp:Literal ID="LinkType" runat="server" Text='<%# Eval("LinkTypeName") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="Editor" HeaderText="编辑" />
            <asp:BoundField DataField="Hits" HeaderText="点击" />
            <asp:TemplateField HeaderText="状态">
                <ItemTemplate><asp:Literal ID="ChectType" runat="server" Text='<%# Eval("Status") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <asp:HyperLink ID="Detail" runat="server" Text="预览" Target="_blank" />
                    <asp:LinkButton ID="LinkButton" runat="server" Text="修改"
                        OnClientClick='<%# "location.href=\"Admin_ShopIndexArticleAdd.aspx?Action=Edit&ArticleID=" + Eval("ArticleID") + "\";return false;" %>' />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Literal ID="pagePanel" runat="server" />
    <p>选中的文章：
        <asp:Button ID="BtnDelete" runat="server" Text="删除" CommandName="delete" OnCommand="ArticleButtonOnCommon" />
        <asp:Button ID="BtnOnTop" runat="server" Text="固顶" CommandName="ontop" OnCommand="ArticleButtonOnCommon" />
        <asp:Button ID="BtnCancleOnTop" runat="server" Text="取消固顶" CommandName="cancleontop" OnCommand="ArticleButtonOnCommon" />
        <asp:Button ID="BtnElite" runat="server" Text="推荐" CommandName="iselite" OnCommand="ArticleButtonOnCommon" />
        <asp:Button ID="BtnCancleElite" runat="server" Text="取消推荐" CommandName="cancleelite" OnCommand="ArticleButtonOnCommon" />
        <asp:Button ID="BtnPass" runat="server" Text="审核通过" CommandName="pass" OnCommand="ArticleButtonOnCommon" />
        <asp:Button ID="BtnNoPass" runat="server" Text="审核不通过" CommandName="nopass" OnCommand="ArticleButtonOnCommon" />
    </p>
    </form>
</body>
</html>
