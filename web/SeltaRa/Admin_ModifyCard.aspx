<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_ModifyCard" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>点卡</title></head>
<body>
    <form id="form1" runat="server">
    <table id="AddTable" runat="server">
        <tr><td colspan="2"><h3>生成点卡</h3></td></tr>
        <tr><td>生成方式：</td><td><asp:DropDownList ID="Add_CreateCardType" runat="server">
            <asp:ListItem Value="0">首张用此密码，其余随机</asp:ListItem><asp:ListItem Value="1">全部用此密码</asp:ListItem>
        </asp:DropDownList> <span id="CardTypeTip"></span></td></tr>
        <tr><td>数量：</td><td><asp:TextBox ID="Add_CardQuantity" runat="server" Text="1" /></td></tr>
        <tr><td>起始卡号：</td><td><asp:TextBox ID="Add_CardNum" runat="server" /></td></tr>
        <tr><td>密码：</td><td><asp:TextBox ID="Add_CardPassword" runat="server" /></td></tr>
        <tr><td>类型：</td><td><asp:DropDownList ID="Add_CardType" runat="server">
            <asp:ListItem Value="0">点数卡</asp:ListItem><asp:ListItem Value="1">面值卡</asp:ListItem>
        </asp:DropDownList></td></tr>
        <tr><td>代理商：</td><td><asp:TextBox ID="Add_CardAgent" runat="server" /></td></tr>
        <tr><td>点数：</td><td><asp:TextBox ID="Add_CardCoin" runat="server" Text="0" /></td></tr>
        <tr><td>面值：</td><td><asp:TextBox ID="Add_CardValue" runat="server" Text="0" /></td></tr>
        <tr><td>有效期单位：</td><td><asp:TextBox ID="Add_CardValidUnit" runat="server" Text="天" /></td></tr>
        <tr><td>截止日期：</td><td><asp:TextBox ID="Add_CardEndDate" runat="server" /></td></tr>
        <tr><td></td><td><asp:Button ID="AddButton" runat="server" Text="生成" OnClick="AddCard" /></td></tr>
    </table>
    <table id="EditTable" runat="server">
        <tr><td colspan="2"><h3>修改点卡</h3></td></tr>
        <tr><td>卡号：</td><td><asp:TextBox ID="Edit_CardNum" runat="server" /></td></tr>
        <tr><td>密码：</td><td><asp:TextBox ID="Edit_CardPassword" runat="server" />（留空不修改）</td></tr>
        <tr><td>类型：</td><td><asp:DropDownList ID="Edit_CardType" runat="server">
            <asp:ListItem Value="0">点数卡</asp:ListItem><asp:ListItem Value="1">面值卡</asp:ListItem>
        </asp:DropDownList></td></tr>
        <tr><td>代理商：</td><td><asp:TextBox ID="Edit_CardAgent" runat="server" /></td></tr>
        <tr><td>点数：</td><td><asp:TextBox ID="Edit_CardCoin" runat="server" /></td></tr>
        <tr><td>面值：</td><td><asp:TextBox ID="Edit_CardValue" runat="server" /></td></tr>
        <tr><td>有效期单位：</td><td><asp:TextBox ID="Edit_CardValidUnit" runat="server" /></td></tr>
        <tr><td>截止日期：</td><td><asp:TextBox ID="Edit_CardEndDate" runat="server" /></td></tr>
        <tr><td></td><td><asp:Button ID="EditButton" runat="server" Text="保存" OnClick="UpDateCard" /></td></tr>
    </table>
    <table id="showTable" runat="server">
        <tr><td colspan="2"><h3>点卡信息</h3></td></tr>
        <tr><td>卡号：</td><td><asp:Label ID="CardNum" runat="server" /></td></tr>
        <tr><td>密码：</td><td><asp:Label ID="CardPassword" runat="server" /></td></tr>
        <tr><td>类型：</td><td><asp:Label ID="CardType" runat="server" /></td></tr>
        <tr><td>代理商：</td><td><asp:Label ID="CardAgent" runat="server" /></td></tr>
        <tr><td>点数：</td><td><asp:Label ID="CardCoin" runat="server" /></td></tr>
        <tr><td>面值：</td><td><asp:Label ID="CardValue" runat="server" /></td></tr>
        <tr><td>有效期单位：</td><td><asp:Label ID="CardValidUnit" runat="server" /></td></tr>
        <tr><td>截止日期：</td><td><asp:Label ID="CardEndDate" runat="server" /></td></tr>
    </table>
    <script type="text/javascript">
    function show_cele_date(box) { var v = prompt('日期 (yyyy-MM-dd)', box.value); if (v != null) box.value = v; }
    function ShowCardType(v) { var tip = document.getElementById('CardTypeTip'); if (tip) tip.innerHTML = v == '1' ? '每张卡的密码相同' : '第一张卡用此密码，其余卡的密码随机生成'; }
    </script>
    </form>
</body>
</html>
