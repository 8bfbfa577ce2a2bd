<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_Admin_Dictionary" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>字典表管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>字典表管理</h3>
    <p><a href="Admin_Dictionary.aspx">字典表列表</a> | <a href="Admin_Dictionary.aspx?action=addinfo">添加字典表信息</a></p>
    <asp:Panel ID="pnlManage" runat="server">
        <p>名称：<asp:TextBox ID="txtSearchTitle" runat="server" /> <asp:Button ID="SeachBut" runat="server" Text="查找" OnClick="SeachBut_Click" /></p>
        <asp:GridView ID="gvManage" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvManage_RowDataBound" OnPageIndexChanging="gvManage_PageIndexChanging" EmptyDataText="没有字典信息">
            <Columns>
                <asp:BoundField DataField="FieldID" HeaderText="ID" />
                <asp:BoundField DataField="TableName" HeaderText="表名" />
                <asp:BoundField DataField="FieldName" HeaderText="字段名" />
                <asp:BoundField DataField="Title" HeaderText="名称" />
                <asp:BoundField DataField="FieldText" HeaderText="显示值" />
                <asp:BoundField DataField="FieldValue" HeaderText="实际值" />
                <asp:TemplateField HeaderText="操作">
                    <ItemTemplate>
                        <a href='Admin_Dictionary.aspx?action=editinfo&amp;fieldID=<%# Eval("FieldID") %>'>修改</a>
                        <asp:LinkButton ID="DelButton" runat="server" Text="删除" CommandName="DelInfo" CommandArgument='<%# Eval("FieldID") %>' OnCommand="Button_Command" OnClientClick="return confirm('确定删除吗？');" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Literal ID="ltrPagePanel" runat="server" />
    </asp:Panel>
    <asp:Panel ID="pnlAddOrEditInfo" runat="server" Visible="false">
        <h4><asp:Label ID="lblAddOrEditTitle" runat="server" /></h4>
        <table>
            <tr><td>表名</td><td><asp:DropDownList ID="ddlTableName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTableName_SelectedIndexChanged" /></td></tr>
            <tr><td>字段名</td><td><asp:DropDownList ID="ddlFieldName" runat="server" /></td></tr>
            <tr><td>名称</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
            <tr><td>显示值</td><td><asp:TextBox ID="txtFieldText" runat="server" /></td></tr>
            <tr><td>实际值</td><td><asp:TextBox ID="txtFieldValue" runat="server" /></td></tr>
        </table>
        <p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></p>
    </asp:Panel>
    </form>
</body>
</html>
