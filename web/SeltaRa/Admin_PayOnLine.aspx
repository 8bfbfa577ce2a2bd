<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_PayOnLine" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>在线充值记录</title></head>
<body>
    <form id="form1" runat="server">
    <h3>在线充值记录</h3>
    <p>交易号：<asp:TextBox ID="TxtPayNum" runat="server" />
        会员：<asp:TextBox ID="TxtUserName" runat="server" />
        <asp:Button ID="BtnSelect" runat="server" Text="查找" OnClick="OnSelect" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="15" EmptyDataText="没有充值记录">
        <Columns>
            <asp:BoundField DataField="PayNum" HeaderText="交易号" />
            <asp:BoundField DataField="UserName" HeaderText="会员" />
            <asp:BoundField DataField="eBankName" HeaderText="支付平台" />
            <asp:BoundField DataField="PayMoney" HeaderText="支付金额" />
            <asp:BoundField DataField="MoneyTrue" HeaderText="到账金额" />
            <asp:BoundField DataField="CreateTime" HeaderText="时间" />
            <asp:TemplateField HeaderText="状态">
                <ItemTemplate><%# Convert.ToInt32(Eval("PayStatus")) == 1 ? "已完成" : "<a href=\"Admin_PayOnLine.aspx?action=repair&amp;ID=" + Eval("OnlinePayID") + "\" onclick=\"return confirm('确定手动完成这笔充值吗？');\">未完成，手动修复</a>" %></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Label ID="PagePanel" runat="server" />
    </form>
</body>
</html>
