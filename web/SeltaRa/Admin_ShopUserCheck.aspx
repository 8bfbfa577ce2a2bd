<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ShopUserCheck" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>会员认证</title></head>
<body>
    <form id="form1" runat="server">
    <h3>会员认证</h3>
    <p>
        用户名：<asp:TextBox ID="TxtNickName" runat="server" />
        <asp:CheckBoxList ID="ChkAuthenticationType" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Value="AuthenticationType">实名认证</asp:ListItem>
            <asp:ListItem Value="CompanyIdentify">企业认证</asp:ListItem>
            <asp:ListItem Value="MobileIdentify">手机认证</asp:ListItem>
            <asp:ListItem Value="BandShopIdentify">品牌店认证</asp:ListItem>
        </asp:CheckBoxList>
        <asp:DropDownList ID="DropIdentity" runat="server">
            <asp:ListItem Value="9">等待认证</asp:ListItem>
            <asp:ListItem Value="1">通过认证</asp:ListItem>
            <asp:ListItem Value="0">取消认证</asp:ListItem>
            <asp:ListItem Value="-1">拒绝认证</asp:ListItem>
        </asp:DropDownList>
        <asp:Button ID="QuickSearchBtn" runat="server" Text="查找" OnClick="QuickSearchBtn_Click" />
    </p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" PageSize="15" OnRowDataBound="GridView1_RowDataBound" EmptyDataText="没有会员">
        <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><input type="checkbox" name="chk_select" value='<%# Eval("UserID") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="UserName" HeaderText="用户名" />
            <asp:TemplateField HeaderText="实名认证">
                <ItemTemplate>
                    <asp:HiddenField ID="hfAuthenticationType" runat="server" Value='<%# Eval("AuthenticationType") %>' />
                    <asp:Literal ID="ltrAuthenticationType" runat="server" />
                    <asp:HyperLink ID="AuthenticationType" runat="server" Text='<%# GetType(Convert.ToString(Eval("AuthenticationType"))) %>'
                        NavigateUrl='<%# "Admin_ShopIdentifyUser.aspx?type=1&userid=" + Eval("UserID") %>' />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="企业认证">
                <ItemTemplate>
                    <asp:HiddenField ID="hfCompanyIdentify" runat="server" Value='<%# Eval("CompanyIdentify") %>' />
                    <asp:Literal ID="ltrCompanyIdentify" runat="server" />
                    <asp:HyperLink ID="CompanyIdentify" runat="server" Text='<%# GetType(Convert.ToString(Eval("CompanyIdentify"))) %>'
                        NavigateUrl='<%# "Admin_Application.aspx?type=2&userid=" + Eval("UserID") %>' />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="手机认证">
                <ItemTemplate><%# GetType(Convert.ToString(Eval("MobileIdentify"))) %></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="品牌店认证">
                <ItemTemplate><%# GetType(Convert.ToString(Eval("BandShopIdentify"))) %></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Literal ID="PagePanel" runat="server" />
    <p>选中会员的
        <asp:CheckBoxList ID="IdentifyCheckBoxList" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Value="AuthenticationType">实名认证</asp:ListItem>
            <asp:ListItem Value="CompanyIdentify">企业认证</asp:ListItem>
            <asp:ListItem Value="MobileIdentify">手机认证</asp:ListItem>
            <asp:ListItem Value="BandShopIdentify">品牌店认证</asp:ListItem>
        </asp:CheckBoxList>
        <asp:Button ID="BtnPass" runat="server" Text="通过认证" CommandName="1" OnCommand="IdentifyUserType" />
        <asp:Button ID="BtnCancel" runat="server" Text="取消认证" CommandName="0" OnCommand="IdentifyUserType" />
        <asp:Button ID="BtnRefuse" runat="server" Text="拒绝认证" CommandName="-1" OnCommand="IdentifyUserType" />
    </p>
    </form>
</body>
</html>
