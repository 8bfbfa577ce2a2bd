<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_ClientRelation_AnnalManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>联系记录</title></head>
<body>
    <form id="form1" runat="server">
    <p class="tabs">
        <a href="AnnalManage.aspx?TabMenu=tabMnage">联系记录</a> |
        <a href="AnnalManage.aspx?TabMenu=tabAdd&amp;action=addinfo">添加联系记录</a>
    </p>
    <asp:PlaceHolder ID="phManage" runat="server">
        <p>时间 <asp:DropDownList ID="ddlDate" runat="server">
                <asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="today">今天</asp:ListItem>
                <asp:ListItem Value="week">本周</asp:ListItem><asp:ListItem Value="weeklast">上周</asp:ListItem>
                <asp:ListItem Value="month">本月</asp:ListItem><asp:ListItem Value="monthlast">上月</asp:ListItem>
            </asp:DropDownList>
            从 <asp:TextBox ID="txtBeginTime" runat="server" Columns="10" /> 到 <asp:TextBox ID="txtEndTime" runat="server" Columns="10" />
            客户名称 <asp:TextBox ID="txtSearchClientName" runat="server" />
            联系方式 <asp:DropDownList ID="ddlSearchRelationType" runat="server" />
            <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" /></p>
        <asp:GridView ID="gvManage" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnRowDataBound="gvManage_RowDataBound" OnPageIndexChanging="gvManage_PageIndexChanging" EmptyDataText="没有联系记录">
            <Columns>
                <asp:TemplateField><ItemTemplate><input type="checkbox" name="annalIdSelect" value="<%# Eval("ClientAnnalID") %>" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="客户名称" DataField="ClientName" />
                <asp:BoundField HeaderText="联系人" DataField="Contacter" />
                <asp:TemplateField HeaderText="联系方式"><ItemTemplate><%# GetDictionaryTitle(Eval("RelationType").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="联系时间" DataField="RelationTime" />
                <asp:BoundField HeaderText="记录人" DataField="Inputer" />
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="lbtnCheck" runat="server" Text="查看" CommandName="CheckInfo" CommandArgument='<%# Eval("ClientAnnalID") %>' OnCommand="Button_Command" />
                    <asp:LinkButton ID="lbtnEdit" runat="server" Text="修改" CommandName="EditInfo" CommandArgument='<%# Eval("ClientAnnalID") %>' OnCommand="Button_Command" />
                    <asp:LinkButton ID="lbtnDel" runat="server" Text="删除" CommandName="DelInfo" CommandArgument='<%# Eval("ClientAnnalID") %>' OnCommand="Button_Command"
                        OnClientClick="return confirm('确定删除该联系记录吗？');" />
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <p><asp:Button ID="btnMoreDelete" runat="server" Text="删除选中的记录" CommandName="MoreDelete" OnCommand="Button_Command"
            OnClientClick="return confirm('确定删除选中的联系记录吗？');" /></p>
        <asp:Literal ID="ltrPagePanel" runat="server" />
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="phAddOrEdit" runat="server">
        <h3><asp:Label ID="lblAddOrEdit" runat="server" /></h3>
        <table>
            <tr><td>客户</td><td><asp:TextBox ID="txtClientName" runat="server" ReadOnly="true" />
                <input type="button" id="showClient" runat="server" value="选择客户" />
                <asp:HiddenField ID="hfClientName" runat="server" /><asp:HiddenField ID="hfClientID" runat="server" /></td></tr>
            <tr><td>联系人</td><td><asp:DropDownList ID="ddlContacter" runat="server" DataSourceID="dsContacter" DataTextField="Name" DataValueField="ContacterID"
                    AppendDataBoundItems="true" onchange="document.getElementById('hfContacterID').value = this.value;">
                    <asp:ListItem Value="">--请选择--</asp:ListItem></asp:DropDownList>
                <asp:HiddenField ID="hfContacterID" runat="server" /></td></tr>
            <tr><td>联系方式</td><td><asp:DropDownList ID="ddlRelationType" runat="server" /></td></tr>
            <tr><td>联系时间</td><td><asp:TextBox ID="txtRelationTime" runat="server" /> (如 2026-01-31 14:00)</td></tr>
            <tr><td>联系内容</td><td><asp:TextBox ID="txtAnnalContent" runat="server" TextMode="MultiLine" Rows="4" /></td></tr>
            <tr><td>下次联系</td><td><asp:CheckBox ID="ckbNextAnnal" runat="server" Text="提醒我" />
                <asp:DropDownList ID="ddlRemindTime" runat="server">
                    <asp:ListItem Value="tomorrow">明天</asp:ListItem><asp:ListItem Value="aftertomorrow">后天</asp:ListItem>
                    <asp:ListItem Value="threeday">三天后</asp:ListItem><asp:ListItem Value="week">一周后</asp:ListItem>
                    <asp:ListItem Value="onemonth">一个月后</asp:ListItem><asp:ListItem Value="twomonth">两个月后</asp:ListItem>
                    <asp:ListItem Value="threemonth">三个月后</asp:ListItem><asp:ListItem Value="detail">指定日期</asp:ListItem>
                </asp:DropDownList> <asp:TextBox ID="txtRemindTime" runat="server" /></td></tr>
            <tr><td>提醒联系方式</td><td><asp:DropDownList ID="ddlRemindRelationType" runat="server" /></td></tr>
            <tr><td>提醒内容</td><td><asp:TextBox ID="txtRemindContent" runat="server" TextMode="MultiLine" Rows="3" /></td></tr>
            <tr><td>提醒方式</td><td><asp:CheckBox ID="ckbRemindByEmail" runat="server" Text="邮件" /> <asp:CheckBox ID="ckbRemindBySms" runat="server" Text="手机短信" /></td></tr>
        </table>
        <p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
            <asp:Button ID="btnBack" runat="server" Text="返回" OnClick="btnBack_Click" CausesValidation="false" /></p>
        <%-- The member's own contacts, shown as "customer: contact". --%>
        <asp:SqlDataSource ID="dsContacter" runat="server" ConnectionString="<%$ ConnectionStrings:MelnenexConnectionString %>"
            ProviderName="<%$ ConnectionStrings:MelnenexConnectionString.ProviderName %>"
            SelectCommand="select cc.ContacterID, c.ClientName + '：' + cc.TrueName as Name from HL_ClientContacter cc inner join HL_Client c on c.ClientID=cc.ClientID where cc.Owner=@Owner order by c.ClientName, cc.ContacterID">
            <SelectParameters><asp:CookieParameter Name="Owner" CookieName="Melnenex_UserID" Type="Int32" /></SelectParameters>
        </asp:SqlDataSource>
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="phCheck" runat="server">
        <table>
            <tr><td>客户</td><td><asp:Label ID="lblClientName" runat="server" /></td></tr>
            <tr><td>联系人</td><td><asp:Label ID="lblContacter" runat="server" /></td></tr>
            <tr><td>联系方式</td><td><asp:Label ID="lblRelationType" runat="server" /></td></tr>
            <tr><td>联系时间</td><td><asp:Label ID="lblRelationTime" runat="server" /></td></tr>
            <tr><td>联系内容</td><td><asp:Label ID="lblAnnalContent" runat="server" /></td></tr>
            <tr><td>记录人</td><td><asp:Label ID="lblInputer" runat="server" /></td></tr>
        </table>
        <p><a href="AnnalManage.aspx?TabMenu=tabMnage">返回</a></p>
    </asp:PlaceHolder>
    </form>
    <script type="text/javascript">
        // The client list window (ClientList.aspx) hands the chosen client back to SetClient.
        var pickText;
        function SelectKehu(textId) {
            pickText = textId;
            window.open('ClientList.aspx?TypeSelectClientName=clientname&ClientOwner=<%= user.UserID %>', 'ClientList', 'width=720,height=520,scrollbars=yes');
        }
        function SetClient(name, id) {
            document.getElementById(pickText).value = name;
            document.getElementById('hfClientName').value = name;
        }
    </script>
</body>
</html>
