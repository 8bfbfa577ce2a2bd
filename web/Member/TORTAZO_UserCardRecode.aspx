<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_TORTAZO_UserCardRecode" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>卡使用记录</title></head>
<body>
    <form id="form1" runat="server">
    <h3>卡使用记录</h3>
    <p>卡类型：<asp:DropDownList ID="DropType" runat="server">
            <asp:ListItem Value="">--请选择--</asp:ListItem>
            <asp:ListItem Value="-1">VIP卡</asp:ListItem>
            <asp:ListItem Value="-2">礼品卡</asp:ListItem>
            <asp:ListItem Value="-3">中奖券</asp:ListItem>
        </asp:DropDownList>
        卡号：<asp:TextBox ID="txtCardNumber" runat="server" />
        使用日期：<asp:TextBox ID="begindate" runat="server" /> 至 <asp:TextBox ID="EndDate" runat="server" />
        <asp:Button ID="Search" runat="server" Text="搜索" OnClick="Search_OnClick" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10">
        <Columns>
            <asp:TemplateField HeaderText="卡类型"><ItemTemplate><%# GetCardType(Eval("CardType")) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="卡号" DataField="CardNumber" />
            <asp:TemplateField HeaderText="会员"><ItemTemplate><%# GetUserNameByid(Eval("UserID")) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="金额" DataField="Amount" />
            <asp:TemplateField HeaderText="日期"><ItemTemplate><%# GetData(Eval("UserTime")) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="说明" DataField="Remark" />
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
