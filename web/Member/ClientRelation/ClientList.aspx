<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_ClientRelation_ClientList" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>选择客户</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Literal ID="ltrPageTitle" runat="server" /></h3>
    <p>客户名称：<asp:TextBox ID="txtClientName" runat="server" />
        <asp:Button ID="SeachBut" runat="server" Text="搜索" OnClick="SeachBut_Click" /></p>
    <asp:GridView ID="gvClient" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
        OnRowDataBound="gvClient_RowDataBound" OnPageIndexChanging="gvClient_PageIndexChanging" EmptyDataText="没有客户">
        <Columns>
            <asp:BoundField HeaderText="客户编号" DataField="ClientNum" />
            <asp:BoundField HeaderText="客户名称" DataField="ClientName" />
            <asp:TemplateField HeaderText="客户类别"><ItemTemplate><%# GetDictionaryTitle(Eval("ClientType").ToString()) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="选择"><ItemTemplate>
                <a href="#" class="pick" data-name="<%# HttpUtility.HtmlAttributeEncode(Eval("ClientName").ToString()) %>" data-id="<%# Eval("ClientID") %>"
                    onclick="pick(this.getAttribute('data-name'), this.getAttribute('data-id')); return false;">选择</a>
            </ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Literal ID="ltrPagePanel" runat="server" />
    </form>
    <script type="text/javascript">
        // The choice goes back to the page that opened this window (its SetClient), then the window closes.
        function pick(name, id) {
            if (window.opener && window.opener.SetClient) window.opener.SetClient(name, id);
            window.close();
        }
    </script>
</body>
</html>
