<%@ Page Language="C#" AutoEventWireup="true" Inherits="Witkey_AttendWitkey" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>悬赏任务</title>
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <h2><asp:Label ID="Label_Title" runat="server" /></h2>
    <p>状态：<asp:DropDownList ID="DropDownList_Statu" runat="server">
            <asp:ListItem Value="0">全部</asp:ListItem>
            <asp:ListItem Value="1">待审核</asp:ListItem>
            <asp:ListItem Value="2">进行中</asp:ListItem>
            <asp:ListItem Value="3">选稿中</asp:ListItem>
            <asp:ListItem Value="4">公示中</asp:ListItem>
            <asp:ListItem Value="5">任务结束</asp:ListItem>
            <asp:ListItem Value="6">冻结</asp:ListItem>
            <asp:ListItem Value="7">任务失败</asp:ListItem>
            <asp:ListItem Value="8">已关闭</asp:ListItem>
            <asp:ListItem Value="9">已删除</asp:ListItem>
        </asp:DropDownList>
        标题：<asp:TextBox ID="TextBox_Title" runat="server" />
        <asp:Button ID="search" runat="server" Text="搜索" OnClick="search_Click" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound" EmptyDataText="没有任务">
        <Columns>
            <asp:TemplateField HeaderText="任务">
                <ItemTemplate><a href="ShowWitkey.aspx?ww_ID=<%# Eval("ww_ID") %>"><%# Server.HtmlEncode(Eval("ww_TaskTitle").ToString()) %></a></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField HeaderText="类型" DataField="ww_WorkType1" />
            <asp:BoundField HeaderText="悬赏金额" DataField="ww_xsPrice" DataFormatString="￥{0:F2}" />
            <asp:BoundField HeaderText="结束时间" DataField="ww_EndTime" DataFormatString="{0:yyyy-MM-dd}" />
            <asp:BoundField HeaderText="状态" DataField="ww_Statu" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <asp:HyperLink ID="HyperLink_Edit" runat="server" Text="修改" NavigateUrl='<%# "EditWitkey.aspx?ww_ID=" + Eval("ww_ID") %>' />
                    <asp:HyperLink ID="HyperLink_Give" runat="server" Text="付款" NavigateUrl='<%# "PayWitkey.aspx?ww_ID=" + Eval("ww_ID") %>' />
                    <asp:HyperLink ID="HyperLink_End" runat="server" Text="评价" NavigateUrl='<%# "ShowWitkey.aspx?ww_ID=" + Eval("ww_ID") %>' />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
