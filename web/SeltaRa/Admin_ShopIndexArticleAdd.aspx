<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="SeltaRa_Admin_ShopIndexArticleAdd" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>添加/修改首页文章</title></head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
    <h3>添加/修改首页文章</h3>
    <asp:Panel ID="AddTable" runat="server">
    <table>
        <tr><td>标题</td><td><asp:TextBox ID="Add_ShortTitle" runat="server" Width="400" /></td></tr>
        <tr><td>完整标题</td><td><asp:TextBox ID="Add_LongTitle" runat="server" Width="400" /></td></tr>
        <tr><td>栏目</td><td><asp:DropDownList ID="Add_Channel" runat="server" DataTextField="Title" DataValueField="id" /></td></tr>
        <tr><td>文章类型</td><td><asp:DropDownList ID="Add_ArticleType" runat="server"><asp:ListItem Value="Text">文字</asp:ListItem><asp:ListItem Value="IMG">图片</asp:ListItem><asp:ListItem Value="IMGText">图文</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>上传图片</td><td><asp:FileUpload ID="Add_FileUpload" runat="server" /></td></tr>
        <tr><td>突出显示</td><td><asp:RadioButtonList ID="Add_IsHighDisplay" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="0" Selected="True">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
        <tr><td>商品类别</td><td><asp:DropDownList ID="Add_ClassID" runat="server" DataTextField="ClassName" DataValueField="ClassID" /></td></tr>
        <tr><td>所属专题</td><td><asp:DropDownList ID="Add_SpecialID" runat="server" DataTextField="SpecialName" DataValueField="SpecialID" /></td></tr>
        <tr><td>链接类型</td><td><asp:RadioButtonList ID="Add_LinkType" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="0" Selected="True">本文章链接</asp:ListItem><asp:ListItem Value="1">外部链接</asp:ListItem></asp:RadioButtonList></td></tr>
        <tr><td>链接地址</td><td><asp:TextBox ID="Add_LinkUrl" runat="server" Width="400" /></td></tr>
        <tr><td>状态</td><td><asp:RadioButtonList ID="Add_Status" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="1" Selected="True">通过</asp:ListItem><asp:ListItem Value="0">待审核</asp:ListItem><asp:ListItem Value="-1">不通过</asp:ListItem></asp:RadioButtonList></td></tr>
        <tr><td>属性</td><td><asp:CheckBox ID="Add_IsTop" runat="server" Text="固顶" /> <asp:CheckBox ID="Add_IsElite" runat="server" Text="推荐" /></td></tr>
        <tr><td>编辑</td><td><asp:TextBox ID="Add_Editor" runat="server" /></td></tr>
        <tr><td>点击数</td><td><asp:TextBox ID="Add_Hits" runat="server" /></td></tr>
        <tr><td>录入时间</td><td><asp:TextBox ID="Add_InputTime" runat="server" /></td></tr>
        <tr><td>有效天数</td><td><asp:TextBox ID="Add_Validay" runat="server" /></td></tr>
        <tr><td>模板</td><td><asp:TextBox ID="Add_TemplatePath" runat="server" Width="400" /></td></tr>
        <tr><td>内容</td><td><asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" Rows="10" Columns="70" /></td></tr>
        <tr><td></td><td><asp:Button ID="AddArticle" runat="server" Text="添加" OnClick="AddArticle_OnClick" /></td></tr>
    </table>
    </asp:Panel>
    <asp:Panel ID="EditTable" runat="server">
    <table>
        <tr><td>文章ID</td><td><asp:Label ID="Edit_ArticleID" runat="server" /></td></tr>
        <tr><td>标题</td><td><asp:TextBox ID="Edit_ShortTitle" runat="server" Width="400" /></td></tr>
        <tr><td>完整标题</td><td><asp:TextBox ID="Edit_LongTitle" runat="server" Width="400" /></td></tr>
        <tr><td>栏目</td><td><asp:DropDownList ID="Edit_Channel" runat="server" DataTextField="Title" DataValueField="id" /></td></tr>
        <tr><td>文章类型</td><td><asp:DropDownList ID="Edit_ArticleType" runat="server"><asp:ListItem Value="Text">文字</asp:ListItem><asp:ListItem Value="IMG">图片</asp:ListItem><asp:ListItem Value="IMGText">图文</asp:ListItem></asp:DropDownList></td></tr>
        <tr><td>当前图片</td><td><asp:Image ID="IndxeImg" runat="server" /></td></tr>
        <tr><td>上传图片</td><td><asp:FileUpload ID="Edit_FileUpload" runat="server" /></td></tr>
        <tr><td>突出显示</td><td><asp:RadioButtonList ID="Edit_IsHighDisplay" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="0" Selected="True">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:RadioButtonList></td></tr>
        <tr><td>商品类别</td><td><asp:DropDownList ID="Edit_ClassID" runat="server" DataTextField="ClassName" DataValueField="ClassID" /></td></tr>
        <tr><td>所属专题</td><td><asp:DropDownList ID="Edit_SpecialID" runat="server" DataTextField="SpecialName" DataValueField="SpecialID" /></td></tr>
        <tr><td>链接类型</td><td><asp:RadioButtonList ID="Edit_LinkType" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="0" Selected="True">本文章链接</asp:ListItem><asp:ListItem Value="1">外部链接</asp:ListItem></asp:RadioButtonList></td></tr>
        <tr><td>链接地址</td><td><asp:TextBox ID="Edit_LinkUrl" runat="server" Width="400" /></td></tr>
        <tr><td>状态</td><td><asp:RadioButtonList ID="Edit_Status" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="1" Selected="True">通过</asp:ListItem><asp:ListItem Value="0">待审核</asp:ListItem><asp:ListItem Value="-1">不通过</asp:ListItem></asp:RadioButtonList></td></tr>
        <tr><td>属性</td><td><asp:CheckBox ID="Edit_IsTop" runat="server" Text="固顶" /> <asp:CheckBox ID="Edit_IsElite" runat="server" Text="推荐" /></td></tr>
        <tr><td>编辑</td><td><asp:TextBox ID="Edit_Editor" runat="server" /></td></tr>
        <tr><td>点击数</td><td><asp:TextBox ID="Edit_Hits" runat="server" /></td></tr>
        <tr><td>录入时间</td><td><asp:TextBox ID="Edit_InputTime" runat="server" /></td></tr>
        <tr><td>有效天数</td><td><asp:TextBox ID="Edit_Validay" runat="server" /></td></tr>
        <tr><td>模板</td><td><asp:TextBox ID="Edit_TemplatePath" runat="server" Width="400" /></td></tr>
        <tr><td>内容</td><td><asp:TextBox ID="FCKeditor1" runat="server" TextMode="MultiLine" Rows="10" Columns="70" /></td></tr>
        <tr><td></td><td><asp:Button ID="EditArticle" runat="server" Text="修改" OnClick="EditArticle_OnClick" /></td></tr>
    </table>
    </asp:Panel>
    <p><asp:HyperLink ID="ReturnBack" runat="server" NavigateUrl="Admin_ShopIndexArticle.aspx" Text="返回文章列表" /></p>
    <script type="text/javascript">
    function SelectDate(box, format) { var v = prompt('日期 (' + format + ')', box.value); if (v != null) box.value = v; }
    function selectArtitleType() { }
    function selectLinkType() { }
    </script>
    </form>
</body>
</html>
