<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Manage_replay_shop_message" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>回复留言</title></head>
<body>
    <form id="form1" runat="server">
    <h3>回复留言</h3>
    <p><asp:TextBox ID="TxtMessage" runat="server" TextMode="MultiLine" Rows="4" Columns="50" /></p>
    <input type="hidden" id="ComeUrl" runat="server" />
    <p><asp:Button ID="ButAdd" runat="server" Text="提交" OnClick="ButAdd_Click" /> <asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" /></p>
    </form>
</body>
</html>
