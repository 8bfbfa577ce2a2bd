<%@ Page Language="C#" AutoEventWireup="true" Inherits="SaleWitkey" %>
<%@ Register TagPrefix="uc" TagName="head" Src="~/UserControls/head.ascx" %>
<%@ Register TagPrefix="uc" TagName="Foot" Src="~/UserControls/CMYP_Foot.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>发布任务</title>
    <script type="text/javascript">
        function ChooseTrade(type) {
            document.getElementById('<%= HiddenType.ClientID %>').value = type;
            document.getElementById('xs').style.display = type == '1' ? '' : 'none';
            document.getElementById('zb').style.display = type == '1' ? 'none' : '';
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:head ID="head1" runat="server" />
    <asp:PlaceHolder ID="TemplateHolder" runat="server" />
    <div class="witkey">
        <h2>发布任务</h2>
        <p><label><input type="radio" name="trade" checked="checked" onclick="ChooseTrade('1')" />悬赏</label>
            <label><input type="radio" name="trade" onclick="ChooseTrade('2')" />招标</label>
            <asp:HiddenField ID="HiddenType" runat="server" Value="1" /></p>
        <p>任务类型：<asp:DropDownList ID="DropDownList_WitkeyTypeOne" runat="server" AutoPostBack="true" AppendDataBoundItems="true"
                DataSourceID="TopTypes" DataTextField="TypeName" DataValueField="TypeID" OnSelectedIndexChanged="DropDownList_WitkeyTypeOne_SelectedIndexChanged">
                <asp:ListItem Value="-1">请选择</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="DropDownList_WitkeyTypeTwo" runat="server" DataTextField="TypeName" DataValueField="TypeID" />
            <asp:ObjectDataSource ID="TopTypes" runat="server" TypeName="MelneNex.Web.DataHelper.Shop_Witkey" SelectMethod="GetWitkeyTypeByTypeFId">
                <SelectParameters><asp:Parameter Name="typeFId" Type="Int32" DefaultValue="0" /></SelectParameters>
            </asp:ObjectDataSource></p>
        <p>任务标题：<asp:TextBox ID="WitkeyTaskTitle" runat="server" MaxLength="200" /></p>
        <p>任务内容：<asp:TextBox ID="WitkeyContent" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></p>
        <p id="xs">悬赏金额：<asp:TextBox ID="WitkeyPrice" runat="server" />元
            付款方式：<asp:DropDownList ID="DropDownList_Mode" runat="server">
                <asp:ListItem Value="1">帐户余额</asp:ListItem>
                <asp:ListItem Value="2">支付宝</asp:ListItem>
                <asp:ListItem Value="3">财付通</asp:ListItem>
            </asp:DropDownList></p>
        <p id="zb" style="display:none">招标金额：<asp:DropDownList ID="DropDownList_zbPrice" runat="server">
                <asp:ListItem Value="-1">请选择</asp:ListItem>
                <asp:ListItem Value="1">500元以下</asp:ListItem>
                <asp:ListItem Value="2">500-2000元</asp:ListItem>
                <asp:ListItem Value="3">2000-10000元</asp:ListItem>
                <asp:ListItem Value="4">10000元以上</asp:ListItem>
            </asp:DropDownList></p>
        <p>有效期：<asp:DropDownList ID="DropDownList_ValidDay" runat="server">
                <asp:ListItem Value="7">7天</asp:ListItem>
                <asp:ListItem Value="15">15天</asp:ListItem>
                <asp:ListItem Value="30">30天</asp:ListItem>
            </asp:DropDownList></p>
        <p>联系人：<asp:TextBox ID="TextBox_Name" runat="server" /></p>
        <p>电子邮件：<asp:TextBox ID="TextBox_Email" runat="server" /></p>
        <p>手机：<asp:TextBox ID="TextBox_Phone" runat="server" /></p>
        <p><asp:Button ID="Button_Ok" runat="server" Text="发布" OnClick="Button_Ok_Click" />
            <asp:Button ID="Button_Back" runat="server" Text="返回" OnClick="Button_Back_Click" /></p>
    </div>
    <uc:Foot ID="Foot1" runat="server" />
    </form>
</body>
</html>
