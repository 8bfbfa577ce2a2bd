<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ShopIdentifyUser" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>身份认证</title></head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Label ID="UserIdentifyTitle" runat="server" /></h3>
    <p>身份认证 | <asp:HyperLink ID="CompanyIdentify" runat="server" Text="企业认证" /></p>
    <p>用户名：<asp:Label ID="TxtUserName" runat="server" /></p>
    <p>真实姓名：<asp:Label ID="lblTrueName" runat="server" /></p>
    <p>身份证号：<asp:Label ID="lblIDCardNum" runat="server" /></p>
    <p>固定电话：<asp:Label ID="lblHomePhone" runat="server" /></p>
    <p>手机：<asp:Label ID="lblMobilePhone" runat="server" /></p>
    <p>身份证正面：<asp:Image ID="IDPhoto" runat="server" /> 背面：<asp:Image ID="imgIDCardImgBack" runat="server" /></p>
    <p>审核：<asp:RadioButtonList ID="Status" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
        <asp:ListItem Value="1">通过认证</asp:ListItem>
        <asp:ListItem Value="9">等待认证</asp:ListItem>
        <asp:ListItem Value="-1">拒绝认证</asp:ListItem>
        <asp:ListItem Value="0">取消认证</asp:ListItem>
    </asp:RadioButtonList></p>
    <p>备注：<asp:TextBox ID="Remark" runat="server" TextMode="MultiLine" /></p>
    <p>审核人：<asp:Label ID="Checker" runat="server" /></p>
    <asp:HiddenField ID="H_IdentifyID" runat="server" />
    <asp:Button ID="SaveInfo" runat="server" Text="保存" OnClick="SaveInfo_Click" />
    </form>
</body>
</html>
