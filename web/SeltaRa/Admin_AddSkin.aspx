<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="SeltaRa_Admin_AddSkin" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>风格</title>
<script type="text/javascript">
function ShowImage(input) { return true; }
</script>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
    <h3>风格（方案：<%= HttpUtility.HtmlEncode(CurProjectName) %>，目录：/Skin<%= HttpUtility.HtmlEncode(SkinDir) %>）</h3>
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="MelneNex.Web.SkinBll" SelectMethod="GetSkinBySkinID" OnInit="ObjectDataSource1_Init">
        <SelectParameters><asp:QueryStringParameter Name="SkinID" QueryStringField="SkinID" Type="Int32" DefaultValue="0" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:FormView ID="FormView1" runat="server" DataSourceID="ObjectDataSource1" DefaultMode="Edit">
        <EditItemTemplate>
            <table>
                <tr><td>风格名称</td><td><asp:TextBox ID="SkinName" runat="server" Text='<%# Eval("SkinName") %>' /></td></tr>
                <tr><td>风格类型</td><td><asp:DropDownList ID="Skin_Type" runat="server" SelectedValue='<%# Eval("SkinType") %>'>
                    <asp:ListItem Value="Index">首页</asp:ListItem><asp:ListItem Value="Shop">店铺</asp:ListItem><asp:ListItem Value="Special">专题</asp:ListItem>
                    <asp:ListItem Value="Product">商品</asp:ListItem><asp:ListItem Value="Class">分类</asp:ListItem><asp:ListItem Value="Basic">基本</asp:ListItem>
                    <asp:ListItem Value="Member">会员中心</asp:ListItem></asp:DropDownList></td></tr>
                <tr><td>所属方案</td><td><asp:TextBox ID="Skin_ProjectName" runat="server" Text='<%# Eval("ProjectName") %>' /></td></tr>
                <tr><td>保存路径</td><td><asp:TextBox ID="Skin_SavePath" runat="server" Text='<%# Eval("SkinPath") %>' /></td></tr>
                <tr><td>默认风格</td><td><asp:CheckBox ID="IsDefault" runat="server" Checked='<%# Eval("IsDefault").ToString() == "1" %>' /></td></tr>
                <%-- the style sheet is bound here too: under Mono the form view binds again after Page_Load, dropping the text the code puts in --%>
                <tr><td>样式内容</td><td><asp:TextBox ID="Skin_css" runat="server" TextMode="MultiLine" Rows="15" Columns="80" Text='<%# GetSkinContent(SkinDir + Eval("SkinPath")) %>' /></td></tr>
                <tr><td>预览图</td><td><asp:Image ID="previewImgShow" runat="server" ImageUrl='<%# Eval("SkinPreviewImg") %>' Width="150" /> <asp:FileUpload ID="FileUpload1" runat="server" /></td></tr>
            </table>
            <asp:Button ID="UpdateSkinButton" runat="server" Text="修 改" OnClick="onUpdateSkin" />
        </EditItemTemplate>
        <InsertItemTemplate>
            <table>
                <tr><td>风格名称</td><td><asp:TextBox ID="SkinName" runat="server" /></td></tr>
                <tr><td>风格类型</td><td><asp:DropDownList ID="Skin_Type" runat="server">
                    <asp:ListItem Value="Index">首页</asp:ListItem><asp:ListItem Value="Shop">店铺</asp:ListItem><asp:ListItem Value="Special">专题</asp:ListItem>
                    <asp:ListItem Value="Product">商品</asp:ListItem><asp:ListItem Value="Class">分类</asp:ListItem><asp:ListItem Value="Basic">基本</asp:ListItem>
                    <asp:ListItem Value="Member">会员中心</asp:ListItem></asp:DropDownList></td></tr>
                <tr><td>保存路径</td><td><asp:TextBox ID="Skin_SavePath" runat="server" Text="/" /></td></tr>
                <tr><td>文件名</td><td><asp:TextBox ID="Skin_ProjectName" runat="server" />.css</td></tr>
                <tr><td>默认风格</td><td><asp:CheckBox ID="IsDefault" runat="server" /></td></tr>
                <tr><td>样式内容</td><td><asp:TextBox ID="Skin_css" runat="server" TextMode="MultiLine" Rows="15" Columns="80" /></td></tr>
                <tr><td>预览图</td><td><asp:FileUpload ID="FileUpload1" runat="server" /></td></tr>
            </table>
            <asp:Button ID="AddSkinButton" runat="server" Text="添 加" OnClick="onAddSkin" />
        </InsertItemTemplate>
    </asp:FormView>
    </form>
</body>
</html>
