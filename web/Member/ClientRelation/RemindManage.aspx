<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_ClientRelation_RemindManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>预约提醒</title></head>
<body>
    <form id="form1" runat="server">
    <p class="tabs">
        <a href="RemindManage.aspx?TabMenu=tabMnage">预约提醒</a> |
        <a href="RemindManage.aspx?TabMenu=tabAdd&amp;action=addinfo">添加预约提醒</a>
    </p>
    <asp:PlaceHolder ID="phManage" runat="server">
        <p>提醒时间 <asp:DropDownList ID="ddlDate" runat="server">
                <asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="10">最近10天</asp:ListItem><asp:ListItem Value="30">前后一个月</asp:ListItem>
            </asp:DropDownList>
            状态 <asp:DropDownList ID="ddlStatus" runat="server">
                <asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="0">未处理</asp:ListItem><asp:ListItem Value="1">已处理</asp:ListItem>
            </asp:DropDownList>
            从 <asp:TextBox ID="txtBeginTime" runat="server" Columns="10" /> 到 <asp:TextBox ID="txtEndTime" runat="server" Columns="10" />
            客户名称 <asp:TextBox ID="txtSearchClientName" runat="server" />
            <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" /></p>
        <asp:GridView ID="gvManage" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnRowDataBound="gvManage_RowDataBound" OnPageIndexChanging="gvManage_PageIndexChanging" EmptyDataText="没有预约提醒">
            <Columns>
                <asp:TemplateField><ItemTemplate><input type="checkbox" name="RemindIdSelect" value="<%# Eval("RemindId") %>" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="客户名称" DataField="ClientName" />
                <asp:BoundField HeaderText="联系人" DataField="CorrelativeContacter" />
                <asp:TemplateField HeaderText="联系方式"><ItemTemplate><%# GetDictionaryTitle(Eval("RelationType").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="提醒时间" DataField="RemindTime" />
                <asp:TemplateField HeaderText="提醒方式"><ItemTemplate>
                    <asp:HiddenField ID="hfEmail" runat="server" Value='<%# Convert.ToBoolean(Eval("RemindByEmail")) %>' />
                    <asp:HiddenField ID="hfMobile" runat="server" Value='<%# Convert.ToBoolean(Eval("RemindBySms")) %>' />
                    <asp:Image ID="imgEmail" runat="server" AlternateText="" /><asp:Image ID="imgMobile" runat="server" AlternateText="" />
                </ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="状态"><ItemTemplate>
                    <asp:Label ID="lblStatus" runat="server" Text='<%# GetResult(Convert.ToBoolean(Eval("Status")).ToString()) %>' />
                    <asp:LinkButton ID="lbtnUPStatus" runat="server" Text="设为已处理" CommandName="EditInfoStatus" CommandArgument='<%# Eval("RemindId") %>' OnCommand="Button_Command" />
                </ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="lbtnCheck" runat="server" Text="查看" CommandName="CheckInfo" CommandArgument='<%# Eval("RemindId") %>' OnCommand="Button_Command" />
                    <asp:LinkButton ID="lbtnEdit" runat="server" Text="修改" CommandName="EditInfo" CommandArgument='<%# Eval("RemindId") %>' OnCommand="Button_Command" />
                    <asp:LinkButton ID="lbtnDel" runat="server" Text="删除" CommandName="DelInfo" CommandArgument='<%# Eval("RemindId") %>' OnCommand="Button_Command"
                        OnClientClick="return confirm('确定删除该预约提醒吗？');" />
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <p><asp:Button ID="btnMoreDelete" runat="server" Text="删除选中的提醒" CommandName="MoreDelete" OnCommand="Button_Command"
            OnClientClick="return confirm('确定删除选中的预约提醒吗？');" /></p>
        <asp:Literal ID="ltrPagePanel" runat="server" />
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="phAddOrEdit" runat="server">
        <h3><asp:Label ID="lblAddOrEdit" runat="server" /></h3>
        <table>
            <tr><td>客户</td><td><asp:TextBox ID="txtClientName" runat="server" ReadOnly="true" />
                <input type="button" id="showClient" runat="server" value="选择客户" />
                <asp:HiddenField ID="hfClientName" runat="server" /><asp:HiddenField ID="hfRemindID" runat="server" /></td></tr>
            <tr><td>联系人</td><td><asp:DropDownList ID="ddlCorrelativeContacter" runat="server" DataSourceID="dsContacter" DataTextField="Name" DataValueField="ContacterID"
                    AppendDataBoundItems="true" onchange="document.getElementById('hfContacterID').value = this.value;">
                    <asp:ListItem Value="">--请选择--</asp:ListItem></asp:DropDownList>
                <asp:HiddenField ID="hfContacterID" runat="server" /></td></tr>
            <tr><td>联系方式</td><td><asp:DropDownList ID="ddlRelationType" runat="server" /></td></tr>
            <tr><td>提醒时间</td><td><asp:TextBox ID="txtRemindTime" runat="server" /> (如 2026-01-31 14:00)</td></tr>
            <tr><td>提醒内容</td><td><asp:TextBox ID="txtRemindContent" runat="server" TextMode="MultiLine" Rows="4" /></td></tr>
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
            <tr><td>联系人</td><td><asp:Label ID="lblCorrelativeContacter" runat="server" /></td></tr>
            <tr><td>联系方式</td><td><asp:Label ID="lblRelationType" runat="server" /></td></tr>
            <tr><td>提醒内容</td><td><asp:Label ID="lblRemindContent" runat="server" /></td></tr>
            <tr><td>创建时间</td><td><asp:Label ID="lblCreateTime" runat="server" /></td></tr>
            <tr><td>提醒时间</td><td><asp:Label ID="lblRemindTime" runat="server" /></td></tr>
            <tr><td>创建人</td><td><asp:Label ID="lblCreater" runat="server" /></td></tr>
            <tr><td>提醒方式</td><td><asp:Label ID="lblRemindFashion" runat="server" /></td></tr>
            <tr><td>处理结果</td><td><asp:Label ID="lblResult" runat="server" /></td></tr>
        </table>
        <p><a href="RemindManage.aspx?TabMenu=tabMnage">返回</a></p>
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
