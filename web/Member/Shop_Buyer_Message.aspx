<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_Shop_Buyer_Message" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>买家留言</title></head>
<body>
    <form id="form1" runat="server">
    <h3>买家留言</h3>
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="MelneNex.Web.Shop_Message" SelectMethod="GetBuyerMessageByUserID">
        <SelectParameters><asp:Parameter Name="UserID" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:Panel ID="PnlGvList" runat="server">
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataSourceID="ObjectDataSource1" OnRowDataBound="GridView1_RowDataBound" EmptyDataText="没有买家留言">
            <Columns>
                <asp:TemplateField HeaderText="选择"><ItemTemplate><asp:CheckBox ID="MessageSelect" runat="server" />
                    <asp:HiddenField ID="HiddenID" runat="server" Value='<%# Eval("M_ID") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="买家"><ItemTemplate><%# Server.HtmlEncode(Eval("M_SenderName").ToString()) %>
                    <asp:Image ID="QQImage" runat="server" ImageUrl='<%# Eval("OICQ") %>' AlternateText="QQ" />
                    <asp:HyperLink ID="TaobaoLink" runat="server" Target="_blank" NavigateUrl='<%# Eval("Taobaowangwang") %>'><asp:Image ID="TaobaoImage" runat="server" ImageUrl='<%# Eval("Taobaowangwang") %>' AlternateText="旺旺" /></asp:HyperLink></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="留言"><ItemTemplate><%# Server.HtmlEncode(Eval("M_Content").ToString()) %></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="M_DateTime" HeaderText="时间" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
                <asp:TemplateField HeaderText="状态"><ItemTemplate><%# Eval("M_Status").ToString() == "1" ? "已回复" : "未回复" %></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="操作"><ItemTemplate><a href="Shop_Buyer_Message.aspx?action=read&amp;MessageID=<%# Eval("M_ID") %>">查看</a>
                    <a href="Shop_Buyer_Message.aspx?action=send&amp;MessageID=<%# Eval("M_ID") %>">回复</a></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <p><asp:Button ID="DelMessage" runat="server" Text="删除所选" OnClick="DelMessage_Click" /></p>
    </asp:Panel>
    <asp:Panel ID="pnlRendMessage" runat="server">
        <asp:Panel ID="readPanel" runat="server">
            <p>留言人：<asp:Literal ID="ltrReadSenderName" runat="server" /></p>
            <p><asp:Literal ID="ltrReadContent" runat="server" /></p>
            <p><asp:Button ID="btnReply" runat="server" Text="回复" OnClick="btnReply_Click" /></p>
        </asp:Panel>
        <asp:Panel ID="SendPanel" runat="server">
            <p>回复给：<asp:Literal ID="ltrSendName" runat="server" /></p>
            <p><asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></p>
            <p><asp:Button ID="ButdSend" runat="server" Text="发送" OnClick="ButdSend_Click" /></p>
        </asp:Panel>
    </asp:Panel>
    </form>
</body>
</html>
