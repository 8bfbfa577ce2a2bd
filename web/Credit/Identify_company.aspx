<%@ Page Language="C#" AutoEventWireup="true" Inherits="Credit_Identify_company" %>
<%@ Register TagPrefix="uc" TagName="ProvinceCity" Src="~/Shop/UserControls/MelnenexProvinceCity.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>企业认证</title>
    <script type="text/javascript">
        function SavePic(id) { document.getElementById(id).click(); return true; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>企业认证</h3>
    <table>
        <tr><td>用户名：</td><td><asp:Label ID="UserName" runat="server" /></td></tr>
        <tr><td>企业名称：</td><td><asp:TextBox ID="CompanyName" runat="server" Columns="40" /></td></tr>
        <tr><td>企业类型：</td><td><asp:DropDownList ID="CompanyType" runat="server">
            <asp:ListItem Value="有限责任公司">有限责任公司</asp:ListItem><asp:ListItem Value="股份有限公司">股份有限公司</asp:ListItem>
            <asp:ListItem Value="个人独资企业">个人独资企业</asp:ListItem><asp:ListItem Value="个体工商户">个体工商户</asp:ListItem>
        </asp:DropDownList></td></tr>
        <tr><td>执照名称：</td><td><asp:TextBox ID="LienceName" runat="server" Columns="40" /></td></tr>
        <tr><td>执照号码：</td><td><asp:TextBox ID="LienceNum" runat="server" /></td></tr>
        <tr><td>所在地区：</td><td><uc:ProvinceCity ID="MelnenexProvinceCity1" runat="server" /></td></tr>
        <tr><td>企业地址：</td><td><asp:TextBox ID="CompanyAddrss" runat="server" Columns="40" /></td></tr>
        <tr><td>经营范围：</td><td><asp:TextBox ID="CompanyRange" runat="server" TextMode="MultiLine" Rows="3" Columns="40" /></td></tr>
        <tr><td>联系人：</td><td><asp:TextBox ID="ContacterName" runat="server" /></td></tr>
        <tr><td>联系人身份证号：</td><td><asp:TextBox ID="ContacterIDNum" runat="server" /></td></tr>
        <tr><td>联系电话：</td><td><asp:TextBox ID="ContacterPhone" runat="server" /></td></tr>
        <tr><td>手机：</td><td><asp:TextBox ID="ContacterMobilePhone" runat="server" /></td></tr>
        <tr><td>电子邮件：</td><td><asp:TextBox ID="Email" runat="server" /></td></tr>
        <tr><td>传真：</td><td><asp:TextBox ID="Fax" runat="server" /></td></tr>
        <tr><td>营业执照图片：</td><td><asp:Image ID="IDPhoto" runat="server" AlternateText="" Width="120" />
            <asp:FileUpload ID="FileUpload1" runat="server" /> <asp:Button ID="btnSavaImg" runat="server" Text="上传图片" OnClick="btnSavaImg_Click" />
            <asp:HiddenField ID="hfUploadPicPath" runat="server" /> <asp:Label ID="UploadPicMsg" runat="server" />
            （JPG、GIF、PNG，不超过120K）</td></tr>
    </table>
    <asp:Button ID="SaveInfo" runat="server" Text="提交认证资料" OnClick="SaveInfo_Click" />
    </form>
</body>
</html>
