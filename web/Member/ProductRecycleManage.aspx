<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_ProductRecycleManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>商品回收站</title></head>
<body>
    <form id="form1" runat="server">
    <h3>商品回收站</h3>
    <p>类型：<asp:DropDownList ID="ddlProdcutType" runat="server">
            <asp:ListItem Value="0">全部</asp:ListItem><asp:ListItem Value="1">一口价</asp:ListItem><asp:ListItem Value="2">拍卖</asp:ListItem>
            <asp:ListItem Value="3">团购</asp:ListItem><asp:ListItem Value="4">促销(秒杀)</asp:ListItem><asp:ListItem Value="5">积分商品</asp:ListItem>
        </asp:DropDownList>
        名称：<asp:TextBox ID="txtProductName" runat="server" />
        <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" /></p>
    <asp:GridView ID="gvManage" runat="server" AutoGenerateColumns="false" PageSize="10"
        OnRowDataBound="gvManage_RowDataBound" OnPageIndexChanging="gvManage_PageIndexChanging" EmptyDataText="回收站中没有商品">
        <Columns>
            <asp:TemplateField>
                <ItemTemplate><input type="checkbox" name="SelectId" value='<%# Eval("ProductID") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="ProductID" HeaderText="编号" />
            <asp:BoundField DataField="ProductName" HeaderText="商品名称" />
            <asp:BoundField DataField="StandPrice" HeaderText="价格" />
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# GetStatus(Eval("IsDeleted")) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <asp:LinkButton ID="lbtnBack" runat="server" Text="还原" CommandName="EditBack" CommandArgument='<%# Eval("ProductID") %>' OnCommand="Button_Command" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" Text="彻底删除" CommandName="DelInfo" CommandArgument='<%# Eval("ProductID") %>' OnCommand="Button_Command" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="btnMoreBack" runat="server" Text="还原所选" CommandName="MoreBakc" OnCommand="Button_Command" />
        <asp:Button ID="btnMoreDelete" runat="server" Text="彻底删除所选" CommandName="MoreDelete" OnCommand="Button_Command" /></p>
    <asp:Literal ID="ltrPagePanel" runat="server" />
    </form>
</body>
</html>
