<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelneNex.Web.Admin_TORTAZO_UserGiftCardFestivalEdit" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>礼品卡节日</title></head>
<body>
    <form id="form1" runat="server">
    <h3>礼品卡节日</h3>
    <asp:HiddenField ID="h_id" runat="server" />
    <p>节日名称：<asp:TextBox ID="txtFestivalName" runat="server" /></p>
    <p>节日类型：<asp:DropDownList ID="ddl_FestivalType" runat="server">
        <asp:ListItem Value="0">不限日期</asp:ListItem>
        <asp:ListItem Value="1">限定日期</asp:ListItem>
    </asp:DropDownList></p>
    <p>开始日期（月-日）：<asp:TextBox ID="txtBeginTime" runat="server" />
        结束日期（月-日）：<asp:TextBox ID="txtEndTime" runat="server" /></p>
    <p><asp:Button ID="Add" runat="server" Text="保存" OnClick="Add_Click" />
        <asp:Button ID="ButtonReturn" runat="server" Text="返回" OnClick="ButtonReturn_Click" /></p>
    </form>
</body>
</html>
