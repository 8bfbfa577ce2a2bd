<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_TORTAZO_UserGiftCardManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>礼品卡管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>礼品卡管理</h3>
    <p>购买人：<asp:TextBox ID="txtPurchaseUserNameQuery" runat="server" />
        节日：<asp:DropDownList ID="DropType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Query_SelectedIndexChanged" />
        面值：<asp:TextBox ID="txtFaceValueQuery" runat="server" />
        购买日期：<asp:TextBox ID="begindate" runat="server" /> 至 <asp:TextBox ID="EndDate" runat="server" />
        状态：<asp:DropDownList ID="ddl_state" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Query_SelectedIndexChanged">
            <asp:ListItem Value="">全部</asp:ListItem>
            <asp:ListItem Value="1">有余额</asp:ListItem>
            <asp:ListItem Value="0">无余额</asp:ListItem>
        </asp:DropDownList>
        <asp:Button ID="Button1" runat="server" Text="查询" OnClick="Button1_OnClick" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnDataBound="GridView1_DataBound">
        <Columns>
            <asp:BoundField HeaderText="卡号" DataField="CardNumber" />
            <asp:TemplateField HeaderText="密码"><ItemTemplate><%# DisplayPwd(Eval("Password"), Eval("BuyID"), Eval("RecieveID")) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="购买人"><ItemTemplate><%# GetUserName(Eval("BuyID")) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="节日" DataField="FestivalName" />
            <asp:BoundField HeaderText="面值" DataField="FaceValue" />
            <asp:BoundField HeaderText="余额" DataField="Balance" />
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# GetState(Eval("Balance")) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="购买时间" DataField="BuyTime" />
        </Columns>
    </asp:GridView>
    <webdiyer:AspNetPager ID="AspNetPager1" runat="server" />
    </form>
</body>
</html>
