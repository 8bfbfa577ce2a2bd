<%@ Page Language="C#" AutoEventWireup="true" Inherits="SeltaRa_Admin_SourceList" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>选择会员</title></head>
<body>
    <form id="userform" runat="server">
    <script type="text/javascript">
    function AddUser(name) {
        var box = document.getElementById('UserList');
        var names = box.value == '' ? [] : box.value.split(',');
        for (var i = 0; i < names.length; i++) if (names[i] == name) return;
        names.push(name);
        box.value = names.join(',');
    }
    function ReturnUsers() {
        var list = window.opener && window.opener.document.getElementById(window.name);
        if (list) list.value = document.getElementById('UserList').value;
        window.close();
    }
    </script>
    <h3>选择会员</h3>
    <p>用户名：<asp:TextBox ID="KeyWord" runat="server" /> <asp:Button ID="SearchBtn" runat="server" Text="查找" OnClick="SearchBtn_Click" /></p>
    <asp:DataList ID="showuserlist" runat="server" RepeatColumns="5" RepeatDirection="Horizontal">
        <ItemTemplate><a href="javascript:void(0)" onclick="AddUser(this.innerHTML)"><%# Eval("UserName") %></a></ItemTemplate>
    </asp:DataList>
    <p><asp:Label ID="PagePanel" runat="server" /></p>
    <p>已选会员：<asp:TextBox ID="UserList" runat="server" Width="400" /> <input type="button" value="确定" onclick="ReturnUsers()" /></p>
    </form>
</body>
</html>
