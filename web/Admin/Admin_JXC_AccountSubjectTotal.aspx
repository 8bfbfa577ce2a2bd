<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_JXC_AccountSubjectTotal" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>总分类账</title></head>
<body>
    <form id="form1" runat="server">
    <h3>总分类账</h3>
    <p>年份：<asp:DropDownList ID="ddlYear" runat="server" />
        月份：<asp:DropDownList ID="ddlBeginMonth" runat="server"><asp:ListItem Value="1">1月</asp:ListItem><asp:ListItem Value="2">2月</asp:ListItem><asp:ListItem Value="3">3月</asp:ListItem><asp:ListItem Value="4">4月</asp:ListItem><asp:ListItem Value="5">5月</asp:ListItem><asp:ListItem Value="6">6月</asp:ListItem><asp:ListItem Value="7">7月</asp:ListItem><asp:ListItem Value="8">8月</asp:ListItem><asp:ListItem Value="9">9月</asp:ListItem><asp:ListItem Value="10">10月</asp:ListItem><asp:ListItem Value="11">11月</asp:ListItem><asp:ListItem Value="12">12月</asp:ListItem></asp:DropDownList> 至 <asp:DropDownList ID="ddlEndMonth" runat="server"><asp:ListItem Value="1">1月</asp:ListItem><asp:ListItem Value="2">2月</asp:ListItem><asp:ListItem Value="3">3月</asp:ListItem><asp:ListItem Value="4">4月</asp:ListItem><asp:ListItem Value="5">5月</asp:ListItem><asp:ListItem Value="6">6月</asp:ListItem><asp:ListItem Value="7">7月</asp:ListItem><asp:ListItem Value="8">8月</asp:ListItem><asp:ListItem Value="9">9月</asp:ListItem><asp:ListItem Value="10">10月</asp:ListItem><asp:ListItem Value="11">11月</asp:ListItem><asp:ListItem Value="12" Selected="True">12月</asp:ListItem></asp:DropDownList>
        科目：<asp:DropDownList ID="ddlSubject" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSubject_SelectedIndexChanged" />
        会员：<asp:TextBox ID="txtSearchSalerName" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
    <table border="1">
    <asp:Repeater ID="rptList" runat="server">
        <HeaderTemplate><tr><th>序号</th><th>科目编号</th><th>科目名称</th><th>年</th><th>月</th><th>会员</th><th>借方</th><th>贷方</th><th>方向</th><th>余额</th></tr></HeaderTemplate>
        <ItemTemplate><tr>
            <td><asp:Label ID="lblRow" runat="server" /><asp:HiddenField ID="hfAAItemAccountSID" runat="server" Value='<%# Eval("AAItemAccountSID") %>' /></td>
            <td><asp:Label ID="lblAccountSNumber" runat="server" Text='<%# Eval("AccountSNumber") %>' /></td>
            <td><asp:Label ID="lblAccountSName" runat="server" Text='<%# Eval("AccountSName") %>' /></td>
            <td><%# Eval("yearNum") %></td>
            <td><%# Eval("monthNum") %></td>
            <td><%# Eval("OwnerName") %></td>
            <td><asp:Label ID="lblBorrowPrice" runat="server" /><asp:HiddenField ID="hfBorrowPrice" runat="server" Value='<%# Eval("BorrowPrice") %>' /></td>
            <td><asp:Label ID="lblLoanPrice" runat="server" /><asp:HiddenField ID="hfLoanPrice" runat="server" Value='<%# Eval("LoanPrice") %>' /></td>
            <td><asp:Label ID="lblLend" runat="server" /></td>
            <td><asp:Label ID="lblMoney" runat="server" /></td>
        </tr></ItemTemplate>
        <FooterTemplate><asp:Label ID="lblFooterDate" runat="server" /></FooterTemplate>
    </asp:Repeater>
    </table>
    </form>
</body>
</html>
