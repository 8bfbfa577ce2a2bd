<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ManageTemplate" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>模板管理</title>
<script type="text/javascript">
function DeleteFile(hasFiles) { return confirm(hasFiles == "1" ? "文件夹中还有文件，确定全部删除吗？" : "确定删除吗？"); }
function reName(name) { document.getElementById("old_name").value = name; var box = document.getElementById("<%= ReNameText.ClientID %>"); box.value = name; box.focus(); return false; }
</script>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
    <h3>模板管理</h3>
    <p>当前目录：<asp:Literal ID="CurrentDir" runat="server" /> <asp:HyperLink ID="GoPrePage" runat="server" Text="上一级" />
        | <a href="Admin_ManageTemProject.aspx">模板方案</a></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EmptyDataText="文件夹是空的" OnDataBound="GridView1_DataBound">
        <Columns>
            <asp:TemplateField><ItemTemplate><input type="checkbox" name="chkSelect" value='<%# Eval("Path") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="名称"><ItemTemplate><asp:HyperLink ID="name_url" runat="server" Text='<%# Eval("Name") %>' NavigateUrl='<%# Eval("Path") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Size" HeaderText="大小" />
            <asp:BoundField DataField="Type" HeaderText="类型" />
            <asp:BoundField DataField="UpdateTime" HeaderText="修改时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <asp:LinkButton ID="CopyButton" runat="server" Text="复制" CommandName='<%# Eval("Name") %>' OnCommand="Copy_OnCommand" />
                    <asp:LinkButton ID="DelButton" runat="server" Text="删除" CommandArgument='<%# Eval("Path") %>' OnCommand="DeleteButton_Click" OnClientClick='<%# HasFile(Eval("Path").ToString()) %>' />
                    <a href="#" onclick='<%# "return reName(" + HttpUtility.JavaScriptStringEncode(Eval("Name").ToString(), true) + ")" %>'>重命名</a>
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="DeleteButton" runat="server" Text="删除选中" OnClick="DeleteButton_Click" OnClientClick="return DeleteFile('1');" />
        <asp:Button ID="CreateTemplateButton" runat="server" Text="新建模板" OnClick="AddNewTemplateButton_Click" /></p>
    <asp:Panel ID="CreateTem" runat="server">新建文件夹：<asp:TextBox ID="AddFolder" runat="server" /> <asp:Button ID="AddFolder_Button" runat="server" Text="新 建" OnClick="AddNewFolder_Click" /></asp:Panel>
    <p><input type="hidden" name="old_name" id="old_name" />重命名为：<asp:TextBox ID="ReNameText" runat="server" /> <asp:Button ID="ReNameButton" runat="server" Text="重命名" OnClick="ReNameButton_Click" /></p>
    <asp:Panel ID="UploadTem" runat="server">上传模板：<asp:FileUpload ID="UploadTemplate" runat="server" /> <asp:Button ID="UploadTemButton" runat="server" Text="上 传" OnClick="UploadTemplate_Click" />
        允许的类型：<asp:Label ID="CanUpLoadType" runat="server" Text="html|htm|css|js|config|jpg|gif|png" />
        <asp:Label ID="CanNotUpLoadTypeMsg" runat="server" Visible="false" Text="只能上传 html、htm、css、js、config、jpg、gif、png 文件" /></asp:Panel>
    </form>
</body>
</html>
