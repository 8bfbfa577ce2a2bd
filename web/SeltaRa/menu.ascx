<%@ Control Language="C#" AutoEventWireup="true" Inherits="SeltaRa_menu" %>
<div class="admin-menu">
    当前管理员：<span id="menuAdminName"><%= HttpUtility.HtmlEncode(AdminName) %></span>
    | <a href="Admin_Main.aspx">管理首页</a>
    <span id="adminChannels"></span>
    | <a href="Admin_Logout.aspx">退出</a>
</div>
<script type="text/javascript">
// each item: [icon, name, url, target, title] - one per linked site (HL_Interface)
var adminChannels = [<%= GetAdminChannel() %>];
(function () {
    var box = document.getElementById("adminChannels");
    for (var i = 0; i < adminChannels.length; i++) {
        var a = document.createElement("a");
        a.href = adminChannels[i][2];
        a.target = adminChannels[i][3] || "_self";
        a.title = adminChannels[i][4];
        a.appendChild(document.createTextNode(adminChannels[i][1]));
        box.appendChild(document.createTextNode(" | "));
        box.appendChild(a);
    }
})();
</script>
