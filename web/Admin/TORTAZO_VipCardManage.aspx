<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_TORTAZO_VipCardManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>VIP卡管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>VIP卡管理</h3>
    <p>购买人：<asp:TextBox ID="txtPurchaseUserNameQuery" runat="server" />
        类别：<asp:DropDownList ID="DropType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Query_SelectedIndexChanged" />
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
            <asp:BoundField HeaderText="编号" DataField="id" />
            <asp:BoundField HeaderText="卡号" DataField="CardNumber" />
            <asp:TemplateField HeaderText="类别"><ItemTemplate><%# GetCategoryName(Eval("CardCategory")) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="购买人"><ItemTemplate><%# GetUserName(Eval("PurchaseUserID")) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="面值" DataField="FaceValue" />
            <asp:BoundField HeaderText="余额" DataField="Balance" />
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# GetState(Eval("Balance")) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="购买日期" DataField="PurchaseDate" />
        </Columns>
    </asp:GridView>
    <webdiyer:AspNetPager ID="AspNetPager1" runat="server" />
    </form>
</body>
</html>
