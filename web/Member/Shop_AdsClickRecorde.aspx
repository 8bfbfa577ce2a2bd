<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_AdsClickRecorde" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>广告推广记录</title>
</head>
<body>
    <form id="form1" runat="server">
    <h3>广告推广记录</h3>
    <p>共 <asp:Label ID="AllRecorde" runat="server" /> 条记录，未结算积分：<asp:Label ID="allAdsEP" runat="server" />
        <asp:Button ID="BtnCountAds" runat="server" Text="结算成积分" OnClick="CountAds" /></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="20" EmptyDataText="没有推广记录">
        <Columns>
            <asp:BoundField DataField="CreateTime" HeaderText="时间" />
            <asp:BoundField DataField="ComeIP" HeaderText="来访IP" />
            <asp:BoundField DataField="ComeUrl" HeaderText="来源" />
            <asp:BoundField DataField="AddPoint" HeaderText="积分" />
        </Columns>
    </asp:GridView>
    <div class="pages"><%= m_pagehander.ShowPagePanel() %></div>
    <h4>邀请好友</h4>
    <p>好友的电子邮件：<asp:TextBox ID="txtEmail" runat="server" /></p>
    <p>标题：<asp:TextBox ID="txtSubject" runat="server" Columns="40" /></p>
    <p>内容：<asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></p>
    <asp:ImageButton ID="ImageButton1" runat="server" AlternateText="发送" ImageUrl="~/Images/send.gif" OnClick="ImageButton1_Click" />
    </form>
</body>
</html>
