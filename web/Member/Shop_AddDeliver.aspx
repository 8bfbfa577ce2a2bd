<%@ Page Language="C#" AutoEventWireup="true" Inherits="Shop_Member_Shop_AddDeliver" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>运费模板</title>
    <link rel="stylesheet" type="text/css" href="<%= defaultstyle %>" />
    <script type="text/javascript">
        var timeout = 100, ordPrefix = 'ord', postFastPrefix = 'postFast', corpFastPrefix = 'corpFast', emsPrefix = 'ems';
        function _$(id) { return document.getElementById(id); }
        function displayArea(box, area) { area.style.display = box.checked ? '' : 'none'; }
        // one line of fees for some areas: its fields are posted as prefix_area, prefix_price, prefix_increment
        function createPostageItem(list, area, price, increment, prefix) {
            var li = document.createElement('li');
            li.innerHTML = '地区 <input type="text" name="' + prefix + '_area" value="' + (area || '') + '" /> 运费 <input type="text" name="' + prefix
                + '_price" size="6" value="' + (price || '') + '" /> 每多一件加 <input type="text" name="' + prefix + '_increment" size="6" value="' + (increment || '') + '" />';
            list.appendChild(li);
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h3>运费模板</h3>
    <p>模板名称：<asp:TextBox ID="deliver_project_name" runat="server" /></p>
    <p>说明：<asp:TextBox ID="deliver_msg" runat="server" TextMode="MultiLine" /></p>
    <p><asp:Literal ID="hasOrdinary" runat="server" />平邮</p>
    <div id="ordArea"><asp:Literal ID="ordpost_update" runat="server" />
        <a href="#" onclick="createPostageItem(_$('ordItems'), '', '', '', ordPrefix); return false;">为指定地区设置运费</a></div>
    <p><asp:Literal ID="hasPostFast" runat="server" />邮政快递</p>
    <div id="postFastArea"><asp:Literal ID="postfast_update" runat="server" />
        <a href="#" onclick="createPostageItem(_$('postFastItems'), '', '', '', postFastPrefix); return false;">为指定地区设置运费</a></div>
    <p><asp:Literal ID="hasCorpFast" runat="server" />其它快递</p>
    <div id="corpFastArea"><asp:Literal ID="corpfast_update" runat="server" />
        <a href="#" onclick="createPostageItem(_$('corpFastItems'), '', '', '', corpFastPrefix); return false;">为指定地区设置运费</a></div>
    <p><asp:Literal ID="hasEms" runat="server" />EMS</p>
    <div id="emsArea"><asp:Literal ID="ems_update" runat="server" />
        <a href="#" onclick="createPostageItem(_$('emsItems'), '', '', '', emsPrefix); return false;">为指定地区设置运费</a></div>
    <p><input type="submit" name="save" value="保存" /></p>
    </form>
</body>
</html>
