<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_TORTAZO_BuyVipCards" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>购买VIP卡</title></head>
<body>
    <form id="form1" runat="server">
    <h3>购买VIP卡</h3>
    <asp:Repeater ID="Repeater_Store" runat="server" OnItemCommand="Repeater_Store_ItemCommand">
        <ItemTemplate>
            <p>面值 ￥<asp:Literal ID="ltr_FaceValue" runat="server" Text='<%# Eval("FaceValue") %>' />：
                <%# GetIntro(Eval("FaceValue"), Eval("DiscountRate"), GetCategoryName(Eval("CardCategory"))) %>
                数量：<asp:DropDownList ID="ddl_count" runat="server">
                    <asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem>
                    <asp:ListItem>4</asp:ListItem><asp:ListItem>5</asp:ListItem>
                </asp:DropDownList>
                <asp:Button ID="btn_buy" runat="server" Text="购买" CommandName="buycard" CommandArgument='<%# Eval("id") %>' /></p>
        </ItemTemplate>
    </asp:Repeater>
    <h3>我的VIP卡</h3>
    <p>类别：<asp:DropDownList ID="DropType" runat="server" />
        面值：<asp:TextBox ID="txtFaceValueQuery" runat="server" />
        购买日期：<asp:TextBox ID="begindate" runat="server" /> 至 <asp:TextBox ID="EndDate" runat="server" />
        <asp:Button ID="Search" runat="server" Text="搜索" OnClick="Search_OnClick" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10">
        <Columns>
            <asp:BoundField HeaderText="卡号" DataField="CardNumber" />
            <asp:TemplateField HeaderText="类别"><ItemTemplate><%# GetCategoryName(Eval("CardCategory")) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="面值" DataField="FaceValue" />
            <asp:BoundField HeaderText="余额" DataField="Balance" />
            <asp:BoundField HeaderText="赠券" DataField="CouponAmount" />
            <asp:TemplateField HeaderText="购买日期"><ItemTemplate><%# GetData(Eval("PurchaseDate")) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="记录"><ItemTemplate><%# GetQueryUrl(Eval("FaceValue"), Eval("Balance"), Eval("CardNumber")) %></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
