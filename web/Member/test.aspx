<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_test" %>
<%@ Register TagPrefix="uc" TagName="IdentifyProvinceCity" Src="~/Shop/UserControls/IdentifyProvinceCity.ascx" %>
<%@ Register TagPrefix="uc" TagName="ShowMemberIdentify" Src="~/Shop/UserControls/ShowMemberIdentify.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>测试</title>
</head>
<body>
    <form id="form1" runat="server">
    <p>省份城市：<uc:IdentifyProvinceCity ID="IdentifyProvinceCity1" runat="server" /></p>
    <p>认证标志：<uc:ShowMemberIdentify ID="ShowMemberIdentify1" runat="server" PersonIdentify="1" CompanyIdentify="0" /></p>
    </form>
</body>
</html>
