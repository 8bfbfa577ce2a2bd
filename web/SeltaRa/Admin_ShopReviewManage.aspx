<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ShopReviewManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>评价管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>评价管理</h3>
    <p>快速查找：<asp:DropDownList ID="QuickSearch" runat="server" AutoPostBack="true" OnSelectedIndexChanged="QuickSearch_SelectedIndexChanged">
            <asp:ListItem Value="all">全部评价</asp:ListItem>
            <asp:ListItem Value="today">今天的评价</asp:ListItem>
            <asp:ListItem Value="week">一周内的评价</asp:ListItem>
            <asp:ListItem Value="legal">合格的评价</asp:ListItem>
            <asp:ListItem Value="illegal">不合格的评价</asp:ListItem>
            <asp:ListItem Value="salergood">卖家给的好评</asp:ListItem>
            <asp:ListItem Value="salercom">卖家给的中评</asp:ListItem>
            <asp:ListItem Value="salerbad">卖家给的差评</asp:ListItem>
            <asp:ListItem Value="buyergood">买家给的好评</asp:ListItem>
            <asp:ListItem Value="buyercom">买家给的中评</asp:ListItem>
            <asp:ListItem Value="buyerbad">买家给的差评</asp:ListItem>
        </asp:DropDownList></p>
    <p>
        <asp:DropDownList ID="DetailSearchType" runat="server">
            <asp:ListItem Value="reviewer">评价人</asp:ListItem>
            <asp:ListItem Value="review_to">被评价人</asp:ListItem>
            <asp:ListItem Value="title">标题</asp:ListItem>
            <asp:ListItem Value="content">内容</asp:ListItem>
        </asp:DropDownList>
        <asp:TextBox ID="DetailSearchText" runat="server" />
        <asp:CheckBox ID="SelectDate" runat="server" Text="按日期" />
        <span id="searchdate">
            <asp:TextBox ID="TxtBeginDate" runat="server" />
            <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="TxtBeginDate" ValidationExpression="\d{4}-\d{1,2}-\d{1,2}" ErrorMessage="开始日期格式不对" />
            至 <asp:TextBox ID="TxtEndDate" runat="server" />
            <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="TxtEndDate" ValidationExpression="\d{4}-\d{1,2}-\d{1,2}" ErrorMessage="结束日期格式不对" />
        </span>
        <asp:Button ID="DetailSearchButton" runat="server" Text="搜索" OnClick="DetailSearchButton_Click" />
    </p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="15" OnRowDataBound="GridView1_RowDataBound" EmptyDataText="没有评价">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" name="chk_select" value='<%# Eval("ReviewsID") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="UserName" HeaderText="评价人" />
            <asp:BoundField DataField="ReviewerName" HeaderText="被评价人" />
            <asp:TemplateField HeaderText="评价"><ItemTemplate><%# Convert.ToInt32(Eval("ReviewStar")) == 1 ? "好评" : Convert.ToInt32(Eval("ReviewStar")) == 0 ? "中评" : "差评" %></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="ReviewTitle" HeaderText="标题" />
            <asp:BoundField DataField="ReviewContent" HeaderText="内容" />
            <asp:BoundField DataField="ReviewDate" HeaderText="日期" />
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# Convert.ToInt32(Eval("ReviewStatus")) == 1 ? "合格" : "不合格" %></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Label ID="PagePanel" runat="server" />
    <p>选中的评价：
        <asp:Button ID="deleteButton" runat="server" Text="删除" CommandName="delete" OnCommand="ReviewButton_OnCommon" CausesValidation="false" />
        <asp:Button ID="Button1" runat="server" Text="删除并扣除信用" CommandName="delete_substract" OnCommand="ReviewButton_OnCommon" CausesValidation="false" />
        <asp:Button ID="illegalButton" runat="server" Text="设为不合格" CommandName="illegal" OnCommand="ReviewButton_OnCommon" CausesValidation="false" />
        <asp:Button ID="legalButton" runat="server" Text="设为合格" CommandName="legal" OnCommand="ReviewButton_OnCommon" CausesValidation="false" />
    </p>
    <script type="text/javascript">
    function SelectDate(box, format) { var v = prompt('日期 (' + format + ')', box.value); if (v != null) box.value = v; }
    function showsearchdate() { document.getElementById('searchdate').style.display = document.getElementById('SelectDate').checked ? '' : 'none'; }
    </script>
    </form>
</body>
</html>
