<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_HotKey" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>热门搜索</title></head>
<body>
    <form id="form1" runat="server">
    <h3>热门搜索关键词</h3>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnDataBound="GridView1_DataBound" OnRowDeleting="GridView1_RowDeleting" EmptyDataText="没有关键词">
        <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><input type="checkbox" name="chk_select" value='<%# Eval("ID") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="ID" HeaderText="ID" />
            <asp:HyperLinkField DataTextField="KeyName" DataNavigateUrlFields="search_url" HeaderText="关键词" Target="_blank" />
            <asp:BoundField DataField="hits" HeaderText="搜索次数" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <asp:LinkButton ID="btn_update" runat="server" Text="修改" CommandArgument='<%# Eval("ID") %>' OnCommand="btn_update_Command" />
                    <asp:LinkButton ID="btn_delete" runat="server" Text="删除" CommandArgument='<%# Eval("ID") %>' OnCommand="Link_Command" OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p>
        <asp:Button ID="DelButton" runat="server" Text="删除选中的关键词" OnClick="DelButton_Click" />
        <asp:Button ID="DelConditions" runat="server" Text="删除搜索次数少的关键词" OnClick="DelConditions_Click" />
    </p>
    <h4>关键词</h4>
    <asp:HiddenField ID="hotkey_id" runat="server" />
    <p>关键词：<asp:TextBox ID="hot_key_name" runat="server" /> 搜索次数：<asp:TextBox ID="hot_key_hits" runat="server" Text="0" /></p>
    <p>搜索类型：<asp:DropDownList ID="hot_key_type" runat="server">
        <asp:ListItem Value="Search_Product">商品</asp:ListItem><asp:ListItem Value="Search_Shop">店铺</asp:ListItem>
    </asp:DropDownList> 链接：<asp:TextBox ID="hot_key_url" runat="server" /></p>
    <asp:Button ID="AddNewHotKey" runat="server" Text="添加" OnClick="AddNewHotKey_Click" />
    <asp:Button ID="btn_updateHotKey" runat="server" Text="保存修改" Visible="false" OnClick="btn_updateHotKey_Click" />
    <script type="text/javascript">
    var HotKeyArray = new Array();
    <asp:Literal ID="JavascriptLiteral" runat="server" />
    </script>
    </form>
</body>
</html>
