<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_ReceiveAddress" %>
<%@ Register TagPrefix="uc" TagName="ProvinceCity" Src="~/Shop/UserControls/MelnenexProvinceCity.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>收货地址</title>
</head>
<body>
    <form id="form1" runat="server">
    <h3>收货地址</h3>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EmptyDataText="还没有收货地址"
        OnRowEditing="GridView1_RowEditing" OnSelectedIndexChanging="GridView1_SelectedIndexChanging" OnRowDeleting="GridView1_RowDeleting">
        <Columns>
            <asp:BoundField DataField="UserName" HeaderText="收货人" />
            <asp:TemplateField HeaderText="地区"><ItemTemplate><asp:Literal ID="Province" runat="server" Text='<%# Eval("Province") %>' />
                <asp:Literal ID="City" runat="server" Text='<%# Eval("City") %>' /> <asp:Literal ID="ltrArea" runat="server" Text='<%# Eval("CMArea") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Address" HeaderText="地址" />
            <asp:BoundField DataField="ConectPhone" HeaderText="电话" />
            <asp:BoundField DataField="MobilePhone" HeaderText="手机" />
            <asp:TemplateField HeaderText="邮编"><ItemTemplate><asp:Label ID="lbZipCode" runat="server" Text='<%# Eval("ZipCode") %>' />
                <asp:HiddenField ID="hdAddressID" runat="server" Value='<%# Eval("AddressID") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Email" HeaderText="电子邮件" />
            <asp:CommandField ShowEditButton="true" EditText="修改" ShowDeleteButton="true" DeleteText="删除" />
        </Columns>
    </asp:GridView>
    <p>每位会员最多保存 <asp:Label ID="Addrnum" runat="server" Text="10" /> 个收货地址。</p>
    <table>
        <tr><td>收货人：</td><td><asp:TextBox ID="TxtUserName" runat="server" />
            <asp:RequiredFieldValidator ID="RfvUserName" runat="server" ControlToValidate="TxtUserName" Display="Dynamic" ErrorMessage="请填写收货人" /></td></tr>
        <tr><td>所在地区：</td><td><uc:ProvinceCity ID="MelneNexProvinceCity1" runat="server" /></td></tr>
        <tr><td>详细地址：</td><td><asp:TextBox ID="TxtAddress" runat="server" Columns="50" />
            <asp:RequiredFieldValidator ID="RfvAddress" runat="server" ControlToValidate="TxtAddress" Display="Dynamic" ErrorMessage="请填写详细地址" /></td></tr>
        <tr><td>邮编：</td><td><asp:TextBox ID="TxtZipCode" runat="server" /></td></tr>
        <tr><td>电话：</td><td><asp:TextBox ID="TxtPhone" runat="server" /></td></tr>
        <tr><td>手机：</td><td><asp:TextBox ID="TxtMoblephone" runat="server" /></td></tr>
        <tr><td>电子邮件：</td><td><asp:TextBox ID="TxtEmail" runat="server" /></td></tr>
    </table>
    <asp:HiddenField ID="editAddressID" runat="server" Value="0" />
    <asp:Button ID="ButAddress" runat="server" Text="添加收货地址" OnClick="ButAddress_Click" />
    <asp:Button ID="ButModify" runat="server" Text="保存修改" Visible="false" OnClick="ButModifyAddress_Click" />
    </form>
</body>
</html>
