<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelneNex.Web.Shop.Member.Member_PromotionManage_ProductScore" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>积分商品</title></head>
<body>
    <form id="form1" runat="server">
    <h3>积分商品：<a href="ProductScore.aspx?TabMenu=tabSale">出售中</a> | <a href="ProductScore.aspx?TabMenu=tabStock">仓库中</a></h3>
    <p>名称：<asp:TextBox ID="txtProductName" runat="server" />
        <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" /></p>
    <asp:GridView ID="gvManage" runat="server" AutoGenerateColumns="false" PageSize="10"
        OnRowDataBound="gvManage_RowDataBound" OnPageIndexChanging="gvManage_PageIndexChanging" EmptyDataText="没有积分商品">
        <Columns>
            <asp:TemplateField>
                <ItemTemplate><input type="checkbox" name="SelectId" value='<%# Eval("ProductID") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="ProductID" HeaderText="编号" />
            <asp:BoundField DataField="ProductName" HeaderText="商品名称" />
            <asp:BoundField DataField="NeedPresentExp" HeaderText="所需积分" />
            <asp:BoundField DataField="Stocks" HeaderText="库存" />
            <asp:TemplateField HeaderText="推荐"><ItemTemplate><%# GetStatus(Eval("IsElite")) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <asp:LinkButton ID="lbtnStopSale" runat="server" Text="下架" CommandName="StopSale" CommandArgument='<%# Eval("ProductID") %>' OnCommand="Button_Command" />
                    <asp:LinkButton ID="lbtnOnSale" runat="server" Text="上架" CommandName="OnSale" CommandArgument='<%# Eval("ProductID") %>' OnCommand="Button_Command" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" Text="删除" CommandName="DelInfo" CommandArgument='<%# Eval("ProductID") %>' OnCommand="Button_Command" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="btnMoreStopSale" runat="server" Text="下架所选" CommandName="MoreStopSale" OnCommand="Button_Command" />
        <asp:Button ID="btnMoreOnSale" runat="server" Text="上架所选" CommandName="MoreOnSale" OnCommand="Button_Command" />
        <asp:Button ID="btnMoreDelete" runat="server" Text="删除所选" CommandName="MoreDelete" OnCommand="Button_Command" />
        <asp:Literal ID="ltrTishi" runat="server" /></p>
    <asp:Literal ID="ltrPagePanel" runat="server" />
    </form>
</body>
</html>
