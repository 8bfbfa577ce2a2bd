<%@ Page Language="C#" AutoEventWireup="true" Inherits="Admin_TORTAZO_UserGiftCardFaceValueEdit" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>礼品卡面值</title></head>
<body>
    <form id="form1" runat="server">
    <h3>礼品卡面值</h3>
    <asp:HiddenField ID="h_id" runat="server" />
    <p>节日：<asp:DropDownList ID="ddl_FestivalName" runat="server" /></p>
    <p>面值：<asp:TextBox ID="txtFaceValue" runat="server" /></p>
    <p>奖励比率（%）：<asp:TextBox ID="txtDiscountRate" runat="server" /></p>
    <p><asp:Button ID="Add" runat="server" Text="保存" OnClick="Add_Click" />
        <asp:Button ID="ButtonReturn" runat="server" Text="返回" OnClick="ButtonReturn_Click" /></p>
    </form>
</body>
</html>
