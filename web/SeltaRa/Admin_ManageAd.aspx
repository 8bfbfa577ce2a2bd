<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ManageAd" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>广告管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>广告管理</h3>
    <p><a href="Admin_ManageJs.aspx">广告模板</a></p>
    <asp:SqlDataSource ID="AdDatasource" runat="server"
        ConnectionString="<%$ ConnectionStrings:MelnenexConnectionString %>"
        ProviderName="<%$ ConnectionStrings:MelnenexConnectionString.ProviderName %>"
        SelectCommand="select ADID,ADType,ADName,ZoneID,Clicks,Views,EndTime,ImgUrl,Passed from HL_AD order by ADID desc"
        UpdateCommand="update HL_AD set Passed=Passed where ADID=@ADID">
        <UpdateParameters><asp:Parameter Name="ADID" Type="Int32" /></UpdateParameters>
    </asp:SqlDataSource>
    <asp:GridView ID="GridView1" runat="server" DataSourceID="AdDatasource" AutoGenerateColumns="false" EmptyDataText="没有广告"
        OnDataBound="GridView1_DataBound" OnRowDataBound="GridView1_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /><asp:HiddenField ID="hfId" runat="server" Value='<%# Eval("ADID") %>' /><asp:HiddenField ID="H_Img" runat="server" Value='<%# Eval("ImgUrl") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="ADID" HeaderText="ID" />
            <asp:BoundField DataField="ADType" HeaderText="类型" />
            <asp:BoundField DataField="ADName" HeaderText="广告名称" />
            <asp:BoundField DataField="ZoneID" HeaderText="所属版位" HtmlEncode="false" />
            <asp:BoundField DataField="Clicks" HeaderText="点击数" />
            <asp:TemplateField HeaderText="点击率"><ItemTemplate></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Views" HeaderText="浏览数" />
            <asp:BoundField DataField="EndTime" HeaderText="结束日期" DataFormatString="{0:yyyy-MM-dd}" />
            <asp:TemplateField HeaderText="审核">
                <ItemTemplate><%# Eval("Passed").ToString() == "1" ? "已审核" : "未审核" %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <a href='../IMS/ad/ADShow.aspx?ADID=<%# Eval("ADID") %>' target="_blank">预览</a>
                    <asp:LinkButton ID="DelButton" runat="server" Text="删除" CommandArgument='<%# Eval("ADID") %>' OnCommand="GridView1_SelectedIndexChanged" OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p>选中的广告：
        <asp:Button ID="Button1" runat="server" Text="审核" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="取消审核" OnClick="Button2_Click" />
        <asp:Button ID="Button3" runat="server" Text="删除" OnClick="Button3_Click" OnClientClick="return confirm('确定删除吗？');" />
    </p>
    </form>
</body>
</html>
