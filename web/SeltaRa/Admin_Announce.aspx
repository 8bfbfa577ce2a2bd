<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_Announce" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>公告管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>公告管理</h3>
    <p><a href="Admin_AddAnnounce.aspx">添加公告</a> | <a href="Admin_Announce.aspx?action=updateJs">更新首页公告JS</a></p>
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="MelneNex.Web.AnnounceBll, MelneNex.Web"
        SelectMethod="GetAllAnnounce" DeleteMethod="DeleteAnnounce">
        <DeleteParameters><asp:Parameter Name="AnnounceID" Type="Int32" /></DeleteParameters>
    </asp:ObjectDataSource>
    <asp:GridView ID="GridView1" runat="server" DataSourceID="ObjectDataSource1" DataKeyNames="AnnounceID" AutoGenerateColumns="false"
        OnDataBound="GridView1_DataBound" OnRowDataBound="GridView1_RowDataBound" EmptyDataText="没有公告">
        <Columns>
            <asp:BoundField DataField="AnnounceID" HeaderText="ID" />
            <asp:BoundField DataField="AnnounceTitle" HeaderText="标题" />
            <asp:BoundField DataField="AnnounceType" HeaderText="类型" />
            <asp:BoundField DataField="AnnounceImportant" HeaderText="重要" />
            <asp:TemplateField HeaderText="内容">
                <ItemTemplate><asp:Label ID="Label1" runat="server" Text='<%# Eval("AnnounceContent") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="AnnounceOwner" HeaderText="发布人" />
            <asp:BoundField DataField="AnnounceBegin" HeaderText="开始" DataFormatString="{0:yyyy-MM-dd}" />
            <asp:BoundField DataField="AnnounceEnd" HeaderText="结束" DataFormatString="{0:yyyy-MM-dd}" />
            <asp:BoundField DataField="AnnounceReadCount" HeaderText="阅读" />
            <asp:BoundField DataField="AddTime" HeaderText="添加时间" DataFormatString="{0:yyyy-MM-dd}" />
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <a href='Admin_AddAnnounce.aspx?AnnounceID=<%# Eval("AnnounceID") %>'>修改</a>
                    <asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <h4>首页公告JS调用代码</h4>
    <asp:Literal ID="announce_js_code" runat="server" />
    </form>
</body>
</html>
