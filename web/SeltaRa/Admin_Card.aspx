<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_Card" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>点卡管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>点卡管理</h3>
    <p>
        <a href="Admin_ModifyCard.aspx?Action=Add" target="_blank">生成点卡</a>
        状态：<asp:DropDownList ID="DropMoment" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropMoment_OnChange">
            <asp:ListItem Value="-1">全部</asp:ListItem>
            <asp:ListItem Value="0">未售出</asp:ListItem>
            <asp:ListItem Value="1">已售出</asp:ListItem>
            <asp:ListItem Value="2">已使用</asp:ListItem>
            <asp:ListItem Value="3">已过期</asp:ListItem>
        </asp:DropDownList>
        代理商：<asp:TextBox ID="TextBox1" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="查找" OnClick="Button1_OnClick" />
    </p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="15" OnDataBound="GridView1_DataBound" EmptyDataText="没有点卡">
        <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><input type="checkbox" name="chk_select" value='<%# Eval("CardID") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="CardType" HeaderText="类型" />
            <asp:BoundField DataField="CardNum" HeaderText="卡号" />
            <asp:BoundField DataField="CardMoney" HeaderText="面值" />
            <asp:BoundField DataField="CardAgentName" HeaderText="代理商" />
            <asp:BoundField DataField="CardEndDate" HeaderText="截止日期" />
            <asp:BoundField DataField="CardValidNum" HeaderText="点数" />
            <asp:BoundField DataField="CardValidUnit" HeaderText="单位" />
            <asp:TemplateField HeaderText="状态">
                <ItemTemplate><asp:Literal ID="CardState" runat="server" Text='<%# Eval("CardState") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <asp:Panel ID="ModifyPanel" runat="server"><a href='Admin_ModifyCard.aspx?Action=Modify&amp;CardID=<%# Eval("CardID") %>' target="_blank">修改</a></asp:Panel>
                    <asp:Panel ID="ShowPanl" runat="server" Visible="false"><a href='Admin_ModifyCard.aspx?Action=Show&amp;CardID=<%# Eval("CardID") %>' target="_blank">查看</a></asp:Panel>
                    <asp:LinkButton ID="btnSell" runat="server" Text="售出" CommandName='<%# Eval("CardID") %>' OnCommand="Sell_Click" />
                    <asp:LinkButton ID="btnDelete" runat="server" Text="删除" CommandName='<%# Eval("CardID") %>' OnCommand="DeleteCard" OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Label ID="PagePanel" runat="server" />
    <p>选中的点卡：
        <asp:Button ID="ButSell" runat="server" Text="售出" OnClick="ButSell_Click" />
        <asp:Button ID="ButDel" runat="server" Text="删除" OnClick="ButDel_Click" OnClientClick="return confirm('确定删除吗？');" />
    </p>
    </form>
</body>
</html>
