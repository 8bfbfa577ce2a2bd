<%@ Page Language="C#" AutoEventWireup="true" Inherits="JALMENO.Admin.SeltaRa_Admin_GroupEdit" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>会员组</title></head>
<body>
    <form id="form1" runat="server">
    <h3>会员组</h3>
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="MelneNex.Web.GroupBll, MelneNex.Web"
        SelectMethod="GetGroupPowerByID" InsertMethod="AddGroup" UpdateMethod="UpdateGroup"
        OnInserting="OnSubmit" OnUpdating="OnSubmit" OnInserted="ObjectDataSource1_Inserted" OnUpdated="ObjectDataSource1_Updated">
        <SelectParameters><asp:QueryStringParameter Name="GroupID" QueryStringField="GroupID" Type="Int32" DefaultValue="0" /></SelectParameters>
        <InsertParameters>
            <asp:Parameter Name="GroupName" Type="String" /><asp:Parameter Name="GroupIntro" Type="String" /><asp:Parameter Name="GroupPower" Type="String" />
            <asp:Parameter Name="IsShow" Type="Int32" /><asp:Parameter Name="Locked" Type="Int32" />
        </InsertParameters>
        <UpdateParameters>
            <asp:Parameter Name="GroupID" Type="Int32" />
            <asp:Parameter Name="GroupName" Type="String" /><asp:Parameter Name="GroupIntro" Type="String" /><asp:Parameter Name="GroupPower" Type="String" />
            <asp:Parameter Name="IsShow" Type="Int32" /><asp:Parameter Name="Locked" Type="Int32" />
        </UpdateParameters>
    </asp:ObjectDataSource>
    <asp:FormView ID="FormView1" runat="server" DataSourceID="ObjectDataSource1" DataKeyNames="GroupID" DefaultMode="Edit" OnDataBound="FormView1_OnDataBound">
        <EditItemTemplate>
            <p>名称：<asp:TextBox ID="GroupName" runat="server" Text='<%# Bind("GroupName") %>' /></p>
            <p>说明：<asp:TextBox ID="GroupIntro" runat="server" Text='<%# Bind("GroupIntro") %>' /></p>
            <p>权限：<asp:CheckBoxList ID="GroupPower" runat="server" RepeatColumns="4">
                <asp:ListItem Value="showbuy">买家功能</asp:ListItem><asp:ListItem Value="showsaler">卖家功能</asp:ListItem>
                <asp:ListItem Value="allowopenshop">允许开店</asp:ListItem><asp:ListItem Value="needcheck">开店需审核</asp:ListItem>
                <asp:ListItem Value="allowsaleproduct">发布商品</asp:ListItem><asp:ListItem Value="allowpublishmarketprice">发布市场价</asp:ListItem>
                <asp:ListItem Value="allowIntegral">积分商品</asp:ListItem><asp:ListItem Value="allowmedia">多媒体</asp:ListItem>
                <asp:ListItem Value="useclientrelation">客户关系</asp:ListItem><asp:ListItem Value="stockmanage">库存管理</asp:ListItem>
                <asp:ListItem Value="promotionmanage">促销管理</asp:ListItem><asp:ListItem Value="financemanage">财务管理</asp:ListItem>
                <asp:ListItem Value="showgiftcard">礼品卡</asp:ListItem><asp:ListItem Value="showvipcard">VIP卡</asp:ListItem>
            </asp:CheckBoxList></p>
            <p>显示：<asp:RadioButtonList ID="IsShow" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                <asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem>
            </asp:RadioButtonList></p>
            <p>锁定：<asp:RadioButtonList ID="Locked" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                <asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem>
            </asp:RadioButtonList></p>
            <asp:Button ID="UpdateButton" runat="server" Text="保存" CommandName="Update" />
        </EditItemTemplate>
        <InsertItemTemplate>
            <p>名称：<asp:TextBox ID="GroupName" runat="server" Text='<%# Bind("GroupName") %>' /></p>
            <p>说明：<asp:TextBox ID="GroupIntro" runat="server" Text='<%# Bind("GroupIntro") %>' /></p>
            <p>权限：<asp:CheckBoxList ID="GroupPower" runat="server" RepeatColumns="4">
                <asp:ListItem Value="showbuy">买家功能</asp:ListItem><asp:ListItem Value="showsaler">卖家功能</asp:ListItem>
                <asp:ListItem Value="allowopenshop">允许开店</asp:ListItem><asp:ListItem Value="needcheck">开店需审核</asp:ListItem>
                <asp:ListItem Value="allowsaleproduct">发布商品</asp:ListItem><asp:ListItem Value="allowpublishmarketprice">发布市场价</asp:ListItem>
                <asp:ListItem Value="allowIntegral">积分商品</asp:ListItem><asp:ListItem Value="allowmedia">多媒体</asp:ListItem>
                <asp:ListItem Value="useclientrelation">客户关系</asp:ListItem><asp:ListItem Value="stockmanage">库存管理</asp:ListItem>
                <asp:ListItem Value="promotionmanage">促销管理</asp:ListItem><asp:ListItem Value="financemanage">财务管理</asp:ListItem>
                <asp:ListItem Value="showgiftcard">礼品卡</asp:ListItem><asp:ListItem Value="showvipcard">VIP卡</asp:ListItem>
            </asp:CheckBoxList></p>
            <p>显示：<asp:RadioButtonList ID="IsShow" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                <asp:ListItem Value="1" Selected="True">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem>
            </asp:RadioButtonList></p>
            <p>锁定：<asp:RadioButtonList ID="Locked" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                <asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0" Selected="True">否</asp:ListItem>
            </asp:RadioButtonList></p>
            <asp:Button ID="InsertButton" runat="server" Text="添加" CommandName="Insert" />
        </InsertItemTemplate>
    </asp:FormView>
    </form>
</body>
</html>
