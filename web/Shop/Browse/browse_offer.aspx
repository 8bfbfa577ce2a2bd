<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Browse_browse_offer" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>求购信息</title></head>
<body>
    <form id="form1" runat="server">
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <div class="path"><asp:Literal ID="Reuqest_Class" runat="server" /></div>
    <div class="filter">
        <asp:TextBox ID="TxtClassID" runat="server" Text="0" style="display:none" />
        分类：<asp:TextBox ID="TxtClassName" runat="server" Text="所有种类" ReadOnly="true" />
        标题：<asp:TextBox ID="TxtRequestTitle" runat="server" AutoPostBack="true" OnTextChanged="TxtRequestTitle_TextChanged" />
        所在地：<asp:DropDownList ID="F_ProductPlace" runat="server" AutoPostBack="true" OnSelectedIndexChanged="F_ProductPlace_SelectedIndexChanged">
            <asp:ListItem Value="" Text="所有地区" />
            <asp:ListItem Value="北京市" Text="北京市" />
            <asp:ListItem Value="上海市" Text="上海市" />
            <asp:ListItem Value="广东省" Text="广东省" />
            <asp:ListItem Value="浙江省" Text="浙江省" />
            <asp:ListItem Value="江苏省" Text="江苏省" />
        </asp:DropDownList>
        <asp:Button ID="Search" runat="server" Text="查找" />
        <asp:Label ID="ProductCount" runat="server" CssClass="count" />
    </div>
    <div class="classtree">
        <asp:TreeView ID="TreeView1" runat="server" OnSelectedNodeChanged="TreeView1_SelectedNodeChanged" />
    </div>
    <asp:ObjectDataSource ID="RequestSource" runat="server" TypeName="MelneNex.Web.Shop_Request" SelectMethod="GetRequestListWithContact">
        <SelectParameters>
            <asp:Parameter Name="OrderBy" DefaultValue="" ConvertEmptyStringToNull="false" />
            <asp:ControlParameter Name="ClassID" ControlID="TxtClassID" PropertyName="Text" ConvertEmptyStringToNull="false" />
            <asp:ControlParameter Name="Place" ControlID="F_ProductPlace" PropertyName="SelectedValue" ConvertEmptyStringToNull="false" />
            <asp:Parameter Name="Status" DefaultValue="-1" />
            <asp:Parameter Name="ValidOnly" DefaultValue="0" />
            <asp:ControlParameter Name="Title" ControlID="TxtRequestTitle" PropertyName="Text" ConvertEmptyStringToNull="false" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:GridView ID="GridView1" runat="server" DataSourceID="RequestSource" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
        ShowHeader="false" CssClass="offers" OnDataBound="GridView1_DataBound">
        <Columns>
            <asp:TemplateField>
                <ItemTemplate><asp:Image ID="RequestImg" runat="server" ImageUrl='<%# Eval("UploadImageUrl") %>' Width="80" Height="80" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate><span class="title"><%# Server.HtmlEncode(Eval("RequestTitle").ToString()) %></span>
                    <p>求购 <%# Eval("RequestNumber") %> <%# Server.HtmlEncode(Eval("Unit").ToString()) %>，单价 ￥<%# Eval("Price", "{0:0.00}") %>，
                        <%# Server.HtmlEncode(Eval("RequestPlace").ToString()) %>，截止 <%# Eval("EndDate", "{0:yyyy-MM-dd}") %></p></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate><%# Server.HtmlEncode(Eval("UserName").ToString()) %>
                    <asp:Image ID="QQImage" runat="server" ImageUrl='<%# Eval("OICQ") %>' AlternateText="QQ" />
                    <asp:HyperLink ID="TaobaoLink" runat="server" NavigateUrl='<%# Eval("Taobaowangwang") %>' Target="_blank"><asp:Image ID="TaobaoImage" runat="server" ImageUrl='<%# Eval("Taobaowangwang") %>' AlternateText="旺旺" /></asp:HyperLink></ItemTemplate>
            </asp:TemplateField>
        </Columns>
        <EmptyDataTemplate>暂无求购信息</EmptyDataTemplate>
    </asp:GridView>
    </form>
</body>
</html>
