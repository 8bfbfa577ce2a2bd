<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_Application" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>企业认证</title></head>
<body>
    <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h3>审核企业认证的申请信息</h3>
    <p><asp:HyperLink ID="PersonIdentify" runat="server" Text="身份认证" /> | 企业认证</p>
    <p>公司名称：<asp:Literal ID="CompanyName" runat="server" /></p>
    <p>公司类型：<asp:Literal ID="ltrCompanyType" runat="server" /></p>
    <p>执照名称：<asp:Literal ID="LienceName" runat="server" /></p>
    <p>执照号码：<asp:Literal ID="LienceNum" runat="server" /></p>
    <p>经营范围：<asp:Literal ID="CompanyRange" runat="server" /></p>
    <p>所在地区：<asp:Literal ID="ltrProvinceCityArea" runat="server" /></p>
    <p>公司地址：<asp:Literal ID="CompanyAddrss" runat="server" /></p>
    <p>联系人：<asp:Literal ID="ContacterName" runat="server" /> 身份证号：<asp:Literal ID="ContacterIDNum" runat="server" /></p>
    <p>电话：<asp:Literal ID="ContacterPhone" runat="server" /> 手机：<asp:Literal ID="ContacterMobilePhone" runat="server" /></p>
    <p>传真：<asp:Literal ID="Fax" runat="server" /> 电子邮件：<asp:Literal ID="Email" runat="server" /></p>
    <p>营业执照：<asp:Image ID="LienceImg" runat="server" /><asp:HiddenField ID="UploadImageUrl" runat="server" /></p>
    <p>审核：<asp:RadioButtonList ID="Status" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
        <asp:ListItem Value="1">通过认证</asp:ListItem>
        <asp:ListItem Value="9">等待认证</asp:ListItem>
        <asp:ListItem Value="-1">拒绝认证</asp:ListItem>
        <asp:ListItem Value="0">取消认证</asp:ListItem>
    </asp:RadioButtonList></p>
    <p>备注：<asp:TextBox ID="Remark" runat="server" TextMode="MultiLine" /></p>
    <p>审核人：<asp:Literal ID="Checker" runat="server" /></p>
    <asp:HiddenField ID="IdentifyID" runat="server" />
    <asp:Label ID="err_tips" runat="server" />
    <asp:Button ID="BtnConfirm" runat="server" Text="保存" OnClick="BtnConfirm_Click" />
    </form>
</body>
</html>
