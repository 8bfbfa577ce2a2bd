<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_JXC_AccountSubjectDetail" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>科目明细账</title></head>
<body>
    <form id="form1" runat="server">
    <h3>科目明细账</h3>
    <p>日期：<asp:TextBox ID="txtSearchBeginDate" runat="server" /> 至 <asp:TextBox ID="txtSearchEndDate" runat="server" />
        科目：<asp:DropDownList ID="ddlSubject" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSubject_SelectedIndexChanged" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
    <table border="1">
    <asp:Repeater ID="rptList" runat="server">
        <HeaderTemplate><tr><th>序号</th><th>日期</th><th>凭证编号</th><th>科目</th><th>摘要</th><th>借方</th><th>贷方</th><th>方向</th><th>金额</th></tr></HeaderTemplate>
        <ItemTemplate><tr>
            <td><asp:Label ID="lblRow" runat="server" /></td>
            <td><%# Eval("InputDate", "{0:yyyy-MM-dd}") %></td>
            <td><%# Eval("AccountANumber") %></td>
            <td><%# Eval("AccountSNumber") %> <%# Eval("AccountSName") %></td>
            <td><%# Eval("AAItemExplain") %></td>
            <td><asp:Label ID="lblBorrowPrice" runat="server" /><asp:HiddenField ID="hfBorrowPrice" runat="server" Value='<%# Eval("BorrowPrice") %>' /></td>
            <td><asp:Label ID="lblLoanPrice" runat="server" /><asp:HiddenField ID="hfLoanPrice" runat="server" Value='<%# Eval("LoanPrice") %>' /></td>
            <td><asp:Label ID="lblLend" runat="server" /></td>
            <td><asp:Label ID="lblMoney" runat="server" /></td>
        </tr></ItemTemplate>
        <FooterTemplate><tr class="total"><td colspan="5">合计</td>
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
