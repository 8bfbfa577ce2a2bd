<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="SeltaRa_Admin_UpdateShop" %>
<%@ Register TagPrefix="uc" TagName="ProvinceCity" Src="~/Shop/UserControls/MelnenexProvinceCity.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>修改店铺</title>
    <script type="text/javascript">
        function show_cele_date(box) { box.focus(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>修改店铺</h3>
    <table>
        <tr><td>店铺名称：</td><td><asp:TextBox ID="LabShopName" runat="server" Columns="40" /></td></tr>
        <tr><td>店主：</td><td><asp:TextBox ID="LabU_NickName" runat="server" />（会员ID：<asp:Label ID="LabUserID" runat="server" />）</td></tr>
        <tr><td>店铺类别：</td><td><asp:DropDownList ID="DropShopClass" runat="server" DataTextField="ClassName" DataValueField="ClassID" /></td></tr>
        <tr><td>店铺分组：</td><td><asp:DropDownList ID="DrpShopLevel" runat="server" DataTextField="GroupName" DataValueField="ID" /></td></tr>
        <tr><td>店铺状态：</td><td><asp:DropDownList ID="DropShopStatus" runat="server">
            <asp:ListItem Value="1">营业</asp:ListItem><asp:ListItem Value="0">暂停营业</asp:ListItem><asp:ListItem Value="-1">关闭</asp:ListItem>
        </asp:DropDownList></td></tr>
        <tr><td>审核：</td><td><asp:DropDownList ID="DropIdentity" runat="server">
            <asp:ListItem Value="0">已审核</asp:ListItem><asp:ListItem Value="1">待审核</asp:ListItem>
        </asp:DropDownList>（当前：<asp:Label ID="LabIdentily" runat="server" />）</td></tr>
        <tr><td>主营项目：</td><td><asp:TextBox ID="LabShopOperatorItem" runat="server" Columns="40" /></td></tr>
        <tr><td>所在地区：</td><td><uc:ProvinceCity ID="ProvinceCity" runat="server" /></td></tr>
        <tr><td>详细地址：</td><td><asp:TextBox ID="LabShopAddress" runat="server" Columns="40" /></td></tr>
        <tr><td>店铺网址：</td><td><asp:TextBox ID="LabShopUrl" runat="server" Columns="40" /></td></tr>
        <tr><td>广告图片地址：</td><td><asp:TextBox ID="LabShopAdUrl" runat="server" Columns="40" /></td></tr>
        <tr><td>店铺标志：</td><td><asp:Image ID="ImageShopImage" runat="server" AlternateText="" /> <asp:FileUpload ID="FileUpload1" runat="server" /></td></tr>
        <tr><td>店铺风格：</td><td><asp:DropDownList ID="DropShopSkin" runat="server" /></td></tr>
        <tr><td>店铺模板：</td><td><asp:DropDownList ID="DropShopTem" runat="server">
            <asp:ListItem Value="CommonShopIndex.html">普通店铺模板</asp:ListItem><asp:ListItem Value="SeniorShopIndex.html">高级店铺模板</asp:ListItem>
        </asp:DropDownList></td></tr>
        <tr><td>店铺简介：</td><td><asp:TextBox ID="LabShopIntro" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></td></tr>
        <tr><td>店铺公告：</td><td><asp:TextBox ID="LabShopAnnouncement" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></td></tr>
        <tr><td>店铺帮助：</td><td><asp:TextBox ID="LabShopHelp" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></td></tr>
        <tr><td>信用：</td><td><asp:TextBox ID="LabCredit" runat="server" /></td></tr>
        <tr><td>访问次数：</td><td><asp:TextBox ID="LabShopClick" runat="server" /></td></tr>
        <tr><td>商品数：</td><td><asp:TextBox ID="TxtShopProductNums" runat="server" ReadOnly="true" /></td></tr>
        <tr><td>关闭日期：</td><td><asp:TextBox ID="LabCloseDate" runat="server" /></td></tr>
        <tr><td>开店日期：</td><td><asp:TextBox ID="LabShopRegDate" runat="server" /></td></tr>
        <tr><td>最后登录：</td><td><asp:TextBox ID="LabLastTimeLogin" runat="server" /></td></tr>
        <tr><td>推荐店铺：</td><td><asp:CheckBox ID="CheckRecommendShop" runat="server" /></td></tr>
        <tr><td>开具发票：</td><td><asp:CheckBox ID="DrpIsTax" runat="server" /> 税率：<asp:TextBox ID="TxtTax" runat="server" Columns="6" /></td></tr>
    </table>
    <asp:Button ID="UpdateButton" runat="server" Text="保存" OnClick="UpdateButton_Click" />
    </form>
</body>
</html>
