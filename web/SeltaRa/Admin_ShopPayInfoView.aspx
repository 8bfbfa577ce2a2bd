<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelneNex.Web.SeltaRa_Admin_ShopPayInfoView" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>支付记录</title></head>
<body>
    <form id="form1" runat="server">
    <h3>支付记录</h3>
    <p>
        <asp:DropDownList ID="UserType" runat="server">
            <asp:ListItem Value="0">付款人</asp:ListItem>
            <asp:ListItem Value="1">卖家</asp:ListItem>
        </asp:DropDownList>
        <asp:TextBox ID="TxtUserName" runat="server" />
        支付方式：<asp:DropDownList ID="DropeBankID" runat="server">
            <asp:ListItem Value="">全部</asp:ListItem>
            <asp:ListItem Value="ShopBank">站内余额</asp:ListItem>
            <asp:ListItem Value="AliPay">支付宝</asp:ListItem>
            <asp:ListItem Value="1">其它（线下等）</asp:ListItem>
        </asp:DropDownList>
        状态：<asp:DropDownList ID="DropStatus" runat="server">
            <asp:ListItem Value="">全部</asp:ListItem>
            <asp:ListItem Value="pay">已付款</asp:ListItem>
            <asp:ListItem Value="NotPaySaler">未付给卖家</asp:ListItem>
            <asp:ListItem Value="return">已退款</asp:ListItem>
        </asp:DropDownList>
        付款日期：<asp:TextBox ID="TxtBeginDate" runat="server" /> 至 <asp:TextBox ID="TxtEndDate" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="查看" OnClick="OnSearch" />
    </p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="15" OnRowDataBound="GridView1_RowDataBound" EmptyDataText="没有支付记录">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" name="PaymentIDs" value='<%# Eval("PaymentID") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="OrderFormNum" HeaderText="订单号" />
            <asp:BoundField DataField="UserName" HeaderText="付款人" />
            <asp:BoundField DataField="SalerID" HeaderText="卖家ID" />
            <asp:BoundField DataField="eBankID" HeaderText="支付方式" />
            <asp:BoundField DataField="MoneyTrue" HeaderText="金额" />
            <asp:BoundField DataField="Status" HeaderText="状态" />
            <asp:BoundField DataField="PayTime" HeaderText="付款时间" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" Text="删除" CommandArgument='<%# Eval("PaymentID") %>' OnCommand="DeleteInfor" OnClientClick="return confirm('确定删除吗？');" /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Label ID="PagePanel" runat="server" />
    <p><asp:Button ID="Button3" runat="server" Text="删除选中的记录" OnClick="Button3_Click" OnClientClick="return confirm('确定删除吗？');" /></p>
    <script type="text/javascript">
    function SelectDate(box, format) { var v = prompt('日期 (' + format + ')', box.value); if (v != null) box.value = v; }
    </script>
    </form>
</body>
</html>
