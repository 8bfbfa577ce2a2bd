<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_UserExpRecorde" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>我的积分</title>
    <script type="text/javascript">
        function SelectDate(box, format) { box.focus(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>我的积分</h3>
    <p>积分总数：<span id="total"><asp:Literal ID="LitUserExp" runat="server" /></span></p>
    <p>类型：<asp:DropDownList ID="DropType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropType_Onchange">
            <asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="0">消耗</asp:ListItem><asp:ListItem Value="1">获得</asp:ListItem>
            <asp:ListItem Value="2">推广</asp:ListItem><asp:ListItem Value="3">抽奖花费</asp:ListItem><asp:ListItem Value="5">货币兑换</asp:ListItem>
        </asp:DropDownList>
        从 <asp:TextBox ID="begindate" runat="server" Columns="10" /> 到 <asp:TextBox ID="EndDate" runat="server" Columns="10" />
        <asp:Button ID="Search" runat="server" Text="查询" OnClick="Search_OnClick" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20" EmptyDataText="没有积分记录">
        <Columns>
            <asp:BoundField DataField="CreateTime" HeaderText="时间" />
            <asp:TemplateField HeaderText="类型"><ItemTemplate><%# GetcType(Eval("CType")) %></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="UserEP" HeaderText="积分" />
            <asp:BoundField DataField="Remark" HeaderText="说明" />
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
