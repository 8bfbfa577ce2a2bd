<%@ Control Language="C#" AutoEventWireup="true" Inherits="UserControls_ProductTextFormat" %>
<asp:Panel ID="LeftTime" runat="server" Visible="false" CssClass="lefttime">剩余<%= GetDay(0) %>天<%= GetHour(0) % 24 %>小时</asp:Panel>
<asp:Panel ID="TeamMinPrice" runat="server" Visible="false" CssClass="teamprice">团购价：￥<asp:Label ID="outText1" runat="server" /></asp:Panel>
<asp:Panel ID="AuctionStartPrice" runat="server" Visible="false" CssClass="startprice">起拍价：￥<asp:Label ID="outText2" runat="server" /></asp:Panel>
<asp:Panel ID="OICQ" runat="server" Visible="false" CssClass="im"><a href="tencent://message/?uin=<%= HttpUtility.UrlEncode(Value) %>">QQ</a></asp:Panel>
<asp:Panel ID="Skype" runat="server" Visible="false" CssClass="im"><a href="skype:<%= HttpUtility.UrlEncode(Value) %>?chat">Skype</a></asp:Panel>
<asp:Panel ID="Msn" runat="server" Visible="false" CssClass="im"><a href="msnim:chat?contact=<%= HttpUtility.UrlEncode(Value) %>">MSN</a></asp:Panel>
<asp:Panel ID="Yahoo" runat="server" Visible="false" CssClass="im"><a href="ymsgr:sendIM?<%= HttpUtility.UrlEncode(Value) %>">Yahoo</a></asp:Panel>
<asp:Panel ID="Taobaowangwang" runat="server" Visible="false" CssClass="im"><a href="http://www.taobao.com/webww/ww.php?touid=<%= HttpUtility.UrlEncode(Value) %>">旺旺</a></asp:Panel>
