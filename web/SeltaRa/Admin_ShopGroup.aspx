<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ShopGroup" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>店铺分组</title></head>
<body>
    <form id="form1" runat="server">
    <h3>店铺分组</h3>
    <p><a href="Admin_ShopGroup.aspx?Action=add">添加分组</a></p>
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="MelneNex.Web.ShopGroupBll, MelneNex.Web" SelectMethod="GetGroups" />
    <asp:ObjectDataSource ID="ObjectDataSource2" runat="server" TypeName="MelneNex.Web.ShopGroupBll, MelneNex.Web"
        SelectMethod="GetGroupByID" InsertMethod="AddGroup" UpdateMethod="UpdateGroup"
        OnInserting="OnSubMit" OnUpdating="OnSubMit" OnInserted="ObjectDataSource2_OnInserted" OnUpdated="ObjectDataSource2_OnUpdated">
        <SelectParameters><asp:QueryStringParameter Name="ID" QueryStringField="ID" Type="Int32" DefaultValue="0" /></SelectParameters>
        <InsertParameters>
            <asp:Parameter Name="GroupName" Type="String" /><asp:Parameter Name="GroupIntro" Type="String" />
            <asp:Parameter Name="Power" Type="String" /><asp:Parameter Name="IsUseSecUrl" Type="Int32" />
        </InsertParameters>
        <UpdateParameters>
            <asp:Parameter Name="ID" Type="Int32" />
            <asp:Parameter Name="GroupName" Type="String" /><asp:Parameter Name="GroupIntro" Type="String" />
            <asp:Parameter Name="Power" Type="String" /><asp:Parameter Name="IsUseSecUrl" Type="Int32" />
        </UpdateParameters>
    </asp:ObjectDataSource>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EmptyDataText="没有分组">
        <Columns>
            <asp:BoundField DataField="ID" HeaderText="ID" />
            <asp:BoundField DataField="GroupName" HeaderText="名称" />
            <asp:BoundField DataField="GroupIntro" HeaderText="说明" />
            <asp:BoundField DataField="Power" HeaderText="权限" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <a href='Admin_ShopGroup.aspx?ID=<%# Eval("ID") %>'>修改</a>
                    <asp:LinkButton ID="DeleteButton" runat="server" Text="删除" CommandArgument='<%# Eval("ID") %>' OnCommand="DeleteGroup" OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <%-- No DataKeyNames: Mono's FormView.DataBind() fails on a key column named "ID"; the edit form binds ID itself. --%>
    <asp:FormView ID="FormView1" runat="server" DefaultMode="Edit" Visible="false" OnDataBound="FormView1_OnDataBound">
        <EditItemTemplate>
            <asp:HiddenField ID="GroupID" runat="server" Value='<%# Bind("ID") %>' />
            <p>名称：<asp:TextBox ID="GroupName" runat="server" Text='<%# Bind("GroupName") %>' /></p>
            <p>说明：<asp:TextBox ID="GroupIntro" runat="server" Text='<%# Bind("GroupIntro") %>' /></p>
            <p>权限：<asp:CheckBoxList ID="GroupPower" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                <asp:ListItem Value="needcheck">修改资料需审核</asp:ListItem><asp:ListItem Value="changeskin">更换风格</asp:ListItem>
                <asp:ListItem Value="showShopInfo">显示店铺信息</asp:ListItem>
            </asp:CheckBoxList></p>
            <p><asp:CheckBox ID="chk_IsUseSecUrl" runat="server" Text="使用二级域名" /></p>
            <p>关闭日期：<asp:TextBox ID="CloseDate" runat="server" /></p>
            <asp:Button ID="UpdateButton" runat="server" Text="保存" CommandName="Update" />
        </EditItemTemplate>
        <InsertItemTemplate>
            <p>名称：<asp:TextBox ID="GroupName" runat="server" Text='<%# Bind("GroupName") %>' /></p>
            <p>说明：<asp:TextBox ID="GroupIntro" runat="server" Text='<%# Bind("GroupIntro") %>' /></p>
            <p>权限：<asp:CheckBoxList ID="GroupPower" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                <asp:ListItem Value="needcheck">修改资料需审核</asp:ListItem><asp:ListItem Value="changeskin">更换风格</asp:ListItem>
                <asp:ListItem Value="showShopInfo">显示店铺信息</asp:ListItem>
            </asp:CheckBoxList></p>
            <p><asp:CheckBox ID="chk_IsUseSecUrl" runat="server" Text="使用二级域名" /></p>
            <p>关闭日期：<asp:TextBox ID="CloseDate" runat="server" /></p>
            <asp:Button ID="InsertButton" runat="server" Text="添加" CommandName="Insert" />
        </InsertItemTemplate>
    </asp:FormView>
    </form>
</body>
</html>
