<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_InterfaceManage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>整合接口管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>整合接口管理</h3>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound" EmptyDataText="没有整合接口">
        <Columns>
            <asp:BoundField DataField="InterfaceID" HeaderText="ID" />
            <asp:BoundField DataField="InterfaceName" HeaderText="网站名称" />
            <asp:BoundField DataField="InterfaceUrl" HeaderText="会员接口地址" />
            <asp:TemplateField HeaderText="会员接口测试">
                <ItemTemplate><a href='<%# Eval("InterfaceUrl") + m_testurl %>' target="_blank">测试</a></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="AdminInterfaceUrl" HeaderText="后台接口地址" />
            <asp:TemplateField HeaderText="后台接口测试">
                <ItemTemplate><a href='<%# Eval("AdminInterfaceUrl") + m_adminTestUrl %>' target="_blank">测试</a></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="后台打开方式">
                <ItemTemplate><%# Eval("AdminLoginOpenType").ToString() == "1" ? "本窗口" : "新窗口" %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="登录后台">
                <ItemTemplate><a href='Admin_AdminSynchron.aspx?ID=<%# Eval("InterfaceID") %>'>登录</a></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="设置">
                <ItemTemplate>
                    <asp:Panel ID="SetupSpan" runat="server"><a id="UpdateInterface" runat="server" href="javascript:void(0)">修改</a></asp:Panel>
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="删除">
                <ItemTemplate>
                    <asp:LinkButton ID="btnDelete" runat="server" Text="删除" CommandName='<%# Eval("InterfaceID") %>' OnCommand="btnDelete_Command" OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate><asp:HiddenField ID="HiddenInterfaceID" runat="server" Value='<%# Eval("InterfaceID") %>' /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
