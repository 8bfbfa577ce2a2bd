<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_JXC_AccountSubjectDetailMoney" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>明细分类账</title></head>
<body>
    <form id="form1" runat="server">
    <h3>明细分类账</h3>
    <p>年份：<asp:DropDownList ID="ddlYear" runat="server" />
        月份：<asp:DropDownList ID="ddlBeginMonth" runat="server"><asp:ListItem Value="1">1月</asp:ListItem><asp:ListItem Value="2">2月</asp:ListItem><asp:ListItem Value="3">3月</asp:ListItem><asp:ListItem Value="4">4月</asp:ListItem><asp:ListItem Value="5">5月</asp:ListItem><asp:ListItem Value="6">6月</asp:ListItem><asp:ListItem Value="7">7月</asp:ListItem><asp:ListItem Value="8">8月</asp:ListItem><asp:ListItem Value="9">9月</asp:ListItem><asp:ListItem Value="10">10月</asp:ListItem><asp:ListItem Value="11">11月</asp:ListItem><asp:ListItem Value="12">12月</asp:ListItem></asp:DropDownList> 至 <asp:DropDownList ID="ddlEndMonth" runat="server"><asp:ListItem Value="1">1月</asp:ListItem><asp:ListItem Value="2">2月</asp:ListItem><asp:ListItem Value="3">3月</asp:ListItem><asp:ListItem Value="4">4月</asp:ListItem><asp:ListItem Value="5">5月</asp:ListItem><asp:ListItem Value="6">6月</asp:ListItem><asp:ListItem Value="7">7月</asp:ListItem><asp:ListItem Value="8">8月</asp:ListItem><asp:ListItem Value="9">9月</asp:ListItem><asp:ListItem Value="10">10月</asp:ListItem><asp:ListItem Value="11">11月</asp:ListItem><asp:ListItem Value="12" Selected="True">12月</asp:ListItem></asp:DropDownList>
        科目：<asp:DropDownList ID="ddlSubject" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSubject_SelectedIndexChanged" />
        会员：<asp:TextBox ID="txtSearchSalerName" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
    <table border="1">
    <asp:Repeater ID="rptList" runat="server">
        <HeaderTemplate><tr><th>序号</th><th>日期</th><th>凭证编号</th><th>科目</th><th>摘要</th><th>会员</th><th>借方</th><th>贷方</th><th>方向</th><th>金额</th></tr></HeaderTemplate>
        <ItemTemplate><tr>
            <td><asp:Label ID="lblRow" runat="server" /></td>
            <td><%# Eval("InputDate", "{0:yyyy-MM-dd}") %></td>
            <td><%# Eval("AccountANumber") %></td>
            <td><%# Eval("AccountSNumber") %> <%# Eval("AccountSName") %></td>
            <td><%# Eval("AAItemExplain") %></td>
            <td><%# Eval("OwnerName") %></td>
            <td><asp:Label ID="lblBorrowPrice" runat="server" /><asp:HiddenField ID="hfBorrowPrice" runat="server" Value='<%# Eval("BorrowPrice") %>' /></td>
            <td><asp:Label ID="lblLoanPrice" runat="server" /><asp:HiddenField ID="hfLoanPrice" runat="server" Value='<%# Eval("LoanPrice") %>' /></td>
            <td><asp:Label ID="lblLend" runat="server" /></td>
            <td><asp:Label ID="lblMoney" runat="server" /></td>
        </tr></ItemTemplate>
        <FooterTemplate><tr class="total"><td colspan="6">本页合计</td>
            <td><asp:Label ID="lblTotalBorrowPrice" runat="server" /></td>
            <td><asp:Label ID="lblTotalLoanPrice" runat="server" /></td>
            <td><asp:Label ID="lblTotalLend" runat="server" /></td>
            <td><asp:Label ID="lblTotalMoney" runat="server" /></td>
        </tr></FooterTemplate>
    </asp:Repeater>
    </table>
    <asp:Literal ID="ltrPagePanel" runat="server" />
    </form>
</body>
</html>
