// The small helpers the shop pages' markup and code call.
var deliver_area = deliver_area || [];
function $id(id) { return document.getElementById(id); }
// The freight shown for the chosen area (deliver_area: [way, area, freight, each further item]).
function setAreaPrice(area) {
    var text = [];
    for (var i = 0; i < deliver_area.length; i++) {
        var d = deliver_area[i];
        if (d[1] === '' || d[1].split(',').indexOf(area) >= 0) text.push(d[0] + ' ' + d[2] + '元');
    }
    if ($id('deliver_price')) $id('deliver_price').innerHTML = text.join(' ');
}
function ShowArea(a) { }
// A chosen spec value: kept, joined by ",", in the hidden fields the page posts back.
function selectSpec(idx, a) {
    var specs = document.querySelectorAll('dl[ctype=guig]'), names = [], ids = [];
    var items = a.parentNode.parentNode.querySelectorAll('a');
    for (var i = 0; i < items.length; i++) items[i].className = items[i].className.replace(' selected', '');
    a.className += ' selected';
    for (var j = 0; j < specs.length; j++) {
        var sel = specs[j].querySelector('a.selected');
        if (sel) { names.push(sel.title || sel.textContent); ids.push(sel.getAttribute('ctype')); }
    }
    var v = document.querySelector('input[id$=GuiGeValue]'), h = document.querySelector('input[id$=HiddenField4]');
    if (v) v.value = names.join(',');
    if (h) h.value = ids.join(',') + ',';
}
function DrawImage(img, w, h) { }
function MyResizeImage(img) { return true; }
function displayStar(n) { document.write('<span class="credit">' + n + '</span>'); }
function showlefttime(s) {
    var d = Math.floor(s / 86400), h = Math.floor(s % 86400 / 3600);
    document.write(s > 0 ? d + '天' + h + '小时' : '已结束');
}
function doBid(id) { window.open('ShowProduct.aspx?ProductID=' + id); return false; }
function isChinese() { return true; }
// The cart's quantity box: kept between 1 and the stock, the row total written again.
function WriteBuyNumber(box, stock, price, totalId) {
    var n = parseInt(box.value, 10);
    if (isNaN(n) || n < 1) n = 1;
    if (n > parseInt(stock, 10)) n = parseInt(stock, 10);
    box.value = n;
    if ($id(totalId)) $id(totalId).innerHTML = (n * parseFloat(price)).toFixed(2);
}
function ChangeBuyNumber(box, how, stock, price, totalId) {
    box.value = parseInt(box.value, 10) + (how == 'add' ? 1 : -1);
    WriteBuyNumber(box, stock, price, totalId);
}
