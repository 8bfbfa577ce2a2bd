<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_member_ShopComplain" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>投诉举报</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:LinkButton ID="lbMy" runat="server" Text="我的投诉" CommandName="myComplain" OnCommand="IComplain_SelectType" CausesValidation="false" /> |
        <asp:LinkButton ID="lbReceive" runat="server" Text="投诉我的" CommandName="receiveComplain" OnCommand="IComplain_SelectType" CausesValidation="false" /> |
        <asp:LinkButton ID="lbOther" runat="server" Text="投诉/举报他人" CommandName="complainOther" OnCommand="IComplain_SelectType" CausesValidation="false" /></h3>
    <asp:PlaceHolder ID="PlaceHolder1" runat="server">
        <p><asp:DropDownList ID="DropType" runat="server" /> <asp:DropDownList ID="DropStatus" runat="server" />
            从 <asp:TextBox ID="startTime" runat="server" /> 到 <asp:TextBox ID="EndTime" runat="server" />
            <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" CausesValidation="false" /></p>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnDataBound="GridView1_OnDataBound" EmptyDataText="没有投诉记录">
            <Columns>
                <asp:BoundField DataField="ComplainID" HeaderText="编号" />
                <asp:BoundField DataField="ComplainType" HeaderText="类型" />
                <asp:BoundField DataField="ComplainUserName" HeaderText="被投诉人" />
                <asp:TemplateField HeaderText="原因"><ItemTemplate><asp:Label ID="reasonBar" runat="server" Text="查看" /><asp:Label ID="TxtReason" runat="server" Text='<%# Eval("Reason") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="处理结果"><ItemTemplate><asp:Label ID="resultBar" runat="server" Text='<%# Eval("Status").ToString() == "1" ? "已处理" : "待处理" %>' /><asp:Label ID="TxtResult" runat="server" Text='<%# Eval("Result") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="StartTime" HeaderText="时间" />
            </Columns>
        </asp:GridView>
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="PlaceHolder2" runat="server" Visible="false">
        <p><asp:DropDownList ID="DropType1" runat="server"><asp:ListItem>投诉/举报</asp:ListItem><asp:ListItem>投诉</asp:ListItem><asp:ListItem>举报</asp:ListItem></asp:DropDownList>
            <asp:DropDownList ID="DropStatus1" runat="server"><asp:ListItem>状态</asp:ListItem><asp:ListItem>待处理</asp:ListItem><asp:ListItem>处理完毕</asp:ListItem></asp:DropDownList>
            从 <asp:TextBox ID="StartTime1" runat="server" /> 到 <asp:TextBox ID="EndTime1" runat="server" />
            <asp:Button ID="btn_search2" runat="server" Text="查询" OnClick="btn_search2_Click" CausesValidation="false" /></p>
        <asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false" OnDataBound="GridView2_OnDataBound" EmptyDataText="没有投诉您的记录">
            <Columns>
                <asp:BoundField DataField="ComplainID" HeaderText="编号" />
                <asp:BoundField DataField="ComplainType" HeaderText="类型" />
                <asp:BoundField DataField="UserName" HeaderText="投诉人" />
                <asp:TemplateField HeaderText="原因"><ItemTemplate><asp:Label ID="reasonBar" runat="server" Text="查看" /><asp:Label ID="TxtReason" runat="server" Text='<%# Eval("Reason") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="处理结果"><ItemTemplate><asp:Label ID="resultBar" runat="server" Text="查看" /><asp:Label ID="TxtResult" runat="server" Text='<%# Eval("Result") %>' />
                    <asp:HiddenField ID="hfStatus" runat="server" Value='<%# Eval("Status") %>' />
                    <asp:HyperLink ID="hlEditResult" runat="server" Text="处理" NavigateUrl='<%# "Shop_Complain.aspx?ReviewComplainID=" + Eval("ComplainID") + "&Action=editinfo" %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="StartTime" HeaderText="时间" />
            </Columns>
        </asp:GridView>
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="PlaceHolder3" runat="server" Visible="false">
        <table>
            <tr><td>类型：</td><td><asp:RadioButtonList ID="RadioType" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Selected="True">投诉</asp:ListItem><asp:ListItem>举报</asp:ListItem></asp:RadioButtonList></td></tr>
            <tr><td>用户名：</td><td><asp:TextBox ID="TxtComplainUserName" runat="server" />
                <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="TxtComplainUserName" ErrorMessage="请输入用户名" Display="Dynamic" /></td></tr>
            <tr><td>原因：</td><td><asp:TextBox ID="TxtReason" runat="server" TextMode="MultiLine" />
                <asp:RequiredFieldValidator ID="rfvReason" runat="server" ControlToValidate="TxtReason" ErrorMessage="请输入原因" Display="Dynamic" /></td></tr>
            <tr id="tr_result" runat="server" visible="false"><td>处理结果：</td><td><asp:TextBox ID="txtResult" runat="server" TextMode="MultiLine" /></td></tr>
        </table>
        <p><asp:Button ID="ButAdd" runat="server" Text="添加" OnClick="ButAdd_Click" /></p>
    </asp:PlaceHolder>
    </form>
</body>
</html>
