<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_TORTAZO_MyGiftCards" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>我的礼品卡</title></head>
<body>
    <form id="form1" runat="server">
    <h3>我的礼品卡</h3>
    <p>节日：<asp:DropDownList ID="DropType" runat="server" />
        面值：<asp:TextBox ID="txtFaceValueQuery" runat="server" />
        购买日期：<asp:TextBox ID="begindate" runat="server" /> 至 <asp:TextBox ID="EndDate" runat="server" />
        <asp:Button ID="Search" runat="server" Text="搜索" OnClick="Search_OnClick" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10">
        <Columns>
            <asp:BoundField HeaderText="卡号" DataField="CardNumber" />
            <asp:TemplateField HeaderText="密码"><ItemTemplate><%# DisplayPwd(Eval("Password"), Eval("BuyID"), Eval("RecieveID")) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="节日" DataField="FestivalName" />
            <asp:BoundField HeaderText="卡片" DataField="Title" />
            <asp:BoundField HeaderText="面值" DataField="FaceValue" />
            <asp:BoundField HeaderText="余额" DataField="Balance" />
            <asp:TemplateField HeaderText="购买人"><ItemTemplate><%# GetUserName(Eval("BuyID")) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="接收人"><ItemTemplate><%# GetUserName(Eval("RecieveID")) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="购买时间" DataField="BuyTime" />
            <asp:TemplateField HeaderText="记录"><ItemTemplate><%# GetQueryUrl(Eval("FaceValue"), Eval("Balance"), Eval("CardNumber")) %></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
