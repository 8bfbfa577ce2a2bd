<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="SeltaRa_Admin_Special" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>专题管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>专题管理</h3>
    <p><a href="Admin_Special.aspx">专题列表</a> | <a href="Admin_Special.aspx?tag=add">添加专题</a></p>
    <asp:Panel ID="Panel_List" runat="server">
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataKeyNames="SpecialID" EmptyDataText="没有专题"
            OnSelectedIndexChanged="GridView1_SelectedIndexChanged" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:BoundField DataField="SpecialID" HeaderText="ID" />
                <asp:BoundField DataField="SpecialName" HeaderText="专题名称" />
                <asp:BoundField DataField="SpecialDir" HeaderText="目录" />
                <asp:BoundField DataField="IsElite" HeaderText="推荐" />
                <asp:BoundField DataField="IsVisible" HeaderText="显示" />
                <asp:TemplateField HeaderText="操作">
                    <ItemTemplate>
                        <asp:HyperLink ID="modifyBut" runat="server" Text="修改" NavigateUrl='<%# "Admin_Special.aspx?tag=edit&SpecialID=" + Eval("SpecialID") %>' />
                        <asp:HyperLink ID="createBut" runat="server" Text="生成静态页" NavigateUrl='<%# "Admin_Special.aspx?CreateHtml=1&SpecialID=" + Eval("SpecialID") %>' />
                        <asp:LinkButton ID="deleteBut" runat="server" Text="删除" CommandName="Select" OnClientClick="return confirm('确定删除吗？');" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <p>静态页后缀：<asp:TextBox ID="FileSuffix" runat="server" Text=".html" /></p>
    </asp:Panel>
    <asp:Panel ID="Panel_EditADD" runat="server" Visible="false">
        <table>
            <tr><td>专题名称</td><td><asp:TextBox ID="SpecialName" runat="server" /></td></tr>
            <tr><td>专题目录</td><td><asp:TextBox ID="SpecialDir" runat="server" /></td></tr>
            <tr><td>风格</td><td><asp:DropDownList ID="SkinID" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="-1">默认风格</asp:ListItem></asp:DropDownList></td></tr>
            <tr><td>打开方式</td><td><asp:RadioButtonList ID="RBTOpenType" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                <asp:ListItem Value="0" Selected="True">原窗口</asp:ListItem><asp:ListItem Value="1">新窗口</asp:ListItem></asp:RadioButtonList></td></tr>
            <tr><td>每页文章数</td><td><input type="text" id="MaxPerPage" runat="server" value="20" /></td></tr>
            <tr><td>提示</td><td><textarea id="Tips" runat="server" rows="2" cols="60"></textarea></td></tr>
            <tr><td>说明</td><td><textarea id="Readme" runat="server" rows="5" cols="60"></textarea></td></tr>
            <tr><td>图片地址</td><td><input type="text" id="SpecialPicUrl" runat="server" /></td></tr>
            <tr><td>模板</td><td><asp:TextBox ID="Template" runat="server" /></td></tr>
            <tr><td>属性</td><td><asp:CheckBox ID="CBIsElite" runat="server" Text="推荐" /> <asp:CheckBox ID="IsVisible" runat="server" Text="显示" Checked="true" /></td></tr>
            <tr><td></td><td>
                <asp:Button ID="Butadd" runat="server" Text="添加" OnClick="Butadd_Click" />
                <asp:Button ID="ButUpdate" runat="server" Text="修改" OnClick="ButUpdate_Click" />
            </td></tr>
        </table>
    </asp:Panel>
    </form>
</body>
</html>
