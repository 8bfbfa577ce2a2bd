<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ManageTemProject" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>模板方案管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>模板方案管理</h3>
    <p><a href="Admin_ManageTemplate.aspx">模板管理</a></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EmptyDataText="没有模板方案" OnDataBound="GridView1_DataBound">
        <Columns>
            <asp:BoundField DataField="TemplateProjectID" HeaderText="ID" />
            <asp:BoundField DataField="TemplateProjectName" HeaderText="方案名称" />
            <asp:BoundField DataField="IsDefault" HeaderText="默认方案" />
            <asp:BoundField DataField="SkinDir" HeaderText="风格目录" />
            <asp:BoundField DataField="Intro" HeaderText="说明" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <asp:LinkButton ID="SetDefaultButton" runat="server" Text="设为默认" CommandArgument='<%# Eval("TemplateProjectID") %>' OnCommand="SetDefault_OnClick" OnClientClick="return confirm('确定把这个方案设为默认方案吗？');" />
                    <asp:LinkButton ID="UnInstallProButton" runat="server" Text="卸载" CommandArgument='<%# Eval("TemplateProjectID") %>' OnCommand="DeleteProject_OnClick" OnClientClick="return confirm('确定卸载这个方案和它的风格吗？');" />
                    <asp:LinkButton ID="CopyProButton" runat="server" Text="复制" CommandArgument='<%# Eval("TemplateProjectID") %>' OnCommand="ShowNewProject" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="InstallProButton" runat="server" Text="安装方案" OnClientClick="window.open('Admin_TemProjectInstall.aspx?obj=install','install','width=600,height=450');return false;" />
        <asp:Button ID="OutPutBtn" runat="server" Text="导出默认方案" OnCommand="OutPutTem" /></p>
    <asp:PlaceHolder ID="NewPanel" runat="server" Visible="false">
        <h4>复制方案：<asp:Literal ID="OldTemplateProjectName" runat="server" /></h4>
        <asp:HiddenField ID="TemplateProjectID" runat="server" Value="0" />
        <p>新方案名称：<asp:TextBox ID="TemplateProjectName" runat="server" /></p>
        <p>新风格目录：<asp:TextBox ID="SkinDir" runat="server" /></p>
        <asp:Button ID="Button1" runat="server" Text="复 制" OnCommand="NewProject" />
        <asp:Button ID="CeanlButton" runat="server" Text="取 消" OnClientClick="location.href='Admin_ManageTemProject.aspx';return false;" />
    </asp:PlaceHolder>
    </form>
</body>
</html>
