<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ShopCity" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>城市管理</title></head>
<body>
    <form id="form1" runat="server">
    <h3>城市管理</h3>
    <asp:Panel ID="Panelheand" runat="server">
        <asp:Button ID="Button3" runat="server" Text="添加城市" OnClick="Button3_Click" />
    </asp:Panel>
    <asp:Panel ID="Pannel1" runat="server">
        <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="MelneNex.Web.Shop_City, MelneNex.Web" SelectMethod="GetCityByWhere">
            <SelectParameters>
                <asp:Parameter Name="Province" Type="String" DefaultValue="" /><asp:Parameter Name="City" Type="String" DefaultValue="" />
                <asp:Parameter Name="Flag" Type="Int32" DefaultValue="2" />
            </SelectParameters>
        </asp:ObjectDataSource>
        <asp:GridView ID="GridView1" runat="server" DataSourceID="ObjectDataSource1" AutoGenerateColumns="false" OnDataBound="GridView1_DataBound" EmptyDataText="没有城市">
            <Columns>
                <asp:BoundField DataField="ID" HeaderText="ID" />
                <asp:BoundField DataField="Province" HeaderText="省份" />
                <asp:BoundField DataField="City" HeaderText="城市" />
                <asp:TemplateField HeaderText="状态"><ItemTemplate><%# Convert.ToString(Eval("Flag")) == "1" ? "开通" : "关闭" %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="操作">
                    <ItemTemplate><a href='Admin_CityAreaEdit.aspx?Model=_Edit&amp;ID=<%# Eval("ID") %>' target="_blank">修改</a></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </asp:Panel>
    <asp:Panel ID="panneladd" runat="server" Visible="false">
        <p>省份：<input type="text" id="TxtProvince" runat="server" /></p>
        <p>城市：<input type="text" id="TxtCity" runat="server" /></p>
        <p><asp:CheckBox ID="chFlag" runat="server" Text="开通" Checked="true" /></p>
        <asp:Button ID="Button2" runat="server" Text="添加" OnClick="Button2_Click" />
        <asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
    </asp:Panel>
    </form>
</body>
</html>
