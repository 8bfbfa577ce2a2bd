<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Manage_shop_leave_message" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>店铺留言</title></head>
<body>
    <form id="form1" runat="server">
    <h3>买家留言 <asp:LinkButton ID="LinkAddMessage" runat="server" Text="给所有买家留言" OnClick="LinkAddMessage_Click1" /></h3>
    <asp:PlaceHolder ID="PlaceHolder1" runat="server" Visible="false">
        <p><asp:TextBox ID="TxtMessage" runat="server" TextMode="MultiLine" Rows="4" Columns="50" /></p>
        <p><asp:Button ID="ButAdd" runat="server" Text="发布" OnClick="ButAdd_Click" /> <asp:Button ID="ButCancel" runat="server" Text="清空" OnClick="ButCancel_Click" /></p>
    </asp:PlaceHolder>
    <asp:PlaceHolder ID="PlaceHolder2" runat="server">
        <asp:GridView ID="GridView3" runat="server" AutoGenerateColumns="false" DataSourceID="MessageDataSource" AllowPaging="true" PageSize="20"
            OnDataBound="GridView3_DataBound" EmptyDataText="还没有买家留言">
            <Columns>
                <asp:BoundField DataField="M_SenderName" HeaderText="留言人" />
                <asp:BoundField DataField="ProductName" HeaderText="商品" />
                <asp:BoundField DataField="M_Content" HeaderText="留言内容" HtmlEncode="false" />
                <asp:BoundField DataField="M_DateTime" HeaderText="时间" />
                <asp:TemplateField HeaderText="回复">
                    <ItemTemplate><asp:Literal ID="ReplayContent" runat="server" Text='<%# Eval("ReplayContent") %>' />
                        <asp:HiddenField ID="R_ID" runat="server" Value='<%# Eval("R_ID") %>' />
                        <asp:HyperLink ID="Replay" runat="server" Text="回复" NavigateUrl='<%# "replay_shop_message.aspx?messageID=" + Eval("M_ID") %>' /></ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:ObjectDataSource ID="MessageDataSource" runat="server" TypeName="MelneNex.Web.Shop_Message" SelectMethod="GetShopMessageByShopID">
            <SelectParameters><asp:Parameter Name="ShopID" Type="Int32" /></SelectParameters>
        </asp:ObjectDataSource>
    </asp:PlaceHolder>
    </form>
</body>
</html>
