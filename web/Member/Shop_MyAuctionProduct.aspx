<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_MyAuctionProduct" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>我参与的拍卖</title></head>
<body>
    <form id="form1" runat="server">
    <h3>我参与的拍卖：<a href="Shop_MyAuctionProduct.aspx?type=0">进行中</a> | <a href="Shop_MyAuctionProduct.aspx?type=1">已结束</a></h3>
    <asp:Panel ID="ListPanel" runat="server">
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EmptyDataText="没有参与的拍卖">
            <Columns>
                <asp:HyperLinkField DataTextField="ProductName" DataNavigateUrlFields="ProductID" DataNavigateUrlFormatString="../ShowProduct.aspx?ProductID={0}" HeaderText="拍品" />
                <asp:BoundField DataField="CurrentPrice" HeaderText="当前价" />
                <asp:BoundField DataField="MyPrice" HeaderText="我的出价" />
                <asp:BoundField DataField="EndDate" HeaderText="结束时间" />
                <asp:HyperLinkField Text="出价记录" DataNavigateUrlFields="ProductID" DataNavigateUrlFormatString="Shop_MyAuctionProduct.aspx?action=record&amp;productid={0}" />
            </Columns>
        </asp:GridView>
    </asp:Panel>
    <asp:Panel ID="RecordPanel" runat="server">
        <asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false" EmptyDataText="没有出价记录">
            <Columns>
                <asp:BoundField DataField="OrderFormNum" HeaderText="出价单号" />
                <asp:BoundField DataField="AuctionEndPrice" HeaderText="出价" />
                <asp:BoundField DataField="InputTime" HeaderText="时间" />
                <asp:TemplateField HeaderText="状态"><ItemTemplate><%# GetStrStatus(Eval("AuctionEndPrice").ToString(), Eval("Cycle").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="定金"><ItemTemplate><%# GetStatus(Convert.ToInt32(Eval("MoneyReceipt")), Eval("Status").ToString()) %></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </asp:Panel>
    </form>
</body>
</html>
