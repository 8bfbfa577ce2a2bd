<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_OnLinePaySeting" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>在线支付接口</title></head>
<body>
    <form id="form1" runat="server">
    <h3>在线支付接口</h3>
    <p><a href="Admin_OnLinePaySeting.aspx?Action=add">添加接口</a></p>
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="MelneNex.Web.OnlinePaySeting" SelectMethod="GetMallPaySetings" />
    <asp:ObjectDataSource ID="ObjectDataSource2" runat="server" TypeName="MelneNex.Web.OnlinePaySeting" SelectMethod="GetPaySetingByID"
        InsertMethod="AddMallPaySeting" UpdateMethod="UpdateMallPaySeting" OnInserted="OnSubmit" OnUpdated="OnSubmit">
        <SelectParameters><asp:QueryStringParameter Name="ID" QueryStringField="pID" Type="Int32" DefaultValue="0" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EmptyDataText="没有支付接口">
        <Columns>
            <asp:BoundField DataField="PayTitle" HeaderText="名称" />
            <asp:BoundField DataField="SysStr" HeaderText="接口" />
            <asp:BoundField DataField="PartnerID" HeaderText="商户号" />
            <asp:BoundField DataField="SellerEmail" HeaderText="账户" />
            <asp:BoundField DataField="OrderID" HeaderText="排序" />
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# Convert.ToInt32(Eval("IsActive")) == 1 ? "启用" : "停用" %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="操作">
                <ItemTemplate>
                    <a href='Admin_OnLinePaySeting.aspx?pID=<%# Eval("ID") %>'>修改</a>
                    <asp:LinkButton ID="lbActive" runat="server" Text='<%# Convert.ToInt32(Eval("IsActive")) == 1 ? "停用" : "启用" %>' CommandName='<%# Eval("ID") %>' CommandArgument='<%# Eval("IsActive") %>' OnCommand="SetActive" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:FormView ID="FormView1" runat="server" DefaultMode="Edit" Visible="false">
        <EditItemTemplate>
            <asp:HiddenField ID="ID" runat="server" Value='<%# Bind("ID") %>' />
            <p>名称：<asp:TextBox ID="PayTitle" runat="server" Text='<%# Bind("PayTitle") %>' /></p>
            <p>接口：<asp:TextBox ID="SysStr" runat="server" Text='<%# Bind("SysStr") %>' /></p>
            <p>商户号：<asp:TextBox ID="PartnerID" runat="server" Text='<%# Bind("PartnerID") %>' /></p>
            <p>密钥：<asp:TextBox ID="PayKey" runat="server" Text='<%# Bind("PayKey") %>' /></p>
            <p>账户：<asp:TextBox ID="SellerEmail" runat="server" Text='<%# Bind("SellerEmail") %>' /></p>
            <p>排序：<asp:TextBox ID="OrderID" runat="server" Text='<%# Bind("OrderID") %>' /></p>
            <p><asp:Button ID="BtnUpdate" runat="server" Text="保存" CommandName="Update" /></p>
        </EditItemTemplate>
        <InsertItemTemplate>
            <p>名称：<asp:TextBox ID="PayTitle" runat="server" Text='<%# Bind("PayTitle") %>' /></p>
            <p>接口：<asp:TextBox ID="SysStr" runat="server" Text='<%# Bind("SysStr") %>' /></p>
            <p>商户号：<asp:TextBox ID="PartnerID" runat="server" Text='<%# Bind("PartnerID") %>' /></p>
            <p>密钥：<asp:TextBox ID="PayKey" runat="server" Text='<%# Bind("PayKey") %>' /></p>
            <p>账户：<asp:TextBox ID="SellerEmail" runat="server" Text='<%# Bind("SellerEmail") %>' /></p>
            <p>排序：<asp:TextBox ID="OrderID" runat="server" Text='<%# Bind("OrderID") %>' /></p>
            <p><asp:Button ID="BtnInsert" runat="server" Text="添加" CommandName="Insert" /></p>
        </InsertItemTemplate>
    </asp:FormView>
    </form>
</body>
</html>
