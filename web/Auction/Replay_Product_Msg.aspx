<%@ Page Language="C#" AutoEventWireup="true" Inherits="MelneNex.Web.Shop.Shop_Auction_Replay_Product_Msg" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>回复留言</title></head>
<body>
    <form id="form1" runat="server">
    <h3>回复留言</h3>
    <p><asp:Label ID="SenderName" runat="server" /> 于 <asp:Label ID="Request_date" runat="server" /> 留言：</p>
    <p><asp:Label ID="Request_Text" runat="server" /></p>
    <asp:HiddenField ID="H_RequestType" runat="server" />
    <p><asp:TextBox ID="MsgArea" runat="server" TextMode="MultiLine" Rows="4" Columns="50" /></p>
    <p>验证码：<asp:TextBox ID="CheckCode" runat="server" /> <img src="/SeltaRa/ValidateCode.aspx" alt="验证码" /></p>
    <p><asp:Label ID="err_tips" runat="server" /> <asp:HyperLink ID="login" runat="server" />
        <asp:Button ID="Submit" runat="server" Text="回复" OnClick="Submit_Click" /></p>
    </form>
</body>
</html>
