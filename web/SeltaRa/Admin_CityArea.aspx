<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_CityArea" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>配送城市</title></head>
<body>
    <form id="form1" runat="server">
    <h3>配送城市</h3>
    <p>
        省份：<asp:DropDownList ID="DropDownList_Province" runat="server" DataTextField="Province" DataValueField="Province" AutoPostBack="true" OnSelectedIndexChanged="DropDownList_Province_SelectedIndexChanged" />
        城市：<asp:DropDownList ID="DropDownList_City" runat="server" DataTextField="City" DataValueField="City" AutoPostBack="true" OnSelectedIndexChanged="DropDownList_City_SelectedIndexChanged" />
        <asp:Button ID="Button_All" runat="server" Text="全部" OnClick="Button_All_Click" />
        <asp:Button ID="Button_Add" runat="server" Text="添加" OnClick="Button_Add_Click" />
        <asp:LinkButton ID="LinkButton0" runat="server" Text="未开通" CommandName="0" OnCommand="LinkButton_Command" />
        <asp:LinkButton ID="LinkButton1" runat="server" Text="已开通" CommandName="1" OnCommand="LinkButton_Command" />
    </p>
    <asp:GridView ID="GridView_CityArea" runat="server" AutoGenerateColumns="false" EmptyDataText="没有城市">
        <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><input type="checkbox" name="id" value='<%# Eval("ID") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="ID" HeaderText="ID" />
            <asp:BoundField DataField="Province" HeaderText="省份" />
            <asp:BoundField DataField="City" HeaderText="城市" />
            <asp:BoundField DataField="Area" HeaderText="地区" />
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# Convert.ToString(Eval("Flag")) == "1" ? "开通" : "关闭" %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <asp:LinkButton ID="LinkButton_Edit" runat="server" Text="修改" CommandName='<%# Eval("ID") %>' OnCommand="LinkButton_Edit_Command" />
                    <asp:LinkButton ID="LinkButton_Delete" runat="server" Text="删除" CommandName='<%# Eval("ID") %>' OnCommand="LinkButton_Delete_Command" OnClientClick="return confirm('确定删除吗？');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p>选中的城市：
        <asp:Button ID="Button_Check_Open" runat="server" Text="开通" OnClick="Button_Check_Open_Click" />
        <asp:Button ID="Button_Check_Close" runat="server" Text="关闭" OnClick="Button_Check_Close_Click" />
        <asp:Button ID="Button_Delete" runat="server" Text="删除" OnClick="Button_Delete_Click" OnClientClick="return confirm('确定删除吗？');" />
    </p>
    </form>
</body>
</html>
