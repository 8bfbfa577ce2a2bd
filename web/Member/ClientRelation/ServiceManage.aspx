<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_ClientRelation_ServiceManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>服务记录</title></head>
<body>
    <form id="form1" runat="server">
    <p class="tabs">
        <a href="ServiceManage.aspx?TabMenu=tabMnage">服务记录</a> |
        <a href="ServiceManage.aspx?TabMenu=tabAdd&amp;action=addinfo">添加服务记录</a>
    </p>
    <asp:PlaceHolder ID="phManage" runat="server">
        <p>服务时间 <asp:DropDownList ID="ddlDate" runat="server">
                <asp:ListItem Value="">全部</asp:ListItem><asp:ListItem Value="10">最近10天</asp:ListItem>
                <asp:ListItem Value="30">前后一个月</asp:ListItem><asp:ListItem Value="month">本月</asp:ListItem>
            </asp:DropDownList>
            类型 <asp:DropDownList ID="ddlSearchServiceType" runat="server" />
            方式 <asp:DropDownList ID="ddlSearchServiceMode" runat="server" />
            结果 <asp:DropDownList ID="ddlSearchServiceResult" runat="server" />
            从 <asp:TextBox ID="txtBeginTime" runat="server" Columns="10" /> 到 <asp:TextBox ID="txtEndTime" runat="server" Columns="10" />
            客户名称 <asp:TextBox ID="txtSearchClientName" runat="server" />
            标题 <asp:TextBox ID="txtSearchServiceTitle" runat="server" />
            <asp:Button ID="SeachBut" runat="server" Text="查询" OnClick="SeachBut_Click" /></p>
        <asp:GridView ID="gvManage" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnRowDataBound="gvManage_RowDataBound" OnPageIndexChanging="gvManage_PageIndexChanging" EmptyDataText="没有服务记录">
            <Columns>
                <asp:TemplateField><ItemTemplate><input type="checkbox" name="IdSelect" value="<%# Eval("ItemID") %>" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="标题" DataField="ServiceTitle" />
                <asp:BoundField HeaderText="客户名称" DataField="ClientName" />
                <asp:TemplateField HeaderText="类型"><ItemTemplate><%# GetDictionaryTitle(Eval("ServiceType").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="方式"><ItemTemplate><%# GetDictionaryTitle(Eval("ServiceMode").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField HeaderText="服务时间" DataField="ServiceTime" />
                <asp:TemplateField HeaderText="结果"><ItemTemplate><%# GetDictionaryTitle(Eval("ServiceResult").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="lbtnCheck" runat="server" Text="查看" CommandName="CheckInfo" CommandArgument='<%# Eval("ItemID") %>' OnCommand="Button_Command" />
                    <asp:LinkButton ID="lbtnEdit" runat="server" Text="修改" CommandName="EditInfo" CommandArgument='<%# Eval("ItemID") %>' OnCommand="Button_Command" />
                    <asp:LinkButton ID="lbtnDel" runat="server" Text="删除" CommandName="DelInfo" CommandArgument='<%# Eval("ItemID") %>' OnCommand="Button_Command"
                        OnClientClick="return confirm('确定删除该服务记录吗？');" />
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <p><asp:Button ID="btnMoreDelete" runat="server" Text="删除选中的记录" CommandName="MoreDelete" OnCommand="Button_Command"
            OnClientClick="return confirm('确定删除选中的服务记录吗？');" /></p>
        <asp:Literal ID="ltrPagePanel" runat="server" />
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="phAddOrEdit" runat="server">
        <h3><asp:Label ID="lblAddOrEdit" runat="server" /></h3>
        <table>
            <tr><td>标题</td><td><asp:TextBox ID="txtServiceTitle" runat="server" /></td></tr>
            <tr><td>客户</td><td><asp:TextBox ID="txtClientName" runat="server" ReadOnly="true" />
                <input type="button" id="showClient" runat="server" value="选择客户" /><asp:HiddenField ID="hfClientName" runat="server" /></td></tr>
            <tr><td>联系人</td><td><asp:DropDownList ID="ddlContacter" runat="server" DataSourceID="dsContacter" DataTextField="Name" DataValueField="ContacterID"
                    AppendDataBoundItems="true" onchange="document.getElementById('hfContacterID').value = this.value;">
                    <asp:ListItem Value="">--请选择--</asp:ListItem></asp:DropDownList>
                <asp:HiddenField ID="hfContacterID" runat="server" /></td></tr>
            <tr><td>服务类型</td><td><asp:DropDownList ID="ddlServiceType" runat="server" /></td></tr>
            <tr><td>服务方式</td><td><asp:DropDownList ID="ddlServiceMode" runat="server" /></td></tr>
            <tr><td>服务时间</td><td><asp:TextBox ID="txtServiceTime" runat="server" /></td></tr>
            <tr><td>花费时间</td><td><asp:DropDownList ID="ddlTakeTime" runat="server" /></td></tr>
            <tr><td>服务内容</td><td><asp:TextBox ID="txtServiceContent" runat="server" TextMode="MultiLine" Rows="4" /></td></tr>
            <tr><td>服务结果</td><td><asp:DropDownList ID="ddlServiceResult" runat="server" /></td></tr>
            <tr><td>备注</td><td><asp:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" Rows="3" /></td></tr>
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
            <tr><td>标题</td><td><asp:Label ID="lblServiceTitle" runat="server" /></td></tr>
            <tr><td>客户</td><td><asp:Label ID="lblClientName" runat="server" /></td></tr>
            <tr><td>联系人</td><td><asp:Label ID="lblContacter" runat="server" /></td></tr>
            <tr><td>服务类型</td><td><asp:Label ID="lblServiceType" runat="server" /></td></tr>
            <tr><td>服务方式</td><td><asp:Label ID="lblServiceMode" runat="server" /></td></tr>
            <tr><td>服务时间</td><td><asp:Label ID="lblServiceTime" runat="server" /></td></tr>
            <tr><td>花费时间</td><td><asp:Label ID="lblTakeTime" runat="server" /></td></tr>
            <tr><td>服务内容</td><td><asp:Label ID="lblServiceContent" runat="server" /></td></tr>
            <tr><td>服务结果</td><td><asp:Label ID="lblServiceResult" runat="server" /></td></tr>
            <tr><td>备注</td><td><asp:Label ID="lblRemark" runat="server" /></td></tr>
            <tr><td>录入人</td><td><asp:Label ID="lblInputer" runat="server" /></td></tr>
        </table>
        <p><a href="ServiceManage.aspx?TabMenu=tabMnage">返回</a></p>
    </asp:PlaceHolder>
    </form>
    <script type="text/javascript">
        // The client list window (ClientList.aspx) hands the chosen client back to SetClient; the page looks the client up by name.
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
