<%@ Page Language="C#" AutoEventWireup="true" Inherits="Member_TORTAZO_BuyGiftCards" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>购买礼品卡</title></head>
<body>
    <form id="form1" runat="server">
    <h3>购买礼品卡</h3>
    <asp:Repeater ID="Repeater_Festival" runat="server" OnItemDataBound="Repeater_Festival_ItemDataBound">
        <ItemTemplate>
            <div id="giftcard_<%# Eval("FestivalName") %>">
                <h4><%# Eval("FestivalName") %>（面值：<%# GetFeceValues(Eval("FestivalName")) %>）</h4>
                <asp:Repeater ID="Repeater_category" runat="server">
                    <ItemTemplate>
                        <label><input type="radio" name="design" data-festival="<%# Eval("FestivalName") %>" data-title="<%# Eval("Title") %>"
                            data-picture="<%# Eval("Picture") %>" /><%# Eval("Title") %></label>
                    </ItemTemplate>
                </asp:Repeater>
            </div>
        </ItemTemplate>
    </asp:Repeater>
    <input type="hidden" id="h_FestivalName" name="h_FestivalName" />
    <input type="hidden" id="h_Title" name="h_Title" />
    <input type="hidden" id="h_Picture" name="h_Picture" />
    <input type="hidden" id="h_disrate" name="h_disrate" />
    <input type="hidden" id="h_RecieveID" name="h_RecieveID" />
    <p>面值：<select id="selectFaceValue" name="selectFaceValue" onchange="setRate()"></select></p>
    <p>赠送会员：<input type="text" id="txtReceiveUser" onblur="findUser(this.value)" />
        或电子邮件：<input type="text" name="txtReceiveEmail" /></p>
    <p>留言：<textarea name="ta_LeaveWords" rows="3" cols="40"></textarea></p>
    <p><asp:Button ID="btn_next" runat="server" Text="下一步" OnClick="btn_next_Click" /></p>
    </form>
    <script type="text/javascript">
        var service = '/WebApp_deploy/TORTAZOWebserviceMember.ashx?action=';
        function $(id) { return document.getElementById(id); }
        function ask(query, done) {
            var x = new XMLHttpRequest();
            x.open('GET', service + query, true);
            x.onload = function () { done(x.responseText); };
            x.send();
        }
        function bind_click(id) {
            var radios = $(id).getElementsByTagName('input');
            for (var i = 0; i < radios.length; i++) radios[i].onclick = function () { pick(this); };
        }
        function pick(r) {
            var festival = r.getAttribute('data-festival');
            $('h_FestivalName').value = festival;
            $('h_Title').value = r.getAttribute('data-title');
            $('h_Picture').value = r.getAttribute('data-picture');
            ask('GetGiftValuesByFestivalName&festivalname=' + encodeURIComponent(festival), function (text) {
                var select = $('selectFaceValue'), items = text ? text.split(',') : [];
                select.options.length = 0;
                for (var i = 0; i < items.length; i++) {
                    var pair = items[i].split('_'), o = new Option(pair[0], pair[0]);
                    o.setAttribute('data-rate', pair[1]);
                    select.add(o);
                }
                setRate();
            });
        }
        function setRate() {
            var select = $('selectFaceValue'), o = select.options[select.selectedIndex];
            $('h_disrate').value = o ? o.getAttribute('data-rate') : '';
        }
        function findUser(name) {
            ask('GetUserIDByUserName&username=' + encodeURIComponent(name), function (text) {
                if (text == 'isself') { alert('不能赠送给自己！'); text = ''; }
                $('h_RecieveID').value = text;
            });
        }
        <%= JSInitCode %>
    </script>
</body>
</html>
