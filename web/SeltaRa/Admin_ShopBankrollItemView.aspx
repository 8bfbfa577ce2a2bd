<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ShopBankrollItemView" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>资金明细</title></head>
<body>
    <form id="form1" runat="server">
    <h3>资金明细</h3>
    <p>
        会员：<asp:TextBox ID="TxtUserName" runat="server" />
        类型：<asp:DropDownList ID="Dropincome_output" runat="server">
            <asp:ListItem Value="">全部</asp:ListItem>
            <asp:ListItem Value="1">收入</asp:ListItem>
            <asp:ListItem Value="0">支出</asp:ListItem>
        </asp:DropDownList>
        日期：<asp:TextBox ID="TxtBeginDate" runat="server" /> 至 <asp:TextBox ID="TxtEndDate" runat="server" />
        <asp:Button ID="BtnSearch" runat="server" Text="查看" OnClick="OnSearch" />
    </p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="15" DataKeyNames="ID" OnRowDataBound="GridView1_RowDataBound" OnRowDeleting="GridView1_RowDeleting" EmptyDataText="没有资金明细">
        <Columns>
            <asp:BoundField DataField="ID" HeaderText="编号" />
            <asp:BoundField DataField="UserName" HeaderText="会员" />
            <asp:TemplateField HeaderText="类型"><ItemTemplate><%# Convert.ToInt32(Eval("cType")) == 1 ? "收入" : "支出" %></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="cMoney" HeaderText="金额" />
            <asp:BoundField DataField="uBalance" HeaderText="余额" />
            <asp:BoundField DataField="CreateTime" HeaderText="时间" />
            <asp:BoundField DataField="Remark" HeaderText="备注" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate><asp:LinkButton ID="lbDelete" runat="server" Text="删除" CommandName="Delete" OnClientClick="return confirm('确定删除吗？');" /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Label ID="PagePanel" runat="server" />
    <script type="text/javascript">
    function show_cele_date(box) { var v = prompt('日期 (yyyy-MM-dd)', box.value); if (v != null) box.value = v; }
    </script>
    </form>
</body>
</html>
