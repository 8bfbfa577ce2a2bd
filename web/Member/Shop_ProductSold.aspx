<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_ShopProductSold" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>已卖出的商品</title></head>
<body>
    <form id="form1" runat="server">
    <h3>已卖出的商品</h3>
    <table id="tb1" runat="server">
        <tr><td>商品名称：<asp:TextBox ID="TxtOrderName" runat="server" />
            开始：<asp:TextBox ID="TxtBeginDate" runat="server" /> 结束：<asp:TextBox ID="TxtEndDate" runat="server" />
            <asp:RadioButtonList ID="RadProductType" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                <asp:ListItem Value="0" Selected="True">全部</asp:ListItem><asp:ListItem Value="1">一口价</asp:ListItem>
                <asp:ListItem Value="2">拍卖</asp:ListItem><asp:ListItem Value="3">团购</asp:ListItem>
            </asp:RadioButtonList>
            <asp:Button ID="Search" runat="server" Text="查询" OnClick="Search_OnClick" /></td></tr>
    </table>
    <div id="product_history" runat="server">
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20" OnDataBound="GridView1_DataBound" EmptyDataText="还没有卖出的商品">
        <Columns>
            <asp:BoundField DataField="ProductID" HeaderText="编号" />
            <asp:TemplateField HeaderText="商品名称">
                <ItemTemplate><%# Eval("ProductName") %>
                    <asp:HiddenField ID="hfProductType" runat="server" Value='<%# Eval("ProductType") %>' />
                    <asp:HiddenField ID="hfProductName" runat="server" Value='<%# Eval("ProductName") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="StandPrice" HeaderText="价格" />
            <asp:BoundField DataField="BuyTimes" HeaderText="售出" />
            <asp:TemplateField HeaderText="评价"><ItemTemplate><%# CountNum(Eval("ProductID").ToString(), Eval("ProductID")) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="查看"><ItemTemplate><asp:HyperLink ID="view" runat="server" Text="查看订单" NavigateUrl="Shop_ManageOrder.aspx" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    </div>
    <asp:Panel ID="Panel1" runat="server">
        <asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView2_RowCommand" EmptyDataText="还没有评价">
            <Columns>
                <asp:BoundField DataField="CreditID" HeaderText="编号" />
                <asp:BoundField DataField="ValuerName" HeaderText="评价人" />
                <asp:TemplateField HeaderText="评价"><ItemTemplate><%# Levelrate(Eval("CreditScore")) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="CreateTime" HeaderText="时间" />
                <asp:TemplateField><ItemTemplate><asp:LinkButton ID="LBut" runat="server" Text="查看评论" CommandName="LBut" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <div id="divCommnet" runat="server" visible="false"><asp:TextBox ID="ComentBox" runat="server" TextMode="MultiLine" ReadOnly="true" /></div>
        <asp:Button ID="ReturnBut" runat="server" Text="返回" OnClick="ReturnBut_Click" />
    </asp:Panel>
    </form>
</body>
</html>
